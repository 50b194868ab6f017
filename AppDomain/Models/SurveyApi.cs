/*
 * Shapes a survey as the API returns it. Questions starts as an empty list, but its setter accepts
 * null, which Survey.GetSurveyList checks before using it.
 */
using System;
using System.Collections.Generic;

namespace AppDomain.Models
{
    public class SurveyApi
    {
        public int SurveyId { get; set; }
        public string SurveyName { get; set; }
        public string SurveyContent { get; set; }
        public int PointsAwarded { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Enabled { get; set; }
        public List<SurveyQuestion> Questions
        {
            get { return _question; }
            set { _question = value; }
        }
        private List<SurveyQuestion> _question = new List<SurveyQuestion>();
    }
}
