/*
 * Holds one survey with its questions and turns API surveys into that form. GetSurveyList copies
 * the id, name, content, points and Enabled value and attaches the question list. It keeps a
 * survey only if its date window contains now.
 */
using System;
using System.Collections.Generic;
using AppDomain.Helpers;

namespace AppDomain.Models
{
    public class Survey
    {
        #region #### API Generated Values #########

        public int SurveyID { get; set; }
        public string SurveyName { get; set; }
        public string SurveyContent { get; set; }
        public int PointsAwarded { get; set; }
        /// <summary>
        /// GetSurveyList does not copy the dates, so surveys it returns have null StartDate and
        /// EndDate.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        /// <summary>
        /// Copied as a string and not checked during filtering, so disabled surveys are not
        /// filtered out here.
        /// </summary>
        public string Enabled { get; set; }        

        #endregion #### API Generated Values ########

        #region  #### App Values #
        /// <summary>
        /// Starts as an empty SurveyQuestions, so callers can read Questions without a null check
        /// when the API gave none.
        /// </summary>
        public SurveyQuestions SurveyQuestions { get; set; } = new SurveyQuestions();

        #endregion

        /// <summary>
        /// Keeps only surveys whose window contains the local time now, ends included, as rewards
        /// do; surveys missing either date are dropped.
        /// </summary>
        internal List<Survey> GetSurveyList(List<SurveyApi> surveyApiList)
        {
            List<Survey> output = new List<Survey>();
            try
            {
                // A null surveyApiList throws at this foreach, and the catch returns an empty
                // list.
                foreach (var linkedSurvey in surveyApiList)
                {
                    if (!string.IsNullOrEmpty(linkedSurvey.StartDate) && !string.IsNullOrEmpty(linkedSurvey.EndDate))
                    {
                        // An unparseable date throws and ends the loop.
                        DateTime linkStartTime = Util.SetTimeZoneDateTime(linkedSurvey.StartDate);
                        DateTime linkEndTime = Util.SetTimeZoneDateTime(linkedSurvey.EndDate);
                        Survey surveyItem = new Survey()
                        {
                            SurveyID = linkedSurvey.SurveyId,
                            SurveyName = linkedSurvey.SurveyName,
                            SurveyContent = linkedSurvey.SurveyContent,
                            PointsAwarded = linkedSurvey.PointsAwarded,
                            Enabled = linkedSurvey.Enabled
                        };
                        if (linkedSurvey.Questions != null)
                        {
                            // Shares the API's question list by reference instead of copying its
                            // items.
                            surveyItem.SurveyQuestions = new SurveyQuestions() { Questions = linkedSurvey.Questions };
                        }
                        // The item is built before this check, so a survey outside its window is
                        // simply discarded.
                        if (DateTime.Now >= linkStartTime && DateTime.Now <= linkEndTime)
                            output.Add(surveyItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
            return output;
        }
    }
}
