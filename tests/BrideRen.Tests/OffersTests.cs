/*
 * Covers the offers and vouchers pages: stamp cards, the reserve popup with its quantity buttons,
 * reservations that are refused or can't be confirmed, and the status and store filters. The
 * popup's view model is read from the page's BindingContext, while points and units are checked on
 * the server's copy of the member.
 */
using System.Linq;
using Android.App;
using BrideRen.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace BrideRen.Tests
{
    public class OffersTests : OnPhone
    {
        string[] Shown => Phone.Items.Select(i => i.Text).ToArray();

        void OpenFromMenu(string page)
        {
            LogIn();
            Phone.Tap("open the menu");
            Phone.Tap(page);
        }

        /// <summary>Opens a voucher and its reserve popup, then taps the popup's button this often.</summary>
        OfferReservePopupViewModel Popup(string voucher, string button, int taps)
        {
            Phone.Tap(voucher);
            Phone.Tap("Reserve for");
            for (var i = 0; i < taps; i++) Phone.Tap(button);
            // The popup's view model is returned after the taps, so the caller can read the
            // quantity it ended on.
            return Assert.IsType<OfferReservePopupViewModel>(Phone.Page.BindingContext);
        }

        [Fact]
        public void TheOffersListShowsTheMembersStampCardsAndOpensOneUnderItsStampTitle()
        {
            OpenFromMenu("Offers");
            Assert.Contains("Buy 6 coffees, get the 7th free", Shown);
            Assert.Contains("5 washes, the 6th free", Shown);

            Phone.Tap("Buy 6 coffees");

            Assert.Equal("4 of 6 stamps collected", Phone.Page.Title);
        }

        [Fact]
        public void ReservingTwoUnitsTakesTheirPointsAndLowersTheUnitsLeft()
        {
            OpenFromMenu("Vouchers");
            // One "+" takes the quantity from one to two.
            Popup("Free coffee voucher", "+", 1);
            Phone.Tap("Reserve");
            // The confirmation dialog is answered with Reserve, then the result dialog with OK.
            Phone.Answer("Reserve");
            Phone.Answer("OK");

            // The units earned go from one to three once the two are reserved.
            Assert.Equal((1050, 3), (Held.Points, Held.Offers[304].UnitsEarned));
            Assert.Equal("1,050 points", Phone.Page.Title);
            // Reopened, the popup stops at two however often "+" is tapped.
            Assert.Equal(2, Popup("Free coffee voucher", "+", 3).TotalEntries);
        }

        [Fact]
        public void AQuantityPastTheBalanceCantBeChosen()
        {
            // 250 points cover two 100-point units but not a third.
            Held.Points = 250;
            OpenFromMenu("Vouchers");

            Assert.Equal(2, Popup("Free coffee voucher", "+", 3).TotalEntries);
            Phone.Tap("-");
            Phone.Tap("-");
            // Two "-" taps still stop at one, the lowest quantity.
            Assert.Equal(1, ((OfferReservePopupViewModel)Phone.Page.BindingContext).TotalEntries);
        }

        [Fact]
        public void AReservationThePointsNoLongerCoverIsRefusedAndOneTheServerCantConfirmIsNotOffered()
        {
            OpenFromMenu("Vouchers");
            Popup("Free coffee voucher", "+", 1);
            // The points drop after the popup opened, so the server refuses the reservation.
            Held.Points = 150;
            Phone.Tap("Reserve");
            Phone.Answer("Reserve");

            Assert.Equal("Not enough points", Phone.Dialog.Title);
            Assert.Equal((150, 1), (Held.Points, Held.Offers[304].UnitsEarned));

            Phone.Answer("OK");
            Phone.Back();
            Phone.Server.State.Offers.RemoveAll(o => o.OfferId == 304);
            Phone.Tap("Free coffee voucher");
            // With the offer gone from the server, the reserve button shows but is disabled.
            Assert.False(((Button)Phone.Items.Single(i => i.Text == "Reserve for 100 points").Element).IsEnabled);
            Phone.Back();
            Phone.Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
            Phone.Tap("Car wash voucher");
            // With the server stopped, no reserve button is shown at all.
            Assert.DoesNotContain(Shown, t => t.StartsWith("Reserve for"));
        }

        [Fact]
        public void ARefreshAndTheStoreFilterReloadTheListAndKeepTheStatusChosen()
        {
            OpenFromMenu("Vouchers");
            Phone.Tap("STATUS");
            Phone.Answer("Activated");
            // The user pulls the list down.
            UiThread.Invoke(() => ((OffersReserveViewModel)Phone.Page.BindingContext).RefreshOffersCommand.Execute());
            Phone.WaitIdle();
            // The chosen status survives the refresh.
            Assert.DoesNotContain("Car wash voucher", Shown);
            Phone.Tap("STORE");
            Phone.Answer("Harbour Road");
            Assert.DoesNotContain("Bag of ice", Shown);

            Phone.Tap("STATUS");
            Phone.Answer("All");
            Assert.Contains("Bag of ice", Shown);
            Phone.Tap("STORE");
            Phone.Answer("Main Street");
            // With status All and Main Street, the vouchers must show in this order.
            Assert.Equal(new[] { "Free coffee voucher", "Car wash voucher" }, Shown.Where(t => t.EndsWith("voucher")));
        }
    }
}
