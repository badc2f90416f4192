/*
 * Pages through one account's messages at one clinic. Each LoadDataAsync call asks the API for
 * _currentPage and appends the rows, while a refresh clears them and starts again at page 1. The
 * paging state in _currentPage and _goForNewRegisters is shared by the refresh and new-page
 * commands. Opening a message fetches it in full and pushes MessageDetailPage. Type -10 instead
 * pushes DynamicFormPage with a null ActionsViewModel, so that page skips its header re-check.
 */
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.ViewModels.ListViewModels;
using GartaDor.AppMessages.Views;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels
{
    /// <summary>
    /// One account's messages at one clinic, a page at a time.
    /// </summary>
    public class ListMessagesByClinicViewModel : BaseViewModel
    {
        INavigation _navigation;
        private Clinic _clinic;
        private CurrentUser _actualUser;
        private ClinicMessagesViewModel _selectedMessage;
        /// <summary>
        /// The next page to request, starting at 1.
        /// </summary>
        private int _currentPage = 1;
        /// <summary>
        /// Becomes false once a page comes back empty. Later pages are still requested, but their
        /// rows are not added.
        /// </summary>
        private bool _goForNewRegisters = true;

        public override string Title
        {
            get { return "Mensagens"; }
        }

        public Clinic Clinic
        {
            get { return _clinic; }
            set
            {
                if (_clinic != value)
                {
                    _clinic = value;
                    NotifyPropertyChanged("Clinic");
                }
            }
        }

        public CurrentUser ActualUser
        {
            get { return _actualUser; }
            set
            {
                if (_actualUser != value)
                {
                    _actualUser = value;
                    NotifyPropertyChanged("ActualUser");
                }
            }
        }

        public ClinicMessagesViewModel SelectedMessage
        {
            get { return _selectedMessage; }
            set
            {
                if (_selectedMessage != value)
                {
                    _selectedMessage = value;
                    NotifyPropertyChanged("SelectedMessage");
                }
            }
        }

        public ObservableCollection<ClinicMessagesViewModel> Messages { get; set; }

        public ListMessagesByClinicViewModel(Clinic clinic, INavigation navigation, Tuple<CurrentUser, int> item)
        {
            _navigation = navigation;
            Clinic = clinic;
            // Only the account is taken from the tuple.
            ActualUser = item.Item1;
            Messages = new ObservableCollection<ClinicMessagesViewModel>();
        }

        public async Task LoadDataAsync(bool clear)
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                // A refresh resets both parts of the paging state along with the rows.
                if (clear == true)
                {
                    this.Messages.Clear();
                    _currentPage = 1;
                    _goForNewRegisters = true;
                }

                var response = await APIHelper.GetMessagesByClinic(ActualUser, Clinic.Id, this._currentPage);
                if (response.Error == null)
                {
                    // The page advances only on success, so after an error the next call asks for
                    // the same page again. For example, pages 1 and 2 with rows and an empty page
                    // 3 leave _currentPage at 4 and the flag false. The next call then asks for
                    // page 4 and adds nothing.
                    _currentPage++;
                    if (_goForNewRegisters)
                    {
                        // Dates come in UTC and are shown in the phone's time, as on the message page.
                        var offset = new DateTimeOffset(DateTime.Now).Offset;
                        // The offset is the phone's current one, applied to every date. For
                        // example, 12:00 UTC with an offset of -03:00 shows as 09:00.
                        foreach (var item in response.Response)
                        {
                            // Unread messages are bold, and the icon comes from the message type.
                            this.Messages.Add(new ClinicMessagesViewModel
                            {
                                Title = item.Title,
                                SentDate = item.SentDate.Add(offset),
                                MessageId = item.MessageId,
                                MessageType = item.MessageType,
                                IsImportant = item.IsImportant,
                                MessageTypeText = item.MessageTypeText,
                                Read = item.Read,
                                MessageTypeImage = APIHelper.GetMessageTypeIcon(item.MessageType),
                                TheFontAtribute = item.Read ? FontAttributes.None : FontAttributes.Bold
                            });
                        }

                        // An empty page stops further appends until a refresh.
                        if (response.Response.Count == 0)
                            _goForNewRegisters = false;
                    }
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
        }

        public async Task NavigateToMessageDetail()
        {
            // The selection is copied so the whole method uses one message even if SelectedMessage
            // changes during the awaits.
            var message = SelectedMessage;
            if (message == null)
                return;

            // Type -10 is a pending form, opened as the notification opens it.
            if (message.MessageType == -10)
            {
                await _navigation.PushAsync(new DynamicFormPage(ActualUser, Clinic.Id, null));
                return;
            }

            // The loading dialog covers only the fetch; the form branch has already returned.
            UserDialogs.Instance.ShowLoading();
            try
            {
                var response = await APIHelper.GetMessage(ActualUser, Clinic.Id, message.MessageId);
                if (response.Error == null)
                {
                    ImageSource imageSource = APIHelper.GetMessageTypeIcon(response.Response.MessageType);
                    // The icon is taken from the fetched message's type rather than from the row.
                    await _navigation.PushAsync(new MessageDetailPage(ActualUser, response.Response, imageSource));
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
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Started without awaiting. LoadDataAsync catches its own exceptions and hides
                    // the loading dialog itself.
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
                    // Asks for the next page. It adds nothing once an empty page has been seen.
                    this.LoadDataAsync(false);
                });
            }
        }
    }
}
