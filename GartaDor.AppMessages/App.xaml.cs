/*
 * Starts the app by restoring the saved user list from preferences as JSON, putting the main page
 * in a navigation stack, and then logging each user in again in the background. It also subscribes
 * to two string messages. One sets the company-type filter. The other stores a filter name and
 * reloads the clinic list on the page just below the top of the stack.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using GartaDor.AppMessages.Controls;
using System.Threading.Tasks;
using GartaDor.AppMessages.ViewModels;
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.Service;
using Acr.UserDialogs;
using GartaDor.AppMessages.Views;
using Newtonsoft.Json;

namespace GartaDor.AppMessages
{
    public partial class App : Application
    {
        /// <summary>
        /// Users are logged in one after another, using Token when present and email/password
        /// otherwise. A response with error set leaves that user's old AccessToken in place.
        /// CurrentUsersLoaded is raised once after the loop, even if some logins failed.
        /// </summary>
        private async Task RemakeLoginAsync()
        {
            foreach (CurrentUser currentUser in GartaDorAppMessagesApplication.CurrentUsers)
            {
                if (!string.IsNullOrEmpty(currentUser.Token))
                {
                    LoginResponse retorno = await APIHelper.LoginAsync(currentUser.Token, null);
                    if (retorno.error == null)
                        currentUser.AccessToken = retorno.access_token;
                }
                else
                {
                    LoginResponse retorno = await APIHelper.LoginAsync(currentUser.Email, currentUser.Password);
                    if (retorno.error == null)
                        currentUser.AccessToken = retorno.access_token;
                }
            }
            GartaDorAppMessagesApplication.RaiseCurrentUsersLoaded();
        }

        public App(string clinicId, string messageId, string messageType, string scheduleId)
        {
            InitializeComponent();

            string currentUsers = DependencyService.Get<IUserPreferences>().GetString("currentUsers");
            // With no saved string, CurrentUsers keeps whatever it already held.
            if (!string.IsNullOrEmpty(currentUsers))
                GartaDorAppMessagesApplication.CurrentUsers = JsonConvert.DeserializeObject<List<CurrentUser>>(currentUsers);

            var navigationPage = new NavigationPage()
            {
                BarBackgroundColor = Color.FromHex("#004783"),
                BarTextColor = Color.FromHex("#FFFFFF"),
                Title = string.Empty
            };

            var mainPage = new MainPage(clinicId, messageId, messageType, scheduleId);

            navigationPage.PushAsync(mainPage);

            MainPage = navigationPage;

            // Not awaited, so the main page shows while logins still run and AccessToken may be
            // stale. It starts after MainPage, which listens for CurrentUsersLoaded.
            RemakeLoginAsync();

            MessagingCenter.Subscribe<string>(this, "FilterClinics", (param) =>
            {
                // A null or empty param clears the filter. Otherwise the param is parsed as an
                // integer, so "3" becomes 3.
                GartaDorAppMessagesApplication.CompanyTypeId = String.IsNullOrEmpty(param) ? (int?)null : Convert.ToInt32(param);

            });

            MessagingCenter.Subscribe<string>(this, "UpdateFilterName", async (param) =>
            {
                GartaDorAppMessagesApplication.FilterName = param;
                // Assumes at least two pages on the stack and takes the one under the top. For a
                // stack of MainPage, a clinic list page and a filter page, this yields the clinic
                // list page.
                var clinicListPage = navigationPage.Navigation.NavigationStack[navigationPage.Navigation.NavigationStack.Count - 2] as ContentPage;

                if (clinicListPage != null)
                {
                    // Only direct children of the page's layout whose exact type is
                    // ClinicListControl match, and the first one is used.
                    var clinicList = (clinicListPage.Content as Layout<View>).Children.FirstOrDefault(x => x.GetType() == typeof(ClinicListControl)) as ClinicListControl;

                    if (clinicList != null)
                        await (clinicList.BindingContext as ClinicListPageViewModel).LoadDataAsync();
                }
            });
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
