// Stand-in for Android.OS (Bundle, Build, Environment folders under SURVEYMOBILE_DEVICE_ROOT, Handler/Looper) (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public interface IBinder
    {
    }

    public enum BuildVersionCodes
    {
        Base = 1,
        Donut = 4,
        Froyo = 8,
        Gingerbread = 9,
        Honeycomb = 11,
        IceCreamSandwich = 14,
        JellyBean = 16,
        JellyBeanMr1 = 17,
        JellyBeanMr2 = 18,
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
    }

    /// <summary>Fixed facts of the stand-in device.</summary>
    public static class Build
    {
        public static string Model => "SurveyMobile Stand-in";
        public static string Manufacturer => "stand-in";
        public static string Brand => "stand-in";
        public static string Device => "standin";
        public static string Product => "standin";
        public static string Hardware => "managed";
        public static string Serial => "unknown";
        public static string Fingerprint => "stand-in/standin/standin:9/PPR1/1:user/release-keys";

        public static class VERSION
        {
            public static string Release => "9";
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static int Sdk => (int)SdkInt;
            public static string Incremental => "1";
            public static string Codename => "REL";
        }
    }

    /// <summary>
    /// Storage folders of the stand-in device, all under the device root: the folder named by
    /// environment variable SURVEYMOBILE_DEVICE_ROOT (read at each call), by default "device-root"
    /// in the current directory. DataDirectory is &lt;root&gt;/data, ExternalStorageDirectory is
    /// &lt;root&gt;/sdcard.
    /// </summary>
    public static class Environment
    {
        public const string DeviceRootVariable = "SURVEYMOBILE_DEVICE_ROOT";

        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDcim = "DCIM";
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDocuments = "Documents";
        public const string DirectoryMusic = "Music";
        public const string DirectoryMovies = "Movies";
        public const string MediaMounted = "mounted";
        public const string MediaMountedReadOnly = "mounted_ro";

        public static string DeviceRoot
        {
            get
            {
                var root = System.Environment.GetEnvironmentVariable(DeviceRootVariable);
                return Path.GetFullPath(string.IsNullOrEmpty(root) ? Path.Combine(Directory.GetCurrentDirectory(), "device-root") : root);
            }
        }

        private static Java.IO.File Dir(params string[] parts)
        {
            var path = Path.Combine(new[] { DeviceRoot }.Concat(parts).ToArray());
            // Each read of these properties creates the folder; Android's Environment only returns
            // the path.
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        [Obsolete]
        public static Java.IO.File DataDirectory => Dir("data");

        [Obsolete]
        public static Java.IO.File ExternalStorageDirectory => Dir("sdcard");

        public static Java.IO.File RootDirectory => Dir("system");

        public static Java.IO.File DownloadCacheDirectory => Dir("cache");

        /// <summary>
        /// Always mounted here, whatever the path; Android reports the real state of the storage.
        /// </summary>
        public static string ExternalStorageState => MediaMounted;

        public static string GetExternalStorageState(Java.IO.File path) => MediaMounted;

        public static bool IsExternalStorageEmulated => true;

        public static bool IsExternalStorageRemovable => false;

        [Obsolete("deprecated")]
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Dir("sdcard", type);
    }

    /// <summary>A key-value bag (saved state, intent extras, fragment arguments).</summary>
    public class Bundle : Java.Lang.Object, IParcelable
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
            {
                foreach (var pair in other._values) _values[pair.Key] = pair.Value;
            }
        }

        public bool IsEmpty => _values.Count == 0;
        public int Size() => _values.Count;
        public ICollection<string> KeySet() => _values.Keys.ToList();
        public bool ContainsKey(string key) => key != null && _values.ContainsKey(key);
        public void Remove(string key) => _values.Remove(key);
        public void Clear() => _values.Clear();

        public void PutAll(Bundle other)
        {
            if (other == null) return;
            foreach (var pair in other._values) _values[pair.Key] = pair.Value;
        }

        internal void Put(string key, object value) => _values[key] = value;

        public Java.Lang.Object Get(string key) => _values.TryGetValue(key, out var v) ? Java.Lang.Object.FromObject(v) : null;

        private T Read<T>(string key, T defaultValue)
        {
            return key != null && _values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
        }

        /// <summary>
        /// A null key throws ArgumentNullException in the Put methods, Get and Remove; Android's
        /// Bundle accepts null as a key.
        /// </summary>
        public void PutString(string key, string value) => _values[key] = value;
        public void PutInt(string key, int value) => _values[key] = value;
        public void PutLong(string key, long value) => _values[key] = value;
        public void PutBoolean(string key, bool value) => _values[key] = value;
        public void PutDouble(string key, double value) => _values[key] = value;
        public void PutFloat(string key, float value) => _values[key] = value;
        public void PutShort(string key, short value) => _values[key] = value;
        public void PutByte(string key, sbyte value) => _values[key] = value;
        public void PutChar(string key, char value) => _values[key] = value;
        /// <summary>
        /// Arrays and lists are stored as copies, so later changes to the caller's array are not
        /// seen; Android keeps the reference.
        /// </summary>
        public void PutStringArray(string key, string[] value) => _values[key] = value?.ToArray();
        public void PutIntArray(string key, int[] value) => _values[key] = value?.ToArray();
        public void PutLongArray(string key, long[] value) => _values[key] = value?.ToArray();
        public void PutBooleanArray(string key, bool[] value) => _values[key] = value?.ToArray();
        public void PutByteArray(string key, byte[] value) => _values[key] = value?.ToArray();
        public void PutStringArrayList(string key, IList<string> value) => _values[key] = value?.ToList();
        public void PutIntegerArrayList(string key, IList<Java.Lang.Integer> value) => _values[key] = value?.ToList();
        public void PutParcelable(string key, IParcelable value) => _values[key] = value;
        public void PutBundle(string key, Bundle value) => _values[key] = value;
        public void PutSerializable(string key, Java.IO.ISerializable value) => _values[key] = value;
        public void PutCharSequence(string key, Java.Lang.ICharSequence value) => _values[key] = value?.ToString();

        public string GetString(string key) => Read<string>(key, null);
        public string GetString(string key, string defaultValue) => Read(key, defaultValue);
        public int GetInt(string key) => Read(key, 0);
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
        public long GetLong(string key) => Read(key, 0L);
        public long GetLong(string key, long defaultValue) => Read(key, defaultValue);
        public bool GetBoolean(string key) => Read(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public double GetDouble(string key) => Read(key, 0d);
        public double GetDouble(string key, double defaultValue) => Read(key, defaultValue);
        public float GetFloat(string key) => Read(key, 0f);
        public float GetFloat(string key, float defaultValue) => Read(key, defaultValue);
        public short GetShort(string key) => Read(key, (short)0);
        public char GetChar(string key) => Read(key, '\0');
        public string[] GetStringArray(string key) => Read<string[]>(key, null);
        public int[] GetIntArray(string key) => Read<int[]>(key, null);
        public long[] GetLongArray(string key) => Read<long[]>(key, null);
        public bool[] GetBooleanArray(string key) => Read<bool[]>(key, null);
        public byte[] GetByteArray(string key) => Read<byte[]>(key, null);
        public IList<string> GetStringArrayList(string key) => Read<List<string>>(key, null);
        public IList<Java.Lang.Integer> GetIntegerArrayList(string key) => Read<List<Java.Lang.Integer>>(key, null);
        public Java.Lang.Object GetParcelable(string key) => Read<IParcelable>(key, null) as Java.Lang.Object;
        public Bundle GetBundle(string key) => Read<Bundle>(key, null);
        public Java.IO.ISerializable GetSerializable(string key) => Read<Java.IO.ISerializable>(key, null);
        public Java.Lang.ICharSequence GetCharSequence(string key) => GetString(key) is string s ? new Java.Lang.String(s) : null;

        public override string ToString() => "Bundle[{" + string.Join(", ", _values.Select(p => p.Key + "=" + p.Value)) + "}]";
    }

    public class PersistableBundle : Bundle
    {
    }

    /// <summary>The UI thread's message loop: posted work runs when the host pumps it (ActivityHost.RunPending / WaitFor).</summary>
    public class Looper : Java.Lang.Object
    {
        private static readonly Looper _main = new Looper();

        public static Looper MainLooper => _main;
        public static Looper MyLooper() => Android.App.ActivityHost.IsUiThread ? _main : null;
        /// <summary>
        /// Does nothing here, so MyLooper still gives null off the UI thread; Android makes a
        /// looper for the calling thread.
        /// </summary>
        public static void Prepare() { }
        /// <summary>
        /// A new Thread on each read, not the thread the looper runs on as in Android.
        /// </summary>
        public Java.Lang.Thread Thread => new Java.Lang.Thread();
    }

    public class Handler : Java.Lang.Object
    {
        public Handler()
        {
        }

        /// <summary>
        /// The looper is ignored: every post goes to the UI queue, as does each post from a Handler
        /// made without one.
        /// </summary>
        public Handler(Looper looper)
        {
        }

        public bool Post(Action action)
        {
            Android.App.ActivityHost.Post(action);
            return true;
        }

        public bool Post(Java.Lang.IRunnable runnable) => Post(runnable.Run);

        /// <summary>Runs the action after the delay, on the UI queue.</summary>
        public bool PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0) return Post(action);
            var timer = new System.Threading.Timer(_ => Android.App.ActivityHost.Post(action), null, delayMillis, System.Threading.Timeout.Infinite);
            GC.KeepAlive(timer);
            lock (_timers) _timers.Add(timer);
            return true;
        }

        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) => PostDelayed(runnable.Run, delayMillis);

        /// <summary>
        /// Does nothing here, so posted and delayed work still runs; Android removes the callbacks
        /// and messages posted with this token, or all of them when it is null.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
        }

        private static readonly List<System.Threading.Timer> _timers = new List<System.Threading.Timer>();
    }

    public static class SystemClock
    {
        /// <summary>
        /// Same as ElapsedRealtime here; Android's uptime stops counting during deep sleep.
        /// </summary>
        public static long UptimeMillis() => System.Environment.TickCount64;
        public static long ElapsedRealtime() => System.Environment.TickCount64;
        public static void Sleep(long ms) => System.Threading.Thread.Sleep((int)ms);
    }

}
