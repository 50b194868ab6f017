/*
 * An answer entry for a competition; the communication type and the play count both default to 1.
 */
namespace AppDomain.Models
{
    public class CompetitionEntry
	{
	    public int AnswerId { get; set; }
	    public int CommunicationTypeId { get; set; } = 1;
        public int TotalPlays { get; set; } = 1;
    }
}
