/*
 * A questionnaire question from the API: its id and its text.
 */
namespace GartaDor.AppMessages.Service.APIObjects
{
    public class QuestionnaireQuestion
    {
        public int Id { get; set; }
        public string Question { get; set; }
    }
}
