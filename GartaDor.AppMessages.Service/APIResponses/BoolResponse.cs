/*
 * An envelope whose Response is a BoolValidation, created empty by the base.
 */
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
    public class BoolResponse : APIResponseBase<BoolValidation>
    {
    }
}
