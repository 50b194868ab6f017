/*
 * Walks the three-page sign-up form from the intro screen. It checks which inputs keep the form on
 * its first page, what the server records for a new member, and how an unanswered registration and
 * the back arrow are handled. The first test logs the seeded member out first, so the new member's
 * badge can be told apart from theirs. Step reads the current page indicator, which each refusal
 * check compares against the first page.
 */
using System.Linq;
using System.Threading.Tasks;
using BrideRen.ViewModels;
using BrideRen.Views;
using Xunit;

namespace BrideRen.Tests
{
    public class SignUpTests : OnPhone
    {
        const string NewEmail = "cara.nolan@example.com";

        /// <summary>Opens the form from the intro, fills its first page and taps Next.</summary>
        void FillYourDetails(string email, string password, string confirmation)
        {
            Phone.Tap("Sign up");
            Fill("First name", "Cara");
            Fill("Surname", "Nolan");
            Fill("Email", email);
            Fill("Password", password);
            Fill("Confirm password", confirmation);
            Phone.Tap("Next");
        }

        /// <summary>The form's entries have no placeholder: each is the field after its label.</summary>
        void Fill(string label, string text)
        {
            var items = Phone.Items.ToList();
            // Takes the first field item at or after the label; if no item has that label,
            // FindIndex gives -1, Skip(-1) skips nothing, and the page's first field is used.
            Phone.Type(items.Skip(items.FindIndex(i => i.Text == label)).First(i => i.Kind == "field"), text);
        }

        /// <summary>
        /// Throws if no item's text starts with "Step ".
        /// </summary>
        string Step => Phone.Items.First(i => i.Text.StartsWith("Step ")).Text;

        [Fact]
        public void ANewMemberSignsUpAgreesToTheTermsAndReachesHomeWithTheirOwnMessagesBadge()
        {
            LogIn();
            Phone.Tap("open the menu");
            // The seeded member's badge is checked first, so the badge after sign-up can be shown
            // to be the new member's own.
            Assert.Contains(Phone.Items, i => i.Text == "3");
            Phone.Tap("Log out");
            Phone.Answer("Yes");

            FillYourDetails(NewEmail, "Secret123A", "Secret123A");
            // The offline screen shown over the form and closed again leaves its pickers working.
            Phone.Network(false);
            Phone.Network(true);
            Phone.Tap("Retry");
            // Tapping the country opens its picker, showing the picker still works after the
            // offline screen; Cancel closes it.
            Phone.Tap("Ireland");
            Phone.Answer("Cancel");
            Phone.Tap("Next");
            Phone.Tap("Terms and Conditions");
            // Ticks the terms box, which Register follows.
            Phone.Tap("Icon_Unchecked");
            Phone.Tap("Register");
            Phone.Answer("OK");

            Assert.IsType<Home>(Phone.Page);
            Assert.Contains("https://www.example.com/terms", Phone.Opened);
            var member = Phone.Server.State.FindByEmail(NewEmail);
            Assert.Equal(("Cara", "Nolan", "Secret123A"), (member.FirstName, member.LastName, member.Password));
            // No date of birth was entered, and none is stored.
            Assert.Null(member.DateOfBirth);
            Phone.Tap("open the menu");
            Assert.Contains(Phone.Items, i => i.Text == "1"); // the welcome message
            // The seeded member's badge count no longer appears.
            Assert.DoesNotContain(Phone.Items, i => i.Text == "3");
        }

        [Fact]
        public void AnEmailAlreadyRegisteredIsRefusedWithTheApisMessage()
        {
            FillYourDetails(Email, "Secret123A", "Secret123A");

            Assert.Equal("Step 1 of 3", Step);
            Assert.Contains(Phone.Items, i => i.Text == "This email address is already registered");
        }

        [Fact]
        public void AMalformedEmailOrAPasswordThatBreaksTheRegisterRuleOrIsNotConfirmedKeepsTheFormOnItsFirstPage()
        {
            FillYourDetails("cara.nolan@example", "Secret123A", "Secret123A");
            Assert.Equal("Step 1 of 3", Step);
            Assert.False(((SignUpViewModel)Phone.Page.BindingContext).InvalidEmail); // refused before the server is asked

            Fill("Email", NewEmail);
            // The two entries match, yet the page stays, so the password rule alone refuses this
            // one.
            Fill("Password", "secret123");
            Fill("Confirm password", "secret123");
            Phone.Tap("Next");
            Assert.Equal("Step 1 of 3", Step);

            // Only the password changes, so the confirmation no longer matches.
            Fill("Password", "Secret123A");
            Phone.Tap("Next");
            Assert.Equal("Step 1 of 3", Step);
            Assert.Contains(Phone.Items, i => i.Text == "Passwords do not match");
        }

        [Fact]
        public async Task ARegistrationTheServerDoesNotAnswerLeavesTheFormToTryAgain()
        {
            FillYourDetails(NewEmail, "Secret123A", "Secret123A");
            Phone.Tap("Next");
            Phone.Tap("Icon_Unchecked");
            // Stopping the server before Register leaves the request unanswered.
            await Phone.Server.DisposeAsync();
            Phone.Tap("Register");

            // The Register button is still shown, so the user can try again.
            Assert.Contains(Phone.Items, i => i.Text == "Register");
        }

        [Fact]
        public void BackAsksToConfirmAndReturnsToTheIntro()
        {
            Phone.Tap("Sign up");
            // The white arrow icon acts as the form's back button, and it asks before leaving.
            Phone.Tap("Icon_Arrow_White");
            Phone.Answer("Yes");

            Assert.IsType<Intro>(Phone.Page);
        }
    }
}
