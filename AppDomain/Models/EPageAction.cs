/*
 * Names user actions on screens, each tagged with a Description label giving the screen and the
 * control selected. The labels are plain text that can be read through reflection, and the enum
 * values themselves are implicit.
 */
using System.ComponentModel;

namespace AppDomain.Models
{
    public enum EPageAction
    {
        /// <summary>
        /// There are no explicit values: Log_in is 0 and each later member is one higher, so
        /// inserting or reordering members changes the numbers of all that follow.
        /// </summary>
        [Description("Login - Log In Button Selected")]
        Log_in,

        [Description("Forgot Password - Reset Button Selected")]
        Forgot_Password,

        [Description("Register Profile - Register Button Selected")]
        Register_Profile,

        [Description("My Account - Save Button Selected")]
        Update_Profile,

        [Description("My Account - Delete Button Selected")]
        Delete_My_Account,

        [Description("Competition - Play Button Selected")]
        Play_Competition,

        [Description("Survey - Submit Button Selected")]
        Submit_Survey,

        [Description("Reward - Redeem Button Selected")]
        Redeem_Reward,

        [Description("Donation - Share Button Selected")]
        Redeem_Donation,

        [Description("Offer - Redeem Button Selected")]
        Redeem_Offer,

        [Description("Contact Us - Send Button Selected")]
        Send_Contact_Us,

        [Description("Menu - Sign Out Button Selected")]
        Sign_out,

        [Description("Loyalty Card - Copy Card Number Selected")]
        Loyalty_Card,

        [Description("Spend Card - Copy Card Number Selected")]
        Spend_Card
    }
}
