/*
 * One numbered question with its question text and answer.
 */
namespace AppDomain.Models
{
    public class SurveyQuestion
    {
        public int QuestionNo { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
    }
}
