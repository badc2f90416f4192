/*
 * The base address is kept as a const, so callers copy its value when they compile.
 */
namespace GartaDor.AppMessages.Service.Infra
{
	public class GartaDorAppMessagesConfiguration
	{
		public const string ApiURL = "https://app.messages-api.example/";
	}
}
