/*
 * Binds a SharingPageViewModel for one account and clinic, without navigation. Pages pushed from
 * here show an empty back title.
 */
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GartaDor.AppMessages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SharingPage : ContentPage
    {
        public SharingPage(CurrentUser currentUser, Clinic clinic)
        {
            InitializeComponent();
            BindingContext = new SharingPageViewModel(currentUser, clinic);
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
