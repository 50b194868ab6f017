/*
 * Question copied onto a Competition; its answer list starts empty rather than null.
 */
using System.Collections.Generic;

namespace AppDomain.Models
{
	public class CompetitionQuestions
	{
	    public string QuestionDescription { get; set; }
	    public List<CompetitionQuestionAnswer> QuestionAnswers { get; set; } = new List<CompetitionQuestionAnswer>();
    }
}
