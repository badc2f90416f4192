/*
 * Profile data here is limited to a single name string.
 */
namespace GartaDor.AppMessages.Service.APIObjects
{
	public class Profile
	{
		public string Name { get; set; }
	}
}
