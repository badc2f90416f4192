/*
 * Lists the messages for one clinic, using the clinic and a user/number pair passed in. The view
 * model gets the page's Navigation and handles loading and the move to message detail. The page
 * reloads the data each time it appears and clears the row selection after each navigation.
 */
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.ViewModels;
using GartaDor.AppMessages.ViewModels.ListViewModels;
using System;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Views
{
    public partial class ListMessagesByClinic : ContentPage
    {
        ListMessagesByClinicViewModel vm;

        public ListMessagesByClinic(Clinic selectedClinic, Tuple<CurrentUser, int> item)
        {
            InitializeComponent();

            vm = new ListMessagesByClinicViewModel(selectedClinic, Navigation, item);
            BindingContext = vm;
            NavigationPage.SetBackButtonTitle(this, "");
            lstView.ItemSelected += LstView_ItemSelected;
        }
        async void LstView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            await vm.NavigateToMessageDetail();
            // Resetting the selection lets the same row trigger ItemSelected again on a later tap.
            lstView.SelectedItem = null;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs again when the user comes back from a detail page, so the list is reloaded
            // then too.
            vm.LoadDataAsync(true);
        }
    }
}
