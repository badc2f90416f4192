/*
 * Opens the page that a notification's clinic, message, type and schedule ids point to, on top of
 * the selected tab of this tabbed main page. The constructor keeps those ids and, when a message
 * id is given, waits for the application's CurrentUsersLoaded event, because the API calls need a
 * loaded user who serves the clinic. The handler then picks one of three loaders. Each loader
 * marks the current tab's view model busy, pushes the target page, and then clears the ids and the
 * static guard so the same link is not opened twice. Switching tabs keeps the title in step and
 * refreshes the user on MyInfoPage.
 */
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIRequest;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.ViewModels;
using GartaDor.AppMessages.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Views
{
    public partial class MainPage : CustomTabbedPage
    {
        /// <summary>
        /// Pending link values; set to null after any loader has run, whether or not it pushed a
        /// page.
        /// </summary>
        string _clinicId;
        string _messageId;
        string _messageType;
        string _scheduleId;
        /// <summary>
        /// Static, so every MainPage instance shares it: while one instance is loading, another
        /// instance's handler skips its push.
        /// </summary>
        static bool _alreadyPush;

        public MainPage(string clinicId, string messageId, string messageType, string scheduleId)
        {
            try
            {
                InitializeComponent();
                _clinicId = clinicId;
                _messageId = messageId;
                _messageType = messageType;
                _scheduleId = scheduleId;

                BackgroundColor = Color.FromHex("#004783");
                // The tabbed page shows the selected tab's title, and MainPage_CurrentPageChanged
                // keeps it in step afterwards.
                Title = CurrentPage.Title;
                CurrentPageChanged += MainPage_CurrentPageChanged;
                NavigationPage.SetBackButtonTitle(this, "");

                // Without a message id no handler is added, so no page opens even if a schedule id
                // was passed.
                if (!string.IsNullOrEmpty(messageId))
                {
                    GartaDorAppMessagesApplication.CurrentUsersLoaded += GartaDorAppMessagesApplication_CurrentUsersLoaded;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs when the user list is ready. The clinic, message and type ids must all be
        /// non-empty, the schedule id may be empty, and no other push may be under way.
        /// </summary>
        async void GartaDorAppMessagesApplication_CurrentUsersLoaded(object sender, EventArgs e)
        {
            GartaDorAppMessagesApplication.CurrentUsersLoaded -= GartaDorAppMessagesApplication_CurrentUsersLoaded;
            // Only the first raise of CurrentUsersLoaded is handled: the page stops listening here.
            if (!string.IsNullOrEmpty(_clinicId) && !string.IsNullOrEmpty(_messageId) && !string.IsNullOrEmpty(_messageType) && !_alreadyPush)
            {
                // Set before the first await, so another MainPage's handler that runs in the
                // meantime sees it and skips.
                _alreadyPush = true;
                int messageTypeVal;
                // A non-numeric type leaves messageTypeVal at 0, so "abc", for example, goes to
                // LoadMessageAsync.
                Int32.TryParse(_messageType, out messageTypeVal);

                // A schedule id ("0" when absent) opens the schedule status. Otherwise type 5
                // opens procedure preparation, and every other type is a message or a form.
                if (!string.IsNullOrEmpty(_scheduleId) && _scheduleId != "0")
                {
                    await LoadScheduleListAsync(_clinicId, _messageId, _scheduleId);
                }
                else if (messageTypeVal != 5)
                {
                    await LoadMessageAsync(_clinicId, _messageId);
                }
                else
                {
                    await LoadProcedureAsync(_clinicId);
                }
            }
        }

        /// <summary>
        /// Finds the company with the given id among those the API returns for the user and opens
        /// its procedure preparation page.
        /// </summary>
        async Task LoadProcedureAsync(string clinicId)
        {
            BaseViewModel viewModel = null;
            try
            {
                // The busy indicator belongs to whichever tab is shown now. If that tab's context
                // is not a BaseViewModel, nothing loads, but the ids are still cleared below.
                viewModel = CurrentPage.BindingContext as BaseViewModel;
                if (viewModel != null)
                {
                    viewModel.RunningOperation = true;
                    // Picks the first loaded user whose clinic list holds the id, compared as
                    // text. If there is none, the method only clears the busy flag.
                    var currentUserForClinic = GartaDorAppMessagesApplication.CurrentUsers.Where(x => x.Clinics.Any(y => y.ToString() == clinicId)).FirstOrDefault();
                    if (currentUserForClinic != null)
                    {
                        var companiesResponse = await APIHelper.GetCompanies(currentUserForClinic);
                        if (companiesResponse.Error == null)
                        {
                            foreach (var clinic in companiesResponse.Response)
                            {
                                // A clinic id that is not an integer throws here and ends in the
                                // alert in the catch block.
                                if (clinic.Id == int.Parse(clinicId))
                                {
                                    await CurrentPage.Navigation.PushAsync(new PreparationProcedurePage(currentUserForClinic, clinic));
                                }
                            }
                        }
                    }
                    viewModel.RunningOperation = false;
                }
            }
            catch (Exception ex)
            {
                // The tab that was busy, even if another tab is shown by now.
                if (viewModel != null)
                    viewModel.RunningOperation = false;
                // Shows the exception text to the user instead of letting it escape the async void
                // handler that awaited this method.
                Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message);
            }
            // Reached on success and on failure alike, so the guard is always released and the
            // link cannot fire again.
            _alreadyPush = false;
            _clinicId = null;
            _messageId = null;
            _messageType = null;
            _scheduleId = null;
        }

        /// <summary>
        /// Opens one message, or opens a dynamic form when the stored type is "-10".
        /// </summary>
        async Task LoadMessageAsync(string clinicId, string messageId)
        {
            BaseViewModel viewModel = null;
            try
            {
                viewModel = CurrentPage.BindingContext as BaseViewModel;
                if (viewModel != null)
                {
                    viewModel.RunningOperation = true;
                    var currentUserForClinic = GartaDorAppMessagesApplication.CurrentUsers.Where(x => x.Clinics.Any(y => y.ToString() == clinicId)).FirstOrDefault();
                    if (currentUserForClinic != null)
                    {
                        // Reads the field, not a parameter. "-10" skips the message fetch and
                        // opens the form with a null third argument, so messageId is not used on
                        // that path.
                        if (_messageType == "-10")
                        {
                            await CurrentPage.Navigation.PushAsync(new DynamicFormPage(currentUserForClinic, Convert.ToInt32(clinicId), null));
                        }
                        else
                        {
                            // A message id that is not an integer throws here and ends in the
                            // alert.
                            var messageResponse = await APIHelper.GetMessage(currentUserForClinic, int.Parse(clinicId), int.Parse(messageId));
                            // On an API error no page opens and no alert is shown; the busy flag
                            // is simply cleared.
                            if (messageResponse.Error == null)
                            {
                                // The icon comes from the type returned by the server, not from
                                // the type in the link.
                                ImageSource imageSource = APIHelper.GetMessageTypeIcon(messageResponse.Response.MessageType);
                                await CurrentPage.Navigation.PushAsync(new MessageDetailPage(currentUserForClinic, messageResponse.Response, imageSource));
                            }
                        }
                    }
                    viewModel.RunningOperation = false;
                }
            }
            catch (Exception ex)
            {
                if (viewModel != null)
                    viewModel.RunningOperation = false;
                Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message);
            }
            _alreadyPush = false;
            _clinicId = null;
            _messageId = null;
            _messageType = null;
            _scheduleId = null;
        }

        /// <summary>
        /// Uses the same user and company lookup as LoadProcedureAsync but opens the schedule
        /// status page; messageId and scheduleId are passed in but not used in the body.
        /// </summary>
        async Task LoadScheduleListAsync(string clinicId, string messageId, string scheduleId)
        {
            BaseViewModel viewModel = null;
            try
            {
                viewModel = CurrentPage.BindingContext as BaseViewModel;
                if (viewModel != null)
                {
                    viewModel.RunningOperation = true;
                    var userWithToken = GartaDorAppMessagesApplication.CurrentUsers.Where(x => x.Clinics.Any(y => y.ToString() == clinicId)).FirstOrDefault();
                    if (userWithToken != null)
                    {
                        var clinicsResponse = await APIHelper.GetCompanies(userWithToken);
                        if (clinicsResponse.Error == null)
                        {
                            foreach (var clinic in clinicsResponse.Response)
                            {
                                if (clinic.Id == int.Parse(clinicId))
                                {
                                    await CurrentPage.Navigation.PushAsync(new ScheduleStatusPage(userWithToken, clinic));
                                }
                            }
                        }
                    }
                    viewModel.RunningOperation = false;
                }
            }
            catch (Exception ex)
            {
                if (viewModel != null)
                    viewModel.RunningOperation = false;
                Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message);
            }
            _alreadyPush = false;
            _clinicId = null;
            _messageId = null;
            _messageType = null;
            _scheduleId = null;
        }

        /// <summary>
        /// Keeps the bar title matching the newly selected tab and refreshes the user shown on
        /// MyInfoPage each time that tab is selected.
        /// </summary>
        void MainPage_CurrentPageChanged(object sender, EventArgs e)
        {
            Title = CurrentPage.Title;
            if (CurrentPage is MyInfoPage)
            {
                ((MyInfoPage)CurrentPage).UpdateCurrentUser();
            }
        }
    }
}
