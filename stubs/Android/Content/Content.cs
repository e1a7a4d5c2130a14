// Stand-in for Android.Content: Context, ContextWrapper, Intent, ComponentName, dialogs' click args, content resolver, CursorLoader (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Util;

namespace Android.Content
{
    /// <summary>
    /// Imitates the Android.Content types over the local file system. Every context reads its
    /// package, resources and folders from the one AppState.Current, and the folder properties pass
    /// their paths through State.EnsureDir. Intents keep their extras in a private Bundle that is
    /// made on the first write. The content resolver turns URIs into file paths through
    /// Uri.ToFilePath and answers with file streams or a one-row MatrixCursor, which CursorLoader
    /// passes on.
    /// </summary>
    public enum FileCreationMode
    {
        Private = 0,
        WorldReadable = 1,
        WorldWriteable = 2,
        Append = 32768,
        MultiProcess = 4,
        EnableWriteAheadLogging = 8,
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        NoHistory = 1073741824,
        SingleTop = 536870912,
        NewTask = 268435456,
        MultipleTask = 134217728,
        ClearTop = 67108864,
        ForwardResult = 33554432,
        PreviousIsTop = 16777216,
        ExcludeFromRecents = 8388608,
        BroughtToFront = 4194304,
        ReorderToFront = 131072,
        NoAnimation = 65536,
        ClearTask = 32768,
        TaskOnHome = 16384,
    }

    [Flags]
    public enum ActivityFlagsExtra
    {
        None = 0,
    }

    /// <summary>
    /// The app's view of the platform. Every context of one process shares the application's state
    /// (package, resources, preferences, folders).
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string ActivityService = "activity";
        public const string AlarmService = "alarm";
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string WindowService = "window";
        public const string VibratorService = "vibrator";
        public const string LocationService = "location";
        public const string TelephonyService = "phone";
        public const string WifiService = "wifi";
        public const string StorageService = "storage";
        public const string DownloadService = "download";
        public const string ClipboardService = "clipboard";

        internal static AppState State => AppState.Current;

        public virtual string PackageName => State.PackageName;
        public virtual ApplicationInfo ApplicationInfo => State.ApplicationInfo;
        public virtual PackageManager PackageManager => State.PackageManager;
        public virtual ContentResolver ContentResolver => State.ContentResolver;
        public virtual Resources Resources => State.Resources;
        public virtual Context ApplicationContext => State.Application;
        public virtual AssetManager Assets => State.Assets;
        /// <summary>
        /// Each read returns a new Theme object, unlike Android, where a context keeps and returns
        /// its own theme.
        /// </summary>
        public virtual Resources.Theme Theme => new Resources.Theme();
        public virtual Android.OS.Looper MainLooper => Android.OS.Looper.MainLooper;

