/*
 * Binds a ScheduleStatusViewModel for one account and clinic, giving it this page's Navigation.
 * Pages pushed from here show an empty back title.
 */
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GartaDor.AppMessages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleStatusPage : ContentPage
    {
        public ScheduleStatusPage(CurrentUser currentUser, Clinic clinic)
        {
            InitializeComponent();
            BindingContext = new ScheduleStatusViewModel(Navigation, currentUser, clinic);
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
