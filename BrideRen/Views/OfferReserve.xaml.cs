/*
 * Code-behind for a page that shows a scroll-down indicator when its scroll view's content grows.
 * On the first layout pass, the content height is stored as a baseline. Each later layout whose
 * content is taller than that baseline shows the indicator, and a one-shot timer hides it again.
 * Any scroll also hides it at once. Every handler logs exceptions through Log.HandleError instead
 * of rethrowing them.
 */
using AppDomain.Models;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ScrollView = Xamarin.Forms.ScrollView;
using System;
using AppDomain.Helpers;
using Xamarin.Forms;
using Page= Xamarin.Forms.Page;


namespace BrideRen.Views
{
   public partial class OfferReserve
    {

        #region CustomProperties

        /// <summary>
        /// Baseline content height, set once; zero means no baseline has been recorded yet.
        /// </summary>
        public double ScrollViewHeightOld { get; set; }

        #endregion

        public OfferReserve()
        {
            try
            {
                InitializeComponent();
               // Keeps page content inside the iOS safe area.
               On<iOS>().SetUseSafeArea(true);
               
            }

            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }




        private void ScrollView_OnLayoutChanged(object sender, EventArgs e)
        {
            try
            {
                var scrollView = (ScrollView) sender;

                // If the first content height is zero, the baseline stays zero and this branch
                // runs again on the next layout.
                if (ScrollViewHeightOld == 0)
                {
                    //When the page load the first time

                    ScrollViewHeightOld = scrollView.ContentSize.Height;
                }
                else
                {
                    // Compares against the first baseline, which is never updated: with a baseline
                    // of 800, heights of 1200 and then 1000 both show the indicator, while 600
                    // returns.
                    if (!(scrollView.ContentSize.Height > ScrollViewHeightOld))
                    {
                        return;
                    }
                    //The scrollview size has been changed

                    ShowScrollDownIndicator();
                }
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }


        void ShowScrollDownIndicator()
        {
            try
            {

                // This method first shows the indicator; only the timer hides it.
                ScrollDownIndicator.IsVisible = true;

                Device.StartTimer(Constants.ScrollDownIndicatorTimer, delegate
                {
                    ScrollDownIndicator.IsVisible = false;
                    // Returning false stops the timer, so it fires only once per call.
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
                // Hides the indicator as soon as the user scrolls, even before the timer fires.
                ScrollDownIndicator.IsVisible = false;
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }
    }
}
