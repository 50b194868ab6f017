/*
 * An update payload copied from a MemberUpdate. Every number and flag is nullable, so unset values
 * are sent as null rather than as 0 or false.
 */
namespace AppDomain.Models
{
    public class MemberUpdateApiV9998
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public int? Gender { get; set; }
        public int? Title { get; set; }
        public string DateOfBirth { get; set; }

        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }

        public int? Province { get; set; }
        public int? Country { get; set; }

        public string MobileNum { get; set; }
        public int? MobileNumCountryId { get; set; }

        public bool? EmailOptIn { get; set; }
        public bool? SMSOptIn { get; set; }
        public bool? InAppOptIn { get; set; }
        public bool? PostOptIn { get; set; }
        public bool? HomeHeatOil { get; set; }

        /// <summary>
        /// A null member throws at the first read below.
        /// </summary>
        public MemberUpdateApiV9998(MemberUpdate member)
        {
            FirstName = member.FirstName;
            LastName = member.LastName;
            Gender = member.Gender;
            Title = member.Title;
            // A null date of birth, first address line, town, post code or mobile number becomes a
            // single space, so these five are never null. AddressLine2 is copied as it is and may
            // stay null.
            DateOfBirth = member.DateOfBirth ?? " ";
            AddressLine1 = member.Addr1 ?? " ";
            AddressLine2 = member.Addr2;
            City = member.Town ?? " ";
            PostCode = member.PostCode ?? " ";
            // Province and Country take their values from CountyId and CountryId, under the
            // payload's names.
            Province = member.CountyId;
            Country = member.CountryId;
            MobileNum = member.MobileNo ?? " ";
            MobileNumCountryId = member.MobileCountryId;
            EmailOptIn = member.EmailOptIn;
            SMSOptIn = member.SMSOptIn;
            InAppOptIn = member.InAppOptIn;
            PostOptIn = member.PostOptIn;
            HomeHeatOil = member.HomeHeatOil;
        }
    }
}
