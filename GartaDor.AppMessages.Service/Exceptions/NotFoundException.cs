/*
 * Derives from NullReferenceException, so handlers that catch that type also catch this.
 */
using System;
namespace GartaDor.AppMessages.Service.Exceptions
{
	public class NotFoundException : NullReferenceException
	{

		public NotFoundException(string message):
			base(message)
		{
		}
	}
}
