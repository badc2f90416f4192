/*
 * An envelope for one CompanySchedule; the fresh instance has no Date, so ShowConfirmationButton
 * is false.
 */
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
	public class GetPendingScheduleResponse : APIResponseBase<CompanySchedule>
    {
    }
}
