/*
 * Builds the home page from its XAML, turns on the iOS safe-area layout and applies a style from
 * the page's resources, logging any setup error; the hardware back button closes the app through a
 * platform service.
 */
using System;
using AppDomain.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace BrideRen.Views {
    public partial class Home : ContentPage {
        #region CTOR
        public Home() {
            try {
                InitializeComponent();
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<iOS>(), true);
                // This must run after InitializeComponent, which loads the XAML resources.
                Style = (Style)Resources["HomePageStyle"];
            }
            catch (Exception ex) {
                AppDomain.Helpers.Log.HandleError(ex);
            }
        }
        #endregion

        #region - CLASS METHODS -
        protected override void OnAppearing() {
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed() {
            DependencyService.Get<IAppMethods>().CloseApp();
            // Returning true marks the press as handled, so the page is not popped.
            return true;
        }

        #endregion
    }
}
