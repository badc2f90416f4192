// Stands in for the phone's launcher and screen: starts the app (launch extras NAME=VALUE, --api URL, --prefs DIR),
// then reads the user's touches from standard input, one a line, and prints the screen as text once the app is idle.
using GartaDor.AppMessages.Stubs.AndroidHost;
using Xamarin.Forms.Platform.Android;

var extras = new List<string>();
for (var i = 0; i < args.Length; i++)
	if (args[i] == "--api") Environment.SetEnvironmentVariable("GARTADOR_API_URL", args[++i].TrimEnd('/') + "/");
	else if (args[i] == "--prefs") Environment.SetEnvironmentVariable("ANDROID_PREFS_DIR", args[++i]);
	else extras.Add(args[i]);

await Run(() => Launcher.LaunchAsync(extras.ToArray()));
for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit";)
{
	if (line == "") continue;
	if (Console.IsInputRedirected) Console.WriteLine("> " + line);
	var words = line.Split(' ', 2);
	string arg = words.Length > 1 ? words[1] : "", name = arg.Split('=', 2)[0], value = arg.Contains('=') ? arg.Split('=', 2)[1] : "";
	await Run(words[0] switch
	{
		"tap" => () => Phone.TapAsync(arg),
		"select" => () => Phone.SelectAsync(arg),
		"type" => () => Phone.TypeAsync(name, value),
		"pick" => () => Phone.PickAsync(name, value),
		"tab" => () => Phone.TabAsync(arg),
		"back" => Phone.BackAsync,
		"refresh" => Phone.RefreshAsync,
		"more" => Phone.MoreAsync,
		"info" => () => Phone.InfoAsync(arg),
		"push" => () => Launcher.PushAsync(arg),
		"token" => Launcher.TokenAsync,
		"open" => Launcher.OpenAsync,
		_ => () => throw new ArgumentException($"unknown command \"{words[0]}\": tap, select, type, pick, tab, back, refresh, more, info, push, token, open, quit"),
	});
}

// Dialogs, toasts, notifications and started activities print themselves as they show; the screen follows each action.
static async Task Run(Func<Task> action)
{
	try
	{
		await action();
		Console.WriteLine(Phone.Render());
	}
	catch (Exception e)
	{
		Console.WriteLine("erro: " + e.Message);
	}
}
