/*
 * Builds, entirely in code, a page that lists reserved offers under two filter pickers, and binds
 * every control by property name to whatever binding context the page is given.
 * InitializeComponent constructs the layout and resolves styles, colours and fonts through
 * GetStaticResource, which checks the page's own resources before the application's. Each list row
 * comes from OfferItemTemplate.LoadDataTemplate, which reaches back to the page through its root
 * field to resolve the same resources. Tapping a filter header opens a hidden picker, and the
 * system back button sends the app home instead of popping the page.
 */
using System;
using BrideRen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDomain.Helpers;
using Xamarin.Forms.PlatformConfiguration;
using AppDomain.Converters;
using BrideRen.Styles;

namespace BrideRen.Views
{
    public partial class OffersReserve : ContentPage
    {
        /// <summary>
        /// The pickers are created invisible and never shown; the tap handlers focus them so that
        /// their selection dialog opens.
        /// </summary>
        private Picker StorePicker;
        private Picker StatusPicker;
        /// <summary>
        /// Show the currently applied filter text under each header, bound one-way.
        /// </summary>
        private Label StoreFilter;
        private Label StatusFilter;
        private ListView LvOffersReserve;
        /// <summary>
        /// Holds the page itself; it is assigned at the start of InitializeComponent.
        /// </summary>
        private OffersReserve OffersReserveList;

