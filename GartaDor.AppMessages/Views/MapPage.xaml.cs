/*
 * Shows a clinic address on a map: the view model is built from the address coordinates and bound
 * to the page, then one custom pin is placed at that point and the map zooms close to it. Any
 * exception during setup becomes an alert rather than escaping the constructor.
 */
using Acr.UserDialogs;
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : ContentPage
    {

        public MapPageViewModel vm;
        public MapPage(ClinicAddress address, CurrentUser currentUser, Clinic clinic)
        {
            try
            {
                InitializeComponent ();
                // Missing latitude or longitude become 0 through GetValueOrDefault, so the pin
                // would land at 0,0.
                vm = new MapPageViewModel(Navigation, currentUser, clinic, address.Latitude.GetValueOrDefault(), address.Longitude.GetValueOrDefault());
                BindingContext = vm;
                NavigationPage.SetBackButtonTitle(this, "");

                var position = new Position(vm.Lat, vm.Lng);
                var customPin = new CustomPin
                {
                    Pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label = "Casa",
                        Address = address.CompleteAddress,
                        
                        
                    },
                    Id = "Xamarin",
                    Url = "https://upload.wikimedia.org/wikipedia/en/6/60/Kratos_PS4.jpg"
                };
                // CustomPins keeps the extended pin data alongside the plain Pin that is added to
                // Pins next.
                customMap.CustomPins = new List<CustomPin>{customPin};
                customMap.Pins.Add(customPin.Pin);
                // A span of 0.003 degrees of latitude and longitude gives a street-level view
                // centred on the pin.
                customMap.MoveToRegion(new MapSpan(position, 0.003, 0.003));
               
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message);
            }
           
        }
	}
}
