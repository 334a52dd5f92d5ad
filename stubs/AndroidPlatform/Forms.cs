/*
 * Stand-in for Xamarin.Forms.Platform.Android: Forms.Init installs a headless platform (one main
 * thread that runs posted work, timers, named sizes, system resources, application properties
 * kept in a file) and FormsAppCompatActivity loads the application without renderers. Alerts,
 * action sheets and prompts wait in HeadlessPlatform for the host to answer them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            if (IsInitialized) return;
            SynchronizationContext.SetSynchronizationContext(HeadlessPlatform.Loop);
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HeadlessResourcesProvider>();
            DependencyService.Register<IDeserializer, FileDeserializer>();
            MessagingCenter.Subscribe<Page, AlertArguments>(HeadlessPlatform.Loop, Page.AlertSignalName, (page, args) => HeadlessPlatform.Pending.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(HeadlessPlatform.Loop, Page.ActionSheetSignalName, (page, args) => HeadlessPlatform.Pending.Add(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(HeadlessPlatform.Loop, Page.PromptSignalName, (page, args) => HeadlessPlatform.Pending.Add(args));
            IsInitialized = true;
        }
    }

    /// <summary>The main thread's queue, alerts waiting for an answer, and where the app's files live.</summary>
    public static class HeadlessPlatform
    {
        public static MainLoop Loop { get; } = new MainLoop();
        public static List<object> Pending { get; } = new List<object>();

        public static string DataDirectory =>
            Environment.GetEnvironmentVariable("RENVOVO_HOST_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RenvoVo");
    }

    /// <summary>Runs posted work on the thread that pumps it, as Android's main looper does.</summary>
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int mainThread = Environment.CurrentManagedThreadId;

        public bool IsMainThread => Environment.CurrentManagedThreadId == mainThread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }

        /// <summary>Runs posted work until none arrives for <paramref name="quietMilliseconds"/>.</summary>
        public void RunUntilIdle(int quietMilliseconds)
        {
            mainThread = Environment.CurrentManagedThreadId;
            SetSynchronizationContext(this);
            while (queue.TryTake(out var item, quietMilliseconds))
            {
                try { item.Callback(item.State); }
                catch (Exception ex) { Console.WriteLine($"[crash] {ex.GetType().Name}: {ex.Message}"); Console.Error.WriteLine(ex); }
            }
        }
    }

    class HeadlessPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !HeadlessPlatform.Loop.IsMainThread;
        /// <summary>
        /// The theme is always Light here, whatever the host's setting, where the Android platform
        /// reports the device's light or dark mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => HeadlessPlatform.Loop.Post(_ => action(), null);
        public Ticker CreateTicker() => new HeadlessTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small or NamedSize.Caption => 12, NamedSize.Medium or NamedSize.Subtitle => 16,
            NamedSize.Large or NamedSize.Title => 20, NamedSize.Header => 24, _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => await http.GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// Asking for the application's store throws here, where the Android platform returns an
        /// isolated-storage store for the app.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the host.");
        /// <summary>
        /// Only prints the URI, where the Android platform starts an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"[open] {uri}");
        public void QuitApplication() => Environment.Exit(0);
        /// <summary>
        /// Every view measures as its width constraint capped at 360, by 40 high, with no native
        /// control measured as on Android.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(Math.Min(widthConstraint, 360), 40));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => HeadlessPlatform.Loop.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
        }
    }

    class HeadlessTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => HeadlessPlatform.Loop.Post(__ => SendSignals(), null), null, 16, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    class HeadlessDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed sizes and scale, where the Android platform reads them from the device's display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class HeadlessResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Gives an empty dictionary, so the platform's system text styles that Device.Styles names
        /// resolve to nothing here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Keeps Application.Properties in a JSON file, as the platform's own serializer keeps them on the device.</summary>
    class FileDeserializer : IDeserializer
    {
        static string FilePath => Path.Combine(HeadlessPlatform.DataDirectory, "properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
                    properties[pair.Key] = pair.Value;
            return Task.FromResult(properties);
        }

        /// <summary>
        /// Each value is saved as its ToString text and read back as a string, so a number or bool
        /// in Application.Properties comes back as a string, unlike the platform's serializer,
        /// which keeps the value's type.
        /// </summary>
        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(HeadlessPlatform.DataDirectory);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(properties.ToDictionary(p => p.Key, p => p.Value?.ToString())));
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        Application application;

        protected void LoadApplication(Application application) => this.application = application;

        protected override void OnStart()
        {
            base.OnStart();
            if (application?.MainPage != null) application.MainPage.IsPlatformEnabled = true;
            application?.SendStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }
    }
}
