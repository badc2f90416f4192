/*
 * Wraps every call the app makes to its REST API in static methods that share one HttpClient.
 * Login posts a password-grant form to the token endpoint. Every other call goes through
 * SendAsync, which sets the account's AccessToken as a bearer header, sends an optional JSON body
 * and turns the JSON answer into the requested type. Check turns 401, 404 and 400 into the app's
 * own exceptions and any other failing status into HttpRequestException. So a caller gets either a
 * parsed response or an exception, and the token from LoginAsync must be in
 * CurrentUser.AccessToken before the other calls can authenticate.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIRequest;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.Service.Exceptions;
using GartaDor.AppMessages.Service.Infra;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Service
{
	/// <summary>
	/// Client of the app's REST API. The base address is GartaDorAppMessagesConfiguration.ApiURL
	/// unless the setting GARTADOR_API_URL names another. Every call but login sends the user's
	/// AccessToken as a bearer token.
	/// </summary>
	public static class APIHelper
	{
		/// <summary>
		/// Created once for the process, so the base address is read a single time, when the class
		/// is first used; changing the environment variable later has no effect. The request paths
		/// below have no leading slash, so they resolve after the last slash of this address.
		/// </summary>
		static readonly HttpClient client = new HttpClient
		{
			BaseAddress = new Uri(Environment.GetEnvironmentVariable("GARTADOR_API_URL") ?? GartaDorAppMessagesConfiguration.ApiURL)
		};

		/// <summary>
		/// A password of null means user is the account's token.
		/// </summary>
		public static async Task<LoginResponse> LoginAsync(string user, string password)
		{
			// The token endpoint takes a form body, not JSON. A null password is sent as an empty
			// value, so the form still carries all three fields.
			var form = new FormUrlEncodedContent(new Dictionary<string, string>
			{
				{ "grant_type", "password" },
				{ "username", user },
				{ "password", password ?? string.Empty }
			});
			var response = await client.PostAsync("token", form);
			// A refused login answers 400 with error and error_description in the body.
			if (response.StatusCode != HttpStatusCode.BadRequest)
				Check(response);
			// A success and a refused 400 are parsed into the same type, and the caller tells them
			// apart by whether error is set.
			return JsonConvert.DeserializeObject<LoginResponse>(await response.Content.ReadAsStringAsync());
		}

		public static Task<ClinicResponse> GetCompanies(CurrentUser user) =>
			SendAsync<ClinicResponse>(user, HttpMethod.Get, "api/companies");

		public static Task<CompanyTypeRequest> GetCompanyTypes(CurrentUser user) =>
			SendAsync<CompanyTypeRequest>(user, HttpMethod.Get, "api/companytypes");

		public static Task<ClinicUnreadMessagesResponse> GetClinicUnreadMessages(CurrentUser user, int companyId) =>
			SendAsync<ClinicUnreadMessagesResponse>(user, HttpMethod.Get, $"api/companies/{companyId}/unreadmessages");

		public static Task<MessagesByClinicResponse> GetMessagesByClinic(CurrentUser user, int companyId, int page) =>
			SendAsync<MessagesByClinicResponse>(user, HttpMethod.Get, $"api/companies/{companyId}/messages?page={page}");

		/// <summary>
		/// The API marks the message read.
		/// </summary>
		public static Task<MessageResponse> GetMessage(CurrentUser user, int companyId, int messageId) =>
			SendAsync<MessageResponse>(user, HttpMethod.Get, $"api/companies/{companyId}/messages/{messageId}");

		/// <summary>
		/// The icon of a message type, named as the push notification icons are.
		/// </summary>
		public static ImageSource GetMessageTypeIcon(int messageType)
		{
			// Types 1 to 4 each have their own image, and 5 and -10 share one; any other value,
			// such as 0 or 7, falls to the default. The names match drawables listed in
			// Resource.Drawable.
			switch (messageType)
			{
				case 1: return ImageSource.FromFile("igos");
				case 2: return ImageSource.FromFile("synxis");
				case 3: return ImageSource.FromFile("ocupa");
				case 4: return ImageSource.FromFile("multihil");
				case 5:
				case -10: return ImageSource.FromFile("avaliacao");
				default: return ImageSource.FromFile("daeleditor");
			}
		}

		public static Task<GetCompanyAddressRequest> GetCompanyAddress(CurrentUser user, int companyId) =>
			SendAsync<GetCompanyAddressRequest>(user, HttpMethod.Get, $"api/companies/{companyId}/addresses");

		/// <summary>
		/// A null phone number becomes an empty parameter rather than the text null, and
		/// EscapeDataString encodes characters such as + so they survive the query string.
		/// </summary>
		public static Task<BoolResponse> GetHasPendingSchedule(CurrentUser user, int companyId, string phoneNumber) =>
			SendAsync<BoolResponse>(user, HttpMethod.Get, $"api/companies/{companyId}/schedules/haspending?phoneNumber={Uri.EscapeDataString(phoneNumber ?? "")}");

		public static Task<GeneralResponse> RequestSchedule(CurrentUser user, ScheduleRequest request) =>
			SendAsync<GeneralResponse>(user, HttpMethod.Post, "api/schedules", request);

		/// <summary>
		/// Response is null when there is no pending schedule.
		/// </summary>
		public static Task<GetPendingScheduleResponse> GetPendingScheduleAsync(CurrentUser user, int companyId, string phoneNumber) =>
			SendAsync<GetPendingScheduleResponse>(user, HttpMethod.Get, $"api/companies/{companyId}/schedules/pending?phoneNumber={Uri.EscapeDataString(phoneNumber ?? "")}");

		public static Task<CompanySchedulesRequest> ListSchedulesByUser(CurrentUser user, int companyId, int page) =>
			SendAsync<CompanySchedulesRequest>(user, HttpMethod.Get, $"api/companies/{companyId}/schedules?page={page}");

		/// <summary>
		/// The flag is written in lowercase explicitly, since bool.ToString would give True or
		/// False.
		/// </summary>
		public static Task<GeneralResponse> ConfirmSchedule(CurrentUser user, int scheduleId, bool confirmed) =>
			SendAsync<GeneralResponse>(user, HttpMethod.Post, $"api/schedules/{scheduleId}/confirm?confirmed={(confirmed ? "true" : "false")}");

		/// <summary>
		/// Response is null when there is no preparation.
		/// </summary>
		public static Task<GetPreparationProcedureResponse> GetLastPreparationProcedureAsync(CurrentUser user, string phoneNumber) =>
			SendAsync<GetPreparationProcedureResponse>(user, HttpMethod.Get, $"api/preparations/last?phoneNumber={Uri.EscapeDataString(phoneNumber ?? "")}");

		public static Task<GeneralResponse> ConfirmPreparationReceiptAsync(CurrentUser user, int companyId, long messageId) =>
			SendAsync<GeneralResponse>(user, HttpMethod.Post, $"api/companies/{companyId}/preparations/{messageId}/confirm");

		public static Task<ClientResponse> GetClient(CurrentUser user) =>
			SendAsync<ClientResponse>(user, HttpMethod.Get, "api/client");

		public static Task<GeneralResponse> UpdateClientInfo(CurrentUser user, string name, string email) =>
			SendAsync<GeneralResponse>(user, HttpMethod.Put, "api/client", new { Name = name, Email = email });

		public static Task<GeneralResponse> UpdateClientPassword(CurrentUser user, string password) =>
			SendAsync<GeneralResponse>(user, HttpMethod.Put, "api/client/password", new { Password = password });

		public static Task<GeneralResponse> AddClientFCMToken(CurrentUser user, string token) =>
			SendAsync<GeneralResponse>(user, HttpMethod.Post, "api/client/fcmtoken", new { Token = token });

		public static Task<HasPendingQuestionnaireResponse> HasPendingQuestionnaire(CurrentUser user, int companyId) =>
			SendAsync<HasPendingQuestionnaireResponse>(user, HttpMethod.Get, $"api/companies/{companyId}/questionnaires/haspending");

		public static Task<PendingQuestionnaireResponse> GetPendingQuestionnaire(CurrentUser user, int companyId) =>
			SendAsync<PendingQuestionnaireResponse>(user, HttpMethod.Get, $"api/companies/{companyId}/questionnaires/pending");

		/// <summary>
		/// The list itself is the body, so the JSON sent is an array of answers.
		/// </summary>
		public static Task<GeneralResponse> AnswerQuestionnaire(CurrentUser user, int companyId, List<DynamicFormAnswerRequest> answers) =>
			SendAsync<GeneralResponse>(user, HttpMethod.Post, $"api/companies/{companyId}/questionnaires/answers", answers);

		/// <summary>
		/// The shared path of every call but login. No check is made that the JSON matches T, so
		/// fields the answer lacks keep their default values.
		/// </summary>
		static async Task<T> SendAsync<T>(CurrentUser user, HttpMethod method, string path, object body = null)
		{
			var request = new HttpRequestMessage(method, path);
			// A null user or token still gives a Bearer header, only without a token; nothing is
			// refused on this side.
			request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", user?.AccessToken);
			// Requests without a body, such as the confirmation POSTs, are sent with no content at
			// all.
			if (body != null)
				request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
			var response = await client.SendAsync(request);
			Check(response);
			// The body is read only after Check has passed, so the bodies of failed calls are
			// never parsed.
			return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
		}

		/// <summary>
		/// Only these three statuses get messages meant for the user. Any other status outside
		/// 200-299, such as 500, reaches EnsureSuccessStatusCode and throws HttpRequestException,
		/// which the view models here report as a connection problem.
		/// </summary>
		static void Check(HttpResponseMessage response)
		{
			switch (response.StatusCode)
			{
				case HttpStatusCode.Unauthorized:
					throw new UnauthorizedException("Sessão expirada. Entre novamente.");
				case HttpStatusCode.NotFound:
					throw new NotFoundException("Registro não encontrado.");
				case HttpStatusCode.BadRequest:
					throw new BadRequestException("Requisição inválida.");
			}
			response.EnsureSuccessStatusCode();
		}
	}
}
