/*
 * Identifies the app's pages with fixed numbers 1 through 23, one per page, each marked for data
 * contract serialization.
 */
using System.Runtime.Serialization;

namespace AppDomain.Models
{
    public enum PageEnum
    {
        /// <summary>
        /// Numbering starts at 1, so default(PageEnum), which is 0, names no page and an unset
        /// value can't be mistaken for IntroPage. Values are explicit, so reordering lines keeps
        /// each number, but renumbering changes what any saved integer means.
        /// </summary>
        [EnumMember]
        IntroPage = 1,
        [EnumMember]
        LoginPage = 2,
        [EnumMember]
        ForgotPwdPage = 3,
        [EnumMember]
        SignUpPage = 4,
        [EnumMember]
        MenuPage = 5,
        [EnumMember]
        HomePage = 6,
        [EnumMember]
        MessagesPage = 7,
        [EnumMember]
        TransactionsPage = 8,
        [EnumMember]
        RewardsPage = 9,
        [EnumMember]
        CompetitionsCarPage = 10,
        [EnumMember]
        RewardPage = 11,
        [EnumMember]
        DonationsPage = 12,
        [EnumMember]
        DonationPage = 13,
        [EnumMember]
        CompetitionsPage = 14,
        [EnumMember]
        CompetitionPage = 15,
        [EnumMember]
        LoyaltyCardPage = 16,
        [EnumMember]
        ProfilePage = 17,
        [EnumMember]
        ContactUsPage = 18,
        [EnumMember]
        SpendCardPage = 19,
        [EnumMember]
        OffersPage = 20,
        [EnumMember]
        OfferPage = 21,
        [EnumMember]
        FindStorePage = 22,
        [EnumMember]
        SurveysPage = 23
    }
}
