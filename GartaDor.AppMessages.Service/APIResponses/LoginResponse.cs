namespace GartaDor.AppMessages.Service.APIResponses
{
	/// <summary>
	/// The token endpoint's answer: access_token on success, error and error_description when the
	/// login is refused.
	/// </summary>
	public class LoginResponse : LoginError
	{
		public string access_token { get; set; }
	}
}
