/*
 * Code-behind for a page that sets up iOS safe-area insets, applies a page style from its
 * resources and an empty back-button title, sends back presses to the home screen, and clears list
 * selections after each tap. Each handler logs any exception through Log.HandleError instead of
 * letting it propagate.
 */
using AppDomain.Helpers;
using System;
using BrideRen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ListView = Xamarin.Forms.ListView;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Xamarin.Forms.Xaml;

namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Offers : ContentPage
    {
        public Offers()
        {
            try
            {
                InitializeComponent();
                On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
                // The cast fails if the resource is missing or is not a Style, and the catch below
                // logs it.
                Style = (Style)Resources["OffersPageStyle"];
                NavigationPage.SetBackButtonTitle(this, "");
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            App.Current.GoHome(false);
            // Returning true marks the back press as handled, so the default pop does not run.
            return true;
        }

        /// <summary>
        /// Clearing the selection lets the same row be tapped again.
        /// </summary>
        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            try
            {
                if (args == null)
                {
                    return;
                }
                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }
    }
}
