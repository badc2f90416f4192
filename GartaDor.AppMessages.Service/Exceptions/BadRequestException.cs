/*
 * An exception carrying only a message, derived directly from Exception.
 */
using System;
namespace GartaDor.AppMessages.Service.Exceptions
{
	public class BadRequestException : Exception
	{

		public BadRequestException(string message):
			base(message)
		{
		}
	}
}
