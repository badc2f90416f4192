using GartaDor.AppMessages.Testing;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GartaDor.AppMessages.Tests;

public class ClinicListTests : AppTest
{
	public ClinicListTests(ApiFixture api) : base(api) { }

	[Fact]
	public async Task Smoke_the_clinic_list_shows_the_clinics_of_both_accounts()
	{
		await StartAsync(Maria, Joao);
		Assert.Contains("Laboratório Bem Estar", Screen);
	}
}
