/*
 * Holds the data for a map page: the signed-in user, a clinic and a latitude/longitude pair, all
 * set once by the constructor and exposed as bindable properties. Each setter raises a change
 * notification only when the value actually differs. The Back command returns to the previous page
 * by popping the navigation passed in.
 */
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Views;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace GartaDor.AppMessages.ViewModels
{
    public class MapPageViewModel : BaseViewModel
    {
        INavigation _navigation = null;
        public override string Title
        {
            get { return "Comunicador"; }
        }

        private double _lat;
        public double Lat
        {
            get
            {
                return _lat;
            }
            set
            {
                // For doubles, != is true whenever either side is NaN, so assigning NaN always
                // raises a notification.
                if (_lat != value)
                {
                    _lat = value;
                    NotifyPropertyChanged("Lat");
                }
            }
        }

        private double _lng;
        public double Lng
        {
            get
            {
                return _lng;
            }
            set
            {
                if (_lng != value)
                {
                    _lng = value;
                    NotifyPropertyChanged("Lng");
                }
            }
        }

        private CurrentUser _actualUser;
        public CurrentUser ActualUser
        {
            get
            {
                return _actualUser;
            }
            set
            {
                if (_actualUser != value)
                {
                    _actualUser = value;
                    NotifyPropertyChanged("ActualUser");
                }
            }
        }

        private Clinic _clinic;
        public Clinic Clinic
        {
            get
            {
                return _clinic;
            }
            set
            {
                if (_clinic != value)
                {
                    _clinic = value;
                    NotifyPropertyChanged("Clinic");
                }
            }
        }

        public MapPageViewModel(INavigation navigation, CurrentUser currentUser, Clinic clinic, double latitude, double longitude)
        {
            _navigation = navigation;
            ActualUser = currentUser;
            Clinic = clinic;
            // Assigned through the properties, so a notification fires unless the coordinate
            // equals the default 0. A latitude of exactly 0 raises none.
            this.Lat = latitude;
            this.Lng = longitude;
        }

        public ICommand Back
        {
            get
            {
                return new Command(() =>
                {
                    // Pops the navigation given to the constructor, and the returned task is not
                    // awaited.
                    _navigation.PopAsync();
                });
            }
        }
    }
}
