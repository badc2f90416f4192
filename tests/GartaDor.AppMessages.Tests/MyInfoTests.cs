/*
 * Tests the Informações tab: saving account data and password, adding accounts by email and
 * password, and persisting accounts. Saved parses the JSON list stored under the currentUsers
 * preference key. Tests therefore check what the app wrote as well as what it displays.
 */
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Testing;
using Newtonsoft.Json;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GartaDor.AppMessages.Tests;

public class MyInfoTests : AppTest
{
	public MyInfoTests(ApiFixture api) : base(api) { }

	/// <summary>
	/// Deserialized on every read, so each assertion sees the latest stored JSON.
	/// </summary>
	List<CurrentUser> Saved => JsonConvert.DeserializeObject<List<CurrentUser>>(Preferences.Values["currentUsers"]);

	/// <summary>
	/// Runs the add-account flow from the Informações tab; callers then check alerts, the screen or
	/// the saved data.
	/// </summary>
	async Task AddAccountAsync(string email, string password)
	{
		await Phone.TabAsync("Informações");
		await Phone.TapAsync("Adicionar conta");
		await Phone.TypeAsync("E-mail", email);
		await Phone.TypeAsync("Senha", password);
		await Phone.TapAsync("Adicionar");
	}

	[Fact]
	public async Task The_data_panel_saves_the_name_and_the_password_panel_the_password()
	{
		await StartAsync(Maria);
		await Phone.TabAsync("Informações");
		await Phone.TypeAsync("Nome", "Maria S. Silva");
		await Phone.TapAsync("Salvar dados");
		Assert.Contains("[alerta] Sucesso: Dados salvos com sucesso.", Dialogs);

		// Switching to the Senha panel hides the data panel's save button.
		await Phone.TapAsync("Senha");
		Assert.DoesNotContain("[Salvar dados]", Screen);
		await Phone.TypeAsync("Senha", "nova456");
		await Phone.TypeAsync("Confirmação da senha", "nova456");
		await Phone.TapAsync("Salvar senha");
		// Logging in with the new password and reading the stored name proves both panels reached
		// the API.
		var login = await APIHelper.LoginAsync(Maria.Email, "nova456");
		Assert.Null(login.error);
		Assert.Equal("Maria S. Silva", (await APIHelper.GetClient(new() { AccessToken = login.access_token })).Response.Name);
	}

	[Fact]
	public async Task Without_accounts_one_is_added_filled_from_the_api_and_saved()
	{
		await StartAsync();
		await Phone.TabAsync("Informações");
		Assert.Contains("Nenhuma conta cadastrada.", Screen);

		await AddAccountAsync(Maria.Email, Maria.Password);
		Assert.Contains("entry: Nome = \"Maria Silva\"", Screen);
		Assert.DoesNotContain("Nenhuma conta cadastrada.", Screen);
		var saved = Assert.Single(Saved);
		// Name, phone and clinic ids 1,2 come from the API; only email and password were typed.
		Assert.Equal(("Maria Silva", "11987654321", "1,2"), (saved.Name, saved.PhoneNumber, string.Join(",", saved.Clinics)));
		Assert.NotNull(saved.AccessToken);

		// The new account's clinics appear on the Clínicas tab straight away.
		await Phone.TabAsync("Clínicas");
		Assert.Contains("Laboratório Bem Estar", Screen);
	}

	[Fact]
	public async Task A_refused_login_shows_its_description_and_adds_nothing()
	{
		await StartAsync();
		await AddAccountAsync(Maria.Email, "errada");
		Assert.Contains("[alerta] Erro: E-mail ou senha incorretos.", Dialogs);
		Assert.Contains("# Adicionar conta", Screen);
		// Nothing is added in memory either.
		Assert.Empty(GartaDorAppMessagesApplication.CurrentUsers);
	}

	[Fact]
	public async Task Adding_an_account_already_on_the_phone_replaces_it_in_place()
	{
		await StartAsync(Maria, Joao);
		// The upper-case email still matches Maria. The count stays 2, Maria keeps index 0, and
		// the second account's token is untouched.
		await AddAccountAsync("MARIA@exemplo.com.br", Maria.Password);
		Assert.Equal(2, Saved.Count);
		Assert.Equal("Maria Silva", Saved[0].Name);
		Assert.Equal(Joao.Token, Saved[1].Token);
	}
}
