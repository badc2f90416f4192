// Starts the Android head (002) as the launcher does, through the host's Launcher, on a fresh preferences folder and
// against the API stand-in; pushes and token refreshes are delivered as Android delivers them.
using Android.Content;
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Droid;
using GartaDor.AppMessages.Droid.Infra;
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Stubs.AndroidHost;
using GartaDor.AppMessages.Stubs.MessagesApi;
using GartaDor.AppMessages.Testing;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GartaDor.AppMessages.Droid.Tests;

/// <summary>
/// Each test gets a new instance, so every test gets its own preferences folder, captured console
/// and reset API data. The constructor's steps must run before the app first reads preferences or
/// prints.
/// </summary>
public class DroidTests : IClassFixture<ApiFixture>, IDisposable
{
	/// <summary>
	/// Clinics holds the ids that the added-account test expects the API to return, joined as
	/// "1,2".
	/// </summary>
	readonly CurrentUser Maria = new() { Email = "maria@exemplo.com.br", Password = "senha123", PhoneNumber = "11987654321", Clinics = new() { 1, 2 } };
	/// <summary>
	/// A new temporary folder is made for each test instance, which plays the phone's stored
	/// preferences. Dispose deletes it with everything in it.
	/// </summary>
	readonly string prefs = Directory.CreateTempSubdirectory("phone").FullName;
	readonly StringWriter output = new();

	public DroidTests(ApiFixture api)
	{
		// Reloads the server's data so that read flags, passwords and FCM tokens written by
		// earlier tests are undone. Access tokens issued earlier still work.
		ApiFixture.Reset();
		// Points UserPreferences at this test's folder. It must be set before anything in the test
		// saves or loads accounts.
		Environment.SetEnvironmentVariable("ANDROID_PREFS_DIR", prefs);
		// Alerts are printed to the console as they show. The password test reads them back from
		// this writer.
		Console.SetOut(output);
		// The push test expects exactly one notification, so those left by earlier tests are
		// removed first.
		lock (Phone.Notifications) Phone.Notifications.Clear();
	}

	public void Dispose() => Directory.Delete(prefs, true);

	static string Screen => Phone.Render();
	static List<CurrentUser> Saved => JsonConvert.DeserializeObject<List<CurrentUser>>(new UserPreferences().GetString("currentUsers"));
	/// <summary>
	/// Writes the accounts under the key the app reads at launch, as if an earlier run had saved
	/// them.
	/// </summary>
	static void Save(params CurrentUser[] users) => new UserPreferences().PutString("currentUsers", JsonConvert.SerializeObject(users));

	/// <summary>A launch in a new process: the app's static state starts empty.</summary>
	static Task LaunchAsync()
	{
		GartaDorAppMessagesApplication.CurrentUsers = new List<CurrentUser>();
		return Launcher.LaunchAsync();
	}

	[Fact]
	public async Task Without_a_saved_account_the_app_starts_on_an_empty_clinic_list()
	{
		await LaunchAsync();
		// With no saved account, the list holds only the "[Todas]" entry. The angle brackets mark
		// the selected tab.
		Assert.Equal("# Clínicas\ntabs: <Clínicas (homeazulmenu)> | Informações (infocinzamenu)\nlist:\n  [Todas]", Screen.ReplaceLineEndings("\n"));
	}

	[Fact]
	public async Task The_chosen_tab_gets_the_blue_icon_and_the_other_the_grey_one()
	{
		await LaunchAsync();
		await Phone.TabAsync("Informações");
		Assert.Contains("tabs: Clínicas (homecinzamenu) | <Informações (infoazulmenu)>", Screen);
	}

