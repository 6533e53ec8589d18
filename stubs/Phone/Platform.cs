// Part of the phone stand-in: the platform's side of Xamarin.Forms, done headlessly. There is no
// renderer and no screen; sizes are nominal and the app's properties are kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    internal sealed class PlatformServices : IPlatformServices
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly UiThread ui;

        public PlatformServices(UiThread ui)
        {
            this.ui = ui;
        }

        public bool IsInvokeRequired => !ui.IsCurrent;

        /// <summary>
        /// Always Light, whereas a device reports the theme chosen in its system settings.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new PhoneTicker(ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Hex(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Hex(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Throws, whereas the Xamarin.Forms platforms give the app an isolated storage file.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the phone stand-in");

        /// <summary>
        /// Only prints the address, whereas a device hands it to another app such as the browser.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[phone] open " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => ui.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication() => Environment.Exit(0);

        /// <summary>
        /// Every view measures 100 by 20 whatever the view or constraints, whereas a platform
        /// measures its native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        private static string Hex(byte[] bytes) => Convert.ToHexString(bytes).ToLowerInvariant();
    }

    internal sealed class PhoneTicker : Ticker
    {
        private readonly UiThread ui;
        private Timer timer;

        public PhoneTicker(UiThread ui)
        {
            this.ui = ui;
        }

        protected override void EnableTimer() => timer = new Timer(_ => ui.Post(__ => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer() => timer?.Dispose();
    }

    internal sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    public sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Keeps Application.Properties in a file under LocalApplicationData.</summary>
    public sealed class PropertiesStore : IDeserializer
    {
        public static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                : new Dictionary<string, object>();
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(properties));
            return Task.CompletedTask;
        }
    }
}
