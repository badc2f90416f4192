/*
 * An envelope whose Response is one Message, created by the base constructor.
 */
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
	public class MessageResponse : APIResponseBase<Message>
	{
	}
}
