/*
 * Code-behind for a page that briefly shows a scroll-down hint when its scroll view's content
 * grows taller than first measured, and hides the hint when the user scrolls. The first layout
 * change sets a baseline height that later layout changes compare against.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using AppDomain.Helpers;
using AppDomain.Models;
using ScrollView = Xamarin.Forms.ScrollView;

namespace BrideRen.Views
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Offer : ContentPage
	{
		/// <summary>
		/// Baseline content height, where zero means not yet measured. It is set once and never
		/// raised, so any later growth past it shows the hint again.
		/// </summary>
		public double ScrollViewHeightOld { get; set; }
        public Offer ()
		{
            try
            {
                InitializeComponent();
                On<iOS>().SetUseSafeArea(true);
                Style = (Style)Resources["OfferPageStyle"];
            }
            catch (System.Exception ex) { Log.HandleError(ex); }
        }

        private void ScrollView_OnLayoutChanged(object sender, System.EventArgs e)
        {
            try
            {
                ScrollView scrollViewObj = (ScrollView)sender;
                // Example: the first layout gives 800 and stores it. A later 950 is more than 800
                // and shows the hint, while 700 does nothing.
                if (ScrollViewHeightOld == 0)
                    ScrollViewHeightOld = scrollViewObj.ContentSize.Height;
                else if (scrollViewObj.ContentSize.Height > ScrollViewHeightOld)
                {
                    ShowScrollDownIndicator();
                }
            }
            catch (System.Exception ex) { Log.HandleError(ex); }

        }

        private void ShowScrollDownIndicator()
        {
            try
            {
                ScrollDownIndicator.IsVisible = true;
                // Returning false makes the timer fire only once, hiding the hint after the
                // interval.
                Device.StartTimer(Constants.ScrollDownIndicatorTimer, () =>
                {
                    ScrollDownIndicator.IsVisible = false;
                    return false;
                });
            }
            catch (System.Exception ex) { Log.HandleError(ex); }
        }

        private void ScrollView_OnScrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                // Any scroll hides the hint at once, before the timer runs out.
                ScrollDownIndicator.IsVisible = false;
            }
            catch (System.Exception ex) { Log.HandleError(ex); }
        }
    }
}
