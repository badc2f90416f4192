using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GartaDor.AppMessages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewSchedulePage : ContentPage
    {
        NewScheduleViewModel vm;

        public NewSchedulePage(CurrentUser currentUser, Clinic clinic)
        {
            InitializeComponent();
            vm = new NewScheduleViewModel(Navigation, currentUser, clinic);
            // Set before the pending check replies, so the reply fills the content.
            vm.FillContent = FillContent;
            BindingContext = vm;
            NavigationPage.SetBackButtonTitle(this, "");
        }

        // A pending request shows its status; otherwise the form to request one.
        void FillContent()
        {
            if (vm.HasPending)
                cntSchedule.Content = new ScheduleSentControl(Navigation, vm.ActualUser, vm.Clinic);
            else
                cntSchedule.Content = new NewScheduleControl(Navigation, vm.ActualUser, vm.Clinic, vm);
        }
    }
}
