/*
 * Collects a suggested year, month and weekday for a clinic appointment and sends them as a
 * schedule request. The two Return methods turn Portuguese month and weekday names into zero-based
 * numbers and store them in the bindable properties as they do so. SendSchedule reads those
 * properties, along with the user's phone number and the clinic id passed to the constructor, and
 * sends them through APIHelper. On success it asks the parent NewScheduleViewModel to reload its
 * data.
 */
using System;
using Xamarin.Forms;
using System.Windows.Input;
using GartaDor.AppMessages.Service;
using System.Net;
using System.Net.Http;
using GartaDor.AppMessages.Service.APIObjects;
using Acr.UserDialogs;
using GartaDor.AppMessages.Service.APIRequest;
using GartaDor.AppMessages.ViewModels;

namespace GartaDor.AppMessages.Controls.ViewModels
{
	public class NewScheduleControlViewModel : BaseViewModel
	{
		#region Private Properties
		/// <summary>
		/// Backing fields for the bindable properties below; each setter raises a change
		/// notification only when the new value differs from the stored one.
		/// </summary>
		int _yearSuggested;
		int _monthSuggested;
		int _dayOfWeekSuggested;
		INavigation _navigation;
		Clinic _clinic;
		CurrentUser _currentUser;

		NewScheduleViewModel _newSchedule;
		#endregion

		#region Binding properties
		public override string Title
		{
			get
			{
				return "Agendamento";
			}
		}

		public int YearSuggested {
			get {
				return _yearSuggested;
			}
			set {
				if (_yearSuggested != value) {
					_yearSuggested = value;
					NotifyPropertyChanged ();
				}
			}
		}

		public int MonthSuggested {
			get {
				return _monthSuggested;
			}
			set {
				if (_monthSuggested != value) {
					_monthSuggested = value;
					NotifyPropertyChanged ();
				}
			}
		}

		public int DayOfWeekSuggested {
			get {
				return _dayOfWeekSuggested;
			}
			set {
				if (_dayOfWeekSuggested != value) {
					_dayOfWeekSuggested = value;
					NotifyPropertyChanged ();
				}
			}
		}



		/// <summary>
		/// Maps a Portuguese month name to a zero-based index and stores it in MonthSuggested, e.g.
		/// "Março" gives 2. Any unlisted string, including null, falls to the default and yields 0,
		/// the same result as "Janeiro", so callers cannot tell the two apart.
		/// </summary>
		public int ReturnMonths(string monthSelected)
		{
			switch (monthSelected) {

			case "Janeiro":
				MonthSuggested = 0;
				break;

			case "Fevereiro":
				MonthSuggested = 1;
				break;

			case "Março":
				MonthSuggested = 2;
				break;

			case "Abril":
				MonthSuggested = 3;
				break;

			case "Maio":
				MonthSuggested = 4;
				break;

			case "Junho":
				MonthSuggested = 5;
				break;

			case "Julho":
				MonthSuggested = 6;
				break;

			case "Agosto":
				MonthSuggested = 7;
				break;

			case "Setembro":
				MonthSuggested = 8;
				break;

			case "Outubro":
				MonthSuggested = 9;
				break;

			case "Novembro":
				MonthSuggested = 10;
				break;

			case "Dezembro":
				MonthSuggested = 11;
				break;

			default:
				MonthSuggested = 0;
				break;
			}

			return MonthSuggested;
		}

		/// <summary>
		/// Same pattern for weekdays, counting from Sunday as 0, so "Quarta-feira" gives 3; an
		/// unknown name also gives 0, the same as "Domingo".
		/// </summary>
		public int ReturnDayOfWeek(string day)
		{
			switch (day) {
			case "Domingo":
				DayOfWeekSuggested = 0;
				break;
			case "Segunda-feira":
				DayOfWeekSuggested = 1;
				break;
			case "Terça-feira":
				DayOfWeekSuggested = 2;
				break;
			case "Quarta-feira":
				DayOfWeekSuggested = 3;
				break;
			case "Quinta-feira":
				DayOfWeekSuggested = 4;
				break;
			case "Sexta-feira":
				DayOfWeekSuggested = 5;
				break;
			case "Sábado":
				DayOfWeekSuggested = 6;
				break;
			default:
				DayOfWeekSuggested = 0;
				break;
			}

			return DayOfWeekSuggested;
		}
		#endregion

		#region Constructors
		public NewScheduleControlViewModel(INavigation navigation, CurrentUser currentUser, Clinic clinic, NewScheduleViewModel newSchedule)
		{
			_navigation = navigation;
			_clinic = clinic;
			_currentUser = currentUser;
			_newSchedule = newSchedule;
		}
		#endregion

		#region Commands
		public ICommand SendSchedule
		{
			get
			{
				// Each read of this property builds a new Command. Both catch blocks handle the
				// exception without rethrowing, so control reaches the line that sets
				// RunningOperation back to false whether the request succeeds, returns an error or
				// throws.
				return new Command(async () =>
				{
					RunningOperation = true;
					try {
						// The weekday number from ReturnDayOfWeek, not a day of the month, is what
						// goes into Day.
						var resp = await APIHelper.RequestSchedule(_currentUser,
							new ScheduleRequest { Day = DayOfWeekSuggested, 
								Month = MonthSuggested, 
								Year=YearSuggested, 
								PhoneNumber=_currentUser.PhoneNumber, 
								CompanyId=_clinic.Id 
							});

						if (resp.Error == null) {
							UserDialogs.Instance.Alert("Requisição de agendamento enviada.", "Requisição de agendamento");

							await _newSchedule.LoadDataAsync ();
						}
						else
							UserDialogs.Instance.Alert(resp.Error.Message);
					} catch (Exception e) when (e is WebException || e is HttpRequestException) {
						UserDialogs.Instance.Alert ("Por favor, verifique sua conexão com a internet.");
					} catch (Exception e) {
						UserDialogs.Instance.Alert (e.Message);
					}

					RunningOperation = false;
				});
			}
		}
		#endregion
	}
}
