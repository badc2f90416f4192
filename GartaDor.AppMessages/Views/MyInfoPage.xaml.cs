using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GartaDor.AppMessages.Views
{
    /// <summary>
    /// The first account's data and password, and the button to add another account.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyInfoPage : ContentPage
    {
        MyInfoPageViewModel vm;

        public MyInfoPage()
        {
            InitializeComponent();
            vm = new MyInfoPageViewModel(Navigation);
            BindingContext = vm;
            NavigationPage.SetBackButtonTitle(this, "");
        }

        /// <summary>
        /// Reloads the account shown; MainPage calls it when this tab is selected.
        /// </summary>
        public void UpdateCurrentUser()
        {
            vm.LoadData();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Also on the return from AddClinicPage, so a first account added there is shown.
            UpdateCurrentUser();
        }
    }
}
