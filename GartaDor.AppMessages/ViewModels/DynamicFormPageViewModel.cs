/*
 * Loads one account's pending questionnaire at one clinic and turns each question into an Answer
 * row whose Text the page edits. All rows are sent back in one request. The constructor starts the
 * load, so the navigation, account and clinic id must be passed in ready. A successful send shows
 * a confirmation and pops the page. On an error the page stays open with the typed answers.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using GartaDor.AppMessages.Controls.ViewModels;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIRequest;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels
{
    /// <summary>
    /// The clinic's pending questionnaire: one answer per question, sent together. The header's
    /// ActionsViewModel, when the page was opened from it, re-checks the pending form afterwards.
    /// </summary>
    public class DynamicFormPageViewModel : BaseViewModel
    {
        /// <summary>
        /// One question and the answer typed for it.
        /// </summary>
        public class Answer
        {
            /// <summary>
            /// The question's id, sent back as idQuestao to tie the answer to its question.
            /// </summary>
            public int Id { get; set; }
            public string Question { get; set; }
            /// <summary>
            /// Stays null until something is typed. It is sent as it is.
            /// </summary>
            public string Text { get; set; }
        }

        INavigation _navigation;
        CurrentUser _currentUser;
        int _clinicId;
        ActionsViewModel _actionsViewModel;
        string _formTitle;
        /// <summary>
        /// Stays false when nothing is pending or the load fails.
        /// </summary>
        bool _hasQuestionnaire;

        public DynamicFormPageViewModel(INavigation navigation, CurrentUser currentUser, int clinicId, ActionsViewModel actionsViewModel)
        {
            _navigation = navigation;
            _currentUser = currentUser;
            _clinicId = clinicId;
            _actionsViewModel = actionsViewModel;
            // The load is started without being awaited, so the constructor returns first. The
            // title and rows arrive later through change notifications.
            LoadDataAsync();
        }

        public override string Title => "Formulário";

        public ObservableCollection<Answer> Answers { get; } = new ObservableCollection<Answer>();

        public string FormTitle
        {
            get => _formTitle;
            set
            {
                if (_formTitle != value)
                {
                    _formTitle = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool HasQuestionnaire
        {
            get => _hasQuestionnaire;
            set
            {
                if (_hasQuestionnaire != value)
                {
                    _hasQuestionnaire = value;
                    NotifyPropertyChanged();
                }
            }
        }

        async Task LoadDataAsync()
        {
            UserDialogs.Instance.ShowLoading("");
            try
            {
                var response = await APIHelper.GetPendingQuestionnaire(_currentUser, _clinicId);
                if (response.Error == null)
                {
                    // A null Response or Questionnaire both count as nothing pending.
                    var questionnaire = response.Response?.Questionnaire;
                    if (questionnaire != null)
                    {
                        FormTitle = questionnaire.Title;
                        // A questionnaire with null Questions gives a title and no rows.
                        foreach (var question in questionnaire.Questions ?? Enumerable.Empty<QuestionnaireQuestion>())
                            Answers.Add(new Answer { Id = question.Id, Question = question.Question });
                        // Set only after the rows are in place.
                        HasQuestionnaire = true;
                    }
                    else
                        FormTitle = "Nenhum formulário pendente";
                }
                else
                    UserDialogs.Instance.Alert(response.Error.Message);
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

        public ICommand SendCommand
        {
            get
            {
                return new Command(async () =>
                {
                    UserDialogs.Instance.ShowLoading("");
                    try
                    {
                        // Rows keep the order of Answers. For example, questions 4 and 9 with only
                        // 9 answered send [{4, null}, {9, "text"}].
                        var answers = Answers.Select(x => new DynamicFormAnswerRequest { idQuestao = x.Id, resposta = x.Text }).ToList();
                        var response = await APIHelper.AnswerQuestionnaire(_currentUser, _clinicId, answers);
                        if (response.Error == null)
                        {
                            UserDialogs.Instance.Alert("Formulário enviado com sucesso.", "Formulário");
                            // Null when the page was opened from a notification or a message.
                            if (_actionsViewModel != null)
                                await _actionsViewModel.CheckPendingQuestionnaireAsync();
                            // The pop is inside the try, so an exception from it is alerted like a
                            // send error.
                            await _navigation.PopAsync();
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

                    // Reached after success, an API error, and both catches.
                    RunningOperation = false;
                    UserDialogs.Instance.HideLoading();
                });
            }
        }
    }
}
