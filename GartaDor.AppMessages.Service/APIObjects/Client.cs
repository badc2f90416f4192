/*
 * A plain holder for a client's name and phone number, both stored as strings.
 */
namespace GartaDor.AppMessages.Service.APIObjects
{
	public class Client
	{
		public string Name { get; set; }
		public string PhoneNumber { get; set; }
	}
}
