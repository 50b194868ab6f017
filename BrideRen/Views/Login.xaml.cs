/*
 * Login page code-behind: it moves keyboard focus from the user name entry to the password entry
 * to the login button, lifts the center layout on iOS while the password entry has focus, and
 * drops focus from both entries when the page disappears. Every third tap shows the app version
 * and language. Setup and tap errors are passed to Log.HandleError.
 */
using System;
using AppDomain.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Taps since the last reset; between handler calls it only holds 0, 1 or 2.
        /// </summary>
        private int NumberOfTaps;

        public Login()
        {
            try
            {
                InitializeComponent();
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

                // Runs after InitializeComponent, which creates the named controls these handlers
                // use.
                Init();
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        private void Init()
        {
            try
            {

                UserNameEntry.Completed += (s, e) =>
                {
                    PasswordEntry.Focus();
                };

                PasswordEntry.Completed += (s, e) =>
                {
                    LoginBtn.Focus();
                };

                PasswordEntry.Focused +=  (s, e) =>
                {
                    SetLayoutPosition(onFocus: true);
                };

                PasswordEntry.Unfocused +=  (s, e) =>
                {
                    SetLayoutPosition(onFocus: false);
                };
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        private void SetLayoutPosition(in bool onFocus)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                if (onFocus)
                {
                    // Not awaited: the layout moves up 20 units over 50 ms without blocking the
                    // focus event.
                    CenterStackLayout.TranslateTo(0, -20, 50);
                }
                else
                {
                    CenterStackLayout.TranslateTo(0, 0, 50);
                }
            }
        }

        protected override void OnDisappearing()
        {
            UserNameEntry.Unfocus();
            PasswordEntry.Unfocus();
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                NumberOfTaps++;
                if(NumberOfTaps == 3)
                {
                    // The count is reset before the await, so it restarts even if the display call
                    // throws.
                    NumberOfTaps = 0;
                    await App.Current.DisplayAppVersionAndLanguage();
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }
    }
}
