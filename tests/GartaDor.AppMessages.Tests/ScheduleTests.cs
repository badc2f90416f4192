/*
 * Tests schedule requests, and confirming or declining a proposed schedule. Choices are made
 * through the app's pickers and buttons. The API is then queried, partly with a raw HttpClient
 * against the pending-schedule endpoint, to see what was stored. The alerts shown and the status
 * view that replaces the request form are checked too.
 */
using System.Net.Http.Headers;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Testing;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GartaDor.AppMessages.Tests;

public class ScheduleTests : ClinicTest
{
	public ScheduleTests(ApiFixture api) : base(api) { }

	[Fact]
	public async Task A_schedule_request_is_sent_and_shown_as_being_organised()
	{
		await OpenClinicAsync("Laboratório Bem Estar", Maria.Email);
		await Phone.TapAsync("Agendar");
		// The year is computed at run time, and the same value is expected in the stored request.
		var nextYear = (DateTime.Now.Year + 1).ToString();
		await Phone.PickAsync("Mês", "Março");
		await Phone.PickAsync("Dia da semana", "Terça-feira");
		await Phone.PickAsync("Ano", nextYear);

		await Phone.TapAsync("Solicitar agendamento");

		Assert.Contains("[alerta] Requisição de agendamento: Requisição de agendamento enviada.", Dialogs);
		Assert.Contains("Organizando o agendamento", Screen);
		Assert.DoesNotContain("[Solicitar agendamento]", Screen);
		// The picks are sent as the API counts them: month and weekday from 0.
		var user = await ApiUserAsync(Maria);
		using var http = new HttpClient { BaseAddress = new Uri(ApiFixture.Start()) };
		http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", user.AccessToken);
		// Company 2 is Laboratório Bem Estar here; Response holds the stored request.
		var sent = JObject.Parse(await http.GetStringAsync($"api/companies/2/schedules/pending?phoneNumber={Maria.PhoneNumber}"))["Response"];
		// Março gives 2 and Terça-feira gives 2, so the weekday count starts at Domingo.
		Assert.Equal((2, 2, int.Parse(nextYear)), ((int)sent["Month"], (int)sent["Day"], (int)sent["Year"]));

		// Dismissing the alert leads to the Status de Agendamento view.
		await Phone.TapAsync("OK");
		Assert.Contains("Status de Agendamento", Screen);
	}

	[Fact]
	public async Task A_pending_request_shows_its_status_instead_of_the_form()
	{
		// João already has a pending request at Clínica Sorriso, so Agendar shows its status and
		// no pickers.
		await OpenClinicAsync("Clínica Sorriso", Joao.PhoneNumber);
		await Phone.TapAsync("Agendar");
		Assert.Contains("Organizando o agendamento", Screen);
		Assert.DoesNotContain("picker:", Screen);
	}

	[Fact]
	public async Task The_schedule_status_is_confirmed()
	{
		await OpenClinicAsync("Clínica Vida Plena", Maria.Email);
		await Phone.TapAsync("Status");
		Assert.Contains("Aguardando sua confirmação", Screen);
		// The date and time come from the proposal stored for Maria at clinic 1.
		Assert.Contains("20/05/2031", Screen);
		Assert.Contains("14:30", Screen);

		await Phone.TapAsync("Confirmar");

		// After confirming, the decline button goes away and the API records ConfirmedByClient.
		Assert.Contains("Agendamento confirmado", Screen);
		Assert.DoesNotContain("[Recusar]", Screen);
		var pending = await APIHelper.GetPendingScheduleAsync(await ApiUserAsync(Maria), 1, Maria.PhoneNumber);
		Assert.True(pending.Response.ConfirmedByClient);
	}

	[Fact]
	public async Task The_schedule_status_is_declined()
	{
		await OpenClinicAsync("Clínica Vida Plena", Maria.Email);
		await Phone.TapAsync("Status");

		await Phone.TapAsync("Recusar");

		Assert.Contains("[alerta] Agendamento recusado: O agendamento foi recusado com sucesso.", Dialogs);
		// Declining removes the pending schedule entirely, so the API returns a null Response.
		Assert.Contains("Nenhum agendamento pendente", Screen);
		Assert.DoesNotContain("[Confirmar]", Screen);
		var pending = await APIHelper.GetPendingScheduleAsync(await ApiUserAsync(Maria), 1, Maria.PhoneNumber);
		Assert.Null(pending.Response);
	}

	[Fact]
	public async Task A_schedule_is_confirmed_from_the_list()
	{
		await OpenClinicAsync("Clínica Vida Plena", Maria.Email);
		await Phone.TapAsync("Agendamentos");
		// The list shows date and time on one line, and its Confirmar reaches the same API state
		// as the status view.
		Assert.Contains("20/05/2031 14:30", Screen);

		await Phone.TapAsync("Confirmar");

		Assert.Contains("[alerta] Agendamento confirmado: O agendamento foi confirmado com sucesso.", Dialogs);
		var pending = await APIHelper.GetPendingScheduleAsync(await ApiUserAsync(Maria), 1, Maria.PhoneNumber);
		Assert.True(pending.Response.ConfirmedByClient);
	}
}
