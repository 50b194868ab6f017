using AppDomain.Converters;
using BrideRen.Styles;
using Xamarin.Forms;

namespace BrideRen.Views
{
    public partial class OffersReserve : ContentPage
    {
        /// <summary>
        /// Builds the page in code; styles merge before any GetStaticResource call so theme keys
        /// resolve.
        /// </summary>
        private void InitializeComponent()
        {
            OffersReserveList = this;

            var styles = new ResourceDictionary { MergedWith = typeof(OffersReserveStyle) };
            Resources.Add(styles);
            Resources.Add("VisibleIfNotEmptyStringConverter", new VisibleIfNotEmptyStringConverter());

            SetBinding(TitleProperty, "Title");
            BackgroundColor = (Color)GetStaticResource("BGColor");

            // Empty state
            var emptyLabel = new Label { Style = (Style)GetStaticResource("EmptyTextStyle") };
            emptyLabel.SetBinding(Label.TextProperty, "EmptyText");

            var emptyStack = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
            emptyStack.SetBinding(IsVisibleProperty, "IsEmpty");
            emptyStack.Children.Add(emptyLabel);

            // Store filter header
            var storeButtonLabel = new Label
            {
                FontFamily = (string)GetStaticResource("DefaultFontFamily"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)GetStaticResource("AccentColor"),
                VerticalTextAlignment = TextAlignment.Center
            };
            storeButtonLabel.SetBinding(Label.TextProperty, "Picker1Button");

            var storeArrow = new Image
            {
                HeightRequest = 25d,
                Source = ImageSource.FromFile("Icon_ArrowDown.png"),
                WidthRequest = 25d
            };

            StorePicker = new Picker
            {
                IsVisible = false,
                ItemDisplayBinding = new Binding("StoreDisplayName"),
                Style = (Style)GetStaticResource("OffersReservePicker1Style")
            };
            StorePicker.SetBinding(Picker.TitleProperty, "Picker1Text");
            StorePicker.SetBinding(Picker.ItemsSourceProperty, "StoreFilterItems");
            StorePicker.SetBinding(Picker.SelectedItemProperty, "SelectedStoreFilter", BindingMode.TwoWay);

            var storeTap = new TapGestureRecognizer();
            storeTap.Tapped += TapGestureRecognizer_StoreTapped;

            var storeStack = new StackLayout { Style = (Style)GetStaticResource("OffersReserveStack1Style") };
            storeStack.GestureRecognizers.Add(storeTap);
            storeStack.Children.Add(storeButtonLabel);
            storeStack.Children.Add(storeArrow);
            storeStack.Children.Add(StorePicker);

            StoreFilter = new Label { Style = (Style)GetStaticResource("OffersReserveLabel1Style") };
            StoreFilter.SetBinding(Label.TextProperty, "StoreFilterText", BindingMode.OneWay);

            var storeFilterStack = new StackLayout { Style = (Style)GetStaticResource("OffersReserveStack6Style") };
            storeFilterStack.Children.Add(StoreFilter);

            // Status filter header
            var statusButtonLabel = new Label
            {
                FontFamily = (string)GetStaticResource("DefaultFontFamily"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            statusButtonLabel.SetBinding(Label.TextProperty, "Picker2Button");

            var statusArrow = new Image
            {
                HeightRequest = 25d,
                Source = ImageSource.FromFile("Icon_ArrowDown.png"),
                WidthRequest = 25d
            };

            StatusPicker = new Picker
            {
                IsVisible = false,
                Style = (Style)GetStaticResource("OffersReservePicker2Style")
            };
            StatusPicker.SetBinding(Picker.TitleProperty, "Picker2Text");
            StatusPicker.SetBinding(Picker.ItemsSourceProperty, "StatusFilterItems");
            StatusPicker.SetBinding(Picker.SelectedItemProperty, "SelectedStatusFilter", BindingMode.TwoWay);

            var statusTap = new TapGestureRecognizer();
            statusTap.Tapped += TapGestureRecognizer_StatusTapped;

            var statusStack = new StackLayout { Style = (Style)GetStaticResource("OffersReserveStack2Style") };
            statusStack.GestureRecognizers.Add(statusTap);
            statusStack.Children.Add(statusButtonLabel);
            statusStack.Children.Add(statusArrow);
            statusStack.Children.Add(StatusPicker);

            StatusFilter = new Label { Style = (Style)GetStaticResource("OffersReserveLabel1Style") };
            StatusFilter.SetBinding(Label.TextProperty, "StatusFilterText", BindingMode.OneWay);

            var statusFilterStack = new StackLayout { Style = (Style)GetStaticResource("OffersReserveStack6Style") };
            statusFilterStack.Children.Add(StatusFilter);

            // Filter grid
            var filterGrid = new Grid
            {
                Padding = new Thickness(0d),
                ColumnSpacing = 0d,
                RowSpacing = 0d
            };
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80d) });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterGrid.SetBinding(IsVisibleProperty, "IsFilterVisible");
            filterGrid.Children.Add(storeStack, 0, 0);
            filterGrid.Children.Add(storeFilterStack, 0, 1);
            filterGrid.Children.Add(statusStack, 1, 0);
            filterGrid.Children.Add(statusFilterStack, 1, 1);

            // Offers list
            LvOffersReserve = new ListView
            {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(new OfferItemTemplate { root = this }.LoadDataTemplate)
            };
            LvOffersReserve.SetBinding(ListView.IsRefreshingProperty, "IsBusy", BindingMode.OneWay);
            LvOffersReserve.SetBinding(IsVisibleProperty, "IsNotEmpty");
            LvOffersReserve.SetBinding(ListView.ItemsSourceProperty, "OffersFiltered", BindingMode.TwoWay);
            LvOffersReserve.SetBinding(ListView.RefreshCommandProperty, "RefreshOffersCommand");
            LvOffersReserve.SetBinding(ListView.SelectedItemProperty, "SelectedOffer", BindingMode.TwoWay);

            var contentStack = new StackLayout
            {
                BackgroundColor = (Color)GetStaticResource("BGColor"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contentStack.SetBinding(IsVisibleProperty, "IsNotEmpty");
            contentStack.Children.Add(filterGrid);
            contentStack.Children.Add(LvOffersReserve);

            var mainStack = new StackLayout { VerticalOptions = LayoutOptions.Fill };
            mainStack.SetBinding(IsVisibleProperty, "IsNotBusy");
            mainStack.Children.Add(emptyStack);
            mainStack.Children.Add(contentStack);

            var rootGrid = new Grid
            {
                Padding = new Thickness(0d),
                RowSpacing = 0d
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.Children.Add(mainStack);

            var templatedContent = new ContentView
            {
                ControlTemplate = (ControlTemplate)GetStaticResource("OffersReserveTemplate"),
                Content = rootGrid
            };

            Content = templatedContent;
        }

        /// <summary>
        /// Page resources win over application resources; a key missing from both throws.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
