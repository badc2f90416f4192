/*
 * Wraps a single QuestionnaireData under the Questionnaire property, which starts null.
 */
namespace GartaDor.AppMessages.Service.APIObjects
{
    public class QuestionnaireInfo
    {
        public QuestionnaireData Questionnaire { get; set; }
    }
}
