/*
 * A message record with a long id, a title, a body and a read flag.
 */
namespace GartaDor.AppMessages.Service.APIObjects
{
	public class PreparationProcedure
	{
		public long MessageId { get; set; }
		public string MessageTitle { get; set; }
		public string MessageBody { get; set; }
		public bool Readed { get; set; }
	}
}
