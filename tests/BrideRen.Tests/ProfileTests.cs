/*
 * Drives the profile form as a user would after logging in through the shared base, then checks
 * both what the screen shows and what the server's held member record contains. Each test opens
 * the form from the side menu and moves through its pages with Next. It ends at Save, at an
 * unanswered request, or at the account deletion dialogs. The asserts cover the form's view model,
 * the toasts and the server-side member together.
 */
using System.Linq;
using BrideRen.ViewModels;
using BrideRen.Views;
using Xunit;

namespace BrideRen.Tests
{
    public class ProfileTests : OnPhone
    {
        /// <summary>
        /// Fails the test unless the current page is the Profile view bound to a ProfileViewModel,
        /// so each read checks the page as well as returning the form.
        /// </summary>
        ProfileViewModel Form => Assert.IsType<ProfileViewModel>(Assert.IsType<Profile>(Phone.Page).BindingContext);

        void OpenProfile()
        {
            Phone.Tap("open the menu");
            Phone.Tap("My Profile");
        }

        /// <summary>
        /// Passes only when a visible item's text equals the string exactly; partial matches do not
        /// count.
        /// </summary>
        void Shows(string text) => Assert.Contains(Phone.Items, i => i.Text == text);

        /// <summary>The member has no date of birth: the page shows none and the update sends none.</summary>
        [Fact]
        public void AnUpdatedNameIsSavedAndShownWhenTheProfileOpensAgain()
        {
            LogIn();
            // Cleared on the server after login but before the form opens, so the form loads a
            // member with no date of birth and shows an empty string.
            Held.DateOfBirth = null;
            OpenProfile();
            Assert.Equal("", Form.DateOfBirth);

            // Fields are found by their shown text, the label plus its current value, so after
            // this edit the same field reads ": Anne".
            Phone.Type(": Ann", "Anne");
            Phone.Tap("Next");
            Phone.Tap("Next");
            Phone.Tap("Save");

            Assert.IsType<Home>(Phone.Page);
            Assert.Contains("Your profile has been updated", Phone.Toasts);
            // The tuple checks both values at once: the name changed and the date of birth stayed
            // null through the save.
            Assert.Equal(("Anne", (string)null), (Held.FirstName, Held.DateOfBirth));
            OpenProfile();
            Shows(": Anne");
        }

        [Fact]
        public void AMobileNumberAnotherMemberHoldsShowsItsErrorAtNextAndAtSave()
        {
            var other = new LoyaltyApi.Member { MemberUId = "other", Email = "other@example.com", MobileNum = "0870000001" };
            // The other member is added under the server state's lock, as is the later change to
            // their number.
            lock (Phone.Server.State) Phone.Server.State.Members.Add(other);
            LogIn();
            OpenProfile();

            Phone.Type(": 0871234567", "0870000001");
            Phone.Tap("Next");
            Shows("Step 1 of 3");
            Shows(Form.InvalidMobileText);

            // The number is free when page 1 is passed, and taken before Save.
            Phone.Type(": 0870000001", "0870000002");
            Phone.Tap("Next");
            Phone.Tap("Next");
            // The number is taken for the other member only after page 1 has passed it, so only
            // the server's check at Save can catch it.
            lock (Phone.Server.State) other.MobileNum = "0870000002";
            // The offline screen shown over the form and closed again leaves the form listening.
            Phone.Network(false);
            Phone.Network(true);
            Phone.Tap("Retry");
            Phone.Tap("Save");

            // A refused mobile number sends the form back to its first page with the error shown,
            // and the held number is unchanged.
            Shows("Step 1 of 3");
            Assert.True(Form.InvalidMobile);
            Shows(Form.InvalidMobileText);
            Assert.Equal("0871234567", Held.MobileNum);
        }

        [Fact]
        public void AnUpdateTheServerNeverAnswersLeavesTheFormShown()
        {
            LogIn();
            OpenProfile();
            Phone.Tap("Next");
            Phone.Tap("Next");
            // Shutting the server down before Save leaves the request unanswered; the form must
            // still page back to its first page.
            Phone.Server.DisposeAsync().AsTask().GetAwaiter().GetResult();

            Phone.Tap("Save");
            Phone.Tap("Previous");
            Phone.Tap("Previous");

            Shows(": Ann");
            Shows("Next");
        }

        [Fact]
        public void DeletingTheAccountNeedsTheRightPasswordThenLogsOut()
        {
            LogIn();
            OpenProfile();
            Phone.Tap("Next");
            Phone.Tap("Next");

            Phone.Tap("Delete my account");
            // A wrong password is refused with a toast, and the member stays on the server.
            Phone.Answer("Delete", "not-my-password");
            Assert.Contains("Sorry, your account could not be deleted. Please try again later.", Phone.Toasts);
            Assert.NotNull(Held);

            Phone.Tap("Delete my account");
            Phone.Answer("Delete", Password);
            Phone.Answer("OK");

            Assert.IsType<Intro>(Phone.Page);
            Assert.Null(Held);
        }
    }
}
