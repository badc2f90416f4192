/*
 * Drives the clinic page through its header actions. ClinicTest starts the app with two saved
 * accounts, then selects a clinic and an account to reach that clinic's messages. The tests open
 * the preparation and address panels and check the screen and the dialogs. They then log in
 * separately through APIHelper to confirm what the server now holds.
 */
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Testing;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GartaDor.AppMessages.Tests;

/// <summary>Starts the app and opens a clinic's messages for an account: the page with the clinic header's actions.</summary>
public abstract class ClinicTest : AppTest
{
	protected ClinicTest(ApiFixture api) : base(api) { }

	protected async Task OpenClinicAsync(string clinic, string account)
	{
		await StartAsync(Maria, Joao);
		await Phone.SelectAsync(clinic);
		await Phone.SelectAsync(account);
	}

	/// <summary>The account as the API sees it, with a fresh access token.</summary>
	protected static async Task<CurrentUser> ApiUserAsync(CurrentUser user)
	{
		// The token-only account has no e-mail and no password, so it falls back to a token login.
		var login = await APIHelper.LoginAsync(user.Email ?? user.Token, user.Password);
		// The phone number is kept because the preparation lookup filters by phone.
		return new CurrentUser { AccessToken = login.access_token, PhoneNumber = user.PhoneNumber };
	}
}

public class ClinicActionsTests : ClinicTest
{
	public ClinicActionsTests(ApiFixture api) : base(api) { }

	[Fact]
	public async Task Preparation_is_shown_and_its_receipt_confirmed()
	{
		await OpenClinicAsync("Laboratório Bem Estar", Maria.Email);
		await Phone.TapAsync("Preparo");
		Assert.Contains("Preparo para exame de sangue", Screen);
		Assert.Contains("web: Jejum de 8 horas. Água é permitida.", Screen);

		await Phone.TapAsync("Confirmar recebimento");

		Assert.Contains("[sucesso] Procedimento recebido", Dialogs);
		Assert.Contains("Preparo recebido", Screen);
		Assert.DoesNotContain("[Confirmar recebimento]", Screen);
		var preparation = await APIHelper.GetLastPreparationProcedureAsync(await ApiUserAsync(Maria), Maria.PhoneNumber);
		// The confirmation must reach the server, which marks the preparation as read.
		Assert.True(preparation.Response.Readed);
	}

	[Fact]
	public async Task Without_a_preparation_the_empty_panel_shows()
	{
		// The token account is picked by its phone number because it has no e-mail to show.
		await OpenClinicAsync("Clínica Sorriso", Joao.PhoneNumber);
		await Phone.TapAsync("Preparo");
		Assert.Contains("Nenhum preparo de procedimento", Screen);
		Assert.DoesNotContain("[Confirmar recebimento]", Screen);
	}

	[Fact]
	public async Task An_address_opens_on_the_map_with_its_pin()
	{
		await OpenClinicAsync("Clínica Vida Plena", Maria.Email);
		await Phone.TapAsync("Endereços");
		Assert.Contains("Av. Brasil, 1500 - Jardim Guanabara | Campinas", Screen);

		await Phone.SelectAsync("Rua das Flores, 120 - Centro");

		Assert.Contains("Mapa Clínicas", Screen);
		// The map must show a pin for the address that was selected.
		Assert.Contains("pin: Casa, Rua das Flores, 120 - Centro", Screen);
	}
}
