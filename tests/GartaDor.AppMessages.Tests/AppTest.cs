// Starts the app (001) as the phone does, on the platform stand-in, against the API stand-in; the user's saved
// accounts come from an in-memory IUserPreferences.
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Testing;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GartaDor.AppMessages.Tests;

public class MemoryPreferences : IUserPreferences
{
	public readonly Dictionary<string, string> Values = new();
	public void PutString(string key, string value) => Values[key] = value;
	public string GetString(string key) => Values.TryGetValue(key, out var value) ? value : null;
}

public abstract class AppTest : IClassFixture<ApiFixture>
{
	public static readonly CurrentUser Maria = new() { Email = "maria@exemplo.com.br", Password = "senha123", PhoneNumber = "11987654321" };
	public static readonly CurrentUser Joao = new() { Token = "TOKEN-JOAO-7F3A", PhoneNumber = "19991234567" };

	protected readonly MemoryPreferences Preferences = new();
	readonly StringWriter dialogs = new();

	/// <summary>What the dialogs showed (alerts, loading, success) since the app started.</summary>
	protected string Dialogs => dialogs.ToString();

	protected AppTest(ApiFixture api) => ApiFixture.Reset();

	/// <summary>Starts the app with these saved accounts and waits until it is idle on its first screen.</summary>
	protected async Task<App> StartAsync(params CurrentUser[] accounts)
	{
		if (Application.Current != null)
		{
			MessagingCenter.Unsubscribe<string>(Application.Current, "FilterClinics");
			MessagingCenter.Unsubscribe<string>(Application.Current, "UpdateFilterName");
		}
		GartaDorAppMessagesApplication.CurrentUsers = new List<CurrentUser>();
		if (accounts.Length > 0)
			Preferences.PutString("currentUsers", JsonConvert.SerializeObject(accounts));
		DependencyService.RegisterSingleton<IUserPreferences>(Preferences);
		Console.SetOut(dialogs);
		return await Phone.StartAsync(() => new App(null, null, null, null));
	}

	protected static string Screen => Phone.Render();
}
