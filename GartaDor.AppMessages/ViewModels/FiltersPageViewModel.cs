/*
 * Loads the company types, asking only the first account that has an access token, and lists them
 * for picking. Picking a type, or the clear command with a new empty CompanyType, broadcasts the
 * type's id and name through MessagingCenter and then pops back. The constructor starts the load
 * without awaiting it, so CompanyTypes fills after the page shows.
 */
using Acr.UserDialogs;
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using System;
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
    /// The company types to filter the clinic list by. The choice goes to App through the
    /// "FilterClinics" and "UpdateFilterName" messages, then the page returns to the list.
    /// </summary>
    public class FiltersPageViewModel : BaseViewModel
    {
        INavigation _navigation;
        ClinicListPageViewModel _clinicListPageViewModel;
        private string _filterName;
        /// <summary>
        /// Holds the picked type. Change notifications fire only when it is a different instance.
        /// </summary>
        private CompanyType _selectedType;

        public override string Title
        {
            get { return "Filtros"; }
        }

        public ObservableCollection<CompanyType> CompanyTypes { get; set; }

        public CompanyType SelectedType
        {
            get { return _selectedType; }
            set
            {
                if (_selectedType != value)
                {
                    _selectedType = value;
                    NotifyPropertyChanged("SelectedType");
                }
            }
        }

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

        public FiltersPageViewModel(INavigation navigation, ClinicListPageViewModel clinicListPageViewModel, string filterName)
        {
            _navigation = navigation;
            _clinicListPageViewModel = clinicListPageViewModel;
            FilterName = filterName;
            CompanyTypes = new ObservableCollection<CompanyType>();
            LoadDataAsync();
        }

        public async Task LoadDataAsync()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                // Only one account is asked: the first whose AccessToken is not empty.
                var currentUser = GartaDorAppMessagesApplication.CurrentUsers.FirstOrDefault(x => !string.IsNullOrEmpty(x.AccessToken));
                var response = await APIHelper.GetCompanyTypes(currentUser);
                if (response.Error == null)
                {
                    // Types are appended. The constructor calls this once on a new, empty
                    // collection.
                    foreach (var item in response.Response)
                        CompanyTypes.Add(item);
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

        /// <summary>
        /// Keeps only the clinics of that type. An empty id clears the filter.
        /// </summary>
        public async Task NavigateToCompanies(CompanyType type)
        {
            // Both messages are sent before the pop. MessagingCenter calls its subscribers
            // synchronously, so they have the new filter before the list page shows again.
            MessagingCenter.Send<string>(type.Id.ToString(), "FilterClinics");
            // A null Name goes as an empty string. The clinic list shows an empty filter name as
            // "Todas".
            MessagingCenter.Send<string>(type.Name ?? string.Empty, "UpdateFilterName");
            await _navigation.PopAsync();
        }

        public ICommand FilterCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The new CompanyType has default Id and Name, which is what clears the
                    // filter.
                    await NavigateToCompanies(new CompanyType());
                });
            }
        }
    }
}
