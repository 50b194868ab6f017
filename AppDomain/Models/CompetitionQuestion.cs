/*
 * A competition question as the API record carries it: a description and an answer list.
 */
using System.Collections.Generic;

namespace AppDomain.Models
{
	public class CompetitionQuestion
	{
	    public string QuestionDescription { get; set; }
	    /// <summary>
	    /// Starts empty, so QuestionAnswers is non-null until null is assigned.
	    /// </summary>
	    private List<CompetitionQuestionAnswer> _questionAnswer = new List<CompetitionQuestionAnswer>();

	    public List<CompetitionQuestionAnswer> QuestionAnswers
	    {
	        get => _questionAnswer;
	        set => _questionAnswer = value;
	    }
    }
}