        public virtual Java.IO.File FilesDir => State.EnsureDir(Path.Combine(State.AppDataDir, "files"));
        public virtual Java.IO.File CacheDir => State.EnsureDir(Path.Combine(State.AppDataDir, "cache"));
        public virtual Java.IO.File DataDir => State.EnsureDir(State.AppDataDir);
        public virtual Java.IO.File ExternalCacheDir => State.EnsureDir(Path.Combine(State.AppExternalDir, "cache"));

        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var dir = Path.Combine(State.AppExternalDir, "files");
            return State.EnsureDir(type == null ? dir : Path.Combine(dir, type));
        }

        public virtual Java.IO.File GetDir(string name, FileCreationMode mode)
        {
            return State.EnsureDir(Path.Combine(State.AppDataDir, "app_" + name));
        }

        public virtual Java.IO.File GetDatabasePath(string name)
        {
            return new Java.IO.File(Path.Combine(State.EnsureDir(Path.Combine(State.AppDataDir, "databases")).Path, name));
        }

        public virtual Stream OpenFileOutput(string name, FileCreationMode mode)
        {
            var path = Path.Combine(FilesDir.Path, name);
            return mode.HasFlag(FileCreationMode.Append) ? new FileStream(path, FileMode.Append) : new FileStream(path, FileMode.Create);
        }

        public virtual Stream OpenFileInput(string name)
        {
            var path = Path.Combine(FilesDir.Path, name);
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(path + ": open failed: ENOENT (No such file or directory)");
            return File.OpenRead(path);
        }

        public virtual bool DeleteFile(string name)
        {
            return new Java.IO.File(Path.Combine(FilesDir.Path, name)).Delete();
        }

        public virtual string[] FileList()
        {
            return FilesDir.List() ?? new string[0];
        }

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public Java.Lang.ICharSequence GetText(int resId) => Resources.GetText(resId);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferencesFile.Open(Path.Combine(State.AppDataDir, "shared_prefs", name + ".xml"));
        }

        public virtual void StartActivity(Intent intent)
        {
            ActivityHost.Start(this as Activity, intent, -1, null);
        }

        /// <summary>
        /// The options bundle is dropped in this stub, unlike Android, which applies it to the
        /// launch (for example its animations).
        /// </summary>
        public virtual void StartActivity(Intent intent, Bundle options)
        {
            StartActivity(intent);
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public virtual void SendBroadcast(Intent intent)
        {
            ActivityHost.RecordBroadcast(intent);
        }

        /// <summary>
        /// Only the layout inflater and input method names give a service here. Every other name,
        /// including the alarm, notification and connectivity constants above, gives null in this
        /// stub, unlike Android, which returns the matching manager.
        /// </summary>
        public virtual object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService:
                    return new Android.Views.LayoutInflater(this);
                case InputMethodService:
                    return Android.Views.InputMethods.InputMethodManager.Instance;
                default:
                    return null;
            }
        }

        public virtual Permission CheckSelfPermission(string permission)
        {
            return PackageManager.CheckPermission(permission, PackageName);
        }

        public Permission CheckCallingOrSelfPermission(string permission) => CheckSelfPermission(permission);

        public Android.Content.Res.TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs)
        {
            return new Android.Content.Res.TypedArray(this, set, attrs);
        }

        /// <summary>
        /// defStyleAttr and defStyleRes are ignored here, unlike Android, which falls back to those
        /// default styles for attributes that the set leaves out.
        /// </summary>
        public Android.Content.Res.TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
        {
            return new Android.Content.Res.TypedArray(this, set, attrs);
        }

        public Android.Content.Res.TypedArray ObtainStyledAttributes(int[] attrs)
        {
            return new Android.Content.Res.TypedArray(this, null, attrs);
        }
    }

    /// <summary>
    /// Nothing here is forwarded to the base context: every member still reads the shared AppState,
    /// unlike Android's ContextWrapper, which passes each call to its base.
    /// </summary>
    public class ContextWrapper : Context
    {
        private Context _base;

        public ContextWrapper()
        {
        }

        public ContextWrapper(Context baseContext)
        {
            _base = baseContext;
        }

        public Context BaseContext => _base;

        /// <summary>
        /// This stub replaces a base that is already set, unlike Android, which throws
        /// IllegalStateException when a base context is attached a second time.
        /// </summary>
        protected virtual void AttachBaseContext(Context baseContext)
        {
            _base = baseContext;
        }

        internal void AttachBase(Context baseContext)
        {
            AttachBaseContext(baseContext);
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }

        /// <summary>
        /// themeResId is ignored here, and SetTheme below does nothing, unlike Android, which
        /// applies the theme to the wrapper.
        /// </summary>
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext)
        {
        }

        public virtual void SetTheme(int resId)
        {
        }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string className)
        {
            PackageName = package;
            ClassName = className;
        }

        public ComponentName(Context context, Type type)
            : this(context?.PackageName, type.FullName)
        {
            Type = type;
        }

        public ComponentName(Context context, Java.Lang.Class cls)
            : this(context, cls.Type)
        {
        }

        public string PackageName { get; }
        public string ClassName { get; }
        /// <summary>
        /// This returns the full class name, unlike Android, which drops the package prefix when
        /// the class lies inside the package (giving ".MainActivity").
        /// </summary>
        public string ShortClassName => ClassName;
        public Type Type { get; }
        public string FlattenToString() => PackageName + "/" + ClassName;
        public override string ToString() => "ComponentInfo{" + FlattenToString() + "}";
    }

    /// <summary>A message to start an activity (by class) or to ask the system for something (by action).</summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionEdit = "android.intent.action.EDIT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraBcc = "android.intent.extra.BCC";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraLocalOnly = "android.intent.extra.LOCAL_ONLY";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";

        private Bundle _extras;
        private readonly List<string> _categories = new List<string>();

        public Intent()
        {
        }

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
            SetClass(packageContext, type);
        }

        public Intent(Context packageContext, Java.Lang.Class cls)
            : this(packageContext, cls.Type)
        {
        }

        public Intent(string action, Android.Net.Uri uri, Context packageContext, Type type)
            : this(packageContext, type)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// Package is not copied in this stub, unlike Android's copy constructor, which keeps the
        /// target package.
        /// </summary>
        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Type = other.Type;
            Component = other.Component;
            Flags = other.Flags;
            _categories.AddRange(other._categories);
            if (other._extras != null)
            {
                _extras = new Bundle(other._extras);
            }
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public string Package { get; set; }
        public ICollection<string> Categories => _categories;
        public string DataString => Data?.ToString();

        /// <summary>The activity class this intent names, if it names one.</summary>
        public Type ActivityType => Component?.Type;

        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        private Bundle E => _extras ?? (_extras = new Bundle());

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent AddCategory(string category) { _categories.Add(category); return this; }
        public bool HasCategory(string category) => _categories.Contains(category);
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent SetClass(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
            return this;
        }

        /// <summary>
        /// Android only records the name given here. This stub also searches the loaded assemblies
        /// for the type and falls back to a name-only component when none matches.
        /// </summary>
        public Intent SetClassName(Context packageContext, string className)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className, false)).FirstOrDefault(t => t != null);
            Component = type != null ? new ComponentName(packageContext, type) : new ComponentName(packageContext?.PackageName, className);
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title)
        {
            return CreateChooser(target, title?.ToString());
        }

        public bool HasExtra(string name) => _extras != null && _extras.ContainsKey(name);

        public Intent PutExtra(string name, string value) { E.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { E.PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { E.PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { E.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { E.PutDouble(name, value); return this; }
        public Intent PutExtra(string name, float value) { E.PutFloat(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { E.PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, int[] value) { E.PutIntArray(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { E.PutParcelable(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { E.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, Java.Lang.ICharSequence value) { E.PutString(name, value?.ToString()); return this; }
        public Intent PutExtras(Bundle extras) { E.PutAll(extras); return this; }
        public Intent PutExtras(Intent src) { if (src._extras != null) E.PutAll(src._extras); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) { E.PutStringArrayList(name, value); return this; }
        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) { E.Put(name, value?.ToList()); return this; }
        public void RemoveExtra(string name) { _extras?.Remove(name); }

        public string GetStringExtra(string name) => _extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => _extras == null ? defaultValue : _extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => _extras == null ? defaultValue : _extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => _extras == null ? defaultValue : _extras.GetBoolean(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => _extras == null ? defaultValue : _extras.GetDouble(name, defaultValue);
        public float GetFloatExtra(string name, float defaultValue) => _extras == null ? defaultValue : _extras.GetFloat(name, defaultValue);
        public string[] GetStringArrayExtra(string name) => _extras?.GetStringArray(name);
        public int[] GetIntArrayExtra(string name) => _extras?.GetIntArray(name);
        public IList<string> GetStringArrayListExtra(string name) => _extras?.GetStringArrayList(name);
        public Java.Lang.Object GetParcelableExtra(string name) => _extras?.GetParcelable(name);
        public Bundle GetBundleExtra(string name) => _extras?.GetBundle(name);
        public Java.Lang.ICharSequence GetCharSequenceExtra(string name) => _extras?.GetString(name) is string s ? new Java.Lang.String(s) : null;

        /// <summary>
        /// Categories and flags are left out of this text, unlike Android, which also lists them as
        /// "cat=[...]" and "flg=0x...".
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Component != null) parts.Add("cmp=" + Component.FlattenToString());
            if (_extras != null && _extras.Size() > 0) parts.Add("(has extras)");
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnMultiChoiceClickListener
    {
        void OnClick(IDialogInterface dialog, int which, bool isChecked);
    }

    public static class DialogInterface
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class DialogMultiChoiceClickEventArgs : EventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked)
        {
            Which = which;
            IsChecked = isChecked;
        }

        public int Which { get; }
        public bool IsChecked { get; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
    }

    /// <summary>
    /// Resolves content and file URIs. A file:// URI, or a content:// URI made by FileProvider,
    /// answers a one-row cursor with the file's path in the "_data" column and its name in
    /// "_display_name"; anything else answers null (no provider for it).
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>
        /// selection, selectionArgs and sortOrder are ignored in this stub, unlike Android, which
        /// hands them to the content provider.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var path = Android.Net.Uri.ToFilePath(uri);
            if (path == null)
            {
                return null;
            }
            var columns = new[] { "_data", "_display_name", "_size", "_id", "document_id" };
            var row = new object[] { path, Path.GetFileName(path), File.Exists(path) ? new FileInfo(path).Length : 0L, 1L, "primary:" + path };
            var cursor = new MatrixCursor(projection ?? columns);
            cursor.AddRow((projection ?? columns).Select(c => { var i = Array.IndexOf(columns, c); return i >= 0 ? row[i] : null; }).ToArray());
            return cursor;
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            var path = Android.Net.Uri.ToFilePath(uri);
            if (path == null || !File.Exists(path)) throw new Java.IO.FileNotFoundException("No content provider: " + uri);
            return File.OpenRead(path);
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            var path = Android.Net.Uri.ToFilePath(uri);
            if (path == null) throw new Java.IO.FileNotFoundException("No content provider: " + uri);
            return new FileStream(path, FileMode.Create);
        }

        public string GetType(Android.Net.Uri uri)
        {
            var path = Android.Net.Uri.ToFilePath(uri);
            switch (Path.GetExtension(path ?? string.Empty).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".pdf": return "application/pdf";
                default: return null;
            }
        }

        public int Delete(Android.Net.Uri uri, string where, string[] selectionArgs)
        {
            var path = Android.Net.Uri.ToFilePath(uri);
            if (path != null && File.Exists(path))
            {
                File.Delete(path);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// This does nothing in this stub, unlike Android, which notifies the observers registered
        /// for the URI.
        /// </summary>
        public void NotifyChange(Android.Net.Uri uri, Android.Database.ContentObserver observer)
        {
        }
    }

    public class CursorLoader : Java.Lang.Object
    {
        private readonly Context _context;

        public CursorLoader(Context context, Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            _context = context;
            Uri = uri;
            Projection = projection;
            Selection = selection;
            SelectionArgs = selectionArgs;
            SortOrder = sortOrder;
        }

        public Android.Net.Uri Uri { get; }
        public string[] Projection { get; }
        public string Selection { get; }
        public string[] SelectionArgs { get; }
        public string SortOrder { get; }

        public Java.Lang.Object LoadInBackground()
        {
            return (Java.Lang.Object)_context.ContentResolver.Query(Uri, Projection, Selection, SelectionArgs, SortOrder);
        }
    }
}
