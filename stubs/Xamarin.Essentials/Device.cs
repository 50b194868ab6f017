// Stand-in for the device parts of Xamarin.Essentials that this app calls. One device state: its network
// (switchable by the host), its location (a host setting) and what the app handed to the system apps
// (browser, launcher, dialer, maps, settings), kept in Platform.Opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) { NetworkAccess = access; }
        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess _access = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => _access;
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>The device's connection, switched by the host.</summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (_access == access) return;
            _access = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string _name;
        DevicePlatform(string name) { _name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? "Unknown";
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// This stub always reports Android, whatever the host runs on; Xamarin.Essentials reports
        /// the actual platform.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => AppInfo.VersionString;
    }

    public enum DisplayOrientation { Unknown, Portrait, Landscape }
    public enum DisplayRotation { Unknown, Rotation0, Rotation90, Rotation180, Rotation270 }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
        {
            Width = width; Height = height; Density = density; Orientation = orientation; Rotation = rotation;
        }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
        public DisplayRotation Rotation { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// The display is fixed at 1080 by 1920 pixels, density 2.625, portrait; the library reads
        /// the real screen.
        /// </summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 1920, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    }

    public static class Platform
    {
        /// <summary>Each address the app handed to a system app, in order.</summary>
        public static readonly List<string> Opened = new List<string>();
        public static event Action<string> UriOpened;

        internal static void Open(string uri)
        {
            lock (Opened) Opened.Add(uri);
            UriOpened?.Invoke(uri);
        }

        public static void Init(object activity, object bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, object grantResults) { }
    }

    public static class AppInfo
    {
        /// <summary>The installed app's versionName, from its manifest beside the app.</summary>
        public static string VersionString => (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"))
            .Root.Attribute(XName.Get("versionName", "http://schemas.android.com/apk/res/android"));
        public static void ShowSettingsUI() => Platform.Open("settings:app");
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode) { Platform.Open(uri.ToString()); return Task.FromResult(true); }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri) { Platform.Open(uri.ToString()); return Task.CompletedTask; }
    }

    public static class PhoneDialer
    {
        /// <summary>
        /// A null or blank number is recorded as a bare "tel:" here; Xamarin.Essentials throws
        /// ArgumentNullException for it.
        /// </summary>
        public static void Open(string number) => Platform.Open("tel:" + number);
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            Platform.Open(FormattableString.Invariant($"geo:{latitude},{longitude}?q={Uri.EscapeDataString(options?.Name ?? "")}"));
            return Task.CompletedTask;
        }
    }

    public static class Clipboard
    {
        static string _text;
        public static Task SetTextAsync(string text) { _text = text; return Task.CompletedTask; }
        public static Task<string> GetTextAsync() => Task.FromResult(_text);
    }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
    }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>The device's location, a setting of the host; null while none is known.</summary>
        public static Location DeviceLocation { get; set; }

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(DeviceLocation);
        /// <summary>
        /// The request's accuracy is ignored here, and the host's setting is returned as is,
        /// including null.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(DeviceLocation);
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission { }
        public class LocationWhenInUse : BasePermission { }

        /// <summary>
        /// Both the check and the request always give Granted here, without asking the user. The
        /// library reports or asks for the real permission state.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
    }

    public class FeatureNotSupportedException : NotSupportedException { }
    public class FeatureNotEnabledException : InvalidOperationException { }
    public class PermissionException : UnauthorizedAccessException { }
}
