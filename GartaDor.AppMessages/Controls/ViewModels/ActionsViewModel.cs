/*
 * Backs the clinic header for one account and one clinic. Construction loads the logo when
 * Clinic.Logo is an absolute URL and starts, without waiting, a query whose answer sets
 * HasPendingQuestionnaire. Each command property builds a new Command that creates its target page
 * when run and pushes it on the navigation given to the constructor, showing any exception as an
 * alert. The form page gets this instance so it can ask again after the answers are sent.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.ViewModels;
using GartaDor.AppMessages.Views;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Controls.ViewModels
{
    /// <summary>
    /// View model of the clinic header: its logo and the commands that open the clinic's pages for
    /// one account. The form button shows while the API says a questionnaire is pending.
    /// </summary>
    public class ActionsViewModel : BaseViewModel
    {
        INavigation _navigation;
        bool _hasPendingQuestionnaire;

        public ActionsViewModel(INavigation navigation, CurrentUser currentUser, Clinic clinic)
        {
            _navigation = navigation;
            ActualUser = currentUser;
            Clinic = clinic;
            Uri logo;
            // A null, empty or relative logo leaves ClinicImage null, so the header shows no logo
            // instead of throwing.
            if (Uri.TryCreate(clinic.Logo, UriKind.Absolute, out logo))
                ClinicImage = new UriImageSource { Uri = logo, CachingEnabled = false };
            // Not awaited: the constructor returns at once and the button appears when the answer
            // arrives. Failures are caught inside, so none escape from here.
            CheckPendingQuestionnaireAsync();
        }

        public override string Title => "Comunicador";

        public CurrentUser ActualUser { get; }

        public Clinic Clinic { get; }

        public ImageSource ClinicImage { get; }

        public bool HasPendingQuestionnaire
        {
            get => _hasPendingQuestionnaire;
            set
            {
                if (_hasPendingQuestionnaire != value)
                {
                    _hasPendingQuestionnaire = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Asks the API again whether a questionnaire is pending; the form page calls it after
        /// sending the answers. A failure hides the button, leaving the alerts to the page.
        /// </summary>
        public async Task CheckPendingQuestionnaireAsync()
        {
            try
            {
                var response = await APIHelper.HasPendingQuestionnaire(ActualUser, Clinic.Id);
                // The button shows only when there is no error and the payload says a
                // questionnaire is pending. An error envelope or a missing payload counts as
                // nothing pending.
                HasPendingQuestionnaire = response.Error == null && response.Response != null && response.Response.HasPending;
            }
            catch (Exception)
            {
                HasPendingQuestionnaire = false;
            }
        }

        public ICommand MessagesCommand => Open(() => new ListMessagesByClinic(Clinic, Tuple.Create(ActualUser, Clinic.UnreadMessages)));

        public ICommand NewScheduleCommand => Open(() => new NewSchedulePage(ActualUser, Clinic));

        public ICommand ScheduleStatusCommand => Open(() => new ScheduleStatusPage(ActualUser, Clinic));

        /// <summary>
        /// The schedules page takes a ClinicViewModel, so one is built from the clinic, reusing the
        /// logo image already loaded.
        /// </summary>
        public ICommand SchedulesCommand => Open(() => new ListSchedulesByCompany(new ClinicViewModel
        {
            Id = Clinic.Id,
            Name = Clinic.Name,
            Logo = Clinic.Logo,
            CompanyTypeId = Clinic.CompanyTypeId,
            UnreadMessages = Clinic.UnreadMessages,
            LogoImage = ClinicImage
        }));

        public ICommand PreparationCommand => Open(() => new PreparationProcedurePage(ActualUser, Clinic));

        public ICommand AddressesCommand => Open(() => new ClinicAddressListPage(ActualUser, Clinic));

        public ICommand SharingCommand => Open(() => new SharingPage(ActualUser, Clinic));

        public ICommand FormCommand => Open(() => new DynamicFormPage(ActualUser, Clinic.Id, this));

        /// <summary>
        /// The page is built inside the command, so an exception from its constructor is caught and
        /// shown as an alert too. Each run builds a new page.
        /// </summary>
        Command Open(Func<Page> page)
        {
            return new Command(async () =>
            {
                try
                {
                    await _navigation.PushAsync(page());
                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.Alert(ex.Message);
                }
            });
        }
    }
}
