// Stand-in for Xamarin.Essentials' Connectivity (the served build throws on this host): the network
// access of this machine, read from its network interfaces on each call.
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None = 1,
        Local = 2,
        Internet = 4
    }

    public static class Connectivity
    {
        /// <summary>
        /// Internet when an interface other than loopback is up and has a gateway; Local when one is
        /// up without a gateway; None otherwise.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var up = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(i => i.OperationalStatus == OperationalStatus.Up
                        && i.NetworkInterfaceType != NetworkInterfaceType.Loopback
                        && i.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    .ToList();
                if (up.Any(i => i.GetIPProperties().GatewayAddresses.Any()))
                    return NetworkAccess.Internet;
                return up.Any() ? NetworkAccess.Local : NetworkAccess.None;
            }
        }
    }
}
