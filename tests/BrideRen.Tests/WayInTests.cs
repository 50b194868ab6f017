/*
 * Covers the way into the app: logging in, forgotten passwords and their per-device limit,
 * restarting while logged in, logging out, the side menu, the intro slides and the logo taps.
 * Checks read the app's Preferences and secure storage as well as the pages, dialogs and the
 * server's sent emails. Both client state and server effect are therefore tested. LoginTests holds
 * one test on the shared base; WayInTests holds the rest.
 */
using System.Globalization;
using System.Linq;
using AppDomain.Helpers;
using BrideRen.ViewModels;
using BrideRen.Views;
using Xamarin.Essentials;
using Xunit;

namespace BrideRen.Tests
{
    public class LoginTests : OnPhone
    {
        [Fact]
        public void AMemberLogsInAndReachesHomeWithTheirPoints()
        {
            LogIn();

            var home = Assert.IsType<HomeViewModel>(Assert.IsType<Home>(Phone.Page).BindingContext);
            Assert.Equal(Held.Points, home.TheMember.PointsBalance);
            // Login stores the member's first name under the Forename preference.
            Assert.Equal(Held.FirstName, Xamarin.Essentials.Preferences.Get("Forename", ""));

        }
    }

    public class WayInTests : OnPhone
    {
        [Fact]
        public void AMalformedEmailDoesNotLogInAndAWrongPasswordShowsTheLoginError()
        {
            Phone.Tap("Log in");
            Phone.Type("Email", "ann.byrne@example");
            Phone.Type("Password", Password);
            Phone.Tap("Log in");
            // A malformed email is caught on the device, so no dialog appears.
            Assert.Null(Phone.Dialog);

            Phone.Type("Email", Email);
            Phone.Type("Password", "Wrong2024");
            Phone.Tap("Log in");
            Assert.Equal("Login failed", Phone.Dialog.Title);
            Phone.Answer("OK");
            Assert.IsType<Login>(Phone.Page);
            // The logged-in flag stays unset after a failed login.
            Assert.False(Preferences.Get("isLoggedIn", false));
        }

        [Fact]
        public void ForgotPasswordSendsTheMailToAKnownEmailAndShowsAnErrorForAnUnknownOne()
        {
            Phone.Tap("Log in");
            Phone.Type("Email", Email);
            Phone.Tap("Forgot your password?");
            Phone.Tap("Reset password");
            Assert.Equal("Email sent", Phone.Dialog.Title);
            Phone.Answer("OK");
            Assert.IsType<Login>(Phone.Page);
            // Exactly one email was sent, to the address typed.
            Assert.Equal(Email, Assert.Single(Phone.Server.State.Emails).To);

            Phone.Tap("Forgot your password?");
            Phone.Type("Email", "nobody@example.com");
            Phone.Tap("Reset password");
            Assert.Equal("Error", Phone.Dialog.Title);
            Phone.Answer("OK");
            // An unknown email leaves the user on the reset page, and no second email is sent.
            Assert.IsType<ForgotPwd>(Phone.Page);
            Assert.Single(Phone.Server.State.Emails);
        }

        [Fact]
        public void AfterFiveRequestsForgotPasswordIsLockedForFiveMinutes()
        {
            Phone.Tap("Log in");
            Phone.Type("Email", Email);
            Phone.Tap("Forgot your password?");
            // This device has asked five times already.
            Preferences.Set("LastForgotPasswordAttempt", 6);
            Phone.Tap("Reset password");
            Assert.Equal("Forgot password", Phone.Dialog.Title);
            Phone.Answer("OK");

            // Reopening the page while locked shows the same dialog, and the user stays on Login.
            Phone.Tap("Forgot your password?");
            Assert.Equal("Forgot password", Phone.Dialog.Title);
            Phone.Answer("OK");
            Assert.IsType<Login>(Phone.Page);
            // No reset request reached the server.
            Assert.Empty(Phone.Server.State.Emails);
        }

        [Fact]
        public void ALoggedInMemberRestartsAtHomeAndLogOutReturnsToIntroWithTheMemberGone()
        {
            LogIn();
            // Launching again with the stored login goes straight to Home.
            Phone.Launch();
            Assert.IsType<Home>(Phone.Page);

            Phone.Tap("open the menu");
            Phone.Tap("Log out");
            Phone.Answer("Yes");

            Assert.IsType<Intro>(Phone.Page);
            Assert.False(Preferences.Get("isLoggedIn", true));
            Assert.Empty(Preferences.Get("Forename", ""));
            Assert.Empty(Preferences.Get("HomeStore", ""));
            // Logging out also clears the member id from secure storage.
            Assert.Null(Pref.GetSecureStorage(Pref.Keys.MemberUId).GetAwaiter().GetResult());
            // After logging out, a relaunch starts at the intro.
            Phone.Launch();
            Assert.IsType<Intro>(Phone.Page);
        }

        [Fact]
        public void TheMenuShowsTheUnreadBadgeOpensItsPagesAndItsLinks()
        {
            LogIn();
            // The badge is expected to equal the number of messages held for the member.
            var unread = Held.Messages.Count.ToString();

            Phone.Tap("open the menu");
            Assert.Contains(Phone.Items, i => i.Text == unread);
            Phone.Tap("Terms and Conditions");
            Assert.Equal("https://www.example.com/terms", Assert.Single(Phone.Opened));

            Phone.Tap("Messages");
            Assert.IsType<Messages>(Phone.Page);
            Phone.Tap("open the menu");
            // Opening Messages clears the badge.
            Assert.DoesNotContain(Phone.Items, i => i.Text == unread);
        }

        [Fact]
        public void AHomeTileOpensItsPage()
        {
            LogIn();
            Phone.Tap("My Card");
            Assert.IsType<LoyaltyCard>(Phone.Page);
        }

        [Fact]
        public void TheIntroShowsItsSlidesAndItsSecondButtonOpensSignUp()
        {
            Assert.Equal(new[] { "image Intro1.png", "image Intro2.png", "image Intro3.png" },
                Phone.Items.Select(i => i.Text).Where(t => t.StartsWith("image Intro")));
            Phone.Tap("Sign up");
            Assert.IsType<SignUp>(Phone.Page);
        }

        [Fact]
        public void ThreeTapsOnTheLogoShowTheVersionAndLanguage()
        {
            Phone.Tap("Log in");
            // Three taps on the header logo open the version dialog.
            for (var i = 0; i < 3; i++)
                Phone.Tap("image Logo_Header.png");

            // The message holds the version and the current UI language's display name on separate
            // lines.
            Assert.Equal($"1.0\n{CultureInfo.CurrentUICulture.DisplayName}", Phone.Dialog.Message); // the manifest's versionName
            Phone.Answer("OK");
        }
    }
}
