/*
 * Loads the partner store list, filters it for display, and opens turn-by-turn links for the
 * selected store. LoadPartnerStores is the entry point: it reads stores from the local database
 * or, when the cached copy is missing or stale, from the API, which also refreshes the cache. The
 * full list lives in AllPartnerStores, and StoresFiltered holds the subset shown in the list. The
 * search command runs a cascade of filters over AllPartnerStores, so it depends on a load having
 * filled that list. Each filter also writes a map radius into the shared static
 * Constants.GoogleMapsDistanceFromMeters.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AppDomain.Helpers;
using AppDomain.Interfaces;
using AppDomain.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Device = Xamarin.Forms.Device;

namespace BrideRen.ViewModels
{
    public class FindStoreViewModel : BaseViewModel
    {
        #region Declarations

        private string       _label2;
        private string       _label3;
        private Location     _userLocation;
        private bool         _isSearchBusy;
        private bool         _isSearchEmpty;
        private bool         _isListViewVisible;
        private bool         _isStoreDetailVisible;

        /// <summary>
        /// Handler shape for ResetPins; LoadPartnerStores passes the string "pins" after a
        /// successful load.
        /// </summary>
        public delegate void                        MyEventAction(string reset);

        /// <summary>
        /// Raised only when a load produced at least one store, after the filtered list and
        /// visibility flags have been set.
        /// </summary>
        public event MyEventAction                  ResetPins;

        private ObservableCollection<Store>         _storesFiltered;

        private ObservableCollection<Store>         _allPartnerStores;

        /// <summary>
        /// Kinds of filter SetStoresFiltered can apply; Empty, or any unlisted value, means no
        /// filtering and shows every store.
        /// </summary>
        public enum                                 SearchType
        {
            [EnumMember]
            Empty,
            [EnumMember]
            ByPostcode,
            [EnumMember]
            ByCounty,
            [EnumMember]
            ByCountyId,
            [EnumMember]
            ByCountry,
            [EnumMember]
            ByAddress,
            [EnumMember]
            ByStoreName
        }

        #endregion

        #region Properties

        public string Label2
        {
            get => _label2;
            set => SetProperty(ref _label2, value);
        }

        public string Label3
        {
            get => _label3;
            set => SetProperty(ref _label3, value);
        }

        public Location UserLocation
        {
            get => _userLocation;
            set => SetProperty(ref _userLocation, value);
        }

        public bool IsSearchBusy
        {
            get => _isSearchBusy;
            // The callback runs only when the value actually changes, so IsNotSearchBusy is
            // re-announced exactly when its inverse flips.
            set => SetProperty(ref _isSearchBusy, value, () => RaisePropertyChanged(nameof(IsNotSearchBusy)));
        }

        public bool IsNotSearchBusy => !_isSearchBusy;

        public bool IsSearchEmpty
        {
            get => _isSearchEmpty;
            // Same pattern as IsSearchBusy: IsNotSearchEmpty is derived and re-raised only on a
            // real change.
            set => SetProperty(ref _isSearchEmpty, value, () => RaisePropertyChanged(nameof(IsNotSearchEmpty)));
        }

        public bool IsNotSearchEmpty => !_isSearchEmpty;

        public bool IsListViewVisible
        {
            get => _isListViewVisible;
            set => SetProperty(ref _isListViewVisible, value);
        }

        public bool IsStoreDetailVisible
        {
            get => _isStoreDetailVisible;
            set => SetProperty(ref _isStoreDetailVisible, value);
        }

        /// <summary>
        /// Swapped for a new collection on every filter rather than edited in place, so the setter
        /// raises the change itself to rebind the list.
        /// </summary>
        public ObservableCollection<Store> StoresFiltered
        {
            get => _storesFiltered;
            set
            {
                _storesFiltered = value;
                RaisePropertyChanged(nameof(StoresFiltered));
            }
        }

        public ObservableCollection<Store> AllPartnerStores
        {
            get => _allPartnerStores;
            set
            {
                _allPartnerStores = value;
                RaisePropertyChanged(nameof(AllPartnerStores));
            }
        }

        #endregion

        #region Commands

        public DelegateCommand<string> SearchButtonCommand { get; }

        public DelegateCommand<string> OpenExternalNavigationCommand { get; }

        #endregion

        #region Methods

        public FindStoreViewModel(INavigationService navigationService, IBaseService baseService, IPageDialogService pageDialogService) : base(
            navigationService, baseService, pageDialogService)
        {
            try
            {
                SearchButtonCommand = new DelegateCommand<string>(OnSearchButtonCommandExecuted);
                // The async lambda lets the command await the browser launch; exceptions are
                // caught inside OpenExternalNavigation, not by the command.
                OpenExternalNavigationCommand = new DelegateCommand<string>(async appName => { await OpenExternalNavigation(appName); });

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Passes the page-specific no-server message to the base connectivity check each
                // time the page is shown.
                HasInternetConnection(Resources.FindStoreResources.NoServerText);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private async Task OpenExternalNavigation(string appName)
        {
            try
            {
                var store = Constants.SelectedStore;

                // A store with either coordinate exactly 0 is treated as having no position, and
                // nothing is opened.
                if (store != null && store.Latitude != 0 && store.Longitude != 0)
                {
                    // The comparison is ordinal and case-sensitive, so any appName other than
                    // exactly "Waze" opens the Google Maps directions link. Invariant formatting
                    // keeps the decimal point, giving 51.5 rather than 51,5 under a comma-decimal
                    // culture.
                    if (appName.Equals("Waze"))
                        await Util.OpenBrowser(FormattableString.Invariant($"https://waze.com/ul?q={Uri.EscapeDataString(store.AddressLine1)},{Uri.EscapeDataString(store.AddressLine2)}&ll={store.Latitude}, {store.Longitude}&navigate=yes"));
                    else
                        await Util.OpenBrowser(FormattableString.Invariant($"https://www.google.com/maps/dir//{Uri.EscapeDataString(store.AddressLine1)},{Uri.EscapeDataString(store.AddressLine2)}/@{store.Latitude},{store.Longitude},15z"));

                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public async Task LoadPartnerStores()
        {
            try
            {
                // IsBusy stays true for the whole load and is cleared in finally, whether the load
                // succeeds, finds nothing or throws.
                IsBusy = true;
                // Sets the title and empty text before the network check;
                // CheckStoresFromApiOrDbAsync calls it again once NoServer is known.
                BindPageItems();

                await CheckStoresFromApiOrDbAsync();

                if (AllPartnerStores != null && AllPartnerStores.Count > 0)
                {
                    // A separate copy, so clearing or replacing StoresFiltered never alters
                    // AllPartnerStores.
                    StoresFiltered = new ObservableCollection<Store>(AllPartnerStores);
                    await GetStoresFilteredByUserCurrentPosition();

                    IsListViewVisible = true;
                    IsStoreDetailVisible = false;
                    IsEmpty = false;
                    IsSearchEmpty = false;
                    ResetPins?.Invoke("pins");
                }
                else
                {
                    // Re-binding here picks up the no-server empty text if the connectivity check
                    // failed during the load.
                    IsEmpty = true;
                    BindPageItems();
                }
            }
            catch (Exception ex)
            {
                IsEmpty = true;
                HandleError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task GetUserCurrentPosition()
        {
            try
            {
                // Without granted permission UserLocation keeps its previous value, which is null
                // if it was never set.
                var isLocationEnabled = await Util.CheckIfLocationPermissionHasBeenGranted();

                if (isLocationEnabled)
                {
                    // Returns the cached fix, not a fresh reading, so it can be null when the
                    // device has none.
                    UserLocation = await Geolocation.GetLastKnownLocationAsync();
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        private async Task CheckStoresFromApiOrDbAsync()
        {
            try
            {
                var lastUpdate = App.DbService.GetAppSettings();
                // Goes to the API when there are no settings, no timestamp, or a timestamp earlier
                // than Constants.SavedStoresListDuration; otherwise the database copy is used.
                var timeDifference = lastUpdate == null || !lastUpdate.LastStoresListUpdate.HasValue || lastUpdate.LastStoresListUpdate < Constants.SavedStoresListDuration;

                if (timeDifference)
                {
                    await CheckInternetAndGetMemberAsync(callerName: nameof(CheckStoresFromApiOrDbAsync));

                    BindPageItems();

                    // With no server the method stops here, leaving AllPartnerStores unchanged, so
                    // a first load ends with IsEmpty set.
                    if (NoServer)
                        return;

                    await GetStoresFromApiAsync();
                }
                else
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(100));
                    await GetStoresFromDbAsync();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private async Task GetStoresFilteredByUserCurrentPosition()
        {
            try
            {
                // The position is only requested on Android; other platforms leave UserLocation
                // untouched.
                if (Device.RuntimePlatform == Device.Android)
                {
                    await GetUserCurrentPosition();
                }

                // When called from LoadPartnerStores, StoresFiltered already holds every store, so
                // the member-county filter below runs only when the filtered list is empty.
                if (StoresFiltered != null && StoresFiltered.Any())
                    return;

                await SetStoresFilteredByMemberOrGetAll();
            }
            catch (Exception ex)
            {
                IsEmpty = StoresFiltered == null || !StoresFiltered.Any();
                Log.HandleError(ex);
            }
        }

        private void SetStoresFilteredByGpsLocation()
        {
        }

        private async Task SetStoresFilteredByMemberOrGetAll()
        {
            try
            {
                var memberInfo = await LoadMemberInfoAsync();

                // Matches the member's county by id. If member info is missing, the exception is
                // logged and neither filter below runs.
                SetStoresFiltered(SearchType.ByCountyId, memberInfo.CountyId.ToString());

                if (StoresFiltered != null && StoresFiltered.Any())
                    return;

                // "All" is not read by the default branch, which returns every store.
                SetStoresFiltered(SearchType.Empty, "All");
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Search never throws to the command: any failure marks the search as empty, and the busy
        /// flag is always reset in finally.
        /// </summary>
        private void OnSearchButtonCommandExecuted(string searchText)
        {
            try
            {
                IsSearchEmpty = false;
                IsSearchBusy = true;

                SetStoresFilteredBySearchMethod(searchText);
              
                if (StoresFiltered == null || !StoresFiltered.Any())
                    IsSearchEmpty = true;

                // The list shows only when there are results; the store detail panel is always
                // hidden after a new search.
                IsListViewVisible = !IsSearchEmpty;
                IsStoreDetailVisible = false;
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                IsSearchEmpty = true;
            }
            finally
            {
                IsSearchBusy = false;
            }
        }

        private void SetStoresFilteredBySearchMethod(string searchText)
        {
            try
            {
                // Clears the bound collection in place so the old results vanish even if the
                // filter below fails before replacing it.
                StoresFiltered?.Clear();

                if (AllPartnerStores == null || AllPartnerStores.Count == 0)
                    _ = LoadPartnerStores();

                if (string.IsNullOrEmpty(searchText))
                {
                    SetStoresFiltered(SearchType.Empty, null);
                    return;
                }

                // Trimmed and lowercased once here; SetStoresFiltered lowercases again, which has
                // no further effect.
                searchText = searchText.Trim().ToLower();

                // Filters are tried from narrowest to broadest, and the first that yields any
                // store wins: address lines, county name, store or display name, country, then
                // postcode.
                SetStoresFiltered(SearchType.ByAddress, searchText);

                if (StoresFiltered != null && StoresFiltered.Any())
                    return;

                SetStoresFiltered(SearchType.ByCounty, searchText);

                if (StoresFiltered != null && StoresFiltered.Any())
                    return;

                SetStoresFiltered(SearchType.ByStoreName, searchText);

                if (StoresFiltered != null && StoresFiltered.Any())
                    return;

                // "uk" alone is widened to "united kingdom" so it matches the country names.
                SetStoresFiltered(SearchType.ByCountry, searchText.Equals("uk") ? "united kingdom" : searchText);

                if (StoresFiltered != null && StoresFiltered.Any())
                    return;

                // Postcode matching is tried only when the text holds a digit. For example, "sw1a
                // 1aa" becomes "sw1a1aa" and matches a store whose postcode is "SW1A 1AA", because
                // both sides have their spaces removed.
                if (Regex.IsMatch(searchText, @".*([\d]+).*"))
                {
                    SetStoresFiltered(SearchType.ByPostcode, searchText.Replace(" ", ""));
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
                IsSearchEmpty = true;
            }
        }

        private void SetStoresFiltered(SearchType searchType, string search)
        {
            // A null field on any store, or a null AllPartnerStores, throws while the new
            // collection is being built. The exception is logged, and StoresFiltered keeps
            // whatever it held before.
            try
            {
                if (!string.IsNullOrEmpty(search))
                {
                    search = search.ToLower();
                }

                switch (searchType)
                {
                    case SearchType.ByAddress:
                        // A match on either address line counts, as a substring test on the
                        // lowercased text.
                        StoresFiltered = new ObservableCollection<Store>(AllPartnerStores.Where(item => item.AddressLine1.ToLower().Contains(search) || item.AddressLine2.ToLower().Contains(search)));
                        SetGoogleMapsDistance(SearchType.ByAddress);
                        break;

                    case SearchType.ByStoreName:
                        StoresFiltered = new ObservableCollection<Store>(AllPartnerStores.Where(item => item.StoreDisplayName.ToLower().Contains(search) || item.StoreName.ToLower().Contains(search)));
                        SetGoogleMapsDistance(SearchType.ByStoreName);
                        break;

                    case SearchType.ByCounty:
                        StoresFiltered = new ObservableCollection<Store>(AllPartnerStores.Where(item => item.CountyName.ToLower().Contains(search)));
                        SetGoogleMapsDistance(SearchType.ByCounty);
                        break;

                    case SearchType.ByCountyId:
                        // The search text must parse as a 16-bit integer; anything else throws a
                        // FormatException or OverflowException, which is caught below.
                        StoresFiltered = new ObservableCollection<Store>(AllPartnerStores.Where(item => item.CountyId == Convert.ToInt16(search)));
                        // Uses the county radius, which is the same 5000 m as the id case.
                        SetGoogleMapsDistance(SearchType.ByCounty);
                        break;

                    case SearchType.ByCountry:
                        StoresFiltered = new ObservableCollection<Store>(AllPartnerStores.Where(item => item.CountryName.ToLower().Contains(search)));
                        SetGoogleMapsDistance(SearchType.ByCountry);
                        break;

                    case SearchType.ByPostcode:
                        StoresFiltered = new ObservableCollection<Store>(AllPartnerStores.Where(item => item.PostCode.ToLower().Replace(" ", "").Contains(search)));
                        SetGoogleMapsDistance(SearchType.ByPostcode);
                        break;

                    default:
                        StoresFiltered = new ObservableCollection<Store>(AllPartnerStores);
                        // The unfiltered list uses the country-wide radius of 400000 m.
                        SetGoogleMapsDistance(SearchType.ByCountry);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        /// <summary>
        /// Static, and writes shared static state, so the latest filter decides the radius: 500 m
        /// for address, name and postcode, 5000 m for county, 400000 m for country, and 1000 m for
        /// anything else.
        /// </summary>
        private static void SetGoogleMapsDistance(SearchType searchType)
        {
            try
            {
                switch (searchType)
                {
                    case SearchType.ByCounty:
                        Constants.GoogleMapsDistanceFromMeters = 5000;
                        break;

                    case SearchType.ByCountyId:
                        Constants.GoogleMapsDistanceFromMeters = 5000;
                        break;

                    case SearchType.ByCountry:
                        Constants.GoogleMapsDistanceFromMeters = 400000;
                        break;

                    case SearchType.ByPostcode:
                        Constants.GoogleMapsDistanceFromMeters = 500;
                        break;

                    case SearchType.ByAddress:
                        Constants.GoogleMapsDistanceFromMeters = 500;
                        break;

                    case SearchType.ByStoreName:
                        Constants.GoogleMapsDistanceFromMeters = 500;
                        break;
 
                    default:
                        Constants.GoogleMapsDistanceFromMeters = 1000;
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
        }

        private async Task GetStoresFromDbAsync()
        {
            try
            {
                // Only used while the cached copy is fresh; an empty or missing table falls
                // through to the API.
                var stores = App.DbService.GetStores();

                if (stores != null && stores.Count > 0)
                {
                    // Sorted by trimmed display name, matching the order the API path stores, so
                    // both sources show stores in the same order.
                    var orderedStores = stores.OrderBy(s => s.StoreDisplayName.Trim()).ToList();
                    AllPartnerStores = new ObservableCollection<Store>(orderedStores);
                }
                else
                {
                    await GetStoresFromApiAsync();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private async Task GetStoresFromApiAsync()
        {
            try
            {
                var stores = await BaseService.GetStoresAsync();

                if (stores != null && stores.Count > 0)
                {
                    var orderedStores = stores.OrderBy(s => s.StoreDisplayName.Trim()).ToList();

                    AllPartnerStores = new ObservableCollection<Store>(orderedStores);

                    // The cache and its timestamp are written only after a non-empty fetch, so an
                    // empty response keeps the old timestamp and the next load tries the API
                    // again.
                    App.DbService.SaveStores(orderedStores);
                    var appSettings = App.DbService.GetAppSettings() ?? new AppSettings();
                    // Local time is stored; the freshness check in CheckStoresFromApiOrDbAsync
                    // compares against this value.
                    appSettings.LastStoresListUpdate = DateTime.Now;
                    App.DbService.SaveAppSettings(appSettings);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void BindPageItems()
        {
            try
            {
                SetTitle(Resources.FindStoreResources.PageTitle);

                // Picks the no-server message when the last connectivity check failed, otherwise
                // the normal no-results text.
                EmptyText  = NoServer ? Resources.FindStoreResources.NoServerText : Resources.FindStoreResources.EmptyText;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        #endregion
    }
}
