/*
 * Code-behind for a survey page: the constructor loads the XAML and applies safe-area and style
 * settings, logging any error, and the list handler clears each selection.
 */
using AppDomain.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ListView = Xamarin.Forms.ListView;
using Xamarin.Forms.Xaml;

namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Survey : ContentPage
    {
        public Survey()
        {
            try
            {
                InitializeComponent();
                // Runs after InitializeComponent, so the page binds to the Title its XAML set.
                BindingContext = Title;
                On<iOS>().SetUseSafeArea(true);
                Style = (Style)Resources["SurveyPageStyle"];
            }
            catch (Exception ex) { Log.HandleError(ex); }

        }

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            if (args == null)
                return;

            ((ListView)sender).SelectedItem = null;
        }
    }
}