	[Fact]
	public async Task An_address_map_has_its_marker_and_its_info_window_opens_the_pin_link()
	{
		Save(Maria);
		await LaunchAsync();
		await Phone.SelectAsync("Clínica Vida Plena");
		await Phone.SelectAsync(Maria.Email);
		await Phone.TapAsync("Endereços");
		await Phone.SelectAsync("Rua das Flores, 120 - Centro");
		Assert.Contains("marker: Casa, Rua das Flores, 120 - Centro (-22.9056, -47.0608)", Screen);

		// Counting first makes the assertion hold however many activities earlier steps started.
		var before = Phone.StartedActivities.Count;
		await Phone.InfoAsync("Casa");
		var started = Phone.StartedActivities.Last();
		// Tapping the info window must start exactly one activity: a view intent carrying the
		// pin's link.
		Assert.Equal((1, Intent.ActionView, "https://upload.wikimedia.org/wikipedia/en/6/60/Kratos_PS4.jpg"), (Phone.StartedActivities.Count - before, started.Action, started.Data.ToString()));
	}

	[Fact]
	public async Task An_opened_message_web_view_takes_the_height_of_its_content()
	{
		Save(Maria);
		await LaunchAsync();
		await Phone.SelectAsync("Clínica Vida Plena");
		await Phone.SelectAsync(Maria.Email);
		await Phone.SelectAsync("Lembrete de consulta");
		var webView = Phone.CurrentPage.FindByName<StackLayout>("stkMessage").Children.OfType<CustomWebView>().Single();
		// A height above zero shows the web view was sized from its loaded content.
		Assert.True(webView.HeightRequest > 0);
	}

	[Fact]
	public async Task An_added_account_is_saved_with_the_phone_token_and_a_restart_logs_it_in_again_and_lists_its_clinics()
	{
		await LaunchAsync();
		await Phone.TabAsync("Informações");
		await Phone.TapAsync("Adicionar conta");
		await Phone.TypeAsync("E-mail", Maria.Email);
		await Phone.TypeAsync("Senha", Maria.Password);
		await Phone.TapAsync("Adicionar");
		var saved = Assert.Single(Saved);
		// The clinic ids are saved from the API's company list after the login succeeds.
		Assert.Equal((Maria.Email, Maria.Password, "1,2"), (saved.Email, saved.Password, string.Join(",", saved.Clinics)));
		// The server holds the phone's FCM token exactly once for the new account.
		Assert.Equal(new[] { GartaDorAppMessagesApplication.FCMToken }, MessagesApiServer.FcmTokensOf(Maria.Email));

		await LaunchAsync();
		// Relaunching logs the saved account in again, so it gets an access token different from
		// the saved one.
		Assert.NotEqual(saved.AccessToken, Assert.Single(GartaDorAppMessagesApplication.CurrentUsers).AccessToken);
		Assert.Contains("  - Clínica Vida Plena | 5\n  - Laboratório Bem Estar | 1", Screen.ReplaceLineEndings("\n"));
	}

	[Fact]
	public async Task A_password_change_is_saved_for_the_next_login_and_a_mismatch_is_refused()
	{
		Save(Maria);
		await LaunchAsync();
		await Phone.TabAsync("Informações");
		await Phone.TapAsync("Senha");
		await Phone.TypeAsync("Senha", "nova456");
		await Phone.TypeAsync("Confirmação da senha", "nova789");
		await Phone.TapAsync("Salvar senha");
		// On a mismatch only an alert shows. The saved password is unchanged, and the server still
		// accepts the old one, since the login returns no error.
		Assert.Contains("[alerta] Erro: A senha e a confirmação não estão iguais.", output.ToString());
		Assert.Equal(Maria.Password, Saved[0].Password);
		Assert.Null((await APIHelper.LoginAsync(Maria.Email, Maria.Password)).error);

		// Only the confirmation is retyped. The password field still holds "nova456", so now both
		// match.
		await Phone.TypeAsync("Confirmação da senha", "nova456");
		await Phone.TapAsync("Salvar senha");
		var saved = Assert.Single(Saved);
		Assert.Equal("nova456", saved.Password);
		await LaunchAsync();
		// The restart logs in with the new password and receives a fresh token.
		Assert.NotEqual(saved.AccessToken, GartaDorAppMessagesApplication.CurrentUsers[0].AccessToken);
	}

