/*
 * Shows the status of a pending scheduling request for one clinic as three step indicators and a
 * description. The constructor stores the navigation, user and clinic, then starts LoadDataAsync.
 * That method asks APIHelper for the pending schedule by clinic id and the user's phone number. A
 * successful reply feeds SetStatusSteps and SetStatusDesc, whose property setters notify the bound
 * view. OkCommand moves on to the status page for the same user and clinic.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.ViewModels;
using GartaDor.AppMessages.Views;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Controls.ViewModels
{
    public class ScheduleSentControlViewModel : BaseViewModel
    {
        private Clinic _selectedClinic;
        private INavigation _navigation;
        public CurrentUser _currentUser;
        /// <summary>
        /// Holds the last reply body, replaced only when a load returns a non-null Response and no
        /// error.
        /// </summary>
        private CompanySchedule _pendingSchedule;
        private string _status1;
        private string _status2;
        private string _status3;
        private string _statusDesc;

        public override string Title
        {
            get
            {
                return "Status de agendamento";
            }
        }

        public ScheduleSentControlViewModel(INavigation navigation, CurrentUser currentUser, Clinic clinic)
        {
            _navigation = navigation;
            _selectedClinic = clinic;
            _currentUser = currentUser;

            // Not awaited, so the constructor returns before any data arrives; the properties fill
            // in later through their change notifications.
            LoadDataAsync();
        }

        /// <summary>
        /// Like the other three setters, this one notifies only when the value differs, so
        /// reloading the same result does not refresh the view.
        /// </summary>
        public string Status1 {
            get { return _status1; }
            set
            {
                if (_status1 != value)
                {
                    _status1 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string Status2
        {
            get { return _status2; }
            set
            {
                if (_status2 != value)
                {
                    _status2 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string Status3
        {
            get { return _status3; }
            set
            {
                if (_status3 != value)
                {
                    _status3 = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string StatusDesc
        {
            get { return _statusDesc; }
            set
            {
                if (_statusDesc != value)
                {
                    _statusDesc = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Resetting all three steps first keeps a later load from holding checks left by an
        /// earlier one. Example: ShowConfirmationButton true with ConfirmedByClient null checks
        /// steps 1 and 2, while ShowConfirmationButton false checks step 1 only.
        /// </summary>
        private void SetStatusSteps(GetPendingScheduleResponse response)
        {
            Status1 = "ic_radio_button_unchecked";
            Status2 = "ic_radio_button_unchecked";
            Status3 = "ic_radio_button_unchecked";
            if (!response.Response.ShowConfirmationButton)
            {
                Status1 = "ic_radio_button_checked";
                return;
            }
            // A false answer leaves all three steps unchecked.
            if (response.Response.ConfirmedByClient == null)
            {
                Status1 = "ic_radio_button_checked";
                Status2 = "ic_radio_button_checked";
                return;
            }
            if (response.Response.ConfirmedByClient == true)
            {
                Status1 = "ic_radio_button_checked";
                Status2 = "ic_radio_button_checked";
                Status3 = "ic_radio_button_checked";
            }
        }

        /// <summary>
        /// Follows the same branch order as SetStatusSteps so the text matches the checked steps.
        /// When ConfirmedByClient is false, no branch applies and StatusDesc keeps its earlier
        /// value.
        /// </summary>
        private void SetStatusDesc(GetPendingScheduleResponse response)
        {
            if (!response.Response.ShowConfirmationButton)
            {
                StatusDesc = "Organizando o agendamento";
                return;
            }
            if (response.Response.ConfirmedByClient == null)
            {
                StatusDesc = "Aguardando sua confirmação";
                return;
            }
            if (response.Response.ConfirmedByClient == true)
            {
                StatusDesc = "Agendamento confirmado";
            }
        }

        public async Task LoadDataAsync()
        {
            // Marks the view model busy until the reset after the try block.
            this.RunningOperation = true;
            try
            {
                var response = await APIHelper.GetPendingScheduleAsync(_currentUser, _selectedClinic.Id, _currentUser.PhoneNumber);
                if (response.Error == null)
                {
                    // A reply with no error and no body leaves the steps, the description and the
                    // stored schedule unchanged.
                    if (response.Response != null)
                    {
                        _pendingSchedule = response.Response;
                        SetStatusSteps(response);
                        SetStatusDesc(response);
                    }
                }
                else
                {
                    UserDialogs.Instance.Alert(response.Error.Message);
                }
            }
            catch (HttpRequestException exception)
            {
                UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet");
            }
            catch (WebException exception)
            {
                UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet");
            }
            catch (Exception exception)
            {
                UserDialogs.Instance.Alert(exception.Message);
            }
            this.RunningOperation = false;
        }

        /// <summary>
        /// Each read builds a new Command, which pushes ScheduleStatusPage onto the stored
        /// navigation stack.
        /// </summary>
        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await _navigation.PushAsync(new ScheduleStatusPage(_currentUser, _selectedClinic));
                });
            }
        }
    }
}
