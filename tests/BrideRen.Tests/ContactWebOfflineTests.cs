/*
 * Covers the Contact Us form, the contact links, the terms page and the offline screen. Each test
 * logs in through OnPhone and steers the app by visible texts. Results are read from the server's
 * recorded emails, Phone.Opened and the type of the current page, and the connection is switched
 * with Phone.Network.
 */
using BrideRen.Views;
using Xunit;

namespace BrideRen.Tests
{
    public class ContactWebOfflineTests : OnPhone
    {
        void OpenContactUs()
        {
            LogIn();
            Phone.Tap("open the menu");
            Phone.Tap("Contact Us");
        }

        void Shows(string text) => Assert.Contains(Phone.Items, i => i.Text == text);

        [Fact]
        public void AContactMessageIsSentToTheClientsAddressThenHomeShows()
        {
            OpenContactUs();
            // The message entry is found by its ": " text.
            Phone.Type(": ", "Where is my order please?");
            Phone.Tap("Send");
            // Home is expected only after the confirmation dialog is closed with OK.
            Phone.Answer("OK");

            Assert.IsType<Home>(Phone.Page);
            var sent = Assert.Single(Phone.Server.State.Emails);
            // The sender must be the logged-in member's Email, the body the typed text, and the
            // transaction type 4.
            Assert.Equal((Email, "hello@example.com", "Where is my order please?", 4), (sent.From, sent.To, sent.Body, sent.TransTypeId));
        }

        /// <summary>
        /// The view model refuses a blank message; the page's behaviour keeps Send off below 10 characters.
        /// A message the server never answers (its token run out, it is down) can be sent again.
        /// </summary>
        [Fact]
        public void AnEmptyOrShortMessageIsNotSentNorOneTheServerDoesNotAnswer()
        {
            // A one-second token lifetime means the app's token has run out by the time of the
            // sleep further down.
            Phone.Server.State.Settings.TokenSeconds = 1;
            OpenContactUs();
            // The first Send comes with no text at all, which the view model refuses.
            Phone.Tap("Send");
            // "Too short" has nine characters, one below the ten the page needs before Send is
            // enabled.
            Phone.Type(": ", "Too short");
            Phone.Tap("Send");

            Assert.IsType<ContactUs>(Phone.Page);
            Assert.Null(Phone.Dialog);
            Assert.Empty(Phone.Server.State.Emails);

            Phone.Type(": ", "Where is my order please?");
            // With the server stopped and the token expired after the sleep, the send gets no
            // answer. Send still shows, so the user can try again.
            Phone.Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
            System.Threading.Thread.Sleep(1000);
            Phone.Tap("Send");
            Shows("Send");
        }

        [Fact]
        public void TheContactItemsOpenTheDialerTheChatTheMailAndTheWebsite()
        {
            OpenContactUs();
            Phone.Tap("+353 1 555 0100");
            Phone.Tap("https://chat.example.com");
            Phone.Tap("hello@example.com");
            Phone.Tap("https://www.example.com");

            // Opened holds URIs: the phone number under tel:, the mail address under mailto:, and
            // the web addresses with a trailing slash added.
            Assert.Equal(new[] { "tel:+353 1 555 0100", "https://chat.example.com/", "mailto:hello@example.com", "https://www.example.com/" }, Phone.Opened);
        }

        [Fact]
        public void TheTermsTileShowsItsWebPageAndBackGoesHome()
        {
            LogIn();
            Phone.Tap("Terms and Conditions");
            Shows("web page https://www.example.com/terms");

            Phone.Back();
            Assert.IsType<Home>(Phone.Page);
        }

        /// <summary>The app is closed and started again first: the App from before still hears the connection drop.</summary>
        [Fact]
        public void LosingTheConnectionOpensOfflineAndRetryReturnsOnceItIsBack()
        {
            LogIn();
            Phone.Back();
            // The app is started again after Back closed it; the steps that follow run in the new
            // launch.
            Phone.Launch();
            Phone.Tap("open the menu");
            Phone.Tap("Contact Us");
            Phone.Network(false);
            Shows("You're offline!");

            var offUiThread = false;
            ((System.ComponentModel.INotifyPropertyChanged)Phone.Page.BindingContext).PropertyChanged += (s, e) => offUiThread |= !Android.App.UiThread.IsCurrent;
            Phone.Tap("Retry");
            // Retry while still offline keeps the Offline page.
            Assert.IsType<Offline>(Phone.Page);
            Assert.False(offUiThread);

            Phone.Network(true);
            Phone.Network(false); // a second drop opens no second offline screen
            Phone.Network(true);
            Phone.Tap("Retry");
            // Once the connection is back, Retry returns to the page that was showing when it
            // dropped.
            Assert.IsType<ContactUs>(Phone.Page);
        }

        [Fact]
        public void OfflineLogInLogsOutAndCloseEndsTheApp()
        {
            LogIn();
            Phone.Network(false);
            Phone.Tap("Log in");
            // Tapping Log in on the offline screen logs the member out and shows Intro.
            Assert.IsType<Intro>(Phone.Page);
            Assert.False(App.IsUserLoggedIn);

            Phone.Network(true);
            Phone.Network(false);
            Phone.Tap("Close");
            Assert.True(Android.OS.Process.Killed);
            // Close kills the process and leaves no activity behind.
            Assert.Empty(Android.App.Application.Activities);
        }
    }
}
