/*
 * An envelope whose Response is a General object, which carries no data.
 */
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
    public class GeneralResponse : APIResponseBase<General>
    {
    }
}
