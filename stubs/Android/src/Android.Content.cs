// Stands in for Android.Content, Android.Content.PM and Android.Content.Res of Mono.Android: Context
// (system services, assets, resources, starting activities), Intent, ClipData, ContentResolver,
// PackageManager (the app's version) and the enum values of the [Activity] attribute.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string DownloadService = "download";
        public const string InputMethodService = "input_method";
        public const string WifiService = "wifi";
        public const string NotificationService = "notification";
        public const string WindowService = "window";

        static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();
        static readonly ContentResolver SharedResolver = new ContentResolver();
        static readonly AssetManager SharedAssets = new AssetManager();
        static readonly Resources SharedResources = new Resources();
        static readonly PackageManager SharedPackageManager = new PackageManager();

        public virtual ContentResolver ContentResolver => SharedResolver;

        public virtual AssetManager Assets => SharedAssets;

        public virtual Resources Resources => SharedResources;

        public virtual PackageManager PackageManager => SharedPackageManager;

        public virtual Context ApplicationContext => Android.App.Application.Context;

        /// <summary>The app's package name: ANDROID_PACKAGE_NAME, else "app".</summary>
        public virtual string PackageName => Environment.GetEnvironmentVariable("ANDROID_PACKAGE_NAME") ?? "app";

        /// <summary>The app's private files folder on the stand-in device.</summary>
        public virtual Java.IO.File FilesDir => Folder("files");

        /// <summary>The app's private cache folder on the stand-in device.</summary>
        public virtual Java.IO.File CacheDir => Folder("cache");

        public virtual Java.IO.File GetExternalFilesDir(string type) => Folder(Path.Combine("external", type ?? ""));

        static Java.IO.File Folder(string name)
        {
            var path = Path.Combine(Android.OS.Environment.DataDirectory, "app", name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            lock (Services)
            {
                if (!Services.TryGetValue(name, out var service))
                {
                    switch (name)
                    {
                        case DownloadService: service = new Android.App.DownloadManager(); break;
                        case NotificationService: service = new Android.App.NotificationManager(); break;
                        case WindowService: service = new Android.Views.WindowManager(); break;
                        case InputMethodService: service = new Android.Views.InputMethods.InputMethodManager(); break;
                        case WifiService: service = new Android.Net.Wifi.WifiManager(); break;
                        default: return null;
                    }
                    Services[name] = service;
                }
                return service;
            }
        }

        /// <summary>
        /// The id is ignored and a fresh 192 x 192 drawable comes back for any value, whereas
        /// Android throws Resources.NotFoundException for an id that names no drawable.
        /// </summary>
        public Drawable GetDrawable(int id) => new Drawable();

        /// <summary>
        /// An intent naming an activity type launches it on the main thread; any other intent is
        /// logged, as no other app is installed on the stand-in device.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            // An intent with no component only goes to the log here, whereas Android resolves it
            // against the installed apps and throws ActivityNotFoundException when none handles
            // it.
            if (intent.ComponentType != null)
                Android.App.Activity.Launch(intent);
            else
                Android.Util.Log.Info("ActivityManager", "START " + intent);
        }

        public virtual void SendBroadcast(Intent intent)
        {
            // The broadcast only goes to the log and reaches no receiver, unlike Android, which
            // delivers it to every registered receiver whose filter matches.
            Android.Util.Log.Info("ActivityManager", "BROADCAST " + intent);
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        /// <summary>The activity type this intent names (the component), if any.</summary>
        public Type ComponentType { get; }

        public Android.OS.Bundle Extras { get; private set; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (Extras ?? (Extras = new Android.OS.Bundle())).PutString(name, value);
            return this;
        }

        public override string ToString() => $"Intent {{ act={Action} dat={Data} cmp={ComponentType?.FullName} }}";
    }

    public class ClipData : Java.Lang.Object
    {
        public string Label { get; private set; }
        public string Text { get; private set; }

        public static ClipData NewPlainText(string label, string text) => new ClipData { Label = label, Text = text };
    }

    public class ContentResolver : Java.Lang.Object
    {
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class ResolveInfo : Java.Lang.Object
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public long LongVersionCode { get; internal set; }
    }

    /// <summary>
    /// GetPackageInfo ignores the flags and answers for any package name, unlike Android, which
    /// throws PackageManager.NameNotFoundException for a package that is not installed.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The installed app's version: ANDROID_APP_VERSION_NAME and ANDROID_APP_VERSION_CODE, else
        /// 1.0 and 1.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo
        {
            PackageName = packageName,
            VersionName = Environment.GetEnvironmentVariable("ANDROID_APP_VERSION_NAME") ?? "1.0",
            LongVersionCode = long.TryParse(Environment.GetEnvironmentVariable("ANDROID_APP_VERSION_CODE"), out var code) ? code : 1,
        };

        /// <summary>No other app is installed, so no receiver handles a broadcast.</summary>
        public IList<ResolveInfo> QueryBroadcastReceivers(Intent intent, PackageInfoFlags flags) => new List<ResolveInfo>();
    }
}

namespace Android.Content.Res
{
    /// <summary>Assets are the files in the Assets folder beside the app's assemblies.</summary>
    public class AssetManager : Java.Lang.Object
    {
        public AssetFileDescriptor OpenFd(string fileName)
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
            if (!File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return new AssetFileDescriptor(new Java.IO.FileDescriptor(path), 0, new FileInfo(path).Length);
        }
    }

    public sealed class AssetFileDescriptor : Java.Lang.Object
    {
        public AssetFileDescriptor(Java.IO.FileDescriptor fd, long startOffset, long length)
        {
            FileDescriptor = fd;
            StartOffset = startOffset;
            Length = length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }
        public long StartOffset { get; }
        public long Length { get; }
    }

    /// <summary>The screen of the stand-in device: 1080 x 2340 px at 2.75 density.</summary>
    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// These metrics are fixed, unlike Android, where they follow the device's screen and
        /// change with rotation.
        /// </summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics
        {
            WidthPixels = 1080,
            HeightPixels = 2340,
            Density = 2.75f,
            Xdpi = 403.4f,
            Ydpi = 403.4f,
        };
    }
}
