/*
 * Shows one clinic's preparation procedure for one account. The view model fetches it and, through
 * the FillWebView callback set here, has this page load the message's HTML body into the web view.
 */
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GartaDor.AppMessages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreparationProcedurePage : ContentPage
    {
        PreparationProcedureViewModel vm;

        public PreparationProcedurePage(CurrentUser currentUser, Clinic clinic)
        {
            InitializeComponent();
            vm = new PreparationProcedureViewModel(currentUser, clinic);
            // Set before the procedure arrives, so the web view shows its HTML body.
            vm.FillWebView = () => webView.Source = new HtmlWebViewSource { Html = vm.MessageBody };
            BindingContext = vm;
            // Pages pushed from this one show an empty back title.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
