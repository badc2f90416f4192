/*
 * Tests the per-clinic account list and the paged message list. A clinic page shows one row per
 * account; selecting an account lists its messages; opening a message changes its read state. Some
 * tests reach the page's view model through BindingContext to read fonts or to change counts
 * directly.
 */
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Testing;
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GartaDor.AppMessages.Tests;

public class MessagesTests : AppTest
{
	public MessagesTests(ApiFixture api) : base(api) { }

	async Task OpenMariasMessagesAsync()
	{
		await StartAsync(Maria, Joao);
		await Phone.SelectAsync("Clínica Vida Plena");
		await Phone.SelectAsync(Maria.Email);
	}

	/// <summary>
	/// Counts rendered lines that start with two spaces and a dash, taken here as message rows.
	/// </summary>
	static int Rows => Screen.Split('\n').Count(line => line.StartsWith("  - "));

	[Fact]
	public async Task A_clinic_shows_one_row_per_account_with_its_unread_messages()
	{
		await StartAsync(Maria, Joao);
		await Phone.SelectAsync("Clínica Vida Plena");
		Assert.Contains("- maria@exemplo.com.br | 11987654321 | 5 não lidas", Screen);
		// This account has no email, so its row shows only the phone number.
		Assert.Contains("- 19991234567 | 1 não lidas", Screen);

		// Only one row's account holds a token, and the later assertion shows it is the
		// phone-number row. Zeroing its count and calling UpdateUnreadMessages must redraw it.
		var row = ((ListGroupMessagesViewModel)Phone.CurrentPage.BindingContext).Groups.Single(g => g.TupCurrentUser.Item1.Token != null);
		row.UnreadMessages = 0;
		row.UpdateUnreadMessages();
		Assert.Contains("- 19991234567 | 0 não lidas", Screen);
	}

	[Fact]
	public async Task Messages_come_five_a_page_and_a_refresh_starts_again()
	{
		await OpenMariasMessagesAsync();
		Assert.Equal(5, Rows);
		Assert.Contains("- Novo horário de atendimento", Screen);
		// Seven messages in all: the first page holds 5 and MoreAsync adds 2. A refresh drops back
		// to 5.
		await Phone.MoreAsync();
		Assert.Equal(7, Rows);
		Assert.Contains("- Bem-vinda à Clínica Vida Plena", Screen);
		await Phone.RefreshAsync();
		Assert.Equal(5, Rows);
	}

	[Fact]
	public async Task An_unread_message_is_bold_until_opened_and_then_counts_as_read()
	{
		await OpenMariasMessagesAsync();
		// Resolves the current page on each call, so after going back it reads the message list
		// again.
		FontAttributes Font() => ((ListMessagesByClinicViewModel)Phone.CurrentPage.BindingContext).Messages.First(m => m.Title == "Lembrete de consulta").TheFontAtribute;
		Assert.Equal(FontAttributes.Bold, Font());

		await Phone.SelectAsync("Lembrete de consulta");
		Assert.Contains("# Lembrete de consulta", Screen);
		Assert.Contains("web: Sua consulta é amanhã às 14h.", Screen);

		await Phone.BackAsync();
		// Opening marks the message read: bold is lost and Maria's clinic count falls from 5 to 4.
		Assert.Equal(FontAttributes.None, Font());
		await Phone.BackAsync();
		Assert.Contains("maria@exemplo.com.br | 11987654321 | 4 não lidas", Screen);
	}

	[Fact]
	public async Task A_form_message_opens_the_form_without_fetching_the_message()
	{
		await OpenMariasMessagesAsync();
		await Phone.SelectAsync("Responda nosso formulário");
		Assert.Contains("# Formulário", Screen);
		// The API still counts 5 unread for clinic 1, so opening the form message did not fetch it
		// as read.
		var login = await APIHelper.LoginAsync(Maria.Email, Maria.Password);
		var unread = await APIHelper.GetClinicUnreadMessages(new() { AccessToken = login.access_token }, 1);
		Assert.Equal(5, unread.Response.UnreadMessages);
	}
}
