// Stand-in for Xamarin.Essentials' Geolocation (the served build throws on this host): the phone's
// position is the one set in EssentialsHost.Location (device command "geo LAT LON"); none (null)
// until one is set, as when the phone has no fix.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync() => Task.FromResult(EssentialsHost.Location);
    }
}
