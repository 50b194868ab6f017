/*
 * Code-behind for a transactions page: it loads the XAML layout, keeps content inside the iOS safe
 * area, applies a page style, sends the back button to home, and clears list selections.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ListView = Xamarin.Forms.ListView;
using AppDomain.Helpers;
using BrideRen.ViewModels;

namespace BrideRen.Views
{
	public partial class Transactions : ContentPage
	{
		public Transactions()
		{
		    try{
		        InitializeComponent();
			    this.On<iOS>().SetUseSafeArea(true);
			    // The lookup runs after InitializeComponent so XAML resources exist; a missing key
			    // throws and is logged below.
			    Style = (Style)Resources["TransactionsPageStyle"];
		    }catch(Exception e)
            {
                Log.HandleError(e);
            }
		}

		protected override bool  OnBackButtonPressed()
		{
			  App.Current.GoHome();
              // Returning true marks the back press as handled, so the default page pop does not
              // also run.
              return true;
		}
        
        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            if (args == null)
                return;

            // De-Selected the Row for any List View
            ((ListView)sender).SelectedItem = null;
        }
    }
}
