/*
 * Competition record in the form the API sends it, with dates and several flags held as strings;
 * Competition.GetCompetitionList reads it to build display models.
 */
namespace AppDomain.Models
{
	public class CompetitionApi
	{
        /// <summary>
        /// Starts non-null, so the question and its answer list exist until something assigns null.
        /// </summary>
        private CompetitionQuestion _competitionQuestion = new CompetitionQuestion();
        public int CompetitionId { get; set; }
        public int WinnerId { get; set; }
        public int PointsCost { get; set; }
        public string PointsEarn { get; set; }
        public int CompetitionTypeId { get; set; }
        public int CompetitionQuestionId { get; set; }
        public string CompetitionName { get; set; }
        public string CompetitionHeading { get; set; }
        /// <summary>
        /// GetCompetitionList keeps the record only when both StartDate and EndDate are non-empty.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string CompetitionContent { get; set; }
        public string CompetitionFindOutMore { get; set; }
        public string CompetitionTermsConditions { get; set; }
        public string Claimed { get; set; }
        public string Enabled { get; set; }
        public string ThumbnailFilePath { get; set; }
        public string ImageFilePath { get; set; }
        public string FlashFilePath { get; set; }
        public string AppImageFilePath { get; set; }
        public string Comments { get; set; }
        public string CompetitionType { get; set; }

        public CompetitionQuestion CompetitionQuestion
        {
            get => _competitionQuestion;
            set => _competitionQuestion = value;
        }
    }
}
