/*
 * An envelope whose Response is a list of Clinic, starting as an empty list.
 */
using System.Collections.Generic;
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
	public class ClinicResponse : APIResponseBase<List<Clinic>>
	{
	}
}
