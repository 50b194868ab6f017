/*
 * A flat registration payload built from a MemberRegister, using its own field names. The
 * constructor copies each shared value across and renames Addr1, Addr2, Town, CountyId, CountryId,
 * HomeStoreId, CardNumber, TAndCAgree and MobileNo to AddressLine1, AddressLine2, City, Province,
 * Country, StoreId, LoyaltyCardNum, TandCAgreed and MobileNum.
 */
namespace AppDomain.Models
{
    public class MemberRegisterApiV9998
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }
        /// <summary>
        /// Province and Country are nullable, while StoreId, Gender, Title and MobileNumCountryId
        /// are plain ints that always carry a number.
        /// </summary>
        public int? Province { get; set; }
        public int? Country { get; set; }
        public int RegistrationType { get; set; }
        public bool TandCAgreed { get; set; }
        public string Password { get; set; }
        public string LoyaltyCardNum { get; set; }
        public int StoreId { get; set; }
        /// <summary>
        /// The constructor does not set Language, Nationality, FuelCardNum, VerificationCode or
        /// IsPaperRegistration. They stay at 0, null or false unless they are assigned afterwards.
        /// </summary>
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

        /// <summary>
        /// Copies every value from member in one pass, including Password as given. A null member
        /// throws NullReferenceException at the first read.
        /// </summary>
        public MemberRegisterApiV9998(MemberRegister member)
        {
            RegistrationType = member.RegistrationTypeId;
            StoreId = member.HomeStoreId;
            FirstName = member.FirstName;
            LastName = member.LastName;
            Email = member.Email;
            Password = member.Password;
            IsEmployee = member.IsEmployee;
            TandCAgreed = member.TAndCAgree;
            LoyaltyCardNum = member.CardNumber;
            Gender = member.Gender;
            Title = member.Title;
            DateOfBirth = member.DateOfBirth;
            AddressLine1 = member.Addr1;
            AddressLine2 = member.Addr2;
            City = member.Town;
            PostCode = member.PostCode;
            Province = member.CountyId;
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
