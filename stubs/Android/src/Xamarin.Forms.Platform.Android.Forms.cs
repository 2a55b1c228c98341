// Stands in for Xamarin.Forms.Platform.Android's start-up: Forms.Init (Device.PlatformServices,
// Device.Info, the idiom, the system resources provider, the Application.Properties store, and the
// real Registrar/DependencyService scan of [assembly: ExportRenderer]/[assembly: Dependency]) and
// FormsAppCompatActivity (LoadApplication, the app's start/sleep/resume, the back button). The page
// the activity shows is handed to whatever plays the screen through MainPageChanged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
#pragma warning disable 618
            Context = activity;
#pragma warning restore 618
            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.Info = new AndroidDeviceInfo(activity);
            if (!IsInitialized)
            {
                DependencyService.Register<Deserializer>();
                DependencyService.Register<ResourcesProvider>();
            }
            // Always a phone here; Xamarin.Forms picks Phone or Tablet from the screen's smallest
            // width.
            Device.SetIdiom(TargetIdiom.Phone);
            // Fixed left to right; Xamarin.Forms takes it from the device configuration's layout
            // direction.
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            readonly Context _context;
            Assembly[] _appAssemblies;

            public AndroidPlatformServices(Context context)
            {
                _context = context;
            }

            public bool IsInvokeRequired => Thread.CurrentThread != Looper.MainLooper.Thread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light; Xamarin.Forms reads the night mode of the current UI mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => new Handler(Looper.MainLooper).Post(action);

            public Ticker CreateTicker() => new AndroidTicker();

            /// <summary>
            /// The loaded assemblies and the app's own (the activity's assembly and what it references),
            /// as on Android, where all of the app's assemblies are loaded at start.
            /// </summary>
            public Assembly[] GetAssemblies()
            {
                if (_appAssemblies == null)
                {
                    var found = new List<Assembly>();
                    var queue = new Queue<Assembly>(new[] { _context.GetType().Assembly });
                    while (queue.Count > 0)
                    {
                        var assembly = queue.Dequeue();
                        if (found.Contains(assembly))
                            continue;
                        found.Add(assembly);
                        foreach (var name in assembly.GetReferencedAssemblies())
                        {
                            if (IsFramework(name.Name))
                                continue;
                            try { queue.Enqueue(Assembly.Load(name)); }
                            catch (IOException) { }
                        }
                    }
                    _appAssemblies = found.ToArray();
                }
                return AppDomain.CurrentDomain.GetAssemblies().Union(_appAssemblies).ToArray();
            }

            static bool IsFramework(string name)
                => name == "mscorlib" || name == "netstandard" || name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal);

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Default:
                        return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) || typeof(SearchBar).IsAssignableFrom(targetElementType) ? 18 : 14;
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: throw new ArgumentOutOfRangeException(nameof(size));
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        return null;
                    return new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                }
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorageFile(_context.FilesDir.AbsolutePath);

            public void OpenUriAction(Uri uri) => _context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                new Handler(Looper.MainLooper).PostDelayed(() =>
                {
                    if (callback())
                        StartTimer(interval, callback);
                }, (long)interval.TotalMilliseconds);
            }

            public void QuitApplication() => (_context as global::Android.App.Activity)?.Finish();

            /// <summary>Nothing is drawn: a text's size is its length in average glyphs of its font size.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? "";
                var fontSize = (view as Label)?.FontSize ?? (view as Button)?.FontSize ?? (view as Entry)?.FontSize ?? 14;
                // Width is characters times font size times 0.5, capped by the width constraint,
                // and height is font size times 1.2: a Label "Hello" at 14 gives 35 by 16.8.
                // Xamarin.Forms measures the native view instead.
                var width = Math.Min(text.Length * fontSize * 0.5, double.IsInfinity(widthConstraint) ? double.MaxValue : widthConstraint);
                return new SizeRequest(new Size(width, fontSize * 1.2));
            }
        }

        sealed class AndroidTicker : Ticker
        {
            Timer _timer;

            protected override void EnableTimer()
            {
                var handler = new Handler(Looper.MainLooper);
                _timer = new Timer(_ => handler.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            readonly global::Android.Util.DisplayMetrics _metrics;

            public AndroidDeviceInfo(Context context)
            {
                _metrics = context.Resources.DisplayMetrics;
                // Portrait is set once and never updated; Xamarin.Forms follows the
                // configuration's orientation as it changes.
                CurrentOrientation = DeviceOrientation.Portrait;
            }

            public override Size PixelScreenSize => new Size(_metrics.WidthPixels, _metrics.HeightPixels);

            public override Size ScaledScreenSize => new Size(_metrics.WidthPixels / _metrics.Density, _metrics.HeightPixels / _metrics.Density);

            public override double ScalingFactor => _metrics.Density;
        }

        /// <summary>The styles of Device.Styles, with Android's text sizes.</summary>
        internal sealed class ResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var resources = new ResourceDictionary();
                resources[Device.Styles.TitleStyleKey] = LabelStyle(24);
                resources[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
                resources[Device.Styles.BodyStyleKey] = LabelStyle(16);
                resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
                resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
                resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
                return resources;
            }

            static Style LabelStyle(double fontSize)
                => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
        }

        /// <summary>Application.Properties, kept in the app's files folder as the Android platform does.</summary>
        internal sealed class Deserializer : IDeserializer
        {
            const string PropertyStoreFile = "PropertyStore.forms";

            static string StorePath => Path.Combine(global::Android.App.Application.Context.FilesDir.AbsolutePath, PropertyStoreFile);

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> properties = null;
                if (File.Exists(StorePath))
                {
                    try
                    {
                        using (var stream = File.OpenRead(StorePath))
                        using (var reader = System.Xml.XmlDictionaryReader.CreateBinaryReader(stream, System.Xml.XmlDictionaryReaderQuotas.Max))
                            properties = (IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(reader);
                    }
                    catch (Exception e)
                    {
                        Log.Warning("Xamarin.Forms PropertyStore", $"Exception while reading Application properties: {e}");
                    }
                }
                return Task.FromResult(properties);
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                properties = new Dictionary<string, object>(properties);
                var temp = StorePath + ".tmp";
                using (var stream = File.Create(temp))
                using (var writer = System.Xml.XmlDictionaryWriter.CreateBinaryWriter(stream))
                    new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(writer, properties);
                if (File.Exists(StorePath))
                    File.Delete(StorePath);
                File.Move(temp, StorePath);
                return Task.CompletedTask;
            }
        }

        sealed class IsolatedStorageFile : IIsolatedStorageFile
        {
            readonly string _root;

            public IsolatedStorageFile(string root)
            {
                _root = root;
            }

            string Full(string path) => Path.Combine(_root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
                => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
                => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Xamarin.Forms.Application _application;
        bool _started;

        /// <summary>
        /// Raised on the main thread with the page the activity shows: at LoadApplication and whenever
        /// the application's MainPage changes. Whatever plays the screen subscribes.
        /// </summary>
        public static event EventHandler<Page> MainPageChanged;

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.SetCurrentApplication(application);
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
                    MainPageChanged?.Invoke(this, application.MainPage);
            };
            MainPageChanged?.Invoke(this, application.MainPage);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_application == null)
                return;
            if (_started)
                _application.SendResume();
            else
                _application.SendStart();
            _started = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            _application?.SendSleep();
        }

        /// <summary>The page handles the back button first; if it does not, the activity closes.</summary>
        public override void OnBackPressed()
        {
            if (_application?.MainPage?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }
    }
}
