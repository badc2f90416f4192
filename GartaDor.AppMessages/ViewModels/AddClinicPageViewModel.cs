/*
 * Adds or replaces an account on the phone from an email and a password. AddClientCommand logs in
 * and, on success, fills a CurrentUser from the client and company calls. It then stores the whole
 * account list as JSON in the preference currentUsers, registers the push token if one is known
 * and closes the page. A refused login or an error envelope shows its message and leaves the page
 * open, and network failures and other exceptions become alerts. The loading indicator is hidden
 * on every path, since the catches do not rethrow.
 */
using Acr.UserDialogs;
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels
{
    /// <summary>
    /// Adds an account to the phone: logs in with email and password, fills the account from the
    /// API and saves the accounts.
    /// </summary>
    public class AddClinicPageViewModel : BaseViewModel
    {
        INavigation _navigation;
        private string _email;
        private string _password;

        public override string Title
        {
            get { return "Adicionar conta"; }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    NotifyPropertyChanged("Email");
                }
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    NotifyPropertyChanged("Password");
                }
            }
        }

        public AddClinicPageViewModel(INavigation navigation)
        {
            _navigation = navigation;
        }

        public ICommand AddClientCommand
        {
            get
            {
                return new Command(async () =>
                {
                    UserDialogs.Instance.ShowLoading();
                    try
                    {
                        var login = await APIHelper.LoginAsync(Email, Password);
                        // A refused login fills error and leaves access_token null. Failing
                        // statuses other than 400 throw instead and reach the catches below.
                        if (login.error != null)
                            UserDialogs.Instance.Alert(login.error_description, "Erro");
                        else
                        {
                            // The password is kept with the account, and the token lets the next
                            // two calls authenticate before the account is saved.
                            var currentUser = new CurrentUser { Email = Email, Password = Password, AccessToken = login.access_token };
                            var client = await APIHelper.GetClient(currentUser);
                            var companies = await APIHelper.GetCompanies(currentUser);
                            // When both calls fail, the client's error is the one shown.
                            if (client.Error != null || companies.Error != null)
                                UserDialogs.Instance.Alert((client.Error ?? companies.Error).Message, "Erro");
                            else
                            {
                                currentUser.Name = client.Response.Name;
                                currentUser.PhoneNumber = client.Response.PhoneNumber;
                                // Only the ids of the companies are kept; for example, companies
                                // with ids 3 and 8 give Clinics [3, 8].
                                currentUser.Clinics = companies.Response.Select(x => x.Id).ToList();

                                // An account already on the phone with this email is replaced in place.
                                var currentUsers = GartaDorAppMessagesApplication.CurrentUsers;
                                // The email match ignores case, so the same address typed with
                                // different capitals replaces the same account.
                                var index = currentUsers.FindIndex(x => string.Equals(x.Email, Email, StringComparison.OrdinalIgnoreCase));
                                if (index >= 0)
                                    currentUsers[index] = currentUser;
                                else
                                    currentUsers.Add(currentUser);
                                // The whole list is written, not only the new account, replacing
                                // what the preference held before.
                                DependencyService.Get<IUserPreferences>().PutString("currentUsers", JsonConvert.SerializeObject(currentUsers));
                                // The phone's push token, kept at start or on a refresh, is registered for the new account.
                                if (!string.IsNullOrEmpty(GartaDorAppMessagesApplication.FCMToken))
                                    await APIHelper.AddClientFCMToken(currentUser, GartaDorAppMessagesApplication.FCMToken);

                                // The page closes only after a full success, so every failure
                                // leaves the user on the page to try again.
                                await _navigation.PopAsync();
                            }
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

                    // Reached after a success and after every caught failure, so the loading shown
                    // above is dismissed on each of these paths.
                    RunningOperation = false;
                    UserDialogs.Instance.HideLoading();
                });
            }
        }
    }
}
