/*
 * An envelope whose Response is a ClinicMessages list, starting empty before it is assigned.
 */
using System.Collections.Generic;
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
    public class MessagesByClinicResponse : APIResponseBase<List<ClinicMessages>>
    {

    }
}
