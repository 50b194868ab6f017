/*
 * The member's summary, built from a MemberSummary. IsLoginLocked is marked Ignore, so SQLite-net
 * stores no column for it.
 */
using AppDomain.Helpers;
using SQLite;

namespace AppDomain.Models
{
	public class Member
	{
        public string MemberId { get; set; }
	    public string Forename { get; set; }
        public string Surname { get; set; }
        public int PointsBalance { get; set; }
        public int SpendBalance { get; set; }
        public string HomeStoreId { get; set; }
	    public string HomeStore { get; set; }
        public string CardNumber { get; set; }
	    public bool IsMemberLoginCreated { get; set; }
        public bool IsMemberUIdCreated { get; set; }
        [Ignore]
        public bool IsLoginLocked { get; set; }

        public Member(MemberSummary memberSummary)
        {
            Forename = memberSummary.FirstName;
            Surname = memberSummary.LastName;
            // If the linked balance casts to 0, LoyaltyBalance is used instead; otherwise the
            // linked balance is used.
            PointsBalance = ((int)memberSummary.LinkedPointsBalance == 0) ? ((int) memberSummary.LoyaltyBalance) : ((int)memberSummary.LinkedPointsBalance);
            // A null StoreId becomes an empty string, not null.
            HomeStoreId = memberSummary.StoreId == null ? "" : memberSummary.StoreId.ToString();
            HomeStore = memberSummary.HomeStore;
            SpendBalance = (int)memberSummary.SpendBalance;
            IsMemberLoginCreated = memberSummary.IsMemberLoginCreated;
            IsMemberUIdCreated = memberSummary.IsMemberLoginCreated;
            // Trim removes leading and trailing white space; a null CardNum throws here.
            CardNumber = memberSummary.CardNum.Trim();
        }

        public Member() { }

    }
}
