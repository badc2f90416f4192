/*
 * An envelope whose Response is a PendingQuestionnaire, with HasPending false until set.
 */
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
    public class HasPendingQuestionnaireResponse : APIResponseBase<PendingQuestionnaire>
    {
    }
}
