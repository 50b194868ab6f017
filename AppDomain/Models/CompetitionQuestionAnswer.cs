/*
 * One answer option: its id and the text shown for it.
 */
namespace AppDomain.Models
{
    public class CompetitionQuestionAnswer
	{
	    public string AnswerDescription { get; set; }
        public int AnswerID { get; set; }
    }
}
