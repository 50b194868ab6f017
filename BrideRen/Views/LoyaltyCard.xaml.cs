/*
 * Builds the page from its XAML with a style taken from its own resources, keeps screen brightness
 * at full while the page is shown and turns it off when hidden, sends the back button home, and
 * briefly highlights a tapped image.
 */
using AppDomain.Helpers;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyCard : ContentPage
    {
        public LoyaltyCard()
        {
            // Errors from loading the XAML or a missing style key are logged rather than thrown,
            // so the page is still created.
            try
            {
                InitializeComponent();

                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

                Style = (Style)Resources["LoyaltyCardPageStyle"];

            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Util.SetFullBrightness(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Util.SetFullBrightness(false);
        }
        protected override bool OnBackButtonPressed()
        {
            MainStack.IsVisible = false;
            App.Current.GoHome(false);
            // Returning true marks the press as handled, so the platform does not also pop the
            // page.
            return true;
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not an Image gives null here, which throws on the next line and
                // is logged by the catch.
                Image elementClicked = sender as Image;
                elementClicked.BackgroundColor = Color.AliceBlue;
                // The highlight shows for about 100 ms before the background returns to
                // transparent.
                await Task.Delay(100);
                elementClicked.BackgroundColor = Color.Transparent;
            }
            catch(Exception ex)
            {
                Log.HandleError(ex);
            }
        }
    }
}
