/*
 * An abstract envelope that pairs an Error with a typed Response.
 */
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
	public abstract class APIResponseBase<T> 
		where T : new()
	{
		public Error Error{ get; set; }
		public T Response{ get; set; }

		public APIResponseBase(){
			// Response starts non-null for every subclass; Error stays null until assigned.
			this.Response = new T ();
		}
	}
}
