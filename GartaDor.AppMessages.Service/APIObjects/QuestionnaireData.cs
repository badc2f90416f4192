/*
 * A questionnaire with an id, a title and a question list that the constructor creates empty, so
 * Questions starts non-null.
 */
using System.Collections.Generic;

namespace GartaDor.AppMessages.Service.APIObjects
{
    public class QuestionnaireData
    {
        public QuestionnaireData()
        {
            Questions = new List<QuestionnaireQuestion>();
        }
        public int Id { get; set; }
        public string Title { get; set; }
        public List<QuestionnaireQuestion> Questions { get; set; }
    }
}
