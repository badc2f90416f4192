/*
 * For one clinic, asks each account that has an access token and lists that clinic among its
 * stored Clinics ids for its unread count there. One row is added per account. Those ids are
 * stored by ClinicListPageViewModel.LoadDataAsync, so an account appears here only after a clinic
 * list load has seen the clinic. Opening a row runs that row's own GoToMessagesCommand.
 */
using Acr.UserDialogs;
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.ViewModels.ListViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels
{
    /// <summary>
    /// One row per account of the clinic, with that account's unread messages there.
    /// </summary>
    public class ListGroupMessagesViewModel : BaseViewModel
    {
        INavigation _navigation;
        ClinicViewModel _clinic;

        public override string Title
        {
            get { return "Mensagens"; }
        }

        public ClinicViewModel Clinic
        {
            get { return _clinic; }
        }

        public ObservableCollection<ListGroupMessagesListViewModel> Groups { get; set; }

        public ListGroupMessagesViewModel(INavigation navigation, ClinicViewModel clinicViewModel)
        {
            _navigation = navigation;
            _clinic = clinicViewModel;
            Groups = new ObservableCollection<ListGroupMessagesListViewModel>();
        }

        /// <summary>
        /// When clear is false, the new rows are added after the existing ones.
        /// </summary>
        public async Task LoadDataAsync(bool clear)
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                if (clear)
                    Groups.Clear();

                // The filter is snapshotted with ToList before the awaits inside the loop.
                foreach (var currentUser in GartaDorAppMessagesApplication.CurrentUsers.Where(x => !string.IsNullOrEmpty(x.AccessToken) && x.Clinics.Contains(_clinic.Id)).ToList())
                {
                    var response = await APIHelper.GetClinicUnreadMessages(currentUser, _clinic.Id);
                    if (response.Error == null)
                    {
                        // The tuple has the shape that ListMessagesByClinicViewModel's constructor
                        // takes.
                        Groups.Add(new ListGroupMessagesListViewModel(_navigation)
                        {
                            TupCurrentUser = Tuple.Create(currentUser, response.Response.UnreadMessages),
                            UnreadMessages = response.Response.UnreadMessages,
                            SelectedClinic = _clinic,
                            ShowBottomBoxView = true
                        });
                    }
                    else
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
        }

        public Task NavigateToMessages(ListGroupMessagesListViewModel item)
        {
            // Runs synchronously and returns an already completed task.
            item.GoToMessagesCommand.Execute(null);
            return Task.CompletedTask;
        }
    }
}
