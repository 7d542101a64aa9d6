// Stand-in for Xamarin.Essentials' Browser and Launcher (the served build throws on this host):
// there is no browser here, so the URL is handed to EssentialsHost.UriOpened (the device shows it).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            EssentialsHost.OpenUri(new Uri(uri));
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            EssentialsHost.OpenUri(uri);
            return Task.CompletedTask;
        }
    }
}
