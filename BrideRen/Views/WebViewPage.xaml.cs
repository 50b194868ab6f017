/*
 * Web page with a loading indicator that is hidden once navigation completes. The back button goes
 * home for a logged-in user and otherwise pops the modal page. A tap gesture also pops it.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppDomain.Models;

namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                AppDomain.Helpers.Log.HandleError(e);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (App.Current.GetIsUserLoggedIn())
                App.Current.GoHome();
            else
                Navigation.PopModalAsync();

            // Returning true marks the back press as handled, so the default back navigation does
            // not run as well.
            return true;
        }

        void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// This runs after each completed navigation, hiding both indicator views and showing the
        /// web view.
        /// </summary>
        void WebOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            WebViewIndicator.IsVisible = false;
            BoxViewIndicator.IsVisible = false;
            WebViewSource.IsVisible = true;
        }
    }
}
