/*
 * Drives a page with an email field. Init focuses the field, moves focus to the send button on
 * Enter, and, on iOS only, slides the central layout up while the field has focus and back when it
 * loses it. Leaving the page or clicking reset unfocuses the field, which also slides the layout
 * back. Every third tap on the gesture recognizer shows the app version and language.
 */
using System;
using AppDomain.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPwd : ContentPage
    {
        /// <summary>
        /// Counts taps since the last reset. It is zeroed on reaching 3, so the display fires on
        /// taps 3, 6, 9 and so on.
        /// </summary>
        private int NumberOfTaps;
        public ForgotPwd()
        {
            try
            {
                InitializeComponent();
                // Keeps the page content inside the iOS safe area.
                On<iOS>().SetUseSafeArea(true);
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
                EmailEntry.Focus();
                EmailEntry.Completed += (s, e) => SendBtn.Focus();
                EmailEntry.Focused += (s, e) => SetLayoutPosition(true);
                EmailEntry.Unfocused += (s, e) => SetLayoutPosition(false);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        void SetLayoutPosition(bool onFocus)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (onFocus)
                {
                    // Slides up 40 units over 50 milliseconds. The animation is not awaited.
                    CenterStackLayout.TranslateTo(0, -40, 50);
                }
                else
                {
                    CenterStackLayout.TranslateTo(0, 0, 50);
                }
            }
        }
        
        protected override void OnDisappearing()
        {
            EmailEntry.Unfocus();
        }

        void ResetPwd_Clicked(object sender, EventArgs e)
        {
            EmailEntry.Unfocus();
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                NumberOfTaps++;

                if (NumberOfTaps == 3)
                {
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
