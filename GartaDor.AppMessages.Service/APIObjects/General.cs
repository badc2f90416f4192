/*
 * Carries no data; its constructor does nothing beyond the default.
 */
namespace GartaDor.AppMessages.Service.APIObjects
{
	public class General
	{
		public General ()
		{
		}
	}
}
