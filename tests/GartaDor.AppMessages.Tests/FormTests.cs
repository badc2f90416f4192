/*
 * Tests the clinic questionnaire. OpenClinicAsync opens one clinic for one account; the tests then
 * use the Formulário button and read both the screen and the API. APIHelper is also called
 * directly to read, or to answer ahead of the app, the pending questionnaire of clinic 1.
 */
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Testing;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GartaDor.AppMessages.Tests;

public class FormTests : ClinicTest
{
	public FormTests(ApiFixture api) : base(api) { }

	[Fact]
	public async Task The_pending_form_is_answered_and_its_button_goes_away()
	{
		await OpenClinicAsync("Clínica Vida Plena", Maria.Email);
		await Phone.TapAsync("Formulário");
		Assert.Contains("Pesquisa de satisfação", Screen);

		await Phone.TypeAsync("Como você avalia o atendimento da recepção?", "Ótimo");
		await Phone.TypeAsync("Você recomendaria a clínica a um amigo?", "Sim");
		// A successful send returns to Mensagens and removes the form button.
		await Phone.TapAsync("Enviar");

		Assert.Equal("Mensagens", Phone.CurrentPage.Title);
		Assert.DoesNotContain("[Formulário]", Screen);
		// Clinic id 1 is Vida Plena in this data.
		var pending = await APIHelper.HasPendingQuestionnaire(await ApiUserAsync(Maria), 1);
		Assert.False(pending.Response.HasPending);
	}

	[Fact]
	public async Task A_clinic_without_a_pending_form_has_no_form_button()
	{
		await OpenClinicAsync("Laboratório Bem Estar", Maria.Email);
		// Agendar is checked first, so the missing Formulário button is not just a page that
		// failed to render.
		Assert.Contains("[Agendar]", Screen);
		Assert.DoesNotContain("[Formulário]", Screen);
	}

	[Fact]
	public async Task A_refused_answer_shows_the_API_error_and_stays_on_the_form()
	{
		await OpenClinicAsync("Clínica Vida Plena", Maria.Email);
		await Phone.TapAsync("Formulário");
		// The form is answered elsewhere meanwhile, so the API refuses this answer.
		await APIHelper.AnswerQuestionnaire(await ApiUserAsync(Maria), 1, new());

		// The send now fails, so the alert carries the API's own error text.
		await Phone.TapAsync("Enviar");

		Assert.Contains("[alerta] Erro: Não há questionário pendente.", Dialogs);
		Assert.Equal("Formulário", Phone.CurrentPage.Title);
	}
}
