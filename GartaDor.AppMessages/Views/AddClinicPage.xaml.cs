/*
 * Page for adding a clinic, bound to a view model that gets this page's Navigation; any exception
 * during construction is shown in an alert instead of being thrown.
 */
using System;
using Xamarin.Forms;
using GartaDor.AppMessages.ViewModels;
using Acr.UserDialogs;

namespace GartaDor.AppMessages.Views
{
    public partial class AddClinicPage : ContentPage
    {
        AddClinicPageViewModel vm;

        public AddClinicPage()
        {
            try
            {
                InitializeComponent();
                vm = new AddClinicPageViewModel(Navigation);
                BindingContext = vm;

                // Pages pushed on top of this one show an empty back-button title.
                NavigationPage.SetBackButtonTitle(this, "");
            }
            catch (Exception e)
            {
                UserDialogs.Instance.Alert(e.Message);
            }
        }
    }
}
