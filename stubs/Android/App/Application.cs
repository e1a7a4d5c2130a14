// Stand-in for Android.App.Application plus the process state behind every Context (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// The application context. A host creates it once per run with <see cref="Create"/>, naming the
    /// app's assembly (whose Resource class maps ids to names) and the folder holding the app's
    /// AndroidManifest.xml and Resources/ folder.
    /// </summary>
    public class Application : ContextWrapper
    {
        public Application()
        {
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>The application context of the running app (as Application.Context on a device).</summary>
        public static Context Context => AppState.Current?.Application ?? throw new InvalidOperationException("No application context: call Android.App.Application.Create(appAssembly, appFolder) first.");

        public override Context ApplicationContext => this;

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public virtual void OnLowMemory()
        {
        }

        /// <summary>
        /// Starts the app's process: reads &lt;appFolder&gt;/AndroidManifest.xml (package, versions,
        /// permissions), points resource lookups at &lt;appFolder&gt;/Resources and the Resource class of
        /// <paramref name="appAssembly"/> (ResourceIdManager.ApplicationAssembly), creates the app's
        /// private folders under the device root, clears the activity stack, dialogs and toasts, and
        /// makes the calling thread the UI thread. appFolder defaults to AppContext.BaseDirectory.
        /// The app assembly's own Application subclass, if it declares one with [Application], is used.
        /// </summary>
        public static Application Create(Assembly appAssembly, string appFolder = null)
        {
            if (appAssembly == null) throw new ArgumentNullException(nameof(appAssembly));
            appFolder = Path.GetFullPath(appFolder ?? AppContext.BaseDirectory);

            ActivityHost.Reset();
            SharedPreferencesFile.ForgetAll();
            ResourceIdManager.ApplicationAssembly = appAssembly;

            var appType = FindApplicationType(appAssembly);
            var app = appType == null ? new Application() : CreateInstance(appType);
            var state = new AppState(app, appAssembly, appFolder);
            AppState.Current = state;
            app.AttachBase(app);
            state.EnsureDir(Path.Combine(state.AppDataDir, "files"));
            ActivityHost.MakeCurrentThreadUiThread();
            Android.Util.Log.Info("ActivityManager", $"Start proc {state.PackageName} (versionCode {state.VersionCode}, versionName {state.VersionName}) from {appFolder}");
            app.OnCreate();
            return app;
        }

        private static Type FindApplicationType(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.FirstOrDefault(t => !t.IsAbstract && typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
        }

        private static Application CreateInstance(Type type)
        {
            var ctor = type.GetConstructor(Type.EmptyTypes);
            if (ctor != null) return (Application)ctor.Invoke(null);
            return (Application)Activator.CreateInstance(type, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
        }
    }
}

namespace Android.Content
{
    /// <summary>What the process knows about the running app: manifest, resources, folders.</summary>
    internal sealed class AppState
    {
        private static AppState _current;

        public static AppState Current
        {
            get => _current;
            set => _current = value;
        }

        public AppState(Android.App.Application application, Assembly appAssembly, string appFolder)
        {
            Application = application;
            AppAssembly = appAssembly;
            AppFolder = appFolder;
            Table = new ResourceTable(appAssembly, Path.Combine(appFolder, "Resources"));
            Resources = new Resources(Table);
            PackageManager = new PackageManager();
            ContentResolver = new ContentResolver();
            Assets = new AssetManager(Path.Combine(appFolder, "Assets"));
            ReadManifest(Path.Combine(appFolder, "AndroidManifest.xml"));
            InstallTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public Android.App.Application Application { get; }
        public Assembly AppAssembly { get; }
        public string AppFolder { get; }
        public ResourceTable Table { get; }
        public Resources Resources { get; }
        public PackageManager PackageManager { get; }
        public ContentResolver ContentResolver { get; }
        public AssetManager Assets { get; }
        public string PackageName { get; private set; }
        public int VersionCode { get; private set; } = 1;
        public string VersionName { get; private set; } = "1.0";
        public string Label { get; private set; }
        public HashSet<string> Permissions { get; } = new HashSet<string>();
        public long InstallTime { get; }

        /// <summary>The app's private folder: &lt;device root&gt;/data/data/&lt;package&gt;.</summary>
#pragma warning disable 0612
        public string AppDataDir => Path.Combine(Android.OS.Environment.DataDirectory.Path, "data", PackageName);

        /// <summary>The app's folder on external storage: &lt;sdcard&gt;/Android/data/&lt;package&gt;.</summary>
        public string AppExternalDir => Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Android", "data", PackageName);
#pragma warning restore 0612

        public ApplicationInfo ApplicationInfo => new ApplicationInfo
        {
            PackageName = PackageName,
            DataDir = AppDataDir,
            SourceDir = AppFolder,
            Name = Application.GetType().FullName,
            ClassName = Application.GetType().FullName,
            NonLocalizedLabel = Label,
            TargetSdkVersion = (int)Android.OS.Build.VERSION.SdkInt,
        };

        public Java.IO.File EnsureDir(string path)
        {
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        private void ReadManifest(string path)
        {
            if (!File.Exists(path))
            {
                PackageName = AppAssembly.GetName().Name.ToLowerInvariant();
                Android.Util.Log.Warn("PackageManager", $"No AndroidManifest.xml in {AppFolder}; package name taken from the assembly: {PackageName}");
                return;
            }
            var manifest = XDocument.Load(path).Root;
            var android = ResourceTable.AndroidNs;
            PackageName = (string)manifest.Attribute("package") ?? AppAssembly.GetName().Name.ToLowerInvariant();
            if (int.TryParse((string)manifest.Attribute(android + "versionCode"), out var versionCode))
            {
                VersionCode = versionCode;
            }
            VersionName = (string)manifest.Attribute(android + "versionName") ?? VersionName;
            foreach (var permission in manifest.Elements().Where(e => e.Name.LocalName.StartsWith("uses-permission")))
            {
                var name = (string)permission.Attribute(android + "name");
                if (name != null) Permissions.Add(name);
            }
            Label = (string)manifest.Element("application")?.Attribute(android + "label");
        }
    }
}
