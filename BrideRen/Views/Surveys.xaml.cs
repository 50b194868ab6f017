/*
 * Sets up a Xamarin.Forms page and reverts list selections; construction failures are logged, not
 * thrown, and the back button goes home.
 */
using AppDomain.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ListView = Xamarin.Forms.ListView;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Xamarin.Forms.Xaml;

namespace BrideRen.Views
{
    public partial class Surveys : ContentPage
    {
        public Surveys()
        {
            try
            {
                InitializeComponent();
                
                this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
                Style = (Style)Resources["SurveysPageStyle"];
                NavigationPage.SetBackButtonTitle(this, string.Empty);
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            App.Current.GoHome(false);
            // Returning true marks the press as handled, so the default page pop does not also
            // run.
            return true;
        }

        /// <summary>
        /// Clearing SelectedItem after each selection stops the tapped row from staying
        /// highlighted.
        /// </summary>
        void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            if (args == null)
                return;

            ((ListView)sender).SelectedItem = null;
        }
    }
}
