/*
 * Shows one message: its view model, built from the message and type icon, feeds the page
 * bindings, while the body renders as HTML in a web view added to stkMessage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.ViewModels;
using GartaDor.AppMessages.Controls;

namespace GartaDor.AppMessages.Views
{
    public partial class MessageDetailPage : ContentPage
    {
        private MessageDetailPageViewModel vm;

        public MessageDetailPage(CurrentUser currentUser, Message message, ImageSource messageTypeIcon)
        {
            InitializeComponent();

            vm = new MessageDetailPageViewModel(message, messageTypeIcon);
            BindingContext = vm;

            var htmlSource = new HtmlWebViewSource();
            // The body is loaded as raw HTML markup, not plain text.
            htmlSource.Html = message.Body;
            CustomWebView webView = new CustomWebView
            {
                Source = htmlSource,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            stkMessage.Children.Add(webView);

            // Sets the back-button title on pages pushed from this one.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
