/*
 * Static helpers that wrap Xamarin.Essentials, Acr.UserDialogs and platform services registered
 * with DependencyService. Most methods catch every exception, log it through Log.HandleError and
 * return a fallback value instead of throwing. State is shared through preferences. The "Cookies"
 * flag is written by LogTrackingTransparencyPermission and read by OpenBrowser, and Pref keys
 * track the first location request and per-action lock attempts. Several helpers build on each
 * other: GetLatestVersionAvailableOnStores uses GetAppStoreUrl, GetApiErrorMessageFromResources
 * uses GetResourceValueByKey, HasInternetConnection uses ShowToast, and OpenContactType falls back
 * to OpenPhoneDialer.
 */
using Acr.UserDialogs;
using AppDomain.Interfaces;
using AppDomain.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Browser = Xamarin.Essentials.Browser;
using Color = Xamarin.Forms.Color;
using DisplayInfo = Xamarin.Essentials.DisplayInfo;

namespace AppDomain.Helpers
{
    public static class Util
    {
        public static async Task OpenContactType(string contactType)
        {
            try
            {
                if (string.IsNullOrEmpty(contactType)) return;

                // The whole string is lowercased, including any URL path, before its kind is
                // chosen.
                contactType = contactType.ToLower();

                if (contactType.Contains("@"))
                {
                    contactType = contactType.Replace("http://", "").Replace("https://", "");
                    await Launcher.OpenAsync(
                        new Uri(!contactType.Contains("mailto:") ? $"mailto:{contactType}" : contactType));
                }
                else
                {
                    if (contactType.Contains("."))
                    {
                        if (!contactType.Contains("http")) contactType = "http://" + contactType;
                        await Launcher.OpenAsync(new Uri(contactType));
                    }
                    else
                    {
                        OpenPhoneDialer(contactType);
                    }
                }
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public static void SetFullBrightness(bool fullBrightness)
        {
            try
            {
                // The brightness implementation comes from the platform. Any failure to resolve or
                // call it is logged, not thrown.
                var brightnessService = DependencyService.Get<IBrightnessService>();
                if (fullBrightness)
                    brightnessService.SetFullBrightness();
                else
                    brightnessService.SetAutoBrightness();
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public static bool HasInternetConnection(bool showError = true,
            [System.Runtime.CompilerServices.CallerMemberName]
            string memberName = "")
        {
            try
            {
                // Only NetworkAccess.Internet counts as connected; constrained or local-only
                // access returns false.
                var hasInternetConnection = Connectivity.NetworkAccess == NetworkAccess.Internet;
                if (!hasInternetConnection && showError)
                    // Show the user a toast if there is no internet connection
                    ShowToast(Constants.OfflineMessage, true, 3000);

                return hasInternetConnection;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                // If the connectivity check itself fails, the method reports a connection so
                // callers still go ahead.
                return true;
            }
        }

        public static async Task<bool> CheckAndAskForLocationPermission()
        {
            try
            {
                // Check if an initial request was already made
                var lastStatus = Pref.GetPreference("LastStatus");

                // Check location permission when in use
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                // If the initial request was not made, ask for it and save user preference
                if (string.IsNullOrEmpty(lastStatus))
                {
                    // The user is prompted only on the first call. Later calls just read the
                    // current status, so a denial is not asked again here.
                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                    Pref.SetPreference("LastStatus", status.ToString());
                }

                return status == PermissionStatus.Granted;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return false;
            }
        }

        public static async Task<bool> CheckIfLocationPermissionHasBeenGranted()
        {
            try
            {
                // Check location permission when in use
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                return status == PermissionStatus.Granted;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return false;
            }
        }

        public static async Task<Location> GetUserLocationAsync()
        {
            try
            {
                // Returns the cached last fix and makes no new reading. It can be null, and every
                // exception also leads to null.
                return await Geolocation.GetLastKnownLocationAsync();
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
                Console.WriteLine(fnsEx);
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // Handle not enabled on device exception
                Console.WriteLine(fneEx);
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
                Console.WriteLine(pEx);
            }
            // Catch other Exceptions...
            catch (Exception e)
            {
                Log.HandleError(e);
            }

            return null;
        }

        /// <summary>
        /// Requests a fresh fix at medium accuracy and writes its coordinates to the console. As
        /// async void, it cannot be awaited by a caller.
        /// </summary>
        private static async void RequestGeolocation()
        {
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.Medium);
                var location = await Geolocation.GetLocationAsync(request);

                if (location != null)
                    Console.WriteLine(
                        $"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}");
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
                Console.WriteLine(fnsEx);
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // Handle not enabled on device exception
                Console.WriteLine(fneEx);
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
                Console.WriteLine(pEx);
            }
            // Catch other Exceptions...
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public static async Task OpenBrowser(string url)
        {
            try
            {
                // On iOS the tracking consent stored by LogTrackingTransparencyPermission is
                // passed to the page as a query parameter.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // Handle cookie restrictions
                    var cookies = Preferences.Get("Cookies", false);
                    // The parameter is joined with '?' or '&' depending on whether a query already
                    // exists. "page?x=1" becomes "page?x=1&cookies=True".
                    url = !url.Contains("?") ? $"{url}?cookies={cookies}" : $"{url}&cookies={cookies}";
                }

                await Browser.OpenAsync(new Uri(url), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public static void OpenPhoneDialer(string number)
        {
            try
            {
                PhoneDialer.Open(number);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public static async Task OpenMapNavigationAsync(double latitude, double longitude, string storeName)
        {
            try
            {
                var options = new MapLaunchOptions {Name = storeName};
                await Map.OpenAsync(latitude, longitude, options);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public static void PlayAudioFile(string fileName)
        {
            try
            {
                var player = DependencyService.Get<IAppMethods>();
                player.PlayAudioFile(fileName);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public static string GetApiErrorMessageFromResources(string errorCode)
        {
            try
            {
                // Returns the general message for an empty code or for a code not in
                // Constants.ValidErrorCodes. A listed code with no entry in Constants.ApiErrors
                // yields an empty string.
                if (string.IsNullOrEmpty(errorCode)) return Constants.GeneralErrorMessage;

                if (Constants.ValidErrorCodes.Contains(errorCode))
                    return GetResourceValueByKey(Constants.ApiErrors, errorCode);

                return Constants.GeneralErrorMessage;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return "";
            }
        }

        /// <summary>
        /// Scans the dictionary linearly and returns the value for the key, or an empty string when
        /// the key is absent.
        /// </summary>
        private static string GetResourceValueByKey(Dictionary<string, string> dic, string key)
        {
            try
            {
                foreach (var item in dic)
                    if (item.Key == key)
                        return item.Value;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }

            return "";
        }

        /// <summary>
        /// Fetches the store listing for the current platform from GetAppStoreUrl and extracts the
        /// published version number. Any network, parsing or lookup failure is logged, and the
        /// method returns an empty string.
        /// </summary>
        public static async Task<string> GetLatestVersionAvailableOnStores(string packageName, string countryCode)
        {
            var appStoreVersion = "";

            try
            {
                using (var httpClient = new HttpClient())
                {
                    var uri = GetAppStoreUrl(packageName, countryCode);
                    var content = await httpClient.GetStringAsync(uri);

                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        // On Android the page HTML is searched for a three-part number wrapped in
                        // [[" and "]]. Brackets and quotes are then stripped, leaving text such as
                        // 1.2.3.
                        var match = Regex.Match(content, @"\[\[""\d+.\d+.\d+""\]\]");

                        if (match.Groups.Count == 1 && match.Groups[0].Success)
                            appStoreVersion = match.Value.Replace("[", "").Replace("]", "").Replace("\"", "");
                    }
                    else
                    {
                        var jsonLatestAppVersion = JObject.Parse(content);

                        if (jsonLatestAppVersion != null)
                        {
                            // Other platforms get JSON, and the version is read from the first
                            // element of "results". A missing key yields an empty string.
                            appStoreVersion = jsonLatestAppVersion["results"]?[0]?["version"]?.ToString() ?? "";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }

            return appStoreVersion;
        }

        public static string GetAppVersion(bool appEnvironment = false)
        {
            try
            {
                // With appEnvironment set, Models.Environment.LIVE is appended in parentheses
                // after the current version.
                return appEnvironment ? $"{VersionTracking.CurrentVersion} ({Models.Environment.LIVE})" : VersionTracking.CurrentVersion;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return "Error";
            }
        }

        /// <summary>
        /// Runs only on iOS and only when checkPermission is true. The tracking status ends up
        /// stored as the "Cookies" preference.
        /// </summary>
        public static async Task CheckTrackingTransparencyPermission(bool checkPermission)
        {
            try
            {
                if (!checkPermission)
                    return;

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    var appTrackingTransparencyPermission = DependencyService.Get<IAppTrackingTransparencyPermission>();

                    var status = await appTrackingTransparencyPermission.CheckStatusAsync();

                    // When tracking is not granted, the method waits one second and shows the
                    // prompt. RequestAsync is not awaited, so the method returns before the user
                    // answers, and the callback stores the result later.
                    if (status != PermissionStatus.Granted)
                    {
                        // Wait some time before requesting the user for the permission
                        await Task.Delay(1000);

                        // Request the user for the permission and store the result
                        appTrackingTransparencyPermission.RequestAsync(s => LogTrackingTransparencyPermission(s));
                        return;
                    }

                    // Tracking is already granted here, so true is stored right away.
                    LogTrackingTransparencyPermission(status);
                }
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public static async Task OpenAppInStore(Uri appStoreUrl)
        {
            try
            {
                await Browser.OpenAsync(appStoreUrl, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        private static void LogTrackingTransparencyPermission(PermissionStatus status)
        {
            try
            {
                // Stores whether tracking was granted. OpenBrowser reads this flag to add the
                // cookies parameter on iOS.
                Preferences.Set("Cookies", status == PermissionStatus.Granted);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public static async Task SendToClipboard(string text)
        {
            try
            {
                await Clipboard.SetTextAsync(text);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public static void ShowToast(string message, bool isError = false, int duration = 3000, bool isSucess = false)
        {
            try
            {
                var toast = new ToastConfig(message);
                toast.SetDuration(duration);

                // If both isError and isSucess are true, the success colour wins because it is set
                // last. The text is always white.
                if (isError)
                    toast.SetBackgroundColor((Color) Application.Current.Resources["ErrorColor"]);

                if(isSucess)
                    toast.SetBackgroundColor((Color)Application.Current.Resources["MainColor"]);

                toast.SetMessageTextColor(Xamarin.Forms.Color.White);

                UserDialogs.Instance.Toast(toast);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public static void GetDisplayInfo()
        {
            try
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                var width = mainDisplayInfo.Width;
                var height = mainDisplayInfo.Height;
                var density = mainDisplayInfo.Density;
                var orientation = mainDisplayInfo.Orientation;
                var rotation = mainDisplayInfo.Rotation;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Drops the last 8 characters: a 12-character ID keeps its first 4. Null input or input
        /// shorter than 8 throws and returns "MemberUID FAIL".
        /// </summary>
        public static string RemoveMemberUIdTailToObfuscate(string memberUID)
        {
            try
            {
                memberUID = memberUID.Remove(memberUID.Length - 8);

                return memberUID;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return "MemberUID FAIL";
            }
        }

        public static string RemoveUserNameTailToObfuscate(string userName)
        {
            try
            {
                if (string.IsNullOrEmpty(userName))
                    return "";

                var positionOfAtSymbol = userName.IndexOf('@');

                // Text with no '@', or with '@' as its first character, is returned unchanged.
                if (positionOfAtSymbol > 0)
                    userName = userName.Substring(0, positionOfAtSymbol + 1);

                return userName;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return "UserName FAIL";
            }
        }

        /// <summary>
        /// Decodes Base64 into UTF-8 text. Empty input gives an empty string, and invalid Base64 is
        /// logged and returns null.
        /// </summary>
        public static string DecodeBase64(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value)) return string.Empty;

                var valueBytes = Convert.FromBase64String(value);
                return Encoding.UTF8.GetString(valueBytes);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return null;
            }
        }

        /// <summary>
        /// Encodes the UTF-8 bytes of the text as Base64. Empty input gives an empty string.
        /// </summary>
        public static string EncodeBase64(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value)) return string.Empty;

                return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return null;
            }
        }

        /// <summary>
        /// Adds a growing delay for each attempt of an action and reports a lock once the allowed
        /// count is passed. Null means the caller may go ahead, and "{action}Locked" means it may
        /// not. Passing a lockAttempts of 0 disables the check.
        /// </summary>
        public static async Task<string> CheckAppLockAttemptsAsync(string action, int lockAttempts)
        {
            try
            {
                if (string.IsNullOrEmpty(action) || lockAttempts == 0) return null;

                var attemptName = $"Last{action}Attempt";
                // The counter defaults to 1 and is never reset here. A stored value of 0 or below
                // makes the method return null without waiting.
                var lastAttempt = Pref.GetPreference(attemptName, 1);

                // With lockAttempts 3, the first three calls wait 1, 2 and 3 seconds while the
                // counter rises to 4. The fourth call records the lock.
                if (lastAttempt > 0 && lastAttempt <= lockAttempts)
                {
                    await Task.Delay(1000 * lastAttempt);
                    Pref.SetPreference(attemptName, ++lastAttempt);
                }
                else if (lastAttempt > lockAttempts)
                {
                    // The lock time is stored as UTC text in the current culture's date format.
                    Pref.SetPreference($"Last{action}LockDate", DateTime.UtcNow.ToString());

                    return $"{action}Locked";
                }

                return null;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return null;
            }
        }

        /// <summary>
        /// Extension method that returns the first DescriptionAttribute text on an enum value's
        /// field, or the value's name when there is none.
        /// </summary>
        public static string GetEnumDescription<T>(this T source)
        {
            try
            {
                // A value with no matching field, such as combined flags or a non-enum, gives null
                // here. The next line then throws, and the method returns null.
                var fInfo = source.GetType().GetField(source.ToString());
                var attributes =
                    (DescriptionAttribute[]) fInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attributes != null && attributes.Length > 0) return attributes[0].Description;

                return source.ToString();
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return null;
            }
        }

        /// <summary>
        /// Changes only text that is entirely uppercase: "HELLO A WORLD" becomes "Hello a World".
        /// Mixed-case text is returned as it is.
        /// </summary>
        public static string UpperToTitleCase(string text)
        {
            try
            {
                if (text.ToUpper() == text)
                {
                    // Lowercasing first is needed because ToTitleCase leaves words that are all
                    // capitals unchanged.
                    text = System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.ToLower());
                    text = text.Replace(" A ", " a ");
                }

                return text;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                // Null text throws on ToUpper and comes back as null.
                return text;
            }
        }

        public static Uri GetAppStoreUrl(string packageName, string countryCode)
        {
            try
            {
                // Android gets the Google Play details page, which is scraped as HTML. Other
                // platforms get the iTunes lookup endpoint for the given country, which returns
                // JSON.
                return new Uri(DeviceInfo.Platform == DevicePlatform.Android
                    ? $"https://play.google.com/store/apps/details?id={packageName}"
                    : $"http://itunes.apple.com/{countryCode}/lookup?bundleId={packageName}");
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return null;
            }
        }

        public static string GetBackgroundImage(string backgroundImage, double displayScreenHeight,
            double displayScaleFactor)
        {
            try
            {
                return Device.RuntimePlatform == Xamarin.Forms.Device.iOS
                    ? $"{backgroundImage}-{displayScreenHeight}h@{displayScaleFactor}x.jpg"
                    : $"{backgroundImage}.jpg";
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return "";
            }
        }

        public static DateTime SetTimeZoneDateTime(string dateTimeUTC)
        {
            // Parsing happens outside the try block, so unparseable input throws to the caller.
            // AdjustToUniversal yields a UTC value, which ConvertTimeFromUtc accepts.
            var date = DateTime.Parse(dateTimeUTC, null, System.Globalization.DateTimeStyles.AdjustToUniversal);

            try
            {
                // Uses Constants.TimeZoneId when it is set and the default ID otherwise. An
                // unknown ID throws, and the method falls back to device local time.
                var tzi = TimeZoneInfo.FindSystemTimeZoneById(!string.IsNullOrEmpty(Constants.TimeZoneId)
                    ? Constants.TimeZoneId
                    : Constants.TimeZoneIdDefault);

                return tzi != null ? TimeZoneInfo.ConvertTimeFromUtc(date, tzi) : date.ToLocalTime();
            }
            catch (Exception e)
            {
                Log.HandleError(e);
                return date.ToLocalTime();
            }
        }

        /// <summary>
        /// Maps a balance to a step count by band. Below 1000 gives 49, 1000–4999 gives 99,
        /// 5000–9999 gives 499, 10000–49999 gives 999, 50000–99999 gives 1999, and 100000 or more
        /// gives 4999. For example, 7500 gives 499, and negative balances keep 49.
        /// </summary>
        public static int GetPointsBalanceAnimationSteps(int pointsBalance)
        {
            var pointsBalanceAnimationSteps = 49;

            try
            {
                if (pointsBalance >= 100000) pointsBalanceAnimationSteps = 4999;

                if (pointsBalance >= 50000 && pointsBalance < 100000) pointsBalanceAnimationSteps = 1999;

                if (pointsBalance >= 10000 && pointsBalance < 50000) pointsBalanceAnimationSteps = 999;

                if (pointsBalance >= 5000 && pointsBalance < 10000) pointsBalanceAnimationSteps = 499;

                if (pointsBalance >= 1000 && pointsBalance < 5000) pointsBalanceAnimationSteps = 99;
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }

            return pointsBalanceAnimationSteps;
        }
    }
}
