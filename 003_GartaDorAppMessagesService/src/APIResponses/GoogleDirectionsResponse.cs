using GartaDor.AppMessages.Services.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
    /// <summary>
    /// The payload type comes from the Services namespace, not Service.
    /// </summary>
    public class GoogleDirectionsResponse : APIResponseBase<GoogleDirectionClass>
    {
    }
}
