/*
 * Counts taps on this page and on every third tap awaits App.Current.DisplayAppVersionAndLanguage,
 * then starts counting again. Exceptions in setup and tap handling go to Log.HandleError.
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
    public partial class Intro : ContentPage
    {
        /// <summary>
        /// Taps since the last trigger; between taps it stays within 0 to 2.
        /// </summary>
        private int NumberOfTaps;

        public Intro()
        {
            try
            {
                InitializeComponent();

                // Keeps page content inside the iOS safe area.
                On<iOS>().SetUseSafeArea(true);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                //Se usa click x 3 veces como evento secreto
                NumberOfTaps++;

                if (NumberOfTaps == 3)
                {
                    // Reset before awaiting, so a fourth tap counts as one.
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
