/*
 * Code-behind for a XAML page that turns on the iOS safe area, applies a style from its resources,
 * and shows a scroll-down hint when the scroll view's content grows. The first layout change
 * records the content height. Later layout changes with taller content show the indicator, which a
 * timer hides, and scrolling hides it at once. Each method here passes exceptions to
 * Log.HandleError instead of throwing.
 */
namespace BrideRen.Views
{
    using System;

    using AppDomain.Helpers;
    using AppDomain.Models;

    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration;
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ScrollView = Xamarin.Forms.ScrollView;

    using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

    public partial class Reward : ContentPage
    {
        /// <summary>
        /// Zero means no baseline yet. It is set once and never updated, so later heights are
        /// always compared with the first one measured.
        /// </summary>
        public double ScrollViewHeightOld { get; set; }

        /// <summary>
        /// Creates and configures the current instance.
        /// </summary>
        public Reward()
        {
            try
            {
                this.InitializeComponent();
                Page.SetUseSafeArea(this.On<iOS>(), true);
                // A missing key or a value that is not a Style throws, and the catch below logs
                // it.
                this.Style = (Style)this.Resources["RewardPageStyle"];
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        private void ScrollView_OnLayoutChanged(object sender, EventArgs e)
        {
            try
            {
                var scrollView = (ScrollView)sender;
                if (this.ScrollViewHeightOld == 0d)
                {
                    this.ScrollViewHeightOld = scrollView.ContentSize.Height;
                }
                else if (scrollView.ContentSize.Height > this.ScrollViewHeightOld)
                {
                    // Example: with a baseline of 800, content growing to 1200 shows the hint,
                    // while shrinking to 600 does nothing.
                    this.ShowScrollDownIndicator();
                }
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        private void ShowScrollDownIndicator()
        {
            try
            {
                // Shows the hint first, then a one-shot timer hides it; returning false stops the
                // timer repeating.
                this.ScrollDownIndicator.IsVisible = true;
                Device.StartTimer(Constants.ScrollDownIndicatorTimer, () =>
                {
                    this.ScrollDownIndicator.IsVisible = false;
                    return false;
                });
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        private void ScrollView_OnScrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                // Any scroll hides the hint early. The pending timer later sets it false again,
                // which changes nothing.
                this.ScrollDownIndicator.IsVisible = false;
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }
    }
}
