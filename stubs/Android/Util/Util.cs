// Stand-in for Android.Util: Log (to the console and an in-memory logcat buffer), IAttributeSet, DisplayMetrics, TypedValue, sparse arrays (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Android.Util
{
    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
    }

    /// <summary>Writes each entry to the console (logcat's "I/tag: message" form) and keeps the last entries for "logcat -d".</summary>
    public static class Log
    {
        private const int Capacity = 10000;
        private static readonly LinkedList<string> _buffer = new LinkedList<string>();

        /// <summary>When false, entries are only kept in the buffer (not written to the console).</summary>
        public static bool WriteToConsole { get; set; } = true;

        public static int Println(LogPriority priority, string tag, string msg)
        {
            var letter = "VVVDIWEA"[(int)priority];
            var now = DateTime.Now;
            var line = string.Format(CultureInfo.InvariantCulture, "{0:MM-dd HH:mm:ss.fff} {1,5} {2,5} {3} {4}: {5}",
                now, Environment.ProcessId, Environment.CurrentManagedThreadId, letter, tag, msg);
            lock (_buffer)
            {
                _buffer.AddLast(line);
                while (_buffer.Count > Capacity) _buffer.RemoveFirst();
            }
            if (WriteToConsole)
            {
                Console.WriteLine($"{letter}/{tag}: {msg}");
            }
            return line.Length;
        }

        public static int V(string tag, string msg) => Println(LogPriority.Verbose, tag, msg);
        public static int D(string tag, string msg) => Println(LogPriority.Debug, tag, msg);
        public static int I(string tag, string msg) => Println(LogPriority.Info, tag, msg);
        public static int W(string tag, string msg) => Println(LogPriority.Warn, tag, msg);
        public static int E(string tag, string msg) => Println(LogPriority.Error, tag, msg);

        public static int Verbose(string tag, string msg) => V(tag, msg);
        public static int Debug(string tag, string msg) => D(tag, msg);
        public static int Info(string tag, string msg) => I(tag, msg);
        public static int Warn(string tag, string msg) => W(tag, msg);
        public static int Error(string tag, string msg) => E(tag, msg);
        public static int Wtf(string tag, string msg) => Println(LogPriority.Assert, tag, msg);

        public static int Verbose(string tag, string format, params object[] args) => V(tag, string.Format(format, args));
        public static int Debug(string tag, string format, params object[] args) => D(tag, string.Format(format, args));
        public static int Info(string tag, string format, params object[] args) => I(tag, string.Format(format, args));
        public static int Warn(string tag, string format, params object[] args) => W(tag, string.Format(format, args));
        public static int Error(string tag, string format, params object[] args) => E(tag, string.Format(format, args));

        public static int Error(string tag, string msg, Java.Lang.Throwable tr) => E(tag, msg + "\n" + tr);
        public static int Warn(string tag, string msg, Java.Lang.Throwable tr) => W(tag, msg + "\n" + tr);

        public static int WriteLine(LogPriority priority, string tag, string msg) => Println(priority, tag, msg);
        public static int WriteLine(LogPriority priority, string tag, string format, params object[] args) => Println(priority, tag, string.Format(format, args));

        /// <summary>
        /// Every tag counts as loggable at every level in this stub. On Android, a tag that is not
        /// configured otherwise is loggable only from Info upward, so Verbose and Debug checks
        /// return false there.
        /// </summary>
        public static bool IsLoggable(string tag, LogPriority level) => true;

        /// <summary>The kept entries, one per line (what "logcat -d" prints).</summary>
        public static string Dump()
        {
            lock (_buffer)
            {
                var sb = new StringBuilder();
                foreach (var line in _buffer) sb.AppendLine(line);
                return sb.ToString();
            }
        }

        public static void ClearBuffer()
        {
            lock (_buffer) _buffer.Clear();
        }
    }

    /// <summary>The XML attributes of a layout element.</summary>
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string PositionDescription { get; }
        string IdAttribute { get; }
        string GetAttributeName(int index);
        string GetAttributeNamespace(int index);
        string GetAttributeValue(int index);

        /// <summary>The value of attribute <paramref name="name"/> in namespace <paramref name="namespaceUri"/> (any namespace when null).</summary>
        string GetAttributeValue(string namespaceUri, string name);
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
        int GetAttributeResourceValue(int index, int defaultValue);
        bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);
        int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);
        float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue);
        int GetAttributeNameResource(int index);
    }

    /// <summary>
    /// A new instance here starts as a fixed 1280×800 screen at density 1 and 160 dpi. On Android,
    /// the fields of a newly constructed DisplayMetrics are zero until something sets them.
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public const int DensityDefault = 160;

        public float Density { get; set; } = 1f;
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Medium;
        public float ScaledDensity { get; set; } = 1f;
        public int WidthPixels { get; set; } = 1280;
        public int HeightPixels { get; set; } = 800;
        public float Xdpi { get; set; } = 160f;
        public float Ydpi { get; set; } = 160f;
    }

    public enum DisplayMetricsDensity
    {
        Low = 120,
        Medium = 160,
        High = 240,
        Xhigh = 320,
        Xxhigh = 480,
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }

        public int Data { get; set; }
        public int ResourceId { get; set; }
    }

    public class SparseBooleanArray : Java.Lang.Object
    {
        private readonly SortedDictionary<int, bool> _values = new SortedDictionary<int, bool>();
        public int Size() => _values.Count;
        public void Put(int key, bool value) => _values[key] = value;
        public bool Get(int key) => _values.TryGetValue(key, out var v) && v;
        public bool Get(int key, bool valueIfKeyNotFound) => _values.TryGetValue(key, out var v) ? v : valueIfKeyNotFound;
        public int KeyAt(int index) => _values.Keys.ElementAt(index);
        public bool ValueAt(int index) => _values.Values.ElementAt(index);
        public void Delete(int key) => _values.Remove(key);
        public void Clear() => _values.Clear();
    }

    public class SparseArray : Java.Lang.Object
    {
        private readonly SortedDictionary<int, Java.Lang.Object> _values = new SortedDictionary<int, Java.Lang.Object>();
        public int Size() => _values.Count;
        public void Put(int key, Java.Lang.Object value) => _values[key] = value;
        public Java.Lang.Object Get(int key) => _values.TryGetValue(key, out var v) ? v : null;
        public int KeyAt(int index) => _values.Keys.ElementAt(index);
        public Java.Lang.Object ValueAt(int index) => _values.Values.ElementAt(index);
        public void Remove(int key) => _values.Remove(key);
        public void Clear() => _values.Clear();
    }
}
