using System.Collections.Generic;

namespace GartaDor.AppMessages.Service.APIObjects
{
	/// <summary>
	/// An account kept on the phone, saved as JSON under the preference "currentUsers".
	/// </summary>
	public class CurrentUser
	{
		public string Name { get; set; }
		public string Email { get; set; }
		public string Password { get; set; }
		public string Token { get; set; }
		public string AccessToken { get; set; }
		public string PhoneNumber { get; set; }
		public List<int> Clinics { get; set; } = new List<int>();
	}
}
