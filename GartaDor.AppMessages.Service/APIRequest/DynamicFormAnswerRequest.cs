/*
 * Carries an int idQuestao and a string resposta as public fields.
 */
using System;
namespace GartaDor.AppMessages.Service.APIRequest
{
	public class DynamicFormAnswerRequest
	{
		public int idQuestao;
		public String resposta;
	}
}
