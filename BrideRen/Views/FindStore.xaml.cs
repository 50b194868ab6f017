/*
 * Drives a store finder page that shows partner stores as map pins and as a searchable list, and
 * swaps the list for a detail panel when a store is tapped in the list or on the map. Stores come
 * from FindStoreViewModel, which is the page's BindingContext. The page calls its
 * LoadPartnerStores and commands, and reads its AllPartnerStores, StoresFiltered and UserLocation.
 * The chosen store is held twice: in the static SelectedStore, which the back, address and phone
 * handlers read, and in Constants.SelectedStore, which is set for the view model's commands. Pins
 * are loaded only on Android; elsewhere the map row is collapsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppDomain.Helpers;
using AppDomain.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using BrideRen.Resources;
using BrideRen.ViewModels;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Application = Xamarin.Forms.Application;
using ListView = Xamarin.Forms.ListView;
using VisualElement = Xamarin.Forms.VisualElement;
using Environment = System.Environment;

namespace BrideRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindStore : ContentPage
    {
        /// <summary>
        /// Static, so the selection is shared by every FindStore instance; it is set once a store's
        /// details are shown and cleared when the user goes back to the list.
        /// </summary>
        private static Store SelectedStore { get; set; }
        public FindStore()
        {
            InitializeComponent();
            // Lets the content stay clear of the notch and home indicator on iOS; this platform
            // setting has no effect elsewhere.
            Page.SetUseSafeArea(On<iOS>(), true);
            Init();
        }

        private void Init()
        {
            try
            {
                // On Android the map starts on the default region before any stores load. The
                // ResetPins subscription only happens if InitializeComponent has already set a
                // FindStoreViewModel as BindingContext.
                if (Device.RuntimePlatform == "Android")
                {
                    MoveMapPosition(true);
                    
                    if (BindingContext is FindStoreViewModel vm)
                    {
                        vm.ResetPins += async (args) => { await PopulateStoreMapPins(); };
                    }
                }
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returns true in both branches so the platform never pops the page itself: a selected
            // store goes back to the list, otherwise GoHome handles navigation.
            if (SelectedStore != null)
            {
                SelectedStore = null;
                GoBackToStoreList();
            }
            else
            {
                App.Current.GoHome();
            }

            return true;
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // While a store is selected the page returns early, leaving the detail panel and
                // list untouched.
                if (SelectedStore != null)
                {
                    return;
                }

                IsBusy = true;
                
                if (Device.RuntimePlatform == "Android")
                {
                    // The work is posted to the main thread, so the return below and the finally
                    // block run before the permission prompt and pin loading finish; IsBusy is
                    // cleared at once on Android.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var locationAccessGranted = await Util.CheckAndAskForLocationPermission();
                        // The user's location dot is shown only when permission was granted.
                        StoreMap.IsShowingUser = locationAccessGranted;
                        await PopulateStoreMapPins();
                    });
                    return;
                }

                // Disposing the loading dialog at the end of the using block hides it even if the
                // load throws.
                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    if (BindingContext is FindStoreViewModel vm)
                    {
                        await vm.LoadPartnerStores();
                    }
                    // Off Android the map row gets zero weight and the grid is hidden, leaving the
                    // list alone on screen.
                    SetGridMapRowDefinition(0, 100);
                    GridMap.IsVisible = false;
                }
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }
        
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                
                // Clearing here means a later OnAppearing loads stores again instead of returning
                // early.
                SelectedStore = null;
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Keeps at most one toolbar item: a grant clears the items, and a denial adds the settings
        /// prompt only when none exists, so repeated denied calls don't stack items.
        /// </summary>
        private void AddToolbarItemIfLocationIsDenied(bool accessGranted)
        {
            try
            {
                if (accessGranted && ToolbarItems.Any())
                {
                    ToolbarItems.Clear();
                }

                if (!accessGranted && !ToolbarItems.Any())
                {
                    ToolbarItems.Add(new ToolbarItem()
                    {
                        Text = FindStoreResources.LocationPermissionToolbarItem,
                        Order = ToolbarItemOrder.Secondary,
                        Priority = 1,
                        Command = new Command(async () =>
                        {
                            await AskForManualLocationPermission();
                        })
                    });
                }
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }
        private async Task AskForManualLocationPermission()
        {
            try
            {
                // The resource text carries a literal backslash-n between spaces, replaced with a
                // real line break before display. Only a tap on OK records the preference and
                // opens the app's settings; cancel does nothing.
                if (await Application.Current.MainPage.DisplayAlert(
                    FindStoreResources.LocationPermissionTitle,
                    FindStoreResources.LocationPermissionText.Replace(" \\n ", Environment.NewLine),
                    FindStoreResources.LocationPermissionOkButton,
                    CommonResources.ConfirmCancel))
                {
                    Pref.SetPreference("LastStatus", "ShowSettings");
                    AppInfo.ShowSettingsUI();
                }
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        /// <summary>
        /// Both heights are star-weighted, so only their ratio counts: (40, 60) gives the map 40%
        /// and the list 60%, and (0, 100) hides the map row.
        /// </summary>
        private void SetGridMapRowDefinition(int map, int list)
        {
            MapRowDefinition.Height = new GridLength(map, GridUnitType.Star);
            ListRowDefinition.Height = new GridLength(list, GridUnitType.Star);
        }

        /// <summary>
        /// Wraps the pin reload in a loading dialog; a failure resets the map to the default region
        /// before logging.
        /// </summary>
        private async Task PopulateStoreMapPins()
        {
            try
            {
                using (UserDialogs.Instance.Loading(CommonResources.LoadingText))
                {
                    await LoadPartnerStoresAndAddPins(true);
                }
            }
            catch (Exception exception)
            {
                MoveMapPosition(true);
                Log.HandleError(exception);
            }
        }
        /// <summary>
        /// With defaultPosition true the store argument is ignored. Otherwise a null store falls
        /// back to the first filtered store, and nothing moves if the filtered list is empty or the
        /// view model is missing.
        /// </summary>
        private void MoveMapPosition(bool defaultPosition, Store store = null)
        {
            try
            {
                if (defaultPosition)
                {
                    StoreMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Constants.DefaultMapLocation.Lat, Constants.DefaultMapLocation.Lng), Distance.FromKilometers(Constants.DefaultMapLocation.DistanceInKm)));
                }
                else
                {
                    if (store == null)
                    {
                        if (!(BindingContext is FindStoreViewModel vm) || vm.StoresFiltered.Count <= 0) return;
                        store = vm.StoresFiltered.FirstOrDefault();
                    }

                    // Zero in either coordinate is treated as no location, so such stores leave
                    // the map where it is; otherwise a 250 m radius zooms in on the store.
                    if (store.Latitude != 0 && store.Longitude != 0)
                    {
                        StoreMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(store.Latitude, store.Longitude),
                            Distance.FromMeters(250)));
                    }
                }
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        private async Task LoadPartnerStoresAndAddPins(bool moveToRegion)
        {
            try
            {
                var bc = (FindStoreViewModel)BindingContext;

                await bc.LoadPartnerStores();
                // When no stores come back the method returns before touching the map, so any
                // earlier pins stay.
                if (bc?.AllPartnerStores == null || !bc.AllPartnerStores.Any())
                {
                    return;
                }
                // Clearing before adding keeps one pin per store when ResetPins triggers a reload.
                if (StoreMap.Pins.Count > 0)
                {
                    StoreMap.Pins.Clear();
                }
                foreach (var store in bc.AllPartnerStores)
                {
                    var pin = new Pin
                    {
                        Type = PinType.Generic,
                        Position = new Position(store.Latitude, store.Longitude),
                        Label = store.StoreDisplayName,
                        Address = FindStoreResources.MapPinText,
                    };
                    // Each handler captures its own store, since a foreach variable is fresh per
                    // iteration; a tap shows that store's details and then records it as selected.
                    pin.Clicked += (s, e) =>
                    {
                        ShowStoreDetails(store);
                        SelectedStore = store;
                    };
                    StoreMap.Pins.Add(pin);
                }

                // Only a known non-zero user location zooms the map to a 1500 m radius around it;
                // otherwise the map stays where it was.
                if (moveToRegion && (bc.UserLocation != null && bc.UserLocation.Latitude != 0 && bc.UserLocation.Longitude != 0))
                {
                    StoreMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(bc.UserLocation.Latitude, bc.UserLocation.Longitude), Distance.FromMeters(1500)));
                }
            }
            catch (Exception exception)
            {
                // Any failure, including a BindingContext that isn't a FindStoreViewModel, is
                // logged and the map falls back to the default region.
                Log.HandleError(exception);
                MoveMapPosition(true);
            }
        }

        private void LvStores_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Clearing SelectedItem removes the row highlight so the list shows no stale
                // selection after returning from the details.
                if (e == null) return;
                ((ListView)sender).SelectedItem = null;
                var store = (Store)e.Item;
                ShowStoreDetails(store);

                SelectedStore = store;
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        private void ShowStoreDetails(Store store)
        {
            try
            {
                // Shared with the view model's commands through Constants, as
                // RowNavigation_Clicked does for list rows.
                Constants.SelectedStore = store;
                // On Android the map stays visible at 40% and centers on the store; elsewhere the
                // map row is collapsed and the details take the full height.
                if (Device.RuntimePlatform == "Android")
                {
                    SearchEntry.Unfocus();
                    SetGridMapRowDefinition(40, 60);
                    MoveMapPosition(false, store);
                }
                else
                {
                    SetGridMapRowDefinition(0, 100);
                }
                // Search and list are hidden so only the detail panel shows; GoBackToStoreList
                // reverses these three settings.
                SearchStackLayout.IsVisible = false;
                ListViewStackLayout.IsVisible = false;
                StoreDetailStackLayout.IsVisible = true;
                
                // Optional sections show only when their text is non-empty; null and empty strings
                // both hide them.
                ContactNumberStackLayout.IsVisible = !string.IsNullOrEmpty(store?.ContactNumber);
                StoreCommentsStackLayout.IsVisible = !string.IsNullOrEmpty(store?.StoreComments);
                OpeningHoursFrame.IsVisible = !string.IsNullOrEmpty(store?.OpeningHours);
                
                DisplayNameLabel.Text = store.StoreDisplayName;
                AddressLine1Label.Text = store.AddressLine1;
                AddressLine2Label.Text = store.AddressLine2;
                PostCodeLabel.IsVisible = !string.IsNullOrEmpty(store?.PostCode);
                PostCodeLabel.Text = store.PostCode;
                ContactNumberLabel.IsVisible = !string.IsNullOrEmpty(store?.ContactNumber);
                ContactNumberLabel.Text = store.ContactNumber;
                // Opening hours and the back button share one row. With opening hours the split is
                // 70/30, and without them the back button takes the whole width.
                if (!string.IsNullOrEmpty(store?.OpeningHours))
                {
                    OpeningHoursDefinition.Width = new GridLength(70, GridUnitType.Star);
                    BackButtonDefinition.Width = new GridLength(30, GridUnitType.Star);
                }
                else
                {
                    OpeningHoursDefinition.Width = new GridLength(0, GridUnitType.Star);
                    BackButtonDefinition.Width = new GridLength(100, GridUnitType.Star);
                }
                StoreCommentsLabel.IsVisible = !string.IsNullOrEmpty(store?.StoreComments);
                StoreCommentsLabel.Text = store.StoreComments;
                OpeningHoursLabel.Text = store.OpeningHours;
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        private void OpenedSearchButton_OnTapped(object sender, EventArgs e)
        {
            try
            {
                // Searches with whatever text is in the entry, including an empty string.
                ExecuteSearchButtonCommand(SearchEntry.Text);
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        private void SearchEntry_OnFocused(object sender, FocusEventArgs e)
        {
            // Clearing the text on focus starts each search fresh; the change passes through
            // SearchEntry_OnTextChanged like typing does.
            SearchEntry.Text = "";
        }

        private void StoreDetail_OnBackButtonTapped(object sender, EventArgs e)
        {
            SelectedStore = null;
            GoBackToStoreList();
        }

        /// <summary>
        /// Reverses the visibility changes of ShowStoreDetails and clears the search text. The map
        /// recenters on the user within 1500 m when a non-zero location is known, and on the
        /// default region otherwise; row heights are left as they are.
        /// </summary>
        private void GoBackToStoreList()
        {
            try
            {
                StoreDetailStackLayout.IsVisible = false;
                ListViewStackLayout.IsVisible = true;
                SearchStackLayout.IsVisible = true;
                SearchEntry.Text = "";
                
                var vm = (FindStoreViewModel) BindingContext;
                
                if (vm.UserLocation != null && vm.UserLocation.Latitude != 0 && vm.UserLocation.Longitude != 0)
                {
                    StoreMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(vm.UserLocation.Latitude, vm.UserLocation.Longitude), Distance.FromMeters(1500)));
                }
                else
                {
                    StoreMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Constants.DefaultMapLocation.Lat, Constants.DefaultMapLocation.Lng), Distance.FromKilometers(Constants.DefaultMapLocation.DistanceInKm)));
                }
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }
        private void SearchEntry_OnCompleted(object sender, EventArgs e)
        {
            try
            {
                // Unfocusing hides the keyboard before the search runs.
                SearchEntry.Unfocus();
                ExecuteSearchButtonCommand(SearchEntry.Text);
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }
        private void SearchEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Searches only once three or more characters are typed, so short prefixes don't
                // filter the list. The one exception is deleting the last character: "a" to ""
                // searches with an empty string. Traced: "ab" does nothing, "abc" searches, and
                // clearing "abc" at once runs no search, since its old length was 3. A null
                // OldTextValue fails the exception check.
                if (e.NewTextValue.Length < 3 && !(e.NewTextValue.Length == 0 && e.OldTextValue?.Length == 1))
                {
                    return;
                }
                ExecuteSearchButtonCommand(e.NewTextValue);
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        /// <summary>
        /// Every search path ends here, handing the text to the view model's SearchButtonCommand. A
        /// BindingContext that isn't a FindStoreViewModel throws and is logged.
        /// </summary>
        private void ExecuteSearchButtonCommand(string search)
        {
            try
            {
                ((FindStoreViewModel)BindingContext).SearchButtonCommand.Execute(search);
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        private async void Address_ButtonTapped(object sender, EventArgs e)
        {
            try
            {
                // Needs a selected store with non-zero coordinates; otherwise the tap does
                // nothing.
                if (SelectedStore != null && SelectedStore.Latitude != 0 && SelectedStore.Longitude != 0)
                {
                    await Util.OpenMapNavigationAsync(SelectedStore.Latitude, SelectedStore.Longitude, SelectedStore.StoreDisplayName);
                }
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);

            }
        }
private void ContactNumber_ButtonTapped(object sender, EventArgs e)
        {
            try
            {
                // A list row's number dials that row's store; the detail's dials the selected one.
                var store = (sender as BindableObject)?.BindingContext as Store ?? SelectedStore;
                // A missing or empty number does nothing rather than opening an empty dialer.
                if (!string.IsNullOrEmpty(store?.ContactNumber))
                {
                    Util.OpenPhoneDialer(store.ContactNumber);
                }
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);

            }
        }

        private void RowNavigation_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A list row's buttons navigate to that row's store, which the command reads.
                var button = (ImageButton)sender;
                // The casts throw if sender isn't an ImageButton, its BindingContext is some other
                // type than Store, or its CommandParameter isn't a string; the exception is logged
                // and no command runs.
                Constants.SelectedStore = (Store)button.BindingContext;
                ((FindStoreViewModel)BindingContext).OpenExternalNavigationCommand.Execute((string)button.CommandParameter);
            }
            catch (Exception exception)
            {
                Log.HandleError(exception);
            }
        }

        private void BackButton_OnTapped(object sender, EventArgs e)
        {
            // Gives the map row all the space: its star height fills the grid, and the list row
            // gets an absolute height of zero. A grid without row definitions is left alone.
            if (GridMap.RowDefinitions == null || GridMap.RowDefinitions.Count <= 0) return;
            MapRowDefinition.Height = GridLength.Star;
            ListRowDefinition.Height = 0;
        }

        private void GoTo_OnTapped(object sender, EventArgs e)
        {
            // Reuses the back-button layout; that handler ignores both arguments, so passing nulls
            // is fine.
            BackButton_OnTapped(null, null);
        }

		// Not wired: the store list uses the ItemTemplate in FindStore.xaml, which binds the same
		// names. A caller would set parentValues to new object[] { page }.
		private sealed partial class StoreItemTemplate {
			/// <summary>
			/// Lookup chain for FindResource, searched in array order before the application's
			/// resources.
			/// </summary>
			internal object[] parentValues;
			/// <summary>
			/// Builds one store row as a ViewCell with five auto-height rows. The name goes in
			/// row 0, the address lines in rows 1 to 3, and the footer in row 4.
			/// </summary>
			internal object LoadDataTemplate() {
				var cell = new ViewCell();
				var grid = new Grid {
					Padding = new Thickness(10),
					RowSpacing = 0
				};
				grid.RowDefinitions.Add(new RowDefinition {
					Height = GridLength.Auto
				});
				grid.RowDefinitions.Add(new RowDefinition {
					Height = GridLength.Auto
				});
				grid.RowDefinitions.Add(new RowDefinition {
					Height = GridLength.Auto
				});
				grid.RowDefinitions.Add(new RowDefinition {
					Height = GridLength.Auto
				});
				grid.RowDefinitions.Add(new RowDefinition {
					Height = GridLength.Auto
				});

				// The name label has no visibility binding, unlike the address lines, which bind
				// IsVisible to their own text through VisibleIfNotEmptyStringConverter.
				var nameLabel = new Label();
				Grid.SetRow(nameLabel, 0);
				// Every FindResource call must succeed; a missing style, converter or color key
				// throws and no cell is returned.
				nameLabel.Style = (Style)FindResource("DetailLabel1Style");
				nameLabel.SetBinding(Label.TextProperty, "StoreDisplayName");
				grid.Children.Add(nameLabel);

				var addressLine1Label = new Label();
				Grid.SetRow(addressLine1Label, 1);
				addressLine1Label.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddressLine1", converter: (IValueConverter)FindResource("VisibleIfNotEmptyStringConverter")));
				addressLine1Label.Style = (Style)FindResource("DetailLabel2Style");
				addressLine1Label.SetBinding(Label.TextProperty, "AddressLine1");
				grid.Children.Add(addressLine1Label);

				var addressLine2Label = new Label();
				Grid.SetRow(addressLine2Label, 2);
				addressLine2Label.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddressLine2", converter: (IValueConverter)FindResource("VisibleIfNotEmptyStringConverter")));
				addressLine2Label.Style = (Style)FindResource("DetailLabel2Style");
				addressLine2Label.SetBinding(Label.TextProperty, "AddressLine2");
				grid.Children.Add(addressLine2Label);

				var addressLine3Label = new Label();
				Grid.SetRow(addressLine3Label, 3);
				addressLine3Label.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddressLine3", converter: (IValueConverter)FindResource("VisibleIfNotEmptyStringConverter")));
				addressLine3Label.Style = (Style)FindResource("DetailLabel2Style");
				addressLine3Label.SetBinding(Label.TextProperty, "AddressLine3");
				grid.Children.Add(addressLine3Label);

				// Footer columns split 70/30 between opening hours and the details label.
				var footerGrid = new Grid {
					Padding = new Thickness(0, 10),
					ColumnDefinitions = {new ColumnDefinition {
						Width = new GridLength(.7, GridUnitType.Star)
					},new ColumnDefinition {
						Width = new GridLength(.3, GridUnitType.Star)
					}}
				};
				Grid.SetRow(footerGrid, 4);

				// The frame sits in footer column 0; its row 0 is relative to the footer grid,
				// which has no row definitions, so all footer content shares one row.
				var openingHoursFrame = new Frame {
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					BackgroundColor = (Color)FindResource("OpeningHoursBackgroundColor"),
					CornerRadius = 5,
					HasShadow = false
				};
				Grid.SetRow(openingHoursFrame, 0);
				Grid.SetColumn(openingHoursFrame, 0);
				openingHoursFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpeningHours", converter: (IValueConverter)FindResource("VisibleIfNotEmptyStringConverter")));

				// Inside the frame the caption takes 30% of the width and the bound hours value
				// 70%.
				var openingHoursGrid = new Grid {
					Padding = new Thickness(10),
					VerticalOptions = LayoutOptions.Center,
					ColumnDefinitions = {new ColumnDefinition {
						Width = new GridLength(.3, GridUnitType.Star)
					},new ColumnDefinition {
						Width = new GridLength(.7, GridUnitType.Star)
					}}
				};

				var openingHoursCaptionLabel = new Label();
				Grid.SetColumn(openingHoursCaptionLabel, 0);
				openingHoursCaptionLabel.Style = (Style)FindResource("DetailLabel4Style");
				openingHoursCaptionLabel.Text = FindStoreResources.OpeningHours;
				openingHoursGrid.Children.Add(openingHoursCaptionLabel);

				var openingHoursValueLabel = new Label();
				Grid.SetColumn(openingHoursValueLabel, 1);
				openingHoursValueLabel.Style = (Style)FindResource("DetailLabel4Style");
				openingHoursValueLabel.SetBinding(Label.TextProperty, "OpeningHours");
				openingHoursGrid.Children.Add(openingHoursValueLabel);

				openingHoursFrame.Content = openingHoursGrid;
				footerGrid.Children.Add(openingHoursFrame);

				var detailsLayout = new StackLayout {
					Padding = new Thickness(10),
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(detailsLayout, 1);

				// Fixed resource text, not bound to the store, with no tap handler attached in
				// this template.
				var detailsLabel = new Label {
					HorizontalTextAlignment = TextAlignment.Center,
					Style = (Style)FindResource("DetailLabel1Style"),
					Text = FindStoreResources.StoreDetailsButton,
					VerticalTextAlignment = TextAlignment.Center
				};
				detailsLayout.Children.Add(detailsLabel);
				footerGrid.Children.Add(detailsLayout);
				grid.Children.Add(footerGrid);

				cell.View = grid;
				return cell;
			}

			/// <summary>
			/// Checks each parent's own Resources in turn, not the elements above it; the first
			/// match wins, then the application's resources are tried. A key found nowhere throws
			/// KeyNotFoundException, which aborts LoadDataTemplate.
			/// </summary>
			private object FindResource(string key) {
				foreach (var parent in parentValues) {
					if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
						return value;
				}
				var application = Application.Current;
				if (application?.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
					return applicationValue;
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
    }
}
