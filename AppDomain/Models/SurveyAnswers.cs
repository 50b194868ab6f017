/*
 * Pairs a question number with the answer text for a survey entry.
 */
namespace AppDomain.Models
{
    public class SurveyAnswers
    {
        public int QuestionNo { get; set; }
        public string Answer { get; set; }
    }
}
