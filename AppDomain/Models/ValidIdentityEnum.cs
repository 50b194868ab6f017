namespace AppDomain.Models
{
    /// <summary>
    /// The identity a validation checks, by the IdentityTypeId the API takes: 1 email, 2 card
    /// number, 3 mobile.
    /// </summary>
    public enum ValidIdentityEnum
    {
        IsEmailValid = 1,
        IsPartnerCardValid = 2,
        IsMobileValid = 3
    }
}
