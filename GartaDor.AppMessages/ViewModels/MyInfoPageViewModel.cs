/*
 * Lets the user view and edit the name and email of the stored account, change its password and
 * open the page for adding a clinic. LoadData takes the first entry of the application's
 * CurrentUsers list, copies its name and email into editable fields and sets two opposite flags
 * that say whether a user exists. The update commands send the edited values through APIHelper. On
 * success they write the values back into that same user object and save the whole user list as
 * JSON in the platform preferences. InfoPress and PassPress switch between the info panel and the
 * password panel by swapping visibility flags and button colors.
 */
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.Views;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels
{
    public class MyInfoPageViewModel : BaseViewModel
    {
        /// <summary>
        /// The user object taken from CurrentUsers. Edits are written into it directly, so the
        /// shared list holds them before it is saved.
        /// </summary>
        CurrentUser _currentUser;
        Clinic _clinic;
        INavigation _navigation;
        /// <summary>
        /// The info panel starts visible, matching the initial button colors below: the active pair
        /// on the info button and the inactive pair on the password button.
        /// </summary>
        bool _infoIsVisible = true;
        bool _hasTokenUser;
        bool _hasNotTokenUser;
        private string _email;
        private string _name;
        private string _password;
        private string _passwordConfirmation;
        bool _passIsVisible = false;
        private string _backgroundBtnInfo = "#004783";
        private string _textColorBtnInfo = "#FFFFFF";
        private string _backgroundBtnPass = "#f2f2f2";
        private string _textColorBtnPass = "#9c9c9c";
        public override string Title
        {
            get { return "Informações"; }
        }

        public CurrentUser CurrentUser
        {
            get { return _currentUser; }
            // Setting a user copies its name and email into the editable fields, which raise their
            // own notifications. A null user leaves the fields unchanged, and this property raises
            // no notification itself.
            set
            {
                _currentUser = value;
                if (_currentUser != null)
                {
                    Name = _currentUser.Name;
                    Email = _currentUser.Email;
                }
            }
        }

        public Clinic Clinic
        {
            get { return _clinic; }
            set
            {
                _clinic = value;
                NotifyPropertyChanged("Clinic");
            }
        }

        /// <summary>
        /// The clinic is optional. LoadData runs synchronously, so the fields are filled before the
        /// constructor returns.
        /// </summary>
        public MyInfoPageViewModel(INavigation navigation, Clinic clinic = null)
        {
            _navigation = navigation;
            Clinic = clinic;
            LoadData();
        }

        public bool HasTokenUser
        {
            get { return _hasTokenUser; }
            set
            {
                if (_hasTokenUser != value)
                {
                    _hasTokenUser = value;
                    NotifyPropertyChanged("HasTokenUser");
                }
            }
        }

        public bool HasNotTokenUser
        {
            get { return _hasNotTokenUser; }
            set
            {
                if (_hasNotTokenUser != value)
                {
                    _hasNotTokenUser = value;
                    NotifyPropertyChanged("HasNotTokenUser");
                }
            }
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

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged("Name");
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

        public string PasswordConfirmation
        {
            get { return _passwordConfirmation; }
            set
            {
                if (_passwordConfirmation != value)
                {
                    _passwordConfirmation = value;
                    NotifyPropertyChanged("PasswordConfirmation");
                }
            }
        }

        public bool InfoIsVisible
        {
            get { return _infoIsVisible; }
            set
            {
                if (_infoIsVisible != value)
                {
                    _infoIsVisible = value;
                    NotifyPropertyChanged("InfoIsVisible");
                }
            }
        }

        public bool PassIsVisible
        {
            get { return _passIsVisible; }
            set
            {
                if (_passIsVisible != value)
                {
                    _passIsVisible = value;
                    NotifyPropertyChanged("PassIsVisible");
                }
            }
        }

        public string BackgroundBtnInfo
        {
            get { return _backgroundBtnInfo; }
            set
            {
                if (_backgroundBtnInfo != value)
                {
                    _backgroundBtnInfo = value;
                    NotifyPropertyChanged("BackgroundBtnInfo");
                }
            }
        }

        public string TextColorBtnInfo
        {
            get { return _textColorBtnInfo; }
            set
            {
                if (_textColorBtnInfo != value)
                {
                    _textColorBtnInfo = value;
                    NotifyPropertyChanged("TextColorBtnInfo");
                }
            }
        }

        public string BackgroundBtnPass
        {
            get { return _backgroundBtnPass; }
            set
            {
                if (_backgroundBtnPass != value)
                {
                    _backgroundBtnPass = value;
                    NotifyPropertyChanged("BackgroundBtnPass");
                }
            }
        }

        public string TextColorBtnPass
        {
            get { return _textColorBtnPass; }
            set
            {
                if (_textColorBtnPass != value)
                {
                    _textColorBtnPass = value;
                    NotifyPropertyChanged("TextColorBtnPass");
                }
            }
        }

        public void LoadData()
        {
            // Takes the first stored user whether or not it has an access token, and an empty list
            // gives null.
            CurrentUser = GartaDorAppMessagesApplication.CurrentUsers.FirstOrDefault();
            if (CurrentUser != null)
            {
                // LoadData always sets the two flags to opposite values.
                HasTokenUser = true;
                HasNotTokenUser = false;
            }
            else
            {
                HasTokenUser = false;
                HasNotTokenUser = true;
            }
        }

        public ICommand UpdateInfoCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The loading dialog wraps the whole call. Network exceptions get a
                    // connectivity message, and other exceptions show their own text.
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                    try
                    {
                        // Sends the edited fields. The local user changes only after the server
                        // reports no error, so a failed call leaves it as it was.
                        var response = await APIHelper.UpdateClientInfo(_currentUser, Name, Email);
                        if (response.Error == null)
                        {
                            _currentUser.Email = Email;
                            _currentUser.Name = Name;
                            // Saves the whole CurrentUsers list, not just this user, under the
                            // "currentUsers" key, so the stored list matches the edit.
                            DependencyService.Get<IUserPreferences>().PutString("currentUsers", JsonConvert.SerializeObject(GartaDorAppMessagesApplication.CurrentUsers));
                            Acr.UserDialogs.UserDialogs.Instance.Alert("Dados salvos com sucesso.", "Sucesso");
                            // Re-reads the first stored user, which copies the saved name and
                            // email back into the fields.
                            LoadData();
                        }
                        else
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.Error.Message, "Erro");
                    }
                    catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet.");
                    }
                    catch (Exception ex)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message);
                    }

                    // Reached on every path through the try and its catches, so the busy flag and
                    // the loading dialog are cleared after success or failure.
                    RunningOperation = false;
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                });
            }
        }

        public ICommand InfoPress
        {
            get
            {
                return new Command(async () =>
                {
                    // Acts only when the info panel is hidden, so pressing the active tab again
                    // changes nothing. It shows the info panel and moves the active color pair to
                    // the info button.
                    if (InfoIsVisible == false)
                    {
                        InfoIsVisible = true;
                        PassIsVisible = false;

                        BackgroundBtnInfo = "#004783";
                        TextColorBtnInfo = "#FFFFFF";
                        BackgroundBtnPass = "#f2f2f2";
                        TextColorBtnPass = "#9c9c9c";
                    }
                });
            }
        }

        public ICommand PassPress
        {
            get
            {
                return new Command(async () =>
                {
                    // Mirror of InfoPress: it shows the password panel and moves the active color
                    // pair to the password button.
                    if (PassIsVisible == false)
                    {
                        InfoIsVisible = false;
                        PassIsVisible = true;

                        BackgroundBtnInfo = "#f2f2f2";
                        TextColorBtnInfo = "#9c9c9c";
                        BackgroundBtnPass = "#004783";
                        TextColorBtnPass = "#FFFFFF";
                    }
                });
            }
        }

        public ICommand UpdatePasswordCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Checked before any loading dialog or API call. The comparison is exact and
                    // case-sensitive, and null does not equal an empty string.
                    if (Password != PasswordConfirmation)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Alert("A senha e a confirmação não estão iguais.", "Erro");
                        return;
                    }

                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                    try
                    {
                        // Sends only the new password for the current user. On an error response,
                        // the local user keeps the old one.
                        var response = await APIHelper.UpdateClientPassword(_currentUser, Password);
                        if (response.Error == null)
                        {
                            // Keeps the stored user's password in step with the server before the
                            // list is saved.
                            _currentUser.Password = Password;
                            DependencyService.Get<IUserPreferences>().PutString("currentUsers", JsonConvert.SerializeObject(GartaDorAppMessagesApplication.CurrentUsers));
                            // Both fields are cleared after a successful change, so the form is
                            // empty again.
                            Password = string.Empty;
                            PasswordConfirmation = string.Empty;
                            Acr.UserDialogs.UserDialogs.Instance.Alert("Senha atribuída com sucesso.", "Sucesso");
                        }
                        else
                            Acr.UserDialogs.UserDialogs.Instance.Alert(response.Error.Message, "Erro");
                    }
                    catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet.");
                    }
                    catch (Exception ex)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message);
                    }

                    RunningOperation = false;
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                });
            }
        }

        public ICommand AddClientCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // A new page instance is created on each press and pushed onto the
                        // constructor's navigation. No loading dialog is shown because no API call
                        // is made here, and any exception from creating or pushing the page shows
                        // as an alert.
                        AddClinicPage addClinicPage = new AddClinicPage();
                        await _navigation.PushAsync(addClinicPage);
                    }
                    catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet.");
                    }
                    catch (Exception ex)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message);
                    }
                });
            }
        }
    }
}
