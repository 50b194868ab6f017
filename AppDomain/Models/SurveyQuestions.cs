using System.Collections.Generic;

namespace AppDomain.Models
{
    /// <summary>
    /// Wraps a question list that starts empty; the setter can replace it, including with null.
    /// </summary>
    public class SurveyQuestions
    {
        public List<SurveyQuestion> Questions
        {
            get { return _question; }
            set { _question = value; }
        }
        private List<SurveyQuestion> _question = new List<SurveyQuestion>();
    }
}
