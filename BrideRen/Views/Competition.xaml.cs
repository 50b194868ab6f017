/*
 * Code-behind for a page that briefly shows a scroll-down indicator when its scroll content grows
 * taller than its first measured height. The layout handler records that height once, and later
 * compares against it. A one-shot timer hides the indicator, and any scroll hides it sooner. Each
 * handler logs exceptions instead of letting them escape.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ScrollView = Xamarin.Forms.ScrollView;
using Xamarin.Forms.Xaml;
using AppDomain.Helpers;
using AppDomain.Models;
namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Competition
    {
        /// <summary>
        /// Zero means no height has been recorded yet.
        /// </summary>
        public double ScrollViewHeightOld { get; set; }
        public Competition()
        {
            try
            {
                InitializeComponent();
                On<iOS>().SetUseSafeArea(true);
                Style = (Style) Resources["CompetitionPageStyle"];
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        void ScrollView_OnLayoutChanged(object sender, EventArgs e)
        {
            try
            {
                var scrollView = (ScrollView) sender;
                // Example: a first layout at 800 stores 800, and a later layout at 1200 shows the
                // indicator. The baseline is never raised, so each later taller layout shows it
                // again.
                if (ScrollViewHeightOld == 0)
                    ScrollViewHeightOld = scrollView.ContentSize.Height;
                else if (scrollView.ContentSize.Height > ScrollViewHeightOld)
                    ShowScrollDownIndicator();
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Shows the arrow first and hides it afterwards.
        /// </summary>
        void ShowScrollDownIndicator()
        {
            try
            {
                ScrollDownIndicator.IsVisible = true;
                Device.StartTimer(Constants.ScrollDownIndicatorTimer, () =>
                {
                    ScrollDownIndicator.IsVisible = false;
                    // Returning false stops the timer after one run.
                    return false;
                });
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        void ScrollView_OnScrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                // Scrolling hides the indicator before the timer does.
                ScrollDownIndicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }
    }
}
