/*
 * Flat payload for a member record with the date of birth kept as text. MemberInfo reads it and
 * copies only the profile, contact and opt-in fields.
 */
using Newtonsoft.Json;

namespace AppDomain.Models
{
    public class MemberInfoApi
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// The MemberInfo constructor does not copy IsRegistered, StoreId, the login, employee and
        /// other opt-in flags, the home and work numbers, Email or the three balances, so they
        /// reach callers only through this type.
        /// </summary>
        public bool IsRegistered { get; set; }
        /// <summary>
        /// Kept as a string. MemberInfo parses it and treats null or unparsable text as no date.
        /// </summary>
        public string DateOfBirth { get; set; }
        public int? Gender { get; set; }
        public int? Title { get; set; }
        public string HouseName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        public int? StoreId { get; set; }
        public bool IsMemberLoginCreated { get; set; }
        public int? Country { get; set; }
        public int? County { get; set; }
        public bool HomeHeatOil { get; set; }
        public bool IsEmployee { get; set; }
        public bool PartnersOptIn { get; set; }
        public bool SMSOptIn { get; set; }
        public bool EmailOptIn { get; set; }
        public bool PostOptIn { get; set; }
        public bool InAppOptIn { get; set; }
        public bool ResearchOptIn { get; set; }
        public bool TandCAgreed { get; set; }
        public int? MobileNumCountryId { get; set; }
        public string MobileNum { get; set; }
        public string HomeNum { get; set; }
        public string WorkNum { get; set; }
        public string Email { get; set; }
        public decimal LoyaltyBalance { get; set; }
        public decimal LinkedPointsBalance { get; set; }
        public decimal SpendBalance { get; set; }

        public MemberInfoApi() {}
    }
}
