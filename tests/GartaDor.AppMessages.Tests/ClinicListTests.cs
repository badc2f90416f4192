/*
 * Drives the clinic list end to end. Each test seeds accounts through StartAsync, then reads the
 * rendered Screen text to check clinic rows, their unread counts and the type filter. The last
 * test also checks the in-memory account list. It does so after the app has reconciled the saved
 * data with the API.
 */
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Testing;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GartaDor.AppMessages.Tests;

public class ClinicListTests : AppTest
{
	public ClinicListTests(ApiFixture api) : base(api) { }

	[Fact]
	public async Task The_list_shows_each_clinic_once_with_the_unread_messages_of_both_accounts()
	{
		await StartAsync(Maria, Joao);
		// Vida Plena shows 6 because the row adds both accounts' unread messages: 5 for Maria and
		// 1 for the second account on the clinic page.
		Assert.Contains("- Clínica Vida Plena | 6", Screen);
		Assert.Contains("- Laboratório Bem Estar | 1", Screen);
		Assert.Contains("- Clínica Sorriso | 1", Screen);
		// Both accounts belong to this clinic, yet it must render as a single line.
		Assert.Single(Screen.Split('\n'), line => line.Contains("Clínica Vida Plena"));
	}

	[Fact]
	public async Task A_chosen_type_keeps_its_clinics_and_the_filter_button_clears_it()
	{
		await StartAsync(Maria, Joao);
		await Phone.TapAsync("Todas");
		Assert.Contains("# Filtros", Screen);
		await Phone.SelectAsync("Laboratórios");
		Assert.Contains("[Laboratórios]", Screen);
		Assert.Contains("Laboratório Bem Estar", Screen);
		Assert.DoesNotContain("Clínica Vida Plena", Screen);

		// The filter button now carries the chosen type's label; tapping it twice brings back
		// [Todas] with every clinic listed once.
		await Phone.TapAsync("Laboratórios");
		await Phone.TapAsync("Laboratórios");
		Assert.Contains("[Todas]", Screen);
		Assert.Single(Screen.Split('\n'), line => line.Contains("Clínica Sorriso"));
	}

	[Fact]
	public async Task Accounts_without_a_token_are_skipped_and_saved_clinic_ids_follow_the_api()
	{
		// Maria is stored with credentials only and an outdated list of clinic ids that includes
		// 3.
		var stale = new CurrentUser { Email = Maria.Email, Password = Maria.Password, Clinics = new List<int> { 1, 2, 3 } };
		// The second entry has only an invalid token; its clinic must not appear and no alert may
		// be raised for it.
		await StartAsync(stale, new CurrentUser { Token = "TOKEN-INVALIDO" });
		Assert.Contains("Laboratório Bem Estar", Screen);
		Assert.DoesNotContain("Clínica Sorriso", Screen);
		// The saved ids are rewritten from the API, so 3 is dropped.
		Assert.Equal(new[] { 1, 2 }, GartaDorAppMessagesApplication.CurrentUsers[0].Clinics);
		Assert.DoesNotContain("[alerta]", Dialogs);
	}
}
