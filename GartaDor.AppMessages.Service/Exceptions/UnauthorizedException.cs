/*
 * Derives from UnauthorizedAccessException, so handlers for that type also catch this one.
 */
using System;
namespace GartaDor.AppMessages.Service.Exceptions
{
	public class UnauthorizedException : UnauthorizedAccessException
	{

		public UnauthorizedException(string message):
			base(message)
		{
		}
	}
}
