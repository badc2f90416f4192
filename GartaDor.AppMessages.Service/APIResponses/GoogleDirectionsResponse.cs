using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
    /// <summary>
    /// Envelope for a directions payload.
    /// </summary>
    public class GoogleDirectionsResponse : APIResponseBase<GoogleDirectionClass>
    {
    }
}
