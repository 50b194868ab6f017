/*
 * Member details, contact preferences and balances in a flat shape for JSON. No JsonProperty
 * attributes are used, so Json.NET matches JSON keys to these property names, ignoring case when
 * reading. Strings and bools take JSON values directly.
 */
using Newtonsoft.Json;

namespace AppDomain.Models
{
    public class MemberInfoApiV9998
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsRegistered { get; set; }

        public string DateOfBirth { get; set; }
        /// <summary>
        /// Nullable ints read a JSON null or a missing key as null instead of 0.
        /// </summary>
        public int? Gender { get; set; }
        public int? Title { get; set; }

        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }

        public int? StoreId { get; set; }
        public bool IsMemberLoginCreated { get; set; }
        public int? Country { get; set; }
        public int? Province { get; set; }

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

        /// <summary>
        /// Decimal keeps fractional balances exact when they are read from JSON numbers.
        /// </summary>
        public decimal LoyaltyBalance { get; set; }
        public decimal LinkedPointsBalance { get; set; }
        public decimal SpendBalance { get; set; }
    }
}
