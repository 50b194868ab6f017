/*
 * Sets up the message page from XAML, with iOS safe-area insets and a style from its resources,
 * logging any setup error instead of throwing it.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace BrideRen.Views
{
    public partial class Message : ContentPage
    {
        public Message()
        {
            try
            {
                InitializeComponent();
                On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
                // Must follow InitializeComponent, which fills Resources; a missing key throws and
                // ends up in the catch.
                this.Style = (Style)Resources["MessagePageStyle"];
            }
            catch (Exception ex)
            {
                AppDomain.Helpers.Log.HandleError(ex);
            }
        }
    }
}
