/*
 * Display model for one competition, plus the method that builds a list of them from API records.
 * GetCompetitionList skips any record that lacks either date. It converts both dates through
 * Util.SetTimeZoneDateTime and compares them with the current time to set Status and the IsCurrent
 * or IsLocked flag. It copies the question and its answers into fresh objects, so the display
 * model does not share them with the API record. Any exception is logged, and the competitions
 * built so far are returned.
 */
using System;
using System.Collections.Generic;
using AppDomain.Helpers;

namespace AppDomain.Models
{
    public class Competition
    {
        public int CompetitionID { get; set; }
        public int PointsCost { get; set; }
        public string PointsEarn { get; set; }
        public int CompetitionQuestionID { get; set; }
        public string CompetitionTitle { get; set; }
        public string CompetitionName { get; set; }
        public string CompetitionContent { get; set; }
        public string CompetitionFindOutMore { get; set; }
        public string CompetitionTermsConditions { get; set; }
        public string TAndCHeader { get; set; }
        public string AppImageFilePath { get; set; }
        public bool IsCurrent { get; set; }
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }
        public bool IsLocked { get; set; }
        public CompetitionStatusEnum Status { get; set; }
        public int AnswerId { get; set; }
        public string ActiveText { get; set; }
        public string ClosedText { get; set; }
        public string FutureText { get; set; }
        public bool IsActiveBtnVisible { get; set; }
        public bool IsClosedBtnVisible { get; set; }
        public bool IsFutureBtnVisible { get; set; }
        public bool IsNotEmpty{ get; set; }
        public bool CanPlay { get; set; }
        public bool ShowTermsConditions { get; set; }
        public string ButtonPlayText { get; set; }
        public int PointsBalance { get; set; }
        /// <summary>
        /// Starts as an empty question, so views can bind to it before GetCompetitionList fills it.
        /// </summary>
        public CompetitionQuestions CompetitionQuestions { get; set; } = new CompetitionQuestions();
        /// <summary>
        /// By default the play button starts locked and the competition button starts shown.
        /// </summary>
        public bool IsPlayBtnLocked { get; set; } = true;
        public bool IsCompetitionButtonVisible { get; set; } = true;

        /// <summary>
        /// Uses no instance state. A null list throws inside the try, so the result is an empty
        /// list.
        /// </summary>
        internal List<Competition> GetCompetitionList(List<CompetitionApi> competitionApiList)
        {
            var competitions = new List<Competition>();
            try
            {
                foreach (var competitionApi in competitionApiList)
                {

                    // Records with a missing or empty start or end date are dropped rather than
                    // shown as open.
                    if (!string.IsNullOrEmpty(competitionApi.StartDate) && !string.IsNullOrEmpty(competitionApi.EndDate))
                    {
                        var startDate = Util.SetTimeZoneDateTime(competitionApi.StartDate);
                        var endDate = Util.SetTimeZoneDateTime(competitionApi.EndDate);

                        // A missing image path falls back to the same file name as
                        // Constants.GenericNoImageAvailable, and CompetitionHeading becomes the
                        // title.
                        var competition = new Competition()
                        {
                            CompetitionID = competitionApi.CompetitionId,
                            CompetitionName = competitionApi.CompetitionName,
                            AppImageFilePath = !string.IsNullOrEmpty(competitionApi.AppImageFilePath)
                                ? competitionApi.AppImageFilePath
                                : "BlankImage2.png",
                            CompetitionContent = competitionApi.CompetitionContent,
                            CompetitionFindOutMore = competitionApi.CompetitionFindOutMore,
                            CompetitionTermsConditions = competitionApi.CompetitionTermsConditions,
                            PointsCost = competitionApi.PointsCost,
                            PointsEarn = competitionApi.PointsEarn,
                            CompetitionTitle = competitionApi.CompetitionHeading,
                        };
                        // Comparisons are strict. With a start of 09:00 and an end of 17:00, a
                        // call at 12:00 gives Active, 18:00 gives Closed and 08:00 gives Future.
                        // At exactly 09:00 or 17:00 no branch runs, so Status keeps its default
                        // and neither flag is set.
                        if (DateTime.Now > startDate && DateTime.Now < endDate)
                        {
                            competition.Status = CompetitionStatusEnum.Active;
                            competition.IsCurrent = true;
                        }
                        else if (DateTime.Now > endDate)
                        {
                            competition.Status = CompetitionStatusEnum.Closed;
                            competition.IsLocked = true;

                        }
                        else if (DateTime.Now < startDate)
                        {
                            competition.Status = CompetitionStatusEnum.Future;
                            competition.IsLocked = true;
                        }

                        // The API model starts with an empty question, so this is normally true; a
                        // null answer list inside leaves the competition without a question.
                        if (competitionApi.CompetitionQuestion?.QuestionAnswers != null)
                        {
                           // ConvertAll builds a new list of new answer objects, so later edits to
                           // the API answers do not reach this competition.
                           competition.CompetitionQuestions = new CompetitionQuestions()
                            {
                                QuestionDescription = competitionApi.CompetitionQuestion.QuestionDescription,
                                QuestionAnswers = competitionApi.CompetitionQuestion.QuestionAnswers.ConvertAll(a =>
                                    new CompetitionQuestionAnswer()
                                    {
                                        AnswerID = a.AnswerID,
                                        AnswerDescription = a.AnswerDescription
                                    })
                            };
                        }
                        competitions.Add(competition);
                    }
                }
                
            }
            catch (Exception exception)
            {
                // The failing record and every record after it are not added; the list returned
                // holds only those processed before the error.
                Log.HandleError(exception);
            }

            return competitions;
        }
    }
}
