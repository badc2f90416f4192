/*
 * Calls APIHelper directly against the API server that ApiFixture starts, with the data reset
 * before each test. The tests cover login by password or by token, how refused logins, 401 and 404
 * answers come back, message paging, and a pending schedule as it is confirmed and then declined.
 * Tests run one at a time because the reset changes state that all tests share.
 */
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.Exceptions;
using GartaDor.AppMessages.Testing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GartaDor.AppMessages.Service.Tests;

public class APIHelperTests : IClassFixture<ApiFixture>
{
	const string MariaPhone = "11987654321";

	public APIHelperTests(ApiFixture api) => ApiFixture.Reset();

	/// <summary>
	/// Fails the test on any login error and returns a user that carries only the access token.
	/// </summary>
	static async Task<CurrentUser> Login(string user, string password)
	{
		var r = await APIHelper.LoginAsync(user, password);
		Assert.Null(r.error);
		return new CurrentUser { AccessToken = r.access_token };
	}

	static async Task<List<int>> ClinicIds(CurrentUser user) =>
		(await APIHelper.GetCompanies(user)).Response.Select(c => c.Id).ToList();

	[Fact]
	public async Task Login_by_email_and_password_or_by_token_gives_each_account_its_clinics()
	{
		Assert.Equal(new List<int> { 1, 2 }, await ClinicIds(await Login("maria@exemplo.com.br", "senha123")));
		// A null password makes the server look up the account by its token.
		Assert.Equal(new List<int> { 1, 3 }, await ClinicIds(await Login("TOKEN-JOAO-7F3A", null)));
	}

	[Fact]
	public async Task A_refused_login_comes_back_with_its_error()
	{
		var r = await APIHelper.LoginAsync("maria@exemplo.com.br", "errada");
		Assert.Equal("invalid_grant", r.error);
		Assert.False(string.IsNullOrEmpty(r.error_description));
		Assert.Null(r.access_token);
	}

	[Fact]
	public async Task An_unknown_token_throws_UnauthorizedException() =>
		await Assert.ThrowsAsync<UnauthorizedException>(() => APIHelper.GetCompanies(new CurrentUser { AccessToken = "desconhecido" }));

	[Fact]
	public async Task An_unknown_message_throws_NotFoundException()
	{
		var maria = await Login("maria@exemplo.com.br", "senha123");
		// Message 999 is not found, so the server answers 404 and APIHelper raises
		// NotFoundException.
		await Assert.ThrowsAsync<NotFoundException>(() => APIHelper.GetMessage(maria, 1, 999));
	}

	[Fact]
	public async Task Messages_come_in_pages_and_the_page_past_the_end_is_empty()
	{
		var maria = await Login("maria@exemplo.com.br", "senha123");
		var counts = new List<int>();
		for (var page = 1; page <= 3; page++)
			counts.Add((await APIHelper.GetMessagesByClinic(maria, 1, page)).Response.Count);
		// With pages of 5, seven messages give 5, then 2 (skip 5, take 2), then 0 (skip 10).
		Assert.Equal(new List<int> { 5, 2, 0 }, counts);
	}

	[Fact]
	public async Task Confirming_the_pending_schedule_changes_the_pending_answer()
	{
		var maria = await Login("maria@exemplo.com.br", "senha123");
		var pending = (await APIHelper.GetPendingScheduleAsync(maria, 1, MariaPhone)).Response;
		// The pending schedule has not been answered yet.
		Assert.Null(pending.ConfirmedByClient);

		Assert.Null((await APIHelper.ConfirmSchedule(maria, pending.Id, true)).Error);
		// Confirming with true keeps it pending, because only a decline or a past date removes it.
		Assert.True((await APIHelper.GetPendingScheduleAsync(maria, 1, MariaPhone)).Response.ConfirmedByClient);

		Assert.Null((await APIHelper.ConfirmSchedule(maria, pending.Id, false)).Error);
		// A decline sets ConfirmedByClient to false, so no pending schedule is left and Response
		// is null.
		Assert.Null((await APIHelper.GetPendingScheduleAsync(maria, 1, MariaPhone)).Response);
	}
}
