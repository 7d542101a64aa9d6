// Stand-in for Xam.Plugin.DeviceInfo (not served here): CrossDeviceInfo.Current answers the
// platform, id and name of this device. This host stands in for the Android phone (as
// Xamarin.Forms' RuntimePlatform does), so the platform is Android.
using Plugin.DeviceInfo.Abstractions;
using System;
using System.IO;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        static readonly Lazy<IDeviceInfo> _implementation = new Lazy<IDeviceInfo>(() => new DeviceInfoImplementation());

        public static IDeviceInfo Current => _implementation.Value;
    }

    public class DeviceInfoImplementation : IDeviceInfo
    {
        public Platform Platform => Platform.Android;

        /// <summary>
        /// The machine's id (/etc/machine-id), stable across runs; its name where there is none.
        /// </summary>
        public string Id
        {
            get
            {
                const string machineId = "/etc/machine-id";
                return File.Exists(machineId) ? File.ReadAllText(machineId).Trim() : Environment.MachineName;
            }
        }

        public string DeviceName => Environment.MachineName;
    }
}

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Android,
        iOS,
        Windows
    }

    public interface IDeviceInfo
    {
        Platform Platform { get; }

        string Id { get; }

        string DeviceName { get; }
    }
}
