/*
 * An envelope holding one Clinic, which must have a parameterless constructor.
 */
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
    public class ClinicUnreadMessagesResponse : APIResponseBase<Clinic>
    {

    }
}
