/*
 * Turns a MemberUpdate into the update payload, renaming the address and mobile fields. A null
 * date, first address line, town, postcode or mobile number is replaced with a single space.
 */
using AppDomain.Helpers;
using Newtonsoft.Json;
using System;

namespace AppDomain.Models
{
    public class MemberUpdateApi
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int? Gender { get; set; }
        public int? Title { get; set; }
        public string DateOfBirth { get; set; }
        public string HouseName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        public int? County { get; set; }
        public int? Country { get; set; }
        public string MobileNum { get; set; }
        public int? MobileNumCountryId { get; set; }
        public bool? EmailOptIn { get; set; }
        public bool? SMSOptIn { get; set; }
        public bool? InAppOptIn { get; set; }
        public bool? PostOptIn { get; set; }
        public bool? HomeHeatOil { get; set; }

        public MemberUpdateApi(MemberUpdate member)
        {
            FirstName = member.FirstName;
            LastName = member.LastName;
            Gender = member.Gender;
            Title = member.Title;
            HouseName = member.HouseName;
            // Only these five fields get the space. AddressLine2, HouseName and the nullable ids
            // and flags keep null. For example, a null Town arrives as " " but a null Addr2
            // arrives as null.
            DateOfBirth = member.DateOfBirth ?? " ";
            AddressLine1 = member.Addr1 ?? " ";
            AddressLine2 = member.Addr2;
            Town = member.Town ?? " ";
            PostCode = member.PostCode ?? " ";
            County = member.CountyId;
            Country = member.CountryId;
            // A null MobileNo becomes " " here, whereas the first two MemberUpdate constructors
            // already turned it into "". The value sent therefore depends on which constructor
            // built the source.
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
