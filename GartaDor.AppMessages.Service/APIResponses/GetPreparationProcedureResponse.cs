/*
 * An envelope for one PreparationProcedure, created with default property values.
 */
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
	public class GetPreparationProcedureResponse : APIResponseBase<PreparationProcedure>
	{
	}
}
