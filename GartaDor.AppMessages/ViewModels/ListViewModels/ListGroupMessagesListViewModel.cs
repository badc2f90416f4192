/*
 * Backs one group row in a messages list: it holds the selected clinic, a user tuple and an unread
 * count, and its command opens that clinic's message page on the stored navigation. Only
 * UnreadMessages can raise PropertyChanged, and only through UpdateUnreadMessages, so callers must
 * call it after changing the count.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.ViewModels;
using GartaDor.AppMessages.Views;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels.ListViewModels
{
    public class ListGroupMessagesListViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Passed unchanged to the ListMessagesByClinic page the command opens.
        /// </summary>
        public Tuple<CurrentUser,int> TupCurrentUser { get; set; }

        /// <summary>
        /// Plain auto-property without notification, so it must be set before the row is bound.
        /// </summary>
        public bool ShowBottomBoxView { get; set; }

        public int UnreadMessages { get; set; }

        public ClinicViewModel SelectedClinic { get; set; }

        public INavigation _navigation;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void UpdateUnreadMessages()
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UnreadMessages)));
        }
        public ListGroupMessagesListViewModel(INavigation navigation)
        {
            _navigation = navigation;
        }

        /// <summary>
        /// Each get builds a new Command; web or HTTP failures while pushing the page show a
        /// connection alert, and other exceptions show their own message.
        /// </summary>
        public ICommand GoToMessagesCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        await _navigation.PushAsync(new ListMessagesByClinic(SelectedClinic, TupCurrentUser));
                    }
                    catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
                    {
                        UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet.");
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.Alert(ex.Message);
                    }
                });
            }
        }

    }
}
