/*
 * Lists the clinics of every account that has an access token. Each account's companies are
 * fetched in turn, clinics shared by accounts are merged into one row, and the company type filter
 * kept on GartaDorAppMessagesApplication is applied. The first load waits for the application's
 * CurrentUsersLoaded event; the constructor subscribes to it and the handler drops it after one
 * call. Each load also stores on every account the ids of all its clinics, which
 * ListGroupMessagesViewModel reads to find the accounts of a clinic. Selecting a row pushes
 * ListGroupMessages, and the filter command pushes FiltersPage with this view model.
 */
using Acr.UserDialogs;
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels
{
    /// <summary>
    /// The clinics of every account with a token, one row per clinic, filtered by the company type
    /// chosen on FiltersPage.
    /// </summary>
    public class ClinicListPageViewModel : BaseViewModel
    {
        INavigation _navigation;
        private string _filterName;

        public override string Title
        {
            get { return "Clínicas"; }
        }

        public ObservableCollection<ClinicViewModel> Clinics { get; set; }

        public string FilterName
        {
            get { return _filterName; }
            set
            {
                if (_filterName != value)
                {
                    _filterName = value;
                    NotifyPropertyChanged("FilterName");
                }
            }
        }

        public ClinicListPageViewModel(INavigation navigation)
        {
            _navigation = navigation;
            Clinics = new ObservableCollection<ClinicViewModel>();
            // The first load runs before the saved accounts have logged in again.
            GartaDorAppMessagesApplication.CurrentUsersLoaded += CurrentUsersLoaded;
        }

        void CurrentUsersLoaded(object sender, EventArgs e)
        {
            // Unsubscribing first makes this handler run once, so later user loads don't start
            // another list load.
            GartaDorAppMessagesApplication.CurrentUsersLoaded -= CurrentUsersLoaded;
            LoadDataAsync();
        }

        public async Task LoadDataAsync()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                // An empty filter name is shown as "Todas".
                FilterName = string.IsNullOrEmpty(GartaDorAppMessagesApplication.FilterName) ? "Todas" : GartaDorAppMessagesApplication.FilterName;
                // A null type id keeps every clinic.
                var typeId = GartaDorAppMessagesApplication.CompanyTypeId;
                // The rows are built apart and shown at the end, so a clinic of two accounts sums
                // their unread messages in one row.
                var clinics = new List<ClinicViewModel>();
                foreach (var currentUser in GartaDorAppMessagesApplication.CurrentUsers.Where(x => !string.IsNullOrEmpty(x.AccessToken)).ToList())
                {
                    var response = await APIHelper.GetCompanies(currentUser);
                    // A failed account gets its own alert and the loop goes on with the next
                    // account.
                    if (response.Error == null)
                    {
                        // These are the ids of all the account's clinics, taken before the type
                        // filter. For example, an account with clinics 3 and 5 and a filter that
                        // keeps only 3 still stores [3, 5].
                        currentUser.Clinics = response.Response.Select(x => x.Id).ToList();
                        foreach (var clinic in response.Response.Where(x => typeId == null || x.CompanyTypeId == typeId))
                        {
                            // Merging example: clinic 7 with 2 unread messages for one account and
                            // 3 for another gives one row with 5. The name and logo come from the
                            // first account that returned it.
                            var row = clinics.FirstOrDefault(x => x.Id == clinic.Id);
                            if (row != null)
                                row.UnreadMessages += clinic.UnreadMessages;
                            else
                                clinics.Add(new ClinicViewModel
                                {
                                    Id = clinic.Id,
                                    Name = clinic.Name,
                                    Logo = clinic.Logo,
                                    CompanyTypeId = clinic.CompanyTypeId,
                                    UnreadMessages = clinic.UnreadMessages,
                                    LogoImage = new UriImageSource() { Uri = new Uri(clinic.Logo), CachingEnabled = false }
                                });
                        }
                    }
                    else
                        UserDialogs.Instance.Alert(response.Error.Message, "Erro");
                }

                // The shown list is replaced only after every account has answered. If an
                // exception is thrown earlier, the old rows stay.
                Clinics.Clear();
                foreach (var clinic in clinics)
                    Clinics.Add(clinic);
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet.");
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message);
            }

            // Both catches swallow the exception, so this reset runs after success and failure
            // alike.
            RunningOperation = false;
            UserDialogs.Instance.HideLoading();
        }

        public async Task NavigateToGroup(ClinicViewModel clinic)
        {
            await _navigation.PushAsync(new ListGroupMessages(clinic));
        }

        public ICommand FilterCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Each read of FilterCommand builds a new Command that pushes FiltersPage with
                    // this view model.
                    await _navigation.PushAsync(new FiltersPage(this));
                });
            }
        }
    }
}
