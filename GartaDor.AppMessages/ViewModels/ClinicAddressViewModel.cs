/*
 * Loads the addresses of one clinic for one account and opens the map page for a chosen address.
 * The constructor stores the navigation, account and clinic, then starts loading without waiting
 * for it, under a loading dialog. An error envelope or an exception becomes an alert and leaves
 * ClinicAddresses as it was.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Views;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels
{
    /// <summary>
    /// The addresses of one clinic; choosing one opens it on the map.
    /// </summary>
    public class ClinicAddressViewModel : BaseViewModel
    {
        INavigation _navigation;
        List<ClinicAddress> _clinicAddresses;
        ClinicAddress _selectedClinicAddress;
        ImageSource _selectedClinicImage;
        CurrentUser _actualUser;
        Clinic _clinic;

        public ClinicAddressViewModel(INavigation navigation, CurrentUser currentUser, Clinic clinic)
        {
            _navigation = navigation;
            ActualUser = currentUser;
            Clinic = clinic;
            // Called after the properties are set, because the load reads ActualUser and Clinic.
            // It is not awaited, so the constructor returns before the data arrives.
            LoadDataAsync();
        }

        public override string Title => "Endereços";

        /// <summary>
        /// The list is only ever replaced as a whole, never changed in place, so the view learns of
        /// each new list through this notification.
        /// </summary>
        public List<ClinicAddress> ClinicAddresses
        {
            get => _clinicAddresses;
            set
            {
                if (_clinicAddresses != value)
                {
                    _clinicAddresses = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public ClinicAddress SelectedClinicAddress
        {
            get => _selectedClinicAddress;
            set
            {
                if (_selectedClinicAddress != value)
                {
                    _selectedClinicAddress = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public ImageSource SelectedClinicImage
        {
            get => _selectedClinicImage;
            set
            {
                if (_selectedClinicImage != value)
                {
                    _selectedClinicImage = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public CurrentUser ActualUser
        {
            get => _actualUser;
            set
            {
                if (_actualUser != value)
                {
                    _actualUser = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public Clinic Clinic
        {
            get => _clinic;
            set
            {
                if (_clinic != value)
                {
                    _clinic = value;
                    NotifyPropertyChanged();
                }
            }
        }

        async Task LoadDataAsync()
        {
            UserDialogs.Instance.ShowLoading("");
            try
            {
                // new Uri throws on a null or relative logo; the general catch then shows that
                // message, and the addresses are not fetched.
                SelectedClinicImage = new UriImageSource() { Uri = new Uri(Clinic.Logo), CachingEnabled = false };

                var response = await APIHelper.GetCompanyAddress(ActualUser, Clinic.Id);
                // On an error ClinicAddresses is not assigned, so on the first load it stays null.
                if (response.Error == null)
                    ClinicAddresses = response.Response;
                else
                    UserDialogs.Instance.Alert(response.Error.Message);
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet.");
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message);
            }

            RunningOperation = false;
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Takes the address as an argument rather than reading SelectedClinicAddress, and gives
        /// the map page the account and clinic with it.
        /// </summary>
        public async Task NavigateToMap(ClinicAddress address)
        {
            await _navigation.PushAsync(new MapPage(address, ActualUser, Clinic));
        }
    }
}
