// Stand-in for Mono.Android (android.app.ContextImpl, the device's base context): only what WELVIZO reaches through Context.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.App
{
    // Stand-in only: the device behind every context. The host may set PackageName, VersionName
    // and the data folder before the application is created; otherwise they come from the app.
    public partial class ContextImpl : Context
    {
        private static ContextImpl defaultContext;
        private readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();
        private readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
        private Resources resources;
        private Resources.Theme theme;
        private PackageManager packageManager;
        private readonly ContentResolver contentResolver = new ContentResolver();
        private string packageName;
        private string versionName;
        private string dataDirectory;

        public static ContextImpl Default
        {
            get => defaultContext ?? (defaultContext = new ContextImpl());
            set => defaultContext = value;
        }

        // The application this context belongs to (set when an Application attaches to it).
        public Application Application { get; internal set; }

        public override Context ApplicationContext => (Context)Application ?? this;

        public override Resources Resources => resources ?? (resources = Resources.ForApplication());

        public override Resources.Theme Theme => theme ?? (theme = Resources.NewTheme());

        public override string PackageName
        {
            get => packageName ?? (packageName = GuessPackageName());
        }

        public void SetPackageName(string value) => packageName = value;

        public string VersionName
        {
            get => versionName ?? (versionName = GuessVersionName());
            set => versionName = value;
        }

        public int VersionCode { get; set; } = 1;

        // Root of the app's private storage; cache/ and files/ live below it.
        public string DataDirectory
        {
            get => dataDirectory ?? (dataDirectory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-standin", PackageName));
            set => dataDirectory = value;
        }

        public override PackageManager PackageManager => packageManager ?? (packageManager = new PackageManager(this));

        public override ContentResolver ContentResolver => contentResolver;

        public override Java.IO.File CacheDir => Folder("cache");

        public override Java.IO.File FilesDir => Folder("files");

        public override Java.Lang.Object GetSystemService(string name)
        {
            lock (services)
            {
                if (!services.TryGetValue(name, out var service))
                {
                    service = CreateService(name);
                    if (service != null)
                    {
                        services[name] = service;
                    }
                }
                return service;
            }
        }

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name ?? "null", out var prefs))
                {
                    prefs = new SharedPreferences(System.IO.Path.Combine(DataDirectory, "shared_prefs", (name ?? "null") + ".xml"));
                    preferences[name ?? "null"] = prefs;
                }
                return prefs;
            }
        }

        /// <summary>
        /// The mode argument is ignored here, whereas Android rejects the world-readable and
        /// world-writable modes.
        /// </summary>
        public override void StartActivity(Intent intent) => AndroidSystem.Require().StartActivity(this, intent);

        public override void SendBroadcast(Intent intent) => Instrumentation.Broadcast(this, intent);

        private Java.Lang.Object CreateService(string name)
        {
            switch (name)
            {
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case LayoutInflaterService: return Android.Views.LayoutInflater.From(this);
                case NotificationService: return new NotificationManager();
                case WindowService: return new Android.Views.WindowManagerImpl();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                // Any other service name gives null in this stub, including names Android serves.
                default: return null;
            }
        }

        private Java.IO.File Folder(string name)
        {
            var path = System.IO.Path.Combine(DataDirectory, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        private string GuessPackageName()
        {
            // From the application's [Register("pkg.Class")], else from the app assembly's name.
            var type = Application?.GetType();
            var register = type?.GetCustomAttribute<Android.Runtime.RegisterAttribute>();
            if (register != null && register.Name.Contains("."))
            {
                return register.Name.Substring(0, register.Name.LastIndexOf('.'));
            }
            var assembly = type?.Assembly ?? Resources.ApplicationAssembly ?? Assembly.GetEntryAssembly();
            return (assembly?.GetName().Name ?? "app").ToLowerInvariant();
        }

        private string GuessVersionName()
        {
            var assembly = Application?.GetType().Assembly ?? Resources.ApplicationAssembly ?? Assembly.GetEntryAssembly();
            var version = assembly?.GetName().Version;
            return version == null ? "1.0" : version.Major + "." + version.Minor;
        }
    }
}
