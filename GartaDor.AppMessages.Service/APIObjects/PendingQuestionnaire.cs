/*
 * Wraps one boolean, HasPending, as a standalone object for responses.
 */
namespace GartaDor.AppMessages.Service.APIObjects
{
    public class PendingQuestionnaire
    {
        public bool HasPending { get; set; }
    }
}
