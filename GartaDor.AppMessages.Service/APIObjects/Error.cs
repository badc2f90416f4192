namespace GartaDor.AppMessages.Service.APIObjects
{
	/// <summary>
	/// The API's refusal, carried in a response envelope.
	/// </summary>
	public class Error
	{
		public string Message { get; set; }
	}
}
