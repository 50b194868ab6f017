/*
 * Contact page code-behind that applies iOS safe-area insets and a named style, and sends the back
 * button home.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

using BrideRen.Resources;
using AppDomain.Behaviours;

namespace BrideRen.Views
{
    public partial class ContactUs : ContentPage
    {
        public ContactUs()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            // Must follow InitializeComponent, which fills Resources; a missing key throws.
            Style = (Style)Resources["ContactUsPageStyle"];
            Init();
        }

        void Init()
        {

        }

        protected override bool OnBackButtonPressed()
        {
            App.Current.GoHome(false);
            // Returning true marks the press handled, so the default back navigation is skipped.
            return true;
        }
    }
}
