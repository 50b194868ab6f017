/*
 * Numbers the registration form's fields 1 through 27, covering name, login, address, contact
 * preferences, terms agreement, and card and employment types. Each is marked for data contract
 * serialization.
 */
using System.Runtime.Serialization;

namespace AppDomain.Models
{
    public enum RegistrationEnum
    {
        /// <summary>
        /// Starting at 1 leaves 0, the enum default, unused, so an unset field id maps to no
        /// member. A new field needs a fresh number after 27 to keep existing numbers stable.
        /// </summary>
        [EnumMember]
        Title = 1,
        [EnumMember]
        FirstName = 2,
        [EnumMember]
        Surname = 3,
        [EnumMember]
        Email = 4,
        [EnumMember]
        Password = 5,
        [EnumMember]
        ConfirmPassword = 6,
        [EnumMember]
        CardNumber = 7,
        [EnumMember]
        HouseName = 8,
        [EnumMember]
        Addr1 = 9,
        [EnumMember]
        Addr2 = 10,
        [EnumMember]
        Town = 11,
        [EnumMember]
        PostCode = 12,
        [EnumMember]
        County = 13,
        [EnumMember]
        Country = 14,
        [EnumMember]
        MobileNo = 15,
        [EnumMember]
        DOB = 16,
        [EnumMember]
        Employee = 17,
        [EnumMember]
        Gender = 18,
        [EnumMember]
        HomeStore = 19,
        [EnumMember]
        ContactByEmail = 20,
        [EnumMember]
        ContactBySMS = 21,
        [EnumMember]
        ContactByInApp = 22,
        [EnumMember]
        TAndCAgree = 23,
        [EnumMember]
        ViewTAndC = 24,
        [EnumMember]
        MobileCountry = 25,
        [EnumMember]
        CardType = 26,
        [EnumMember]
        EmploymentType = 27
    }
}
