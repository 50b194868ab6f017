/*
 * Walks a logged-in member through the card, transactions and messages pages. It reads the visible
 * texts from Phone.Items and changes the server's copy of the member (Held) between steps to see
 * what the app reloads. Helpers open a page from the side menu, pick the store and points out of
 * the transaction rows, and raise a pull-to-refresh through the list's controller. The message
 * tests go down to the native label and web view through their renderers.
 */
using System.Linq;
using Android.App;
using BrideRen.Droid.Renderers;
using LoyaltyApi;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BrideRen.Tests
{
    public class CardTransactionsMessagesTests : OnPhone
    {
        /// <summary>
        /// Read again at each use, because the items change with every page.
        /// </summary>
        string[] Shown => Phone.Items.Select(i => i.Text).ToArray();

        void OpenFromMenu(string page)
        {
            LogIn();
            Phone.Tap("open the menu");
            Phone.Tap(page);
        }

        /// <summary>Each transaction row shows store, date, time and points.</summary>
        string[] StoresAndPoints() => Phone.Items.Where(i => i.Element.BindingContext is AppDomain.Models.Transaction)
            .Select(i => i.Text).Where((text, i) => i % 4 == 0 || i % 4 == 3).ToArray();

        /// <summary>The user pulls the list down, as its renderer reports the swipe.</summary>
        void PullToRefresh()
        {
            var list = Phone.Page.FindByName<ListView>("ListView");
            // SendRefreshing is the call a list renderer makes when it sees the swipe. It must run
            // on the UI thread, and WaitIdle waits for the reload before rows are read.
            UiThread.Invoke(() => ((IListViewController)list).SendRefreshing());
            Phone.WaitIdle();
        }

        [Fact]
        public void TheCardShowsTheMembersNumberSwitchesToAQrCodeAndCopiesTheNumber()
        {
            // The card 6338000000000018 is shown under the 8018 prefix with a new check digit.
            const string Number = "80186338000000000011";
            OpenFromMenu("My Card");
            // The harness describes a barcode view by its format and value, so this text means a
            // CODE_128 code of the number is on screen.
            Assert.Contains("CODE_128 code of " + Number, Shown);

            Phone.Tap("QR code");
            Assert.Contains("QR_CODE code of " + Number, Shown);
            // The old format's text must be gone too, so only one code is drawn at a time.
            Assert.DoesNotContain("CODE_128 code of " + Number, Shown);

            Phone.Tap("image Icon_Copy.png");
            Assert.Equal(Number, Clipboard.GetTextAsync().Result);
            Assert.Contains("Card number copied", Phone.Toasts);
        }

        [Fact]
        public void TransactionsListTheMembersOrdersAndAPullLoadsANewOne()
        {
            OpenFromMenu("Transactions");
            // StoresAndPoints keeps the first and fourth text of each four-text row. For example,
            // the row "Main Street, date, time, 45" gives "Main Street" and "45".
            Assert.Equal(new[] { "Main Street", "45", "Harbour Road", "12", "Main Street", "60", "Riverside Retail Park", "8" }, StoresAndPoints());

            // The new order is added to the server's data only, so the app can show it only after
            // the pull reloads the list.
            Held.Orders.Add(new Order { OrderId = 900010, StoreId = 103, TransactionRef = "103-0100", Day = -0.1, OrderPoints = 75, TotalValue = 75 });
            PullToRefresh();

            // The new order must come first, ahead of the order that headed the list before.
            Assert.Equal(new[] { "Riverside Retail Park", "75", "Main Street", "45" }, StoresAndPoints().Take(4));
        }

        [Fact]
        public void WithNoOrdersTransactionsShowTheEmptyText()
        {
            // The orders are cleared before the page first loads, so the very first fetch is
            // empty.
            Held.Orders.Clear();
            OpenFromMenu("Transactions");

            Assert.Contains("You have no transactions yet.", Shown);
        }

        [Fact]
        public void MessagesListTheMembersMessagesAndALinkChosenFromOneOpensInTheBrowser()
        {
            OpenFromMenu("Messages");
            // The first two texts are skipped, and after that every other text is a subject. For
            // example, [x, y, S1, d1, S2, d2] gives S1 and S2.
            Assert.Equal(new[] { "Double points this weekend", "Your new car wash card", "Welcome" }, Shown.Skip(2).Where((text, i) => i % 2 == 0).ToArray());
            // After Messages opens, its menu entry read from the app's database must carry 703 as
            // LastTargetPageId.
            Assert.Equal(703, BrideRen.App.DbService.GetMenu().Single(m => m.TargetPage == "Messages").LastTargetPageId);

            Phone.Tap("Your new car wash card");
            Assert.Contains(Shown, t => t.StartsWith("web page <p>Your car wash stamp card has started."));
            // The message page has a single Button. Answer picks the link from the dialog it
            // opens, and Opened records what went to the browser.
            Phone.Tap(Phone.Items.Single(i => i.Element is Xamarin.Forms.Button));
            Phone.Answer("https://offers.loyalty.example/stores");

            Assert.Equal(new[] { "https://offers.loyalty.example/stores" }, Phone.Opened);
        }

        [Fact]
        public void AnOpenedMessageShowsItsSubjectAsTextAndItsBodyAtTheHeightOfItsPage()
        {
            // The subject holds an entity and tags; the label must show it decoded and without the
            // tags.
            Held.Messages[1].Subject = "Car wash &amp; <b>coffee</b>";
            OpenFromMenu("Messages");
            Phone.Tap("Car wash");

            var subject = (LabelRenderer)Screen.RendererOf(Phone.Items.Single(i => i.Element is Label).Element);
            Assert.Equal("Car wash & coffee", subject.Control.Text);
            var web = (CustomWebViewRenderer)Screen.RendererOf(Phone.Items.Single(i => i.Element is WebView).Element);
            Assert.True(web.Control.Settings.JavaScriptEnabled && !web.Control.Settings.SupportMultipleWindows());
            // The web view's height request must equal its content height, so the page grows to
            // the whole body.
            Assert.Equal(web.Control.ContentHeight, web.Element.HeightRequest);
        }
    }
}
