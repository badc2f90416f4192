/*
 * An envelope whose Response is a QuestionnaireInfo; its Questionnaire starts null.
 */
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
    public class PendingQuestionnaireResponse : APIResponseBase<QuestionnaireInfo>
    {
    }
}
