// Stand-in for Xamarin.Essentials (the served build throws on this host): the link between the
// stand-ins below and whoever plays the phone (the device program, tests). Not a member of the real
// library. There is no browser or GPS here, so:
//   EssentialsHost.UriOpened   raised with each URL the app opens (Browser, Launcher); the device shows it.
//   EssentialsHost.Location    the phone's position (device command "geo LAT LON"); null until set,
//                              and then Geolocation answers no location.
using System;

namespace Xamarin.Essentials
{
    public static class EssentialsHost
    {
        public static event Action<Uri> UriOpened;

        public static Location Location { get; set; }

        internal static void OpenUri(Uri uri) => UriOpened?.Invoke(uri);
    }
}
