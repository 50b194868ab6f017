using System;
using BrideRen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDomain.Helpers;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace BrideRen.Views
{
    public partial class OffersReserve : ContentPage
    {
        public OffersReserve()
        {
            try
            {
                InitializeComponent();
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
                // An empty title leaves only the back arrow on the next page.
                Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the page is not popped and navigation
            // goes home instead.
            App.Current.GoHome();
            return true;
        }

        void TapGestureRecognizer_StoreTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Focusing the hidden picker opens its selection dialog; the queued call means
                // focus happens after the tap handler returns.
                Device.BeginInvokeOnMainThread(() => StorePicker.Focus());
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        void TapGestureRecognizer_StatusTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Only the picker gets focus; the work is queued to the main thread, so an
                // exception thrown there is not caught by this try block.
                Device.BeginInvokeOnMainThread(() => StatusPicker.Focus());
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }
    }
}
