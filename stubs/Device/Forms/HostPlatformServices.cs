// Stand-in for Xamarin.Forms' Android platform services (what Forms.Init installs as
// Device.PlatformServices): the main thread, timers, RuntimePlatform "Android", named font sizes,
// hashes, assemblies, streams, and a plain measure for views that no renderer draws.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStub
{
    internal sealed class HostPlatformServices : IPlatformServices
    {
        readonly MainLoop _loop;

        public HostPlatformServices(MainLoop loop)
        {
            _loop = loop;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != _loop.Thread;

        public string RuntimePlatform => Xamarin.Forms.Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _loop.Post(_ => action(), null);

        public Ticker CreateTicker() => new HostTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Hex(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Hex(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        static string Hex(byte[] bytes) => Convert.ToHexString(bytes).ToLowerInvariant();

        // Android's sizes in sp (Forms' Android platform uses these for NamedSize).
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken);
                response.EnsureSuccessStatusCode();
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync(cancellationToken));
            }
        }

        // Forms keeps only its Uri image cache there, and nothing here shows images from a Uri.
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on this host");

        public void OpenUriAction(Uri uri) => Console.WriteLine("[open url] " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => FormsHost.StartTimer(interval, callback);

        public void QuitApplication() => Console.WriteLine("[quit application]");

        // No renderer measures here: a view asks for a line of text's size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var size = new Size(Math.Min(100, widthConstraint), Math.Min(20, heightConstraint));
            return new SizeRequest(size, size);
        }
    }

    /// <summary>
    /// Animations end at once: SystemEnabled false is what Forms checks to finish them without frames.
    /// </summary>
    internal sealed class HostTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    internal sealed class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>
    /// Device.Styles' keys (TitleStyle ...), as the Android platform provides them.
    /// </summary>
    internal sealed class HostSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            dictionary[Xamarin.Forms.Device.Styles.TitleStyleKey] = LabelStyle(22);
            dictionary[Xamarin.Forms.Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            dictionary[Xamarin.Forms.Device.Styles.BodyStyleKey] = LabelStyle(14);
            dictionary[Xamarin.Forms.Device.Styles.CaptionStyleKey] = LabelStyle(12);
            dictionary[Xamarin.Forms.Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            dictionary[Xamarin.Forms.Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return dictionary;
        }

        static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }
}