        public OffersReserve()
        {
            // Any failure while building the layout is logged rather than thrown, so the page is
            // still constructed, possibly with only part of its content.
            try
            {
                InitializeComponent();
                // On<iOS>() selects the iOS-specific configuration, so this keeps content inside
                // the safe area on iOS and has no effect on other platforms.
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
                // An empty title leaves no text on the back button of pages pushed on top of this
                // one.
                Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        /// <summary>
        /// Returning true tells the framework the press was handled, so the default pop of this
        /// page does not happen and GoHome decides where the app goes.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            App.Current.GoHome();
            return true;
        }

        void TapGestureRecognizer_StoreTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Focusing the hidden store picker is what opens its list; the call is queued to
                // the main thread because it drives native UI.
                Device.BeginInvokeOnMainThread(() => StorePicker.Focus());
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        void TapGestureRecognizer_StatusTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Same mechanism as the store header, for the status picker.
                Device.BeginInvokeOnMainThread(() => StatusPicker.Focus());
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Must run before anything resolves resources: it first adds the merged OffersReserveStyle
        /// dictionary and the converter that the row template also looks up. Visibility is driven
        /// by bound flags: the outer stack shows when IsNotBusy, the empty message when IsEmpty,
        /// the filters and list when IsNotEmpty, and the filter grid only when IsFilterVisible as
        /// well. Both pickers and the list selection are bound two-way, so choosing a filter or an
        /// offer writes SelectedStoreFilter, SelectedStatusFilter or SelectedOffer back, while
        /// pull-to-refresh runs RefreshOffersCommand and shows its spinner from IsBusy.
        /// </summary>
        private void InitializeComponent()
        {
            OffersReserveList = this;

            Resources.Add(new ResourceDictionary { MergedWith = typeof(OffersReserveStyle) });
            Resources.Add("VisibleIfNotEmptyStringConverter", new VisibleIfNotEmptyStringConverter());

            this.SetBinding(TitleProperty, "Title");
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

            Content = new ContentView
            {
                ControlTemplate = (ControlTemplate)GetStaticResource("OffersReserveTemplate"),
                Content = rootGrid
            };
        }

        private object GetStaticResource(string key)
        {
            // Page resources, including the merged style dictionary, take precedence over
            // application resources with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The application dictionary is indexed directly, so a key found in neither place
            // fails here instead of yielding null.
            value = Application.Current.Resources[key];
            // The app's font families are OnPlatform values; a plain (string) cast of one throws.
            return value is OnPlatform<string> platformValue ? (string)platformValue : value;
        }

        private sealed partial class OfferItemTemplate {
            /// <summary>
            /// Set by InitializeComponent before the template is handed to the list, so every row
            /// can resolve resources from the page.
            /// </summary>
            internal OffersReserve root;

            /// <summary>
            /// A new array is built on each access, and root is its only entry.
            /// </summary>
            private object[] parentValues => new object[] { root };

            /// <summary>
            /// Called once for each cell the list creates; each call builds a fresh cell with its
            /// own name scope and binds it to that row's offer.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.ViewCell viewCell = new global::Xamarin.Forms.ViewCell();
                global::Xamarin.Forms.Internals.INameScope nameScope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(viewCell, nameScope);

                global::Xamarin.Forms.Image appImage = new global::Xamarin.Forms.Image();
                // Registering the offer image by name lets it be found through the cell's name
                // scope; its StyleId is set to the same name.
                nameScope.RegisterName("AppImageName", appImage);
                if (appImage.StyleId == null) {
                    appImage.StyleId = "AppImageName";
                }

                // Three rows: offer text sized to content, a fixed 180-unit image band, then
                // validity and details sized to content.
                global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid();
                grid.RowSpacing = 0;
                grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
                grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(180) });
                grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });

                // Offer text
                global::Xamarin.Forms.StackLayout offerTextStack = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Grid.SetRow(offerTextStack, 0);
                offerTextStack.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveStack3Style");
                global::Xamarin.Forms.Label offerTextLabel = new global::Xamarin.Forms.Label();
                offerTextLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel3Style");
                offerTextLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("OfferText"));
                offerTextStack.Children.Add(offerTextLabel);
                grid.Children.Add(offerTextStack);

                // Offer image area
                global::Xamarin.Forms.OnPlatform<double> xConstant = new global::Xamarin.Forms.OnPlatform<double>();
                xConstant.Android = 76;
                xConstant.iOS = 68;
                double xOffset = xConstant;

                global::Xamarin.Forms.RelativeLayout imageLayout = new global::Xamarin.Forms.RelativeLayout();
                imageLayout.Resources = new global::Xamarin.Forms.ResourceDictionary();
                imageLayout.Resources.Add("XConstant", xConstant);
                global::Xamarin.Forms.Grid.SetRow(imageLayout, 1);
                imageLayout.BackgroundColor = (global::Xamarin.Forms.Color)FindResource("CacheImageBackgroundColor");

                global::Xamarin.Forms.Image loadingImage = new global::Xamarin.Forms.Image();
                loadingImage.Aspect = global::Xamarin.Forms.Aspect.Fill;
                // Bound to the offer image rather than the row, so IsLoading reads the offer
                // image's own loading state and this placeholder shows only while that image
                // loads.
                loadingImage.BindingContext = appImage;
                loadingImage.HeightRequest = 180;
                loadingImage.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
                loadingImage.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsLoading"));
                global::Xamarin.Forms.RelativeLayout.SetHeightConstraint(loadingImage, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Height));
                global::Xamarin.Forms.RelativeLayout.SetWidthConstraint(loadingImage, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width));
                loadingImage.Source = "LoadingTop.png";
                loadingImage.VerticalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
                ((global::System.Collections.Generic.IList<global::Xamarin.Forms.View>)imageLayout.Children).Add(loadingImage);

                // Added after the placeholder, so it draws over it once loaded; both fill the
                // whole relative layout.
                appImage.Aspect = global::Xamarin.Forms.Aspect.Fill;
                appImage.HeightRequest = 180;
                appImage.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
                global::Xamarin.Forms.RelativeLayout.SetHeightConstraint(appImage, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Height));
                global::Xamarin.Forms.RelativeLayout.SetWidthConstraint(appImage, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width));
                appImage.SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding("OfferImage"));
                appImage.VerticalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
                ((global::System.Collections.Generic.IList<global::Xamarin.Forms.View>)imageLayout.Children).Add(appImage);

                // Points cost
                global::Xamarin.Forms.StackLayout pointsStack = new global::Xamarin.Forms.StackLayout();
                // The badge sits in the right half: with a 400-unit wide row on Android, X is 400
                // × 0.5 + 76 = 276 and width is 400 × 0.23 + 10 = 102, ending at 378. Y 98 plus
                // height 70 ends at 168, inside the 180 band.
                global::Xamarin.Forms.RelativeLayout.SetHeightConstraint(pointsStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => 70));
                global::Xamarin.Forms.RelativeLayout.SetWidthConstraint(pointsStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width * 0.23 + 10));
                global::Xamarin.Forms.RelativeLayout.SetXConstraint(pointsStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width * 0.5 + xOffset));
                global::Xamarin.Forms.RelativeLayout.SetYConstraint(pointsStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => 98));
                pointsStack.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveStack4Style");
                global::Xamarin.Forms.Label pointsCostLabel = new global::Xamarin.Forms.Label();
                pointsCostLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel4Style");
                pointsCostLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("PointsCost"));
                pointsStack.Children.Add(pointsCostLabel);
                global::Xamarin.Forms.Label pointsTextLabel = new global::Xamarin.Forms.Label();
                pointsTextLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel5Style");
                // The caption under the points value is a fixed resource string rather than bound
                // to the offer.
                pointsTextLabel.Text = global::BrideRen.Resources.CommonResources.PointsText;
                pointsStack.Children.Add(pointsTextLabel);
                ((global::System.Collections.Generic.IList<global::Xamarin.Forms.View>)imageLayout.Children).Add(pointsStack);

                // Voucher status
                global::Xamarin.Forms.StackLayout statusStack = new global::Xamarin.Forms.StackLayout();
                // Mirrors the points badge on the left: for a 400-unit row, X is 8 and width is
                // 400 × 0.33 + 10 = 142, at the same height and vertical offset.
                global::Xamarin.Forms.RelativeLayout.SetHeightConstraint(statusStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => 70));
                global::Xamarin.Forms.RelativeLayout.SetWidthConstraint(statusStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width * 0.33 + 10));
                global::Xamarin.Forms.RelativeLayout.SetXConstraint(statusStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Width * 0.02));
                global::Xamarin.Forms.RelativeLayout.SetYConstraint(statusStack, global::Xamarin.Forms.Constraint.RelativeToParent(parent => 98));
                statusStack.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveStack4Style");
                global::Xamarin.Forms.Label voucherStatusLabel = new global::Xamarin.Forms.Label();
                voucherStatusLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel4Style");
                voucherStatusLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("VoucherStatus"));
                statusStack.Children.Add(voucherStatusLabel);
                ((global::System.Collections.Generic.IList<global::Xamarin.Forms.View>)imageLayout.Children).Add(statusStack);

                grid.Children.Add(imageLayout);

                // Validity and details
                global::Xamarin.Forms.StackLayout detailsStack = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Grid.SetRow(detailsStack, 2);
                detailsStack.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveStack5Style");
                global::Xamarin.Forms.Label voucherValidLabel = new global::Xamarin.Forms.Label();
                // The converter is resolved from the page, where InitializeComponent registered
                // it, and hides the validity label whenever VoucherValidText is empty.
                voucherValidLabel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("VoucherValidText", converter: (global::Xamarin.Forms.IValueConverter)FindResource("VisibleIfNotEmptyStringConverter")));
                voucherValidLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel7Style");
                voucherValidLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("VoucherValidText"));
                detailsStack.Children.Add(voucherValidLabel);
                global::Xamarin.Forms.Label findOutMoreLabel = new global::Xamarin.Forms.Label();
                findOutMoreLabel.Style = (global::Xamarin.Forms.Style)FindResource("OffersReserveLabel6Style");
                findOutMoreLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("FindOutMore"));
                // FindOutMore is rendered as HTML rather than shown as literal text.
                findOutMoreLabel.TextType = global::Xamarin.Forms.TextType.Html;
                detailsStack.Children.Add(findOutMoreLabel);
                grid.Children.Add(detailsStack);

                viewCell.View = grid;
                return viewCell;
            }

            private object FindResource(string key) {
                // Parents are searched in array order, so the page's resources, merged style
                // dictionaries included, win before falling back to the application dictionary,
                // which is indexed directly and fails on a missing key.
                foreach (object parent in parentValues) {
                    if (parent is global::Xamarin.Forms.VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value)) {
                        return value;
                    }
                }
                return global::Xamarin.Forms.Application.Current.Resources[key];
            }
        }
    }
}