	/// <summary>
	/// Each row gives the clinic, message, type and schedule ids of the push, the small icon the
	/// notification must use and text the opened screen must show.
	/// </summary>
	[Theory]
	[InlineData(1, 3, 3, 0, Resource.Drawable.ocupanotification, "# Lembrete de consulta")]
	[InlineData(1, 6, -10, 0, Resource.Drawable.avaliacaonotification, "# Formulário")]
	[InlineData(2, 100, 5, 0, Resource.Drawable.avaliacaonotification, "Preparo para exame de sangue")]
	[InlineData(1, 0, 7, 3, Resource.Drawable.daeleditornotification, "Aguardando sua confirmação")]
	public async Task A_push_builds_its_notification_and_opening_it_shows_what_it_is_about(int clinicId, int messageId, int type, int scheduleId, int icon, string shown)
	{
		Save(Maria);
		await LaunchAsync();
		// An earlier push, not opened: the new one takes its place.
		await Launcher.PushAsync("{\"title\":\"Antes\",\"message\":\"Outra\",\"clinicId\":2,\"messageId\":1,\"messageType\":1,\"scheduleId\":0}");
		// This second push replaces the earlier unopened one, so exactly one notification remains.
		await Launcher.PushAsync($"{{\"title\":\"Aviso\",\"message\":\"Toque para ver\",\"clinicId\":{clinicId},\"messageId\":{messageId},\"messageType\":{type},\"scheduleId\":{scheduleId}}}");
		var notification = Assert.Single(Phone.Notifications);
		// The four ids go back into the content intent as string extras, read here in the order
		// they were sent.
		var extras = new[] { "clinicId", "messageId", "messageType", "scheduleId" }.Select(notification.ContentIntent.Intent.GetStringExtra);
		Assert.Equal(("Aviso", "Toque para ver", icon, $"{clinicId} {messageId} {type} {scheduleId}"),
			(notification.Title, notification.Text, notification.SmallIcon, string.Join(" ", extras)));

		// Opening the notification must lead to the screen for what the push was about.
		await Launcher.OpenAsync();
		Assert.Contains(shown, Screen);
	}

	[Fact]
	public async Task The_token_is_registered_for_every_account_at_start_and_on_refresh()
	{
		var joao = new CurrentUser { Email = "joao@exemplo.com.br", Token = "TOKEN-JOAO-7F3A" };
		// An account with a token logs in with the token as username and a null password, which
		// the server treats as a token login.
		foreach (var user in new[] { Maria, joao })
			user.AccessToken = (await APIHelper.LoginAsync(user.Token ?? user.Email, user.Token == null ? user.Password : null)).access_token;
		Save(Maria, joao);
		await LaunchAsync();
		var first = GartaDorAppMessagesApplication.FCMToken;
		// At start, each saved account has the phone's current token registered, and only that
		// token.
		Assert.All(new[] { Maria, joao }, user => Assert.Equal(new[] { first }, MessagesApiServer.FcmTokensOf(user.Email)));

		// Firebase makes a new token and tells the instance-id service.
		Android.App.Application.Context.GetSharedPreferences("com.google.firebase.iid", FileCreationMode.Private).Edit().PutString("token", null).Commit();
		// Clearing the stored instance-id token and delivering a refresh makes the app obtain a
		// new token and register it for every account.
		await Launcher.TokenAsync();
		// The server appends new tokens and skips duplicates, so each account ends with the old
		// token followed by the new one.
		Assert.All(new[] { Maria, joao }, user => Assert.Equal(new[] { first, GartaDorAppMessagesApplication.FCMToken }, MessagesApiServer.FcmTokensOf(user.Email)));
	}
}
