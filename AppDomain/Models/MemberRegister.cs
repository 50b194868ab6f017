/*
 * Collects the values for a new member registration through three constructors for different
 * sign-up forms. Each constructor replaces null or empty text arguments with an empty string and
 * fixes RegistrationTypeId. MemberRegisterApi later copies every field across one for one. Fields
 * a constructor has no parameter for keep their defaults of zero, false or null, so the
 * constructor chosen decides what the payload carries.
 */
using AppDomain.Helpers;
using System;

namespace AppDomain.Models
{
    public class MemberRegister
    {
        /// <summary>
        /// Only the store-aware constructor sets this. The other two leave it at 0.
        /// </summary>
        public int HomeStoreId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool TAndCAgree { get; set; }
        public bool EmailOptIn { get; set; }
        public string Password { get; set; }
        public string CardNumber { get; set; }
        public int Gender { get; set; }
        public int Title { get; set; }
        public string DateOfBirth { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        public int CountyId { get; set; }
        public int CountryId { get; set; }
        public string MobileNo { get; set; }
        public bool SMSOptIn { get; set; }
        public bool IsEmployee { get; set; }
        public bool InAppOptIn { get; set; }
        /// <summary>
        /// Each non-default constructor sets this: always 3 in the first two, and 3 or 4 in the
        /// store-aware one depending on sendLoyaltyCard. The parameterless constructor leaves it at
        /// 0.
        /// </summary>
        public int RegistrationTypeId { get; set; }
        /// <summary>
        /// Only the store-aware constructor forces this to 0 when there is no mobile number. The
        /// others copy the argument as is.
        /// </summary>
        public int MobileCountryId { get; set; }
        public bool PostOptIn { get; set; }
        public string HouseName { get; set; }
        public bool HomeHeatOil { get; set; }

        public MemberRegister()
        { }

        /// <summary>
        /// Leaves HomeStoreId at 0, PostOptIn and HomeHeatOil false, and HouseName null, since it
        /// has no parameters for them.
        /// </summary>
        public MemberRegister(string firstName, 
            string surname,
            string email, 
            bool tandcAgree, 
            bool emailOptIn, 
            string password,
            string cardNumber,
            int gender,
            int title,
            string dateOfBirth,
            string addr1,
            string addr2,
            string town,
            string postcode,
            int countyId,
            int countryId,
            string mobileNo,
            int mobileCountryId,
            bool smsOptIn,
            bool isEmployee,
            bool inappOptIn)
        {
            RegistrationTypeId = 3;
            // Because these text fields are normalised to an empty string, this constructor never
            // hands null text to the payload; for example, a null town becomes Town = "".
            FirstName = string.IsNullOrEmpty(firstName) ? "" : firstName;
            LastName = string.IsNullOrEmpty(surname) ? "" : surname;
            Email = string.IsNullOrEmpty(email) ? "" : email;
            TAndCAgree = tandcAgree;
            EmailOptIn = emailOptIn;
            MobileCountryId = mobileCountryId;
            Password = string.IsNullOrEmpty(password) ? "" : password;
            CardNumber = string.IsNullOrEmpty(cardNumber) ? "" : cardNumber;
            Gender = gender;
            Title = title;
            // The date of birth stays text and is passed on unparsed, so its format is whatever
            // the caller supplies.
            DateOfBirth = string.IsNullOrEmpty(dateOfBirth) ? "" : dateOfBirth;
            Addr1 = string.IsNullOrEmpty(addr1) ? "" : addr1;
            Addr2 = string.IsNullOrEmpty(addr2) ? "" : addr2;
            Town = string.IsNullOrEmpty(town) ? "" : town;
            PostCode = string.IsNullOrEmpty(postcode) ? "" : postcode;
            CountyId = countyId;
            CountryId = countryId;
            MobileNo = string.IsNullOrEmpty(mobileNo) ? "" : mobileNo;
            SMSOptIn = smsOptIn;
            IsEmployee = isEmployee;
            InAppOptIn = inappOptIn;
        }

        /// <summary>
        /// Shortest form: Title, CountyId, CountryId and HomeStoreId stay 0, and Addr2 and
        /// HouseName stay null because they are neither parameters nor normalised here.
        /// </summary>
        public MemberRegister(int gender, 
            string firstName, 
            string lastName, 
            string email, 
            string password, 
            string cardNumber, 
            string addr1, 
            string town, 
            string postcode,
            string dateOfBirth,
            int mobileCountryId,
            string mobileNo,
            bool tandcAgree,
            bool smsOptIn,
            bool emailOptIn,
            bool inAppOptIn)
        {
            Gender = gender;
            FirstName = string.IsNullOrEmpty(firstName) ? "" : firstName;
            LastName = string.IsNullOrEmpty(lastName) ? "" : lastName;
            Email = string.IsNullOrEmpty(email) ? "" : email;
            Password = string.IsNullOrEmpty(password) ? "" : password;
            CardNumber = string.IsNullOrEmpty(cardNumber) ? "" : cardNumber;
            Addr1 = string.IsNullOrEmpty(addr1) ? "" : addr1;
            Town = string.IsNullOrEmpty(town) ? "" : town;
            PostCode = string.IsNullOrEmpty(postcode) ? "" : postcode;
            DateOfBirth = string.IsNullOrEmpty(dateOfBirth) ? "" : dateOfBirth;
            MobileCountryId = mobileCountryId;
            MobileNo = string.IsNullOrEmpty(mobileNo) ? "" : mobileNo;
            TAndCAgree = tandcAgree;
            SMSOptIn = smsOptIn;
            EmailOptIn = emailOptIn;
            InAppOptIn = inAppOptIn;
            RegistrationTypeId = 3;
        }

        /// <summary>
        /// The only constructor that takes a store, a house name, the heating-oil flag, post opt-in
        /// and sendLoyaltyCard. It is also the only one that ties the mobile country to the mobile
        /// number.
        /// </summary>
        public MemberRegister(int storeId, 
            string firstName, 
            string surname,
            string email, 
            bool tandcAgree, 
            bool emailOptIn, 
            string password,
            string cardNumber,
            int gender,
            int title,
            string dateOfBirth,
            string housename,
            string addr1,
            string addr2,
            string town,
            string postcode,
            int countyId,
            int countryId,
            bool homeheatOil,
            string mobileNo,
            int mobileCountryId,
            bool smsOptIn,
            bool isEmployee,
            bool inappOptIn,
            bool postOptIn,
            bool sendLoyaltyCard)
        {
            // With sendLoyaltyCard true the type becomes 4, otherwise 3, the value the other
            // constructors always use.
            RegistrationTypeId = sendLoyaltyCard ? 4 : 3;
            HomeStoreId = storeId;
            FirstName = string.IsNullOrEmpty(firstName) ? "" : firstName;
            LastName = string.IsNullOrEmpty(surname) ? "" : surname;
            Email = string.IsNullOrEmpty(email) ? "" : email;
            TAndCAgree = tandcAgree;
            EmailOptIn = emailOptIn;
            Password = string.IsNullOrEmpty(password) ? "" : password;
            CardNumber = string.IsNullOrEmpty(cardNumber) ? "" : cardNumber;
            Gender = gender;
            Title = title;
            DateOfBirth = string.IsNullOrEmpty(dateOfBirth) ? "" : dateOfBirth;
            HouseName = string.IsNullOrEmpty(housename) ? "" : housename;
            Addr1 = string.IsNullOrEmpty(addr1) ? "" : addr1;
            Addr2 = string.IsNullOrEmpty(addr2) ? "" : addr2;
            Town = string.IsNullOrEmpty(town) ? "" : town;
            PostCode = string.IsNullOrEmpty(postcode) ? "" : postcode;
            CountyId = countyId;
            CountryId = countryId;
            HomeHeatOil = homeheatOil;
            // Clears the country code when no number is present. For mobileNo "" and
            // mobileCountryId 5 the result is MobileNo "" and MobileCountryId 0, while a non-empty
            // number keeps 5.
            MobileCountryId = string.IsNullOrEmpty(mobileNo) ? 0 : mobileCountryId;
            MobileNo = string.IsNullOrEmpty(mobileNo) ? "" : mobileNo;
            SMSOptIn = smsOptIn;
            IsEmployee = isEmployee;
            InAppOptIn = inappOptIn;
            PostOptIn = postOptIn;
        }
    }
}
