/*
 * Holds a profile change where every value is nullable, built through three constructors for
 * different edit forms. Each constructor treats empty text differently: the twelve-argument form
 * pads empty address and date fields with a single space, while the other two pass text through
 * and only special-case the mobile number. MemberUpdateApi copies the result and fills some
 * remaining nulls.
 */
using AppDomain.Helpers;
using System;

namespace AppDomain.Models
{
    public class MemberUpdate
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int? Gender { get; set; }
        public int? Title { get; set; }
        public string DateOfBirth { get; set; }
        public string HouseName { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        public int? CountyId { get; set; }
        public int? CountryId { get; set; }
        public int? MobileCountryId { get; set; }
        public string MobileNo { get; set; }
        public bool? EmailOptIn { get; set; }
        public bool? SMSOptIn { get; set; }
        public bool? InAppOptIn { get; set; }
        public bool? PostOptIn { get; set; }
        public bool? HomeHeatOil { get; set; }
        public MemberUpdate() { }

        /// <summary>
        /// Leaves HouseName, PostOptIn and HomeHeatOil null since it has no parameters for them.
        /// </summary>
        public MemberUpdate(string firstName, 
            string surname,
            int? gender,
            int? title,
            string dateOfBirth,
            string addr1,
            string addr2,
            string town,
            string postcode,
            int? countyId,
            int? countryId,
            string mobileNo,
            int? mobileCountryId,
            bool? smsOptIn,
            bool? inappOptIn,
            bool? emailOptIn)
        {
            FirstName = firstName;
            LastName = surname;
            Gender = gender;
            Title = title;
            DateOfBirth = dateOfBirth;
            Addr1 = addr1;
            Addr2 = addr2;
            Town = town;
            PostCode = postcode;
            CountyId = countyId;
            CountryId = countryId;
            MobileCountryId = mobileCountryId;
            // A null mobile number becomes an empty string, so MobileNo is never null from this
            // constructor.
            MobileNo = mobileNo ?? "";
            EmailOptIn = emailOptIn;
            SMSOptIn = smsOptIn;
            InAppOptIn = inappOptIn;
        }

        /// <summary>
        /// Bool and int arguments become non-null values. Title, CountyId, CountryId, Addr2,
        /// HouseName, PostOptIn and HomeHeatOil stay null.
        /// </summary>
        public MemberUpdate(int gender, 
            string firstName, 
            string lastName, 
            string addr1, 
            string town, 
            string postcode, 
            string dateOfBirth,
            int? mobileCountryId,
            string mobileNo,
            bool smsOptIn,
            bool emailOptIn,
            bool inAppOptIn)
        {
            Gender = gender;
            FirstName = firstName;
            LastName = lastName;
            // An empty string is swapped for one space before the null check, so both "" and null
            // end as " ". The same pattern follows for town and postcode.
            if (addr1 == "")
                addr1 = " ";
            Addr1 = addr1 ?? " ";
            if (town == "")
                town = " ";
            Town = town ?? " ";
            if (postcode == "")
                postcode = " ";
            PostCode = postcode ?? " ";
            // Unlike the address fields, only an empty date becomes a space. A null date of birth
            // stays null here and is padded later by MemberUpdateApi.
            if (dateOfBirth == "")
                dateOfBirth = " ";
            DateOfBirth = dateOfBirth;
            MobileCountryId = mobileCountryId;
            MobileNo = mobileNo ?? "";
            SMSOptIn = smsOptIn;
            EmailOptIn = emailOptIn;
            InAppOptIn = inAppOptIn;
        }

        /// <summary>
        /// The only constructor covering house name, heating oil and post opt-in.
        /// </summary>
        public MemberUpdate(string firstName,
            string surname,
            bool? emailOptIn,
            int? gender,
            int? title,
            string dateOfBirth,
            string housename,
            string addr1,
            string addr2,
            string town,
            string postcode,
            int? countyId,
            int? countryId,
            string mobileNo,
            int? mobileCountryId,
            bool? smsOptIn,
            bool? inappOptIn,
            bool? homeheatoil,
            bool? postOptIn)
        {
            FirstName = firstName;
            LastName = surname;
            EmailOptIn = emailOptIn;
            Gender = gender;
            Title = title;
            DateOfBirth = dateOfBirth;
            HouseName = housename;
            Addr1 = addr1;
            Addr2 = addr2;
            Town = town;
            PostCode = postcode;
            CountyId = countyId;
            CountryId = countryId;
            // The country code drops to 0 when no number is given. For example, mobileNo null with
            // mobileCountryId 5 gives MobileCountryId 0, while MobileNo itself stays null.
            MobileCountryId = string.IsNullOrEmpty(mobileNo) ? 0 : mobileCountryId;
            MobileNo = mobileNo;
            SMSOptIn = smsOptIn;
            InAppOptIn = inappOptIn;
            HomeHeatOil = homeheatoil;
            PostOptIn = postOptIn;
        }
    }
}
