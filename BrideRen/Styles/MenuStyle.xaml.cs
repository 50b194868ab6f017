/*
 * A XAML-compiled resource dictionary whose image-tap handler counts taps and awaits
 * App.Current.DisplayAppVersionAndLanguage on every third one.
 */
namespace BrideRen.Styles
{
    using System;
    using AppDomain.Helpers;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MenuStyle : ResourceDictionary
    {
        public MenuStyle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Numbers the of taps.
        /// </summary>
        private int NumberOfTaps = 0;

        /// <summary>
        /// Called when [image name tapped].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private async void OnImageNameTapped(object sender, EventArgs args)
        {
            try
            {
                // The count lives on this dictionary instance, so taps on any element using this
                // handler add together.
                NumberOfTaps++;
                if (NumberOfTaps == 3)
                {
                    // Resetting before the await means taps 4, 5 and 6 trigger again.
                    NumberOfTaps = 0;
                    await App.Current.DisplayAppVersionAndLanguage();
                }
            }
            catch (Exception exception)
            {
                // Exceptions go to Log.HandleError instead of escaping the async void handler.
                Log.HandleError(exception, "");
            }
        }
    }
}
