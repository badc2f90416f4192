using System;

namespace GartaDor.AppMessages.Service.APIObjects
{
	/// <summary>
	/// One whole message. Body is HTML; Image is a URL or null.
	/// </summary>
	public class Message
	{
		public int MessageId { get; set; }
		public string Title { get; set; }
		public string Body { get; set; }
		public string Image { get; set; }
		public DateTime SentDate { get; set; }
		public int MessageType { get; set; }
	}
}
