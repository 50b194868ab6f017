/*
 * Builds the registration payload, either directly from loose values or by copying a
 * MemberRegister field for field. Properties with no constructor source, such as Language,
 * Nationality, FuelCardNum, VerificationCode and IsPaperRegistration, keep their defaults in both
 * paths. Unlike MemberRegister, neither constructor here turns null text into empty strings.
 */
using AppDomain.Helpers;
using Newtonsoft.Json;
using System;

namespace AppDomain.Models
{
    public class MemberRegisterApi
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        /// <summary>
        /// County and Country are nullable here, but both constructors fill them from an int, so
        /// they are never null after construction. A county of 0 is sent as 0.
        /// </summary>
        public int? County { get; set; }
        public int? Country { get; set; }
        /// <summary>
        /// Only the MemberRegister constructor sets this. The value-based constructor leaves it at
        /// 0.
        /// </summary>
        public int RegistrationType { get; set; }
        public bool TandCAgreed { get; set; }
        public string Password { get; set; }
        public string LoyaltyCardNum { get; set; }
        public int StoreId { get; set; }
        public int Language { get; set; }
        public int Gender { get; set; }
        public int Title { get; set; }
        public string DateOfBirth { get; set; }
        public int Nationality { get; set; }
        public bool HomeHeatOil { get; set; }
        public bool IsEmployee { get; set; }
        public string FuelCardNum { get; set; }
        public string MobileNum { get; set; }
        public int MobileNumCountryId { get; set; }
        public bool SMSOptIn { get; set; }
        public bool EmailOptIn { get; set; }
        public bool PostOptIn { get; set; }
        public bool InAppOptIn { get; set; }
        public int VerificationCode { get; set; }
        public bool IsPaperRegistration { get; set; }
        public string HouseName { get; set; }

        /// <summary>
        /// Takes the address as four generic slots, mapping addr3 to Town and addr4 to PostCode.
        /// RegistrationType, PostOptIn, HomeHeatOil and HouseName are left at their defaults.
        /// </summary>
        public MemberRegisterApi(int homeStoreId,
            string firstName,
            string surname,
            string email, 
            bool tAndCAgree, 
            bool contactByEmail, 
            string password, 
            string cardNumber, 
            int genderId,
            int titleId,
            string dOB,
            string addr1,
            string addr2,
            string addr3,
            string addr4,
            int countyId,
            int countryId,
            string mobileNumber,
            int mobileCountryId,
            bool contactBySMS,
            bool isEmployee,
            bool contactByInApp)
        {
            StoreId = homeStoreId;
            FirstName = firstName;
            LastName = surname;
            Email = email;
            Password = password;
            IsEmployee = isEmployee;
            TandCAgreed = tAndCAgree;
            // The contactBy arguments map onto the matching opt-in flags: email here, SMS and
            // in-app further down.
            EmailOptIn = contactByEmail;
            LoyaltyCardNum = cardNumber;
            Gender = genderId;
            Title = titleId;
            DateOfBirth = dOB;
            AddressLine1 = addr1;
            AddressLine2 = addr2;
            Town = addr3;
            PostCode = addr4;
            County = countyId;
            Country = countryId;
            MobileNum = mobileNumber;
            MobileNumCountryId = mobileCountryId;
            SMSOptIn = contactBySMS;
            InAppOptIn = contactByInApp;
        }

        /// <summary>
        /// Copies values that are already normalised, so text from a non-default MemberRegister
        /// constructor arrives as empty strings rather than null. The exceptions are fields that
        /// constructor never sets, such as HouseName.
        /// </summary>
        public MemberRegisterApi(MemberRegister member)
        {
            // Carries the 3 or 4 chosen by the MemberRegister constructor. A parameterless
            // MemberRegister sends 0.
            RegistrationType = member.RegistrationTypeId;
            StoreId = member.HomeStoreId;
            FirstName = member.FirstName;
            LastName = member.LastName;
            Email = member.Email;
            Password = member.Password;
            HouseName = member.HouseName;
            IsEmployee = member.IsEmployee;
            TandCAgreed = member.TAndCAgree;
            LoyaltyCardNum = member.CardNumber;
            Gender = member.Gender;
            Title = member.Title;
            DateOfBirth = member.DateOfBirth;
            AddressLine1 = member.Addr1;
            AddressLine2 = member.Addr2;
            Town = member.Town;
            PostCode = member.PostCode;
            County = member.CountyId;
            Country = member.CountryId;
            MobileNum = member.MobileNo;
            MobileNumCountryId = member.MobileCountryId;
            SMSOptIn = member.SMSOptIn;
            InAppOptIn = member.InAppOptIn;
            EmailOptIn = member.EmailOptIn;
            PostOptIn = member.PostOptIn;
            HomeHeatOil = member.HomeHeatOil;
        }
    }
}
