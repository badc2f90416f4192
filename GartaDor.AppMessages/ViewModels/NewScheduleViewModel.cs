/*
 * Loads a clinic's scheduling screen state for the current user: the constructor stores the
 * navigation, user and clinic, then starts an asynchronous check of whether the user already has a
 * pending schedule at that clinic. On success it sets the clinic logo and the paired
 * HasPending/HasNotPending flags, then calls the FillContent callback. On an API error or
 * exception it shows an alert instead, and it hides the loading overlay at the end of each of
 * these outcomes.
 */
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels
{
    public class NewScheduleViewModel : BaseViewModel
    {
        #region ATRIBUTOS

        /// <summary>
        /// Runs after a successful load, once the image and flags are set. Because the constructor
        /// does not await the load, it fires only if assigned before the server answers.
        /// </summary>
        public Action FillContent;

        private ImageSource _selectedClinicImage;
        private INavigation _navigation;
        private bool _hasPending;
        private bool _hasNotPending;
        private CurrentUser _actualUser;
        private Clinic _clinic;

        #endregion

        #region PROPRIEDADES

        public override string Title
        {
            get{ return "Agendamento"; }
        }

        public ImageSource SelectedClinicImage
        {
            get
            {
				return _selectedClinicImage;
            }
            set
            {
                // Notification is raised only when the reference changes, so assigning the same
                // source does not refresh bindings again.
                if (_selectedClinicImage != value)
                {
                    _selectedClinicImage = value;
                    NotifyPropertyChanged("SelectedClinicImage");
                }
            }
        }

		#endregion

		#region CONSTRUTORES
        public NewScheduleViewModel(INavigation navigation, CurrentUser currentUser, Clinic selectedClinic)
        {
            this._navigation = navigation;
            ActualUser = currentUser;
            Clinic = selectedClinic;
            // Not awaited: the constructor returns at the first await, and the properties fill in
            // later. Failures are handled inside LoadDataAsync.
            LoadDataAsync();
        }

        #endregion

        #region PROPRIEDADES

        public bool HasPending
        {
            get
            { return _hasPending; }
            set
            {
                if (_hasPending != value)
                {
                    _hasPending = value;
                    NotifyPropertyChanged("HasPending");
                }
            }
        }

        /// <summary>
        /// After a successful load this is the inverse of HasPending, so views can bind to either.
        /// Both stay false until then.
        /// </summary>
        public bool HasNotPending
        {
            get
            { return _hasNotPending; }
            set
            {
                if (_hasNotPending != value)
                {
                    _hasNotPending = value;
                    NotifyPropertyChanged("HasNotPending");
                }
            }
        }

        public CurrentUser ActualUser
        {
            get
            { return _actualUser; }
            set
            {
                if (_actualUser != value)
                {
                    _actualUser = value;
                    NotifyPropertyChanged("ActualUser");
                }
            }
        }

        public Clinic Clinic
        {
            get
            { return _clinic; }
            set
            {
                if (_clinic != value)
                {
                    _clinic = value;
                    NotifyPropertyChanged("Clinic");
                }
            }
        }

        #endregion

        public async Task LoadDataAsync()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                // ActualUser and Clinic must be non-null here. A null would surface through the
                // generic catch as an alert.
                BoolResponse response = await APIHelper.GetHasPendingSchedule(ActualUser, Clinic.Id, ActualUser.PhoneNumber);
                if (response.Error == null)
                {
                    
                    // A relative or malformed Logo makes the Uri constructor throw, which skips
                    // the flag updates and FillContent. With caching disabled, the logo is fetched
                    // again on each load.
                    SelectedClinicImage = new UriImageSource
                    {
                        Uri = new System.Uri(Clinic.Logo),
                        CachingEnabled = false
                    };

                    // Any value other than true selects the not-pending branch.
                    if (response.Response.Validation == true)
                    {
                        HasPending = true;
                        HasNotPending = false;
                    }
                    else
                    {
                        HasPending = false;
                        HasNotPending = true;
                    }

                    if (FillContent != null)
                        FillContent();
                }
                else
                    UserDialogs.Instance.Alert(response.Error.Message);
            }
            catch (WebException)
            {
                // WebException and HttpRequestException are both treated as connectivity failures
                // and show the same prompt.
                UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet.");
            }
            catch (HttpRequestException)
            {
                UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet.");
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message);
            }
            // Reached after success, an API error or a caught exception, so the overlay shown at
            // the start is dismissed in each case.
            RunningOperation = false;
            UserDialogs.Instance.HideLoading();
        }
    }
}
