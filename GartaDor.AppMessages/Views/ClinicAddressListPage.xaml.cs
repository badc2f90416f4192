/*
 * Shows a clinic's addresses in a list bound to a view model built from the user and clinic, and
 * opens a map for whichever address is tapped.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GartaDor.AppMessages.ViewModels;
using GartaDor.AppMessages.Service.APIObjects;
using Acr.UserDialogs;

namespace GartaDor.AppMessages.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClinicAddressListPage : ContentPage
	{
		ClinicAddressViewModel vm;
		
		public ClinicAddressListPage (CurrentUser currentUser, Clinic clinic)
		{
			try
            {
                InitializeComponent();
                
				vm = new ClinicAddressViewModel(Navigation, currentUser, clinic);

				BindingContext = vm;

				NavigationPage.SetBackButtonTitle(this, "");

                lstView.ItemSelected += LstView_ItemSelected;
            }
			catch (Exception e)
			{
				// Setup errors are shown as an alert rather than thrown.
				UserDialogs.Instance.Alert(e.Message);
			}

		}

		async void LstView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as ClinicAddress;
			if (item != null)
			{
				await vm.NavigateToMap(item);
			}

			// Clearing the selection lets the same row be tapped again; the resulting null
			// selection is skipped by the check above.
			lstView.SelectedItem = null;
		}
	}
}
