namespace GartaDor.AppMessages.Service.APIObjects
{
    /// <summary>
    /// Payload of GoogleDirectionsResponse; no member of it is read.
    /// </summary>
    public class GoogleDirectionClass
    {
    }
}
