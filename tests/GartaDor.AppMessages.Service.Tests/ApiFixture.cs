// Starts the stand-in of the app's REST API (stubs/MessagesApi) in this test process and points APIHelper at it.
// Other test projects use it with <Compile Include="../GartaDor.AppMessages.Service.Tests/ApiFixture.cs" /> and a
// ProjectReference to stubs/MessagesApi. Use it as IClassFixture<ApiFixture> (or call ApiFixture.Start()) before
// anything touches APIHelper: APIHelper reads GARTADOR_API_URL once. Reset() changes state every test shares, so a
// project that resets should run its tests one at a time ([assembly: CollectionBehavior(DisableTestParallelization = true)]).
using GartaDor.AppMessages.Stubs.MessagesApi;

namespace GartaDor.AppMessages.Testing;

public sealed class ApiFixture
{
	static readonly Lazy<string> url = new(() =>
	{
		var u = MessagesApiServer.Start(Path.Combine(AppContext.BaseDirectory, "data.json"), "http://127.0.0.1:0");
		Environment.SetEnvironmentVariable("GARTADOR_API_URL", u);
		return u;
	});

	public ApiFixture() => Start();

	/// <summary>Starts the server once per process (later calls do nothing); returns its address, ending in "/".</summary>
	public static string Start() => url.Value;

	/// <summary>Puts the server's data back as data.json holds it; access tokens already issued stay valid.</summary>
	public static void Reset() => MessagesApiServer.Reload();
}
