using System;
using AppDomain.ViewModels.FindStore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindStore : ContentPage
    {
        #region Constructors

        public FindStore()
        {
            InitializeComponent();

            // Collapses the map row so the page opens with the list filling the grid. This must
            // come after InitializeComponent, which creates the named rows.
            OpenedSearchButton_OnTapped(null, null);

            // Set after the layout call, so that call runs with no view model bound.
            BindingContext = new FindStoreViewModel();
        }
        #endregion
        #region Events

        private void SearchEntry_OnCompleted(object sender, EventArgs e)
        {
            // Passes null sender and args, unlike the focus handler, so the view model's handler
            // must accept nulls.
            if (BindingContext is FindStoreViewModel model)
                model.SearchEntry?.Invoke(null, null);
        }

        private void SearchEntry_OnFocused(object sender, FocusEventArgs e)
        {
            if (BindingContext is FindStoreViewModel model)
                model.SearchEntry?.Invoke(sender, e);
        }

        private void SearchEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (BindingContext is FindStoreViewModel model) model.Text = e.NewTextValue;
        }

        private void OpenedSearchButton_OnTapped(object sender, EventArgs e)
        {
            // Leaves the layout unchanged when the grid has no rows.
            if (GridMap.RowDefinitions == null || GridMap.RowDefinitions.Count <= 0) return;
            MapRowDefinition.Height = 0;
            ListRowDefinition.Height = GridLength.Star;
        }

        private void BackButton_OnTapped(object sender, EventArgs e)
        {
            if (GridMap.RowDefinitions == null || GridMap.RowDefinitions.Count <= 0) return;
            MapRowDefinition.Height = GridLength.Star;
            ListRowDefinition.Height = 0;
        }

        private void LvStores_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (BindingContext is FindStoreViewModel model)
            {
                model.LvStores?.Invoke(sender, e);
            }
        }

        private void GoTo_OnTapped(object sender, EventArgs e)
        {
            // Shows the map at full height and hides the list.
            BackButton_OnTapped(null, null);
        }

        private void StoreDetail_OnBackButtonTapped(object sender, EventArgs e)
        {
            // Setting IsVisible here replaces the values bound to IsListViewVisible and
            // IsStoreDetailVisible.
            if (StoreDetailStackLayout.Children.Count <= 0) return;
            ListViewStackLayout.IsVisible = true;
            StoreDetailStackLayout.IsVisible = false;
        }

        private void ContactNumber_ButtonTapped(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
