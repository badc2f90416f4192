/*
 * Loads the latest preparation procedure message for the user, shows it as HTML and lets the user
 * confirm its receipt. The constructor stores the user and clinic and starts LoadDataAsync without
 * awaiting it. LoadDataAsync sets the clinic logo and a two-line heading, fetches the last
 * procedure and sets HaveProcedure/NoHaveProcedure and Confirmed/NotConfirmed as opposite pairs;
 * it keeps the message id and company id that ConfirmReceipt sends back. The view supplies
 * FillWebView to render MessageBody once it is set.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.Views;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace GartaDor.AppMessages.ViewModels
{
    public class PreparationProcedureViewModel : BaseViewModel
    {
        /// <summary>
        /// Invoked by LoadDataAsync only after MessageBody has its new value, so the callback can
        /// read it; the null-conditional call lets a load finish before any callback is attached.
        /// </summary>
        public Action FillWebView;

        //DATA PROPERTIES
        long _messageId;
        /// <summary>
        /// _companyId and the message id are the two values ConfirmReceipt sends; the message id
        /// comes from the last load that found a procedure and is zero until then.
        /// </summary>
        int _companyId;
        string _messageTitle;
        string _messageBody;
        ImageSource _clinicImage;
        FormattedString _formattedProcedure;
        bool _notConfirmed;
        bool _confirmed;
        CurrentUser _actualUser;
        Clinic _clinic;
        bool _haveProcedure;
        bool _noHaveProcedure;

        /// <summary>
        /// clinic must not be null, since its Id is read here before LoadDataAsync does its own
        /// null check.
        /// </summary>
        public PreparationProcedureViewModel(CurrentUser currentUser, Clinic clinic)
        {
            ActualUser = currentUser;
            Clinic = clinic;
            _companyId = clinic.Id;
            // Not awaited, so the constructor returns before the data arrives; the property
            // setters then notify the bound view.
            LoadDataAsync();
        }

        public override string Title => "Preparo de Procedimento";

        public string MessageTitle
        {
            get => _messageTitle;
            set
            {
                if (_messageTitle != value)
                {
                    _messageTitle = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string MessageBody
        {
            get => _messageBody;
            set
            {
                if(_messageBody != value)
                {
                    _messageBody = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public ImageSource ClinicImage
        {
            get => _clinicImage;
            set
            {
                if(_clinicImage != value)
                {
                    _clinicImage = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public FormattedString FormattedProcedure
        {
            get => _formattedProcedure;
            set
            {
                if(_formattedProcedure != value)
                {
                    _formattedProcedure = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Set only alongside Confirmed, as its negation, from the message's Readed flag.
        /// </summary>
        public bool NotConfirmed
        {
            get => _notConfirmed;
            set
            {
                if(_notConfirmed != value)
                {
                    _notConfirmed = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool Confirmed
        {
            get => _confirmed;
            set
            {
                if (_confirmed != value)
                {
                    _confirmed = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public CurrentUser ActualUser
        {
            get => _actualUser;
            set
            {
                if (_actualUser != value)
                {
                    _actualUser = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public Clinic Clinic
        {
            get => _clinic;
            set
            {
                if (_clinic != value)
                {
                    _clinic = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool HaveProcedure
        {
            get => _haveProcedure;
            set
            {
                if (_haveProcedure != value)
                {
                    _haveProcedure = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each assignment sets it opposite to HaveProcedure, except the generic-exception path,
        /// which changes neither.
        /// </summary>
        public bool NoHaveProcedure
        {
            get => _noHaveProcedure;
            set
            {
                if (_noHaveProcedure != value)
                {
                    _noHaveProcedure = value;
                    NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Runs from the constructor and again after a confirmed receipt. When Clinic is set,
        /// Clinic.Logo must be a valid absolute URI, or the Uri constructor throws and the generic
        /// catch shows its message.
        /// </summary>
        private async Task LoadDataAsync()
        {

            UserDialogs.Instance.ShowLoading("");

            try
            {
                if (Clinic != null)
                {
                    ClinicImage = new UriImageSource() { Uri = new Uri(Clinic.Logo), CachingEnabled = false };
                    _companyId = Clinic.Id;
                }

                // The heading is rebuilt on every load, so the reload after confirming leaves two
                // spans rather than four.
                FormattedProcedure = new FormattedString();
                FormattedProcedure.Spans.Add(new Span { Text = "Siga os procedimentos abaixo\n" });
                FormattedProcedure.Spans.Add(new Span { Text = "     para realizar o seu exame." });

                var response = await APIHelper.GetLastPreparationProcedureAsync(ActualUser, ActualUser.PhoneNumber);
                if (response.Error == null)
                {
                    if (response.Response != null)
                    {
                        HaveProcedure = true;
                        NoHaveProcedure = false;

                        _messageId = response.Response.MessageId;

                        MessageTitle = response.Response.MessageTitle;
                        // The body is HTML; it is wrapped in a div whose inline style sets the
                        // text color, which inner elements inherit unless they set their own.
                        MessageBody = "<div style='color: #004783 !important'>" + response.Response.MessageBody + "</div>";

                        Confirmed = response.Response.Readed;
                        NotConfirmed = !response.Response.Readed;

                        FillWebView?.Invoke();
                    }
                    else
                    {
                        HaveProcedure = false;
                        NoHaveProcedure = true;
                    }
                }
                else
                {
                    // An API error, like a network exception below, shows an alert and falls back
                    // to the no-procedure state; any other exception only shows its message and
                    // leaves the flags as they were.
                    UserDialogs.Instance.Alert(response.Error.Message);
                    NoHaveProcedure = true;
                    HaveProcedure = false;
                }
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                UserDialogs.Instance.Alert("Por favor, verifique sua conexão com a internet.");

                NoHaveProcedure = true;
                HaveProcedure = false;
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message);
            }

            // Reached after either catch, so RunningOperation is cleared and the dialog hidden
            // whatever the outcome.
            RunningOperation = false;
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Each get returns a new Command. On success the data reloads so the confirmation flags
        /// follow the server state. The reload hides the loading when it ends, and the success
        /// toast shows after it.
        /// </summary>
        public ICommand ConfirmReceipt
        {
            get
            {
                return new Command(async () =>
                {
                    UserDialogs.Instance.ShowLoading("");

                    try
                    {
                        //CONFIRMA O RECEBIMENTO DO PREPARO DE PROCEDIMENTO
                        var response = await APIHelper.ConfirmPreparationReceiptAsync(ActualUser, _companyId ,_messageId);

                        if (response.Error == null)
                        {
                            await LoadDataAsync();
                            UserDialogs.Instance.ShowSuccess("Procedimento recebido", 2000);
                            // Returns past the reset lines below because LoadDataAsync has already
                            // cleared RunningOperation and hidden the dialog.
                            return;
                        }
                        else
                        {
                            UserDialogs.Instance.Alert(response.Error.Message);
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
                });
            }
        }
    }
}
