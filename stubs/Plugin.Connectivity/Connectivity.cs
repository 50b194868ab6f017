// Stand-in for Plugin.Connectivity: only the members this app calls. It reports the one device network
// state that the Essentials stand-in holds and the host switches.
using System;
using Plugin.Connectivity.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public interface IConnectivity
    {
        bool IsConnected { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new DeviceConnectivity();

        class DeviceConnectivity : IConnectivity
        {
            public DeviceConnectivity()
            {
                Xamarin.Essentials.Connectivity.ConnectivityChanged += (s, e) =>
                    ConnectivityChanged?.Invoke(this, new Abstractions.ConnectivityChangedEventArgs { IsConnected = e.NetworkAccess == NetworkAccess.Internet });
            }

            public bool IsConnected => Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet;

            public event ConnectivityChangedEventHandler ConnectivityChanged;
        }
    }
}
