/*
 * Builds a Xamarin.Forms page bound to a view model that receives its navigation, clears two
 * shared application values on construction, and replaces its list control on every appearance.
 */
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.ViewModels;
using System;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Views
{
	public partial class ClinicListPage : ContentPage
	{
		ClinicListPageViewModel vm;
		public ClinicListPage()
		{
			try
			{
				InitializeComponent();
				vm = new ClinicListPageViewModel(Navigation);
				NavigationPage.SetBackButtonTitle(this, "");
				BindingContext = vm;
				// Each new instance of this page clears these static values.
				GartaDorAppMessagesApplication.CompanyTypeId = null;
				GartaDorAppMessagesApplication.FilterName = null;
			}
			catch (Exception)
			{
			}
		}

		protected override void OnAppearing()
		{

			base.OnAppearing();
			NavigationPage.SetHasBackButton(this, false);
			// Clearing first keeps only one fresh ClinicListControl in the grid, however often the
			// page reappears.
			gridControl.Children.Clear();
			gridControl.Children.Add(new ClinicListControl());
		}
	}
}
