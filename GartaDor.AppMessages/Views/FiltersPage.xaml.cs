/*
 * Lists company types and opens the companies for a chosen type: the constructor binds a
 * FiltersPageViewModel built from the clinic list view model and its FilterName, and selecting a
 * row hands that CompanyType to the view model.
 */
using System;
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltersPage : ContentPage
    {
        FiltersPageViewModel vm;

        public FiltersPage(ClinicListPageViewModel clinicListPageViewModel)
        {
            try
            {
                InitializeComponent();

                vm = new FiltersPageViewModel(this.Navigation, clinicListPageViewModel,clinicListPageViewModel.FilterName);

                //create instance of view model, which can be used in layout
                this.BindingContext = vm;

                // An empty title makes the back button on pages pushed from here show no text.
                NavigationPage.SetBackButtonTitle(this, "");

                lstTypes.ItemSelected += LstTypes_ItemSelected;
            }
            catch(Exception ex)
            {

            }
        }

        private async void LstTypes_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var type = (CompanyType)e.SelectedItem;

            // Clearing the selection below raises this handler again with a null item, which this
            // check skips.
            if(type != null)
            {
                await vm.NavigateToCompanies(type);
            }

            // Deselecting lets the same row be tapped again.
            lstTypes.SelectedItem = null;
        }
    }
}
