/*
 * Sets up the competitions page by loading its XAML, enabling the iOS safe area, applying a page
 * style and blanking the back-button title, with setup errors logged. The back button leads home,
 * and list selections are cleared at once.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ListView = Xamarin.Forms.ListView;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Page = Xamarin.Forms.Page;

namespace BrideRen.Views
{
    /// <summary>
    /// Vista con la lista de competiciones
    /// </summary>
    public partial class Competitions : ContentPage
    {
        public Competitions()
        {
            try
            {
                InitializeComponent();
                Xamarin.Forms.PlatformConfiguration.iOSSpecific
                    .Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
                // The resource lookup must follow InitializeComponent, which fills Resources; a
                // missing key throws and leaves the page unstyled.
                Style = (Style) Resources["CompetitionsPageStyle"];
                NavigationPage.SetBackButtonTitle(this, "");
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so construction still completes.
                AppDomain.Helpers.Log.HandleError(ex);
            }
        }


        protected override bool OnBackButtonPressed()
        {
            App.Current.GoHome(false);
            // True marks the press as handled, so the default pop doesn't also run.
            return true;
        }

        /// <summary>
        /// manejador que limpia la selección cuando un item de la lista fue seleccionado
        /// </summary>
        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            ((ListView) sender).SelectedItem = null;
        }
    }
}
