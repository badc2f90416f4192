/*
 * An envelope whose Response is a Client, created empty by the base constructor.
 */
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
	public class ClientResponse : APIResponseBase<Client>
	{
	}
}
