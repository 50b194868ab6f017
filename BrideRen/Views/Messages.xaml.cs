/*
 * Code-behind for a XAML page that sets up the iOS safe area and a resource style, overrides back
 * navigation, and clears list selection after each pick.
 */
using AppDomain.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ListView = Xamarin.Forms.ListView;
using Xamarin.Forms.Xaml;

namespace BrideRen.Views
{
    public partial class Messages : ContentPage
    {        
        public Messages()
        {
            try
            {
                InitializeComponent();
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
                // The lookup throws if the key is absent in this page's resources; the catch below
                // logs it instead of failing construction.
                Style = (Style)Resources["MessagesPageStyle"];
            }
            catch (System.Exception ex)
            {
                Log.HandleError(ex, "");
            }
        }


        protected override bool OnBackButtonPressed()
        {
            
            App.Current.GoHome(false);

            // Returning true marks the press handled, suppressing default back navigation.
            return true;
        }

        /// <summary>
        /// Resetting SelectedItem lets the same row be selected again.
        /// </summary>
        void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            if (args == null)
                return;

            ((ListView)sender).SelectedItem = null;
        }
    }
}
