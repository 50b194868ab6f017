/*
 * Holds a member's profile as nullable fields plus a Success flag and an ErrorMessage, built
 * either from loose values or from one of two payload shapes. The two payload constructors move
 * address parts into the generic Addr1 to Addr4 slots, parse the date-of-birth text into a
 * nullable date and set Success to true. The parameterless and value constructors leave Success
 * false.
 */
using AppDomain.Helpers;
using System;

namespace AppDomain.Models
{

    public class MemberInfo
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int? Gender { get; set; }
        public int? Title { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string HouseName { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Addr3 { get; set; }
        public string Addr4 { get; set; }
        public int? CountyId { get; set; }
        public int? CountryId { get; set; }
        public int? MobileCountryId { get; set; }
        public string MobileNo { get; set; }
        public bool? EmailOptIn { get; set; }
        public bool? SMSOptIn { get; set; }
        public bool? InAppOptIn { get; set; }
        public bool? PostOptIn { get; set; }
        public bool? HasHeatingOil { get; set; }
        /// <summary>
        /// Only the MemberInfoApi and MemberInfoApiV9998 constructors set this to true. The
        /// parameterless and value constructors leave it false.
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// No constructor here sets this, so it stays null unless assigned after construction.
        /// </summary>
        public string ErrorMessage { get; set; }

        public MemberInfo() {}

        /// <summary>
        /// Takes mobileNo before mobileCountryId, unlike the property order, so positional callers
        /// must keep this order. Each bool argument arrives as a non-null value in the nullable
        /// flags, and Success stays false.
        /// </summary>
        public MemberInfo(string firstName, 
            string surname, 
            bool emailOptIn, 
            int? gender,
            int? title,
            DateTime? dateOfBirth,
            string housename, 
            string addr1, 
            string addr2, 
            string addr3,
            string addr4,
            int? countyId,
            int? countryId,
            string mobileNo,
            int? mobileCountryId,
            bool smsOptIn,
            bool inappOptIn,
            bool postOptIn,
            bool homeheatingOil)
        {
            FirstName = firstName;
            LastName = surname;
            MobileCountryId = mobileCountryId;
            Gender = gender;
            Title = title;
            DateOfBirth = dateOfBirth;
            HouseName = housename;
            Addr1 = addr1;
            Addr2 = addr2;
            Addr3 = addr3;
            Addr4 = addr4;
            CountyId = countyId;
            CountryId = countryId;
            MobileNo = mobileNo;
            SMSOptIn = smsOptIn;
            InAppOptIn = inappOptIn;
            EmailOptIn = emailOptIn;
            PostOptIn = postOptIn;
            HasHeatingOil = homeheatingOil;
        }
        public MemberInfo(MemberInfoApi member)
        {
            // If the text is null or does not parse, DateOfBirth stays null.
            var hasDob = DateTime.TryParse(member.DateOfBirth, out var dob);
            FirstName = member.FirstName;
            LastName = member.LastName;
            HouseName = member.HouseName;
            EmailOptIn = member.EmailOptIn;
            Gender = member.Gender;
            Title = member.Title;
            DateOfBirth = hasDob ? dob : (DateTime?)null;
            Addr1 = member.AddressLine1;
            Addr2 = member.AddressLine2;
            // Town and PostCode go into the generic third and fourth address slots, so from here
            // on Addr3 and Addr4 carry them.
            Addr3 = member.Town;
            Addr4 = member.PostCode;
            CountyId = member.County;
            CountryId = member.Country;
            MobileNo = member.MobileNum;
            MobileCountryId = member.MobileNumCountryId;
            SMSOptIn = member.SMSOptIn;
            InAppOptIn = member.InAppOptIn;
            PostOptIn = member.PostOptIn;
            HasHeatingOil = member.HomeHeatOil;
            Success = true;
        }

        public MemberInfo(MemberInfoApiV9998 member)
        {
            // As above, an unparsable date leaves DateOfBirth null.
            var hasDob = DateTime.TryParse(member.DateOfBirth, out var dob);
            FirstName = member.FirstName;
            LastName = member.LastName;
            EmailOptIn = member.EmailOptIn;
            Gender = member.Gender;
            Title = member.Title;
            DateOfBirth = hasDob ? dob : (DateTime?)null;
            Addr1 = member.AddressLine1;
            Addr2 = member.AddressLine2;
            // This payload shape supplies City and Province instead of Town and County. They fill
            // the same Addr3 and CountyId slots as the other constructor.
            Addr3 = member.City;
            Addr4 = member.PostCode;
            CountyId = member.Province;
            CountryId = member.Country;
            MobileNo = member.MobileNum;
            MobileCountryId = member.MobileNumCountryId;
            SMSOptIn = member.SMSOptIn;
            InAppOptIn = member.InAppOptIn;
            PostOptIn = member.PostOptIn;
            HasHeatingOil = member.HomeHeatOil;
            Success = true;
        }
    }
}
