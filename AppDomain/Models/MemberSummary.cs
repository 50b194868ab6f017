namespace AppDomain.Models
{
    /// <summary>
    /// Header-level view of a member shown in the app, with balances and card details.
    /// </summary>
    public class MemberSummary
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Null when the member has no home store.
        /// </summary>
        public int? StoreId { get; set; }
        public bool IsMemberLoginCreated { get; set; }
        public string HomeStore { get; set; }
        /// <summary>
        /// Customers current active loyalty balance
        /// </summary>
        public decimal LoyaltyBalance { get; set; }
        /// <summary>
        /// Customers current active points linked to coupons balance
        /// </summary>
        public decimal LinkedPointsBalance { get; set; }
        /// <summary>
        /// Customers current active spend balance
        /// </summary>
        public decimal SpendBalance { get; set; }
        public string CardNum { get; set; }
        /// <summary>
        /// the loyalty status of their current card
        /// </summary>
        public string CardStatus { get; set; }
        /// <summary>
        /// True when the current card exists only in the app.
        /// </summary>
        public bool IsVirtualCard { get; set; }
        public MemberSummary() { }
    }
}
