/*
 * Xamarin.Forms page listing schedules for one selected clinic, with all behavior delegated to a
 * view model built from the clinic and this page's navigation.
 */
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GartaDor.AppMessages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListSchedulesByCompany : ContentPage
    {
        public ListSchedulesByCompany(ClinicViewModel selectedCompany)
        {
            InitializeComponent ();
            // Pages pushed on top of this one show a back button without text.
            NavigationPage.SetBackButtonTitle (this, "");
            // The view model receives Navigation so it can push pages itself.
            this.BindingContext = new ListSchedulesByCompanyViewModel(Navigation, selectedCompany);
        }
    }
}
