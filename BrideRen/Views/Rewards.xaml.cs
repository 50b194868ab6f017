/*
 * Code-behind for a rewards page. The constructor loads the XAML, turns on the iOS safe area,
 * applies a style from the page resources and blanks the back-button title. Tapping the category
 * or points area focuses the matching picker, and pull-to-refresh resets the points picker to its
 * first entry. Back presses return home instead, and most errors are logged through a helper
 * rather than thrown.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Rewards : ContentPage

    {
        public Rewards()
        {
            try
            {
                InitializeComponent();
                On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
                this.Style = (Style)this.Resources["RewardsPageStyle"];
                Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            }
            catch (Exception exc)
            {
                AppDomain.Helpers.Log.HandleError(exc);
            }

        }

        protected override bool OnBackButtonPressed()
        {
            App.Current.GoHome(false);
            // Returning true marks the press handled, so the default pop does not also run after
            // GoHome.
            return true;
        }

        private void TapGestureRecognizer_CategoryTapped(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CategoryPicker.Focus();
                });
                
            }
            catch (Exception exc)
            {
                AppDomain.Helpers.Log.HandleError(exc);
            }

        }

        private void TapGestureRecognizer_PtsTapped(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    PtsPicker.Focus();
                });
            }
            catch (Exception exc)
            {
                AppDomain.Helpers.Log.HandleError(exc);
            }

        }

        private void LvRewards_Refreshing(object sender, EventArgs e)
        {
            try
            {
                var picker = PtsPicker;

                // With no items, the picker is left alone, so index 0 always names a real entry.
                if (picker.Items.Count > 0)
                {
                    picker.SelectedIndex = 0;
                }
            }
            catch (Exception exc)
            {
                AppDomain.Helpers.Log.HandleError(exc);
            }

        }
    }
}
