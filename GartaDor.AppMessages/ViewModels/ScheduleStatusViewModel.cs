/*
 * Loads the user's pending appointment at one clinic, turns it into a three-step progress display
 * and lets the user confirm or refuse it. The constructor sets the header and logo, then starts
 * LoadDataAsync without awaiting it, so the page appears before the data does. LoadDataAsync picks
 * between the pending and empty states and, for a pending schedule, keeps it in _pendingSchedule
 * and fills the step icons, description, detail text and date from it. ConfirmSchedule and
 * CancelSchedule send the user's answer for _pendingSchedule and then reload, so they rely on an
 * earlier load having found a schedule.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.Views;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace GartaDor.AppMessages.ViewModels
{
    public class ScheduleStatusViewModel : BaseViewModel
    {
        INavigation _navigation;
        /// <summary>
        /// Set only when LoadDataAsync finds a schedule to show; both commands read its Id, so
        /// while it is null they throw and land in their generic catch, which shows the exception
        /// message.
        /// </summary>
        CompanySchedule _pendingSchedule;
        string _headerText;
        ImageSource _selectedClinicImage;
        CurrentUser _actualUser;
        Clinic _clinic;

        //STATUS PROPERTIES
        string _status1;
        string _status2;
        string _status3;
        string _statusDesc;
        string _statusDetail;
        string _scheduleDate;
        string _scheduleHour;
        FormattedString _formattedStatus;
        bool _noPendingSchedules;
        bool _hasPendingSchedule;
        bool _scheduleConfirmed;


        /// <summary>
        /// clinic must not be null since its Logo is read here; a null Logo leaves
        /// SelectedClinicImage unset, and CachingEnabled = false makes the logo download again
        /// instead of coming from the image cache.
        /// </summary>
        public ScheduleStatusViewModel(INavigation navigation, CurrentUser currentUser, Clinic clinic)
        {
            _navigation = navigation;
            ActualUser = currentUser;
            Clinic = clinic;
            HeaderText = "Status de Agendamento";

            if (Clinic.Logo != null)
            {
                SelectedClinicImage = new UriImageSource() { Uri = new Uri(Clinic.Logo), CachingEnabled = false };
            }

            // Not awaited: the constructor returns at once, and the load reports its own errors
            // through its catch blocks.
            LoadDataAsync();
        }

        public override string Title => "Comunicador";

        public string HeaderText
        {
            get => _headerText;
            set
            {
                if (_headerText != value)
                {
                    _headerText = value;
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

        /// <summary>
        /// Status1 to Status3 hold image names for the three step markers, either the checked or
        /// the unchecked radio-button icon, as set by SetStatusSteps and CancelSchedule.
        /// </summary>
        public string Status1
        {
            get => _status1;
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
            get => _status2; 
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
            get => _status3;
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
            get => _statusDesc;
            set
            {
                if (_statusDesc != value)
                {
                    _statusDesc = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string StatusDetail
        {
            get => _statusDetail;
            set
            {
                if (_statusDetail != value)
                {
                    _statusDetail = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string ScheduleDate
        {
            get => _scheduleDate;
            set
            {
                if (_scheduleDate != value)
                {
                    _scheduleDate = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string ScheduleHour
        {
            get => _scheduleHour;
            set
            {
                if(_scheduleHour != value)
                {
                    _scheduleHour = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public FormattedString FormattedStatus
        {
            get => _formattedStatus;
            set
            {
                if (_formattedStatus != value)
                {
                    _formattedStatus = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool NoPendingSchedules
        {
            get => _noPendingSchedules;
            set
            {
                if (_noPendingSchedules != value)
                {
                    _noPendingSchedules = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool HasPendingSchedule
        {
            get => _hasPendingSchedule;
            set
            {
                if (_hasPendingSchedule != value)
                {
                    _hasPendingSchedule = value;
                    NotifyPropertyChanged();
                }
            }
        }
                
        public bool ScheduleConfirmed
        {
            get => _scheduleConfirmed;
            set
            {
                if (_scheduleConfirmed != value)
                {
                    _scheduleConfirmed = value;
                    NotifyPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Shows the loading dialog, asks the API for the pending schedule of this user and clinic,
        /// and after either catch still reaches the end, where RunningOperation is cleared and the
        /// dialog hidden.
        /// </summary>
        public async Task LoadDataAsync()
        {
            UserDialogs.Instance.ShowLoading("");

            try
            {
                var response = await APIHelper.GetPendingScheduleAsync(ActualUser, Clinic.Id, ActualUser.PhoneNumber);

                if (response.Error == null)
                {
                    if (response.Response != null)
                    {
                        // A schedule counts as pending when the client has not refused it
                        // (ConfirmedByClient is null or true) and it is either undated or not yet
                        // past; the separate null test is needed because a lifted >= on a null
                        // Date is false. Example: ConfirmedByClient true with a Date an hour ago
                        // fails the date test and shows the empty state, while ConfirmedByClient
                        // false fails at once whatever the date.
                        if (response.Response.ConfirmedByClient != false && (response.Response.Date >= DateTime.Now || response.Response.Date == null))
                        {
                            NoPendingSchedules = false;
                            HasPendingSchedule = true;


                            _pendingSchedule = response.Response;
                            // The four helpers below only ever see ConfirmedByClient null or true,
                            // because the test above filters out false.
                            SetStatusSteps(response);
                            SetStatusDesc(response);
                            SetStatusDetail(response);
                            StatusDate(response);
                        }
                        else
                        {
                            HasPendingSchedule = false;
                            NoPendingSchedules = true;
                        }
                    }
                    else
                    {
                        HasPendingSchedule = false;
                        NoPendingSchedules = true;
                    }
                }
                else
                {
                    // An API error is shown and the page falls back to the empty state; network or
                    // other exceptions below leave both flags as they were.
                    UserDialogs.Instance.Alert(response.Error.Message);
                    HasPendingSchedule = false;
                    NoPendingSchedules = true;
                }
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet");
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message);
            }

            RunningOperation = false;
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Resets all three markers to unchecked and then checks one, two or three: one while
        /// ShowConfirmationButton is false, two while the client's answer is null, three once it is
        /// true. ScheduleConfirmed copies ShowConfirmationButton and is forced back to false in the
        /// confirmed case, so it is true only while the button flag is set and the answer is still
        /// null.
        /// </summary>
        private void SetStatusSteps(GetPendingScheduleResponse response)
        {
            Status1 = "ic_radio_button_unchecked";
            Status2 = "ic_radio_button_unchecked";
            Status3 = "ic_radio_button_unchecked";

            ScheduleConfirmed = response.Response.ShowConfirmationButton;

            // This test comes first and wins: with ShowConfirmationButton false and
            // ConfirmedByClient true, only the first step is checked.
            if(response.Response.ShowConfirmationButton == false)
            {
                Status1 = "ic_radio_button_checked";
                return;
            }

            if(response.Response.ConfirmedByClient == null)
            {
                Status1 = "ic_radio_button_checked";
                Status2 = "ic_radio_button_checked";
                return;
            }

            if(response.Response.ConfirmedByClient == true)
            {
                Status1 = "ic_radio_button_checked";
                Status2 = "ic_radio_button_checked";
                Status3 = "ic_radio_button_checked";
                ScheduleConfirmed = false;
            }
        }

        /// <summary>
        /// Picks the heading with the same precedence as SetStatusSteps, button flag first, then a
        /// null answer, then true, so the text matches the number of checked steps.
        /// </summary>
        private void SetStatusDesc(GetPendingScheduleResponse response)
        {
            if(response.Response.ShowConfirmationButton == false)
            {
                StatusDesc = "Organizando o agendamento";
                return;
            }

            if(response.Response.ConfirmedByClient == null)
            {
                StatusDesc = "Aguardando sua confirmação";
                return;
            }

            if(response.Response.ConfirmedByClient == true)
            {
                StatusDesc = "Agendamento confirmado";
            }
        }

        private void SetStatusDetail(GetPendingScheduleResponse response)
        {
            // A new FormattedString is assigned before the spans are added, so this view model's
            // change notification fires once for the new object; adding spans afterwards does not
            // call the setter again. The leading spaces in each second span indent the label's
            // second line.
            FormattedStatus = new FormattedString();

            if (response.Response.ShowConfirmationButton == false)
            {
                FormattedStatus.Spans.Add(new Span { Text = "Aguarde, o seu agendamento está\n" });
                FormattedStatus.Spans.Add(new Span { Text = "                sendo organizado:" });
                return;
            }

            if (response.Response.ConfirmedByClient == null)
            {
                FormattedStatus.Spans.Add(new Span { Text = "Seu agendamento está\n" });
                FormattedStatus.Spans.Add(new Span { Text = "    pré-marcado para:" });
                return;
            }

            if (response.Response.ConfirmedByClient == true)
            {
                FormattedStatus.Spans.Add(new Span { Text = "Seu agendamento está\n" });
                FormattedStatus.Spans.Add(new Span { Text = "   confirmado para:" });
            }
        }

        /// <summary>
        /// Gives a 24-hour time and a day-first date; the '/' in the date format is replaced by the
        /// current culture's date separator, and an undated schedule gives two empty strings.
        /// </summary>
        private void StatusDate(GetPendingScheduleResponse response)
        {
            ScheduleHour = response.Response.Date.HasValue ? response.Response.Date.Value.ToString("HH:mm") : string.Empty;
            ScheduleDate = response.Response.Date.HasValue ? response.Response.Date.Value.ToString("dd/MM/yyyy") : string.Empty;
        }

        /// <summary>
        /// Each get builds a new Command that sends a positive answer for _pendingSchedule. On
        /// success it shows an alert and starts LoadDataAsync without awaiting it, so the lines
        /// after the try run at once and hide the loading dialog while the reload shows and hides
        /// its own.
        /// </summary>
        public ICommand ConfirmSchedule
        {
            get
            {
                return new Command(async () =>
                {
                    UserDialogs.Instance.ShowLoading("");

                    try
                    {
                        var response = await APIHelper.ConfirmSchedule(ActualUser, _pendingSchedule.Id, true);
                        if (response.Error == null)
                        {
                            UserDialogs.Instance.Alert("O agendamento foi confirmado com sucesso.", "Agendamento confirmado");
                            RunningOperation = false;

                            LoadDataAsync();
                        }
                        else
                        {
                            UserDialogs.Instance.Alert(response.Error.Message, "Erro");
                        }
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
                });
            }
        }

        /// <summary>
        /// Sends a negative answer for the same schedule. On success it switches to the empty state
        /// and unchecks all three markers at once, before the unawaited reload runs; if the server
        /// then reports ConfirmedByClient as false, the reload keeps the empty state.
        /// </summary>
        public ICommand CancelSchedule
        {
            get
            {
                return new Command(async () =>
                {
                    UserDialogs.Instance.ShowLoading("");

                    try
                    {
                        var response = await APIHelper.ConfirmSchedule(ActualUser, _pendingSchedule.Id, false);
                        if (response.Error == null)
                        {
                            UserDialogs.Instance.Alert("O agendamento foi recusado com sucesso.", "Agendamento recusado");
                            RunningOperation = false;

                            NoPendingSchedules = true;

                            Status1 = "ic_radio_button_unchecked";
                            Status2 = "ic_radio_button_unchecked";
                            Status3 = "ic_radio_button_unchecked";

                            LoadDataAsync();
                        }
                        else
                        {
                            UserDialogs.Instance.Alert(response.Error.Message, "Erro");
                        }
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
                });
            }
        }
    }
}
