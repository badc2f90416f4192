/*
 * Holds two string properties, error and error_description; the constructor adds nothing.
 */
namespace GartaDor.AppMessages.Service.APIResponses
{
	public class LoginError
	{
		public string error { get; set; }
		public string error_description { get; set; }

		public LoginError ()
		{
		}
	}
}
