/*
 * Shows the schedules of one clinic as a paged list and lets the user confirm or refuse a
 * schedule. LoadDataAsync fetches one page per call from APIHelper, using the first stored user
 * with an access token and the clinic's Id, and appends the results to CompanySchedules. A
 * clearing load empties the list and restarts at page 1. The private page counter and the
 * more-pages flag are shared by the constructor, RefreshCommand and NewPageCommand, and the
 * confirm and cancel commands run a clearing load after a successful change. Each API call shows a
 * loading dialog and reports errors through alerts instead of letting them propagate.
 */
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Acr.UserDialogs;
using GartaDor.AppMessages.Views;
using Newtonsoft.Json;
using GartaDor.AppMessages.Service.APIResponses;
using System.Net;
using System.Net.Http;

namespace GartaDor.AppMessages.ViewModels
{
    public class ListSchedulesByCompanyViewModel : BaseViewModel
    {
        private ImageSource _selectedClinicImage;
        public override string Title
        {
            get { return "Agendamentos"; }
        }

        ClinicViewModel _selectedClinic { get; set; }
        /// <summary>
        /// Next page to request. It advances only after a successful response, so a failed load
        /// asks for the same page again.
        /// </summary>
        private int _currentPage = 1;
        /// <summary>
        /// Stays true until a page comes back with no items, and only a clearing load sets it back
        /// to true.
        /// </summary>
        private bool _goForNewRegisters = true;
        public ListSchedulesByCompanyViewModel(INavigation navigation, ClinicViewModel clinicViewModel)
        {
            _selectedClinic = clinicViewModel;
            CompanySchedules =
                new ObservableCollection<CompanySchedule>();
            // Not awaited, so the constructor returns while the first page is still loading and
            // the list fills in later.
            LoadDataAsync(true);
        }

        public ObservableCollection<CompanySchedule> CompanySchedules { get; set; }
        public ImageSource SelectedClinicImage
        {
            get { return _selectedClinicImage; }
            set
            {
                if (_selectedClinicImage != value)
                {
                    _selectedClinicImage = value;
                    NotifyPropertyChanged("SelectedClinicImage");
                }
            }
        }

        public async Task LoadDataAsync(bool clear)
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                // Clearing resets the list, the page counter and the more-pages flag together, so
                // the next request starts from page 1 with an empty list.
                if(clear == true)
                {
                    this.CompanySchedules.Clear();
                    _currentPage = 1;
                    _goForNewRegisters = true;
                }

                var currentUser = GartaDorAppMessagesApplication.CurrentUsers.FirstOrDefault(x => !string.IsNullOrEmpty(x.AccessToken));
                var response = await APIHelper.ListSchedulesByUser(currentUser, _selectedClinic.Id, this._currentPage);
                if (response.Error == null)
                {
                    // Example: page 1 returns 10 items, so the counter becomes 2 and the next
                    // NewPageCommand asks for page 2. If that page returns 0 items, the flag turns
                    // false.
                    _currentPage++;
                    // Once the flag is false, non-clearing loads still call the API and advance
                    // the counter but add nothing.
                    if(_goForNewRegisters)
                    {
                        foreach (var item in response.Response)
                        {
                            this.CompanySchedules.Add(item);
                        }

                        if (response.Response.Count == 0)
                            _goForNewRegisters = false;
                    }
                }
                else
                    UserDialogs.Instance.Alert(response.Error.Message, "Erro");
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                // Network failures get a fixed connectivity message, and any other exception shows
                // its own message below.
                UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet.");
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message);
            }

            // Reached after the try and both catches, so the busy flag and the loading dialog are
            // cleared on success and on failure.
            RunningOperation = false;
            UserDialogs.Instance.HideLoading();
        }

        public ICommand CancelScheduleCommand
        {
            get
            {
                return new Command(async (id) =>
                {
                    UserDialogs.Instance.ShowLoading();
                    try
                    {
                        var currentUser = GartaDorAppMessagesApplication.CurrentUsers.FirstOrDefault(x => !string.IsNullOrEmpty(x.AccessToken));
                        // The command parameter must be a boxed int, and anything else throws
                        // InvalidCastException, which the general catch shows as an alert. Passing
                        // false refuses the schedule.
                        var response = await APIHelper.ConfirmSchedule(currentUser, (int)id, false);
                        if (response.Error == null)
                        {
                            UserDialogs.Instance.Alert("O agendamento foi recusado com sucesso.", "Agendamento recusado");
                            RunningOperation = false;
                            // Reloads from page 1 so the changed schedule appears in its new
                            // state. The call is not awaited.
                            LoadDataAsync(true);
                        }
                        else
                            UserDialogs.Instance.Alert(response.Error.Message, "Erro");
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

        public ICommand ConfirmScheduleCommand
        {
            get
            {
                return new Command(async (id) =>
                {
                    UserDialogs.Instance.ShowLoading();
                    try
                    {
                        var currentUser = GartaDorAppMessagesApplication.CurrentUsers.FirstOrDefault(x => !string.IsNullOrEmpty(x.AccessToken));
                        // Same call as in the cancel command, but with true, which confirms the
                        // schedule.
                        var response = await APIHelper.ConfirmSchedule(currentUser, (int)id, true);
                        if (response.Error == null)
                        {
                            UserDialogs.Instance.Alert("O agendamento foi confirmado com sucesso.", "Agendamento confirmado");
                            RunningOperation = false;
                            LoadDataAsync(true);
                        }
                        else
                            UserDialogs.Instance.Alert(response.Error.Message, "Erro");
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

        public ICommand RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Discards the loaded pages and fetches again from page 1.
                    this.LoadDataAsync(true);
                });
            }
        }

        public ICommand NewPageCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Requests the page after the last one fetched and appends it to the existing
                    // list.
                    this.LoadDataAsync(false);
                });
            }
        }
    }
}
