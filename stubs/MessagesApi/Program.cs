// Stands in for the app's REST API: the endpoints APIHelper calls, on data read from a JSON file and held in memory.
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace GartaDor.AppMessages.Stubs.MessagesApi;

public static class MessagesApiServer
{
	/// <summary>Messages and schedules come in pages of this size; pages start at 1.</summary>
	public const int PageSize = 5;
	static readonly SemaphoreSlim gate = new(1, 1);
	static readonly Dictionary<string, int> tokens = new();
	static string dataFile;
	static Data data;

	// dotnet run --project stubs/MessagesApi -- stubs/MessagesApi/data.json --urls http://127.0.0.1:5080
	public static void Main(string[] args) => Build(args[0], args[1..], false).Run();

	/// <summary>Starts the server in this process on url (port 0: a free port) and returns the address it
	/// listens on, ending in "/".</summary>
	public static string Start(string file, string url)
	{
		var app = Build(file, new[] { "--urls", url }, true);
		app.StartAsync().GetAwaiter().GetResult();
		return app.Urls.First().TrimEnd('/') + "/";
	}

	/// <summary>Puts the data back as the file holds it. Access tokens already issued stay valid.</summary>
	public static void Reload()
	{
		gate.Wait();
		try { data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataFile)); }
		finally { gate.Release(); }
	}

	/// <summary>For tests: the FCM tokens stored for the account with that e-mail.</summary>
	public static List<string> FcmTokensOf(string email)
	{
		gate.Wait();
		try { return data.Accounts.First(a => a.Email == email).FcmTokens.ToList(); }
		finally { gate.Release(); }
	}

	static WebApplication Build(string file, string[] args, bool quiet)
	{
		dataFile = Path.GetFullPath(file);
		Reload();
		var builder = WebApplication.CreateBuilder(args);
		if (quiet) builder.Logging.ClearProviders();
		var app = builder.Build();
		// Each answer takes a moment, as over a phone's network: no request completes within the call that sends it
		// (the app starts loads in constructors and listens for their end afterwards).
		app.Use(async (ctx, next) => { await Task.Delay(5); await next(); });
		// One request at a time: the data is plain lists.
		app.Use(async (ctx, next) => { await gate.WaitAsync(); try { await next(); } finally { gate.Release(); } });
		app.MapPost("token", Login);
		var api = app.MapGroup("api").AddEndpointFilter(async (c, next) =>
		{
			var auth = c.HttpContext.Request.Headers.Authorization.ToString();
			if (!auth.StartsWith("Bearer ") || !tokens.TryGetValue(auth[7..], out var id)) return Results.Unauthorized();
			c.HttpContext.Items["me"] = data.Accounts.First(a => a.Id == id);
			return await next(c);
		});
		api.MapGet("companies", (HttpContext c) =>
			Ok(data.Companies.Where(co => Me(c).Companies.Contains(co.Id)).Select(co => ClinicOf(Me(c), co))));
		api.MapGet("companytypes", () => Ok(data.CompanyTypes));
		api.MapGet("companies/{id}/unreadmessages", (HttpContext c, int id) =>
			Clinic(c, id, a => Ok(ClinicOf(a, data.Companies.First(co => co.Id == id)))));
		api.MapGet("companies/{id}/messages", (HttpContext c, int id, int page) => Clinic(c, id, a =>
			Ok(Page(data.Messages.Where(m => m.AccountId == a.Id && m.CompanyId == id).OrderByDescending(m => m.SentDate), page)
				.Select(m => new { m.Title, m.SentDate, m.MessageId, m.MessageType, m.IsImportant, m.MessageTypeText, m.Read }))));
		api.MapGet("companies/{id}/messages/{messageId}", (HttpContext c, int id, int messageId) => Clinic(c, id, a =>
		{
			var m = data.Messages.FirstOrDefault(m => m.AccountId == a.Id && m.CompanyId == id && m.MessageId == messageId);
			if (m == null) return Results.NotFound();
			m.Read = true;
			return Ok(m);
		}));
		api.MapGet("companies/{id}/addresses", (HttpContext c, int id) =>
			Clinic(c, id, a => Ok(data.Companies.First(co => co.Id == id).Addresses)));
		api.MapGet("companies/{id}/schedules/haspending", (HttpContext c, int id, string phoneNumber) =>
			Clinic(c, id, a => Ok(new { Validation = Pending(a, id, phoneNumber) != null })));
		api.MapGet("companies/{id}/schedules/pending", (HttpContext c, int id, string phoneNumber) =>
			Clinic(c, id, a => Ok(Pending(a, id, phoneNumber))));
		api.MapGet("companies/{id}/schedules", (HttpContext c, int id, int page) =>
			Clinic(c, id, a => Ok(Page(data.Schedules.Where(s => s.AccountId == a.Id && s.CompanyId == id).OrderByDescending(s => s.Id), page))));
		// The request (Day, Month, Year, PhoneNumber, CompanyId) becomes the pending schedule, without a date yet.
		api.MapPost("schedules", (HttpContext c, Schedule r) => Clinic(c, r.CompanyId, a =>
		{
			if (Pending(a, r.CompanyId, r.PhoneNumber) != null) return Refuse("Já existe um agendamento em andamento nesta clínica.");
			r.Id = data.Schedules.Select(s => s.Id).DefaultIfEmpty().Max() + 1;
			(r.AccountId, r.Client, r.Date, r.ConfirmedByClient) = (a.Id, a.Name, null, null);
			data.Schedules.Add(r);
			return Ok(new { });
		}));
		api.MapPost("schedules/{id}/confirm", (HttpContext c, int id, bool confirmed) =>
		{
			var s = data.Schedules.FirstOrDefault(s => s.Id == id && s.AccountId == Me(c).Id);
			if (s == null) return Results.NotFound();
			s.ConfirmedByClient = confirmed;
			return Ok(new { });
		});
		api.MapGet("preparations/last", (HttpContext c, string phoneNumber) =>
			Ok(data.Preparations.Where(p => p.AccountId == Me(c).Id && p.PhoneNumber == phoneNumber).MaxBy(p => p.MessageId)));
		api.MapPost("companies/{id}/preparations/{messageId}/confirm", (HttpContext c, int id, long messageId) => Clinic(c, id, a =>
		{
			var p = data.Preparations.FirstOrDefault(p => p.AccountId == a.Id && p.CompanyId == id && p.MessageId == messageId);
			if (p == null) return Results.NotFound();
			p.Readed = true;
			return Ok(new { });
		}));
		// The client's bodies ({Name, Email}, {Password}, {Token}) are read as the account's fields of those names.
		api.MapGet("client", (HttpContext c) => Ok(new { Me(c).Name, Me(c).PhoneNumber }));
		api.MapPut("client", (HttpContext c, Account r) => { (Me(c).Name, Me(c).Email) = (r.Name, r.Email); return Ok(new { }); });
		api.MapPut("client/password", (HttpContext c, Account r) => { Me(c).Password = r.Password; return Ok(new { }); });
		api.MapPost("client/fcmtoken", (HttpContext c, Account r) =>
		{
			if (!Me(c).FcmTokens.Contains(r.Token)) Me(c).FcmTokens.Add(r.Token);
			return Ok(new { });
		});
		api.MapGet("companies/{id}/questionnaires/haspending", (HttpContext c, int id) =>
			Clinic(c, id, a => Ok(new { HasPending = Open(a, id) != null })));
		api.MapGet("companies/{id}/questionnaires/pending", (HttpContext c, int id) =>
			Clinic(c, id, a => Ok(new { Questionnaire = Open(a, id) })));
		api.MapPost("companies/{id}/questionnaires/answers", (HttpContext c, int id, List<Answer> answers) => Clinic(c, id, a =>
		{
			var q = Open(a, id);
			if (q == null) return Refuse("Não há questionário pendente.");
			q.Answers = answers;
			return Ok(new { });
		}));
		return app;
	}

	// Password empty: username is the account's token. A refused login is a 400 with error and error_description.
	static async Task<IResult> Login(HttpRequest r)
	{
		var form = await r.ReadFormAsync();
		string user = form["username"], password = form["password"];
		var a = string.IsNullOrEmpty(password)
			? data.Accounts.FirstOrDefault(x => x.Token != null && x.Token == user)
			: data.Accounts.FirstOrDefault(x => string.Equals(x.Email, user, StringComparison.OrdinalIgnoreCase) && x.Password == password);
		if (a == null)
			return Json(new { error = "invalid_grant", error_description = string.IsNullOrEmpty(password) ? "Conta não encontrada." : "E-mail ou senha incorretos." }, 400);
		var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
		tokens[token] = a.Id;
		return Json(new { access_token = token, token_type = "bearer" });
	}

	static Account Me(HttpContext c) => (Account)c.Items["me"];
	static IResult Json(object o, int status = 200) => Results.Content(JsonConvert.SerializeObject(o), "application/json", null, status);
	static IResult Ok(object response) => Json(new { Error = (object)null, Response = response });
	static IResult Refuse(string message) => Json(new { Error = new { Message = message }, Response = (object)null });
	// A clinic the account does not belong to is refused in the envelope's Error.
	static IResult Clinic(HttpContext c, int id, Func<Account, IResult> f) =>
		Me(c).Companies.Contains(id) ? f(Me(c)) : Refuse("Você não tem acesso a esta clínica.");
	static IEnumerable<T> Page<T>(IEnumerable<T> items, int page) => items.Skip((page - 1) * PageSize).Take(PageSize);
	static object ClinicOf(Account a, Company co) => new { co.Id, co.Name, co.Logo, co.CompanyTypeId,
		UnreadMessages = data.Messages.Count(m => m.AccountId == a.Id && m.CompanyId == co.Id && !m.Read) };
	// The latest schedule of the account at the clinic for that phone that is not declined and not past.
	static Schedule Pending(Account a, int id, string phone) => data.Schedules.Where(s => s.AccountId == a.Id && s.CompanyId == id
		&& s.PhoneNumber == phone && s.ConfirmedByClient != false && (s.Date == null || s.Date >= DateTime.Now)).MaxBy(s => s.Id);
	static Questionnaire Open(Account a, int id) => data.Questionnaires.FirstOrDefault(q => q.AccountId == a.Id && q.CompanyId == id && q.Answers == null);
}
