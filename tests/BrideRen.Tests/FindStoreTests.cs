/*
 * Exercises the store finder: the list and its map pins, a store's page, search by town, the
 * directions links, and Back. Pins are told apart from tappable rows by each item's Kind. Between
 * steps the test changes the server's stores, the device location or the culture to test keeping
 * the stores on the device, centring the map and number formatting. Opened links are read from
 * Phone.Opened.
 */
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xunit;

namespace BrideRen.Tests
{
    public class FindStoreTests : OnPhone
    {
        /// <summary>
        /// The order in which both the pins and the rows are expected.
        /// </summary>
        static readonly string[] Names = { "Harbour Road", "Main Street", "Riverside Retail Park" };

        string[] Shown => Phone.Items.Select(i => i.Text).ToArray();
        string[] Pins => Phone.Items.Where(i => i.Kind == "pin").Select(i => i.Text).ToArray();

        void OpenFindStore()
        {
            LogIn();
            Phone.Tap("Find a Store");
        }

        void TapPin(string store) => Phone.Tap(Phone.Items.First(i => i.Kind == "pin" && i.Text == store));

        [Fact]
        public void TheListNamesEachStoreWithAPinEachAndAPinOpensItsStoreWithItsOpeningHours()
        {
            // Store 103's comments are removed on the server before the app loads the stores.
            Phone.Server.State.FindStore(103).StoreComments = null;
            OpenFindStore();

            Assert.Equal(Names, Pins);
            // Each store name also shows as a tappable row, in the same order as the pins.
            Assert.Equal(Names, Phone.Items.Where(i => i.Kind == "tap" && Names.Contains(i.Text)).Select(i => i.Text));
            TapPin("Riverside Retail Park");

            Assert.Contains("map around 51.879, -8.4361", Shown);
            Assert.Contains("Open 24 hours", Shown);
            // A store's page shows only that store, so another store's address is absent.
            Assert.DoesNotContain("14 Main Street", Shown);
        }

        [Fact]
        public void TheStoresAreKeptOnTheDeviceForTheNextVisit()
        {
            OpenFindStore();
            Phone.Back();
            // Store 102 is deleted on the server after the first visit. The full list must still
            // show, so the second visit reads the copy kept on the device.
            Phone.Server.State.Stores.RemoveAll(s => s.StoreId == 102);
            Phone.Tap("Find a Store");

            Assert.Equal(Names, Pins);
        }

        [Fact]
        public void TheMapCentresOnTheDeviceLocationWhenOneIsKnownElseOnTheDefaultLocation()
        {
            OpenFindStore();
            // With no device location, the map centres on the default location.
            Assert.Contains("map around 53.4129, -8.2439", Shown);
            Phone.Back();
            // DeviceLocation is static, so the finally block resets it and later tests see no
            // location.
            Geolocation.DeviceLocation = new Location(53.35, -6.26);
            try
            {
                Phone.Tap("Find a Store");
                Assert.Contains("map around 53.35, -6.26", Shown);
            }
            finally { Geolocation.DeviceLocation = null; }
        }

        [Fact]
        public void ASearchByTownFindsThatStoreAndOneWithNoMatchShowsTheEmptySearchText()
        {
            OpenFindStore();
            Phone.Type("Search by town", "Howth");
            // Intersect keeps only those of the three addresses that are shown, so searching
            // "Howth" must leave Harbour Road's alone.
            Assert.Equal(new[] { "2 Harbour Road" }, Shown.Intersect(new[] { "2 Harbour Road", "14 Main Street", "Unit 5, Riverside Retail Park" }));

            Phone.Type("Search by town", "Sligo");
            Assert.Contains("No stores match your search.", Shown);
            Assert.DoesNotContain("2 Harbour Road", Shown);
        }

        [Fact]
        public void DirectionsOpenTheStoresAddressWithItsCoordinatesAlsoOnAPhoneInALanguageWithDecimalCommas()
        {
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            // pl-PL writes decimal commas. The expected links still use dots, so the coordinates
            // must be written independently of the culture.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("pl-PL");
            try
            {
                OpenFindStore();
                Phone.Tap("GoogleMaps.png"); // the first row's, Harbour Road
                Phone.Tap("021 496 0103"); // Riverside's number
                // Tapping the address opens no link, as the expected list shows; the map icons
                // tapped next act on Main Street.
                Phone.Tap("14 Main Street");
                Phone.Tap("GoogleMaps.png");
                Phone.Tap("Waze.png");
            }
            finally { CultureInfo.DefaultThreadCurrentCulture = culture; }

            // The Google link ends with @lat,long,15z; the Waze link puts a space after the comma
            // in ll.
            Assert.Equal(new[]
            {
                "https://www.google.com/maps/dir//2 Harbour Road,Howth - Dublin - Ireland/@53.3891,-6.0653,15z",
                "tel:021 496 0103",
                "https://www.google.com/maps/dir//14 Main Street,Rathmines - Dublin - Ireland/@53.3239,-6.2654,15z",
                "https://waze.com/ul?q=14 Main Street,Rathmines - Dublin - Ireland&ll=53.3239, -6.2654&navigate=yes",
            }, Phone.Opened);
        }

        [Fact]
        public void BackFromAStoreShowsTheListAgainAndOnlyThenGoesHome()
        {
            OpenFindStore();
            TapPin("Main Street");
            // Back from a store goes to the list first, not Home.
            Phone.Back();
            Assert.Contains("2 Harbour Road", Shown);

            Phone.Tap("2 Harbour Road");
            // The page's own Back button goes back to the list, as the system Back does.
            Phone.Tap("Back");
            Assert.Contains("14 Main Street", Shown);
            Phone.Back();
            Assert.IsType<BrideRen.Views.Home>(Phone.Page);
        }
    }
}
