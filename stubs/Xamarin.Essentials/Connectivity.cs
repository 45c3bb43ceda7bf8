// Stands in for Xamarin.Essentials' Connectivity, ConnectionProfile, NetworkAccess and
// ConnectivityChangedEventArgs. The served package is a reference assembly that throws on these
// members off a phone. Here the phone starts on Wi-Fi; the phone stand-in turns Wi-Fi off and
// on with SetWiFi, which raises ConnectivityChanged as Android does.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        Internet,
    }

    public enum ConnectionProfile
    {
        Unknown,
        WiFi,
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        private static bool _wifiOn = true;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static NetworkAccess NetworkAccess => _wifiOn ? NetworkAccess.Internet : NetworkAccess.None;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            _wifiOn ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0];

        /// <summary>
        /// Wi-Fi lost (false) or back (true); raises ConnectivityChanged when the state changes.
        /// </summary>
        public static void SetWiFi(bool on)
        {
            if (_wifiOn == on)
                return;
            _wifiOn = on;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
        }
    }
}
