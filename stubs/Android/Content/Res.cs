// Stand-in for Android.Content.Res (Resources, TypedArray, AssetManager, Configuration) reading the app's Resources folder (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
        Square = 3,
    }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>
        /// The values are fixed at landscape 1280x800 dp and 160 dpi, where Android reads them from
        /// the device.
        /// </summary>
        public Orientation Orientation { get; set; } = Orientation.Landscape;
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public int ScreenWidthDp { get; set; } = 1280;
        public int ScreenHeightDp { get; set; } = 800;
        public int SmallestScreenWidthDp { get; set; } = 800;
        public int DensityDpi { get; set; } = 160;
    }

    public class Resources : Java.Lang.Object
    {
        private readonly ResourceTable _table;

        public Resources(ResourceTable table)
        {
            _table = table;
        }

        internal ResourceTable Table => _table;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        public static Resources System => Android.App.Application.Context?.Resources;

        public string GetString(int id) => _table.GetString(id);

        public string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            return JavaFormat.Format(_table.GetString(id), formatArgs?.Select(a => Java.Lang.Object.ToManaged(a)).ToArray() ?? new object[0]);
        }

        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));

        public Java.Lang.ICharSequence GetText(int id, Java.Lang.ICharSequence def)
        {
            try
            {
                return GetText(id);
            }
            catch (NotFoundException)
            {
                return def;
            }
        }

        /// <summary>
        /// The quantity is ignored and a plain string is read, where Android picks a plurals item
        /// by quantity.
        /// </summary>
        public string GetQuantityString(int id, int quantity) => GetString(id);

        public string[] GetStringArray(int id) => _table.GetStringArray(id);

        public Java.Lang.ICharSequence[] GetTextArray(int id) => GetStringArray(id).Select(s => (Java.Lang.ICharSequence)new Java.Lang.String(s)).ToArray();

        public int[] GetIntArray(int id) => GetStringArray(id).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();

        public Color GetColor(int id) => new Color(_table.GetColor(id));

        public Color GetColor(int id, Theme theme) => GetColor(id);

        /// <summary>
        /// Holds one color with no state list, unlike Android's, which picks a color by view state.
        /// </summary>
        public ColorStateList GetColorStateList(int id) => new ColorStateList(GetColor(id));

        public float GetDimension(int id) => _table.GetDimension(id) * DisplayMetrics.Density;

        /// <summary>
        /// Rounds, but does not raise a nonzero size to at least one pixel as Android does.
        /// </summary>
        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));

        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        public int GetInteger(int id) => _table.GetInteger(id);

        public bool GetBoolean(int id) => _table.GetBoolean(id);

        /// <summary>A drawable resource: a bitmap when the drawable folder has a picture for it, otherwise a plain placeholder drawable.</summary>
        public Drawable GetDrawable(int id)
        {
            var name = _table.GetName(id, null);
            _table.TryGetName(id, out var kind, out _);
            var file = _table.FindFile(kind, name, ".png", ".jpg", ".jpeg", ".webp", ".gif", ".bmp");
            if (file != null)
            {
                var bitmap = BitmapFactory.DecodeFile(file);
                if (bitmap != null) return new BitmapDrawable(this, bitmap) { ResourceId = id };
            }
            if (kind == "color")
            {
                return new ColorDrawable(GetColor(id)) { ResourceId = id };
            }
            return new Drawable { ResourceId = id };
        }

        public Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        public Stream OpenRawResource(int id)
        {
            var name = _table.GetName(id, "raw");
            var folder = global::System.IO.Path.Combine(_table.ResourcesFolder ?? string.Empty, "raw");
            var file = Directory.Exists(folder) ? Directory.EnumerateFiles(folder).FirstOrDefault(f => global::System.IO.Path.GetFileNameWithoutExtension(f) == name) : null;
            if (file == null) throw new NotFoundException($"File res/raw/{name} from resource ID #0x{id:x} not found");
            return File.OpenRead(file);
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var (kind, resName) = ResourceTable.ParseReference(name.StartsWith("@") ? name : (defType == null ? "@" + name : "@" + defType + "/" + name));
            if (kind == null) return 0;
            return _table.GetId(kind, defPackage == "android" && !resName.StartsWith("android:") ? "android:" + resName : resName);
        }

        public string GetResourceName(int id)
        {
            _table.TryGetName(id, out var kind, out var name);
            if (name == null) throw new NotFoundException($"Unable to find resource ID #0x{id:x}");
            return name.StartsWith("android:") ? "android:" + kind + "/" + name.Substring(8) : Android.App.Application.Context?.PackageName + ":" + kind + "/" + name;
        }

        public string GetResourceEntryName(int id)
        {
            _table.TryGetName(id, out _, out var name);
            if (name == null) throw new NotFoundException($"Unable to find resource ID #0x{id:x}");
            return name.StartsWith("android:") ? name.Substring(8) : name;
        }

        public string GetResourceTypeName(int id)
        {
            _table.TryGetName(id, out var kind, out _);
            if (kind == null) throw new NotFoundException($"Unable to find resource ID #0x{id:x}");
            return kind;
        }

        public Theme NewTheme() => new Theme();

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string message) : base(message) { }
        }

        public class Theme : Java.Lang.Object
        {
            /// <summary>
            /// Empty in this stub, where Android copies the style's attributes into the theme.
            /// </summary>
            public void ApplyStyle(int resId, bool force) { }
            /// <summary>
            /// No attribute set is passed, so every index has no value; Android fills them from the
            /// theme.
            /// </summary>
            public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray(Android.App.Application.Context, null, attrs);
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(Color color)
        {
            DefaultColor = color.ToArgb();
        }

        public int DefaultColor { get; }
        public static ColorStateList ValueOf(Color color) => new ColorStateList(color);
    }

    /// <summary>
    /// Values of the styleable attributes asked for, read from the element's XML attributes: each
    /// attribute id is named through the Resource class (Resource.Attribute.MvxBind -> "MvxBind").
    /// </summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly Context _context;
        private readonly string[] _values;

        public TypedArray(Context context, IAttributeSet set, int[] attrs)
        {
            _context = context;
            attrs = attrs ?? new int[0];
            _values = new string[attrs.Length];
            var table = Android.Content.AppState.Current?.Table;
            for (var i = 0; i < attrs.Length; i++)
            {
                if (set == null || table == null || !table.TryGetName(attrs[i], out var kind, out var name) || kind != "attr")
                {
                    continue;
                }
                var local = name.StartsWith("android:") ? name.Substring(8) : name;
                _values[i] = set.GetAttributeValue(null, local) ?? set.GetAttributeValue(null, Decapitalize(local));
            }
        }

        private static string Decapitalize(string name) => name.Length == 0 ? name : char.ToLowerInvariant(name[0]) + name.Substring(1);

        public int Length() => _values.Length;
        public int IndexCount => _values.Count(v => v != null);
        public bool HasValue(int index) => index >= 0 && index < _values.Length && _values[index] != null;

        public string GetString(int index) => HasValue(index) ? Android.Content.AppState.Current.Table.ResolveText(_values[index]) : null;
        public string GetNonResourceString(int index) => HasValue(index) ? _values[index] : null;
        public Java.Lang.ICharSequence GetText(int index) => GetString(index) is string s ? new Java.Lang.String(s) : null;

        public int GetResourceId(int index, int defValue)
        {
            if (!HasValue(index)) return defValue;
            var id = Android.Content.AppState.Current.Table.ResolveId(_values[index]);
            return id == 0 ? defValue : id;
        }

        public int GetInt(int index, int defValue) => HasValue(index) && int.TryParse(GetString(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defValue;
        public int GetInteger(int index, int defValue) => GetInt(index, defValue);
        public bool GetBoolean(int index, bool defValue) => HasValue(index) ? GetString(index) == "true" : defValue;
        public float GetFloat(int index, float defValue) => HasValue(index) && float.TryParse(GetString(index), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defValue;

        /// <summary>
        /// Keeps only the leading number and drops the unit with no density scaling, so "16dp"
        /// gives 16, while Android converts the value to pixels.
        /// </summary>
        public float GetDimension(int index, float defValue)
        {
            if (!HasValue(index)) return defValue;
            var text = GetString(index);
            var number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defValue;
        }

        /// <summary>
        /// Truncates the unscaled number, unlike Android, which converts by unit and rounds.
        /// </summary>
        public int GetDimensionPixelSize(int index, int defValue) => (int)GetDimension(index, defValue);
        public int GetColor(int index, int defValue) => HasValue(index) ? ResourceTable.ParseColor(GetString(index)) : defValue;
        /// <summary>
        /// Empty in this stub: nothing is pooled, whereas Android returns the array for reuse and
        /// forbids using it afterwards.
        /// </summary>
        public void Recycle() { }
    }

    /// <summary>Files of the app's Assets folder (beside Resources).</summary>
    public class AssetManager : Java.Lang.Object
    {
        private readonly string _folder;

        public AssetManager(string folder)
        {
            _folder = folder;
        }

        public Stream Open(string fileName)
        {
            var path = global::System.IO.Path.Combine(_folder, fileName);
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }

        public string[] List(string path)
        {
            var folder = global::System.IO.Path.Combine(_folder, path ?? string.Empty);
            return Directory.Exists(folder) ? Directory.EnumerateFileSystemEntries(folder).Select(global::System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray() : new string[0];
        }
    }

    /// <summary>java.util.Formatter-style format strings (%s, %d, %1$s, %.2f, %%, %n) applied with .NET formatting.</summary>
    public static class JavaFormat
    {
        private static readonly Regex Spec = new Regex(@"%(?:(\d+)\$)?([-#+ 0,(]*)?(\d+)?(?:\.(\d+))?([a-zA-Z%])");

        public static string Format(string format, params object[] args)
        {
            if (format == null) return null;
            var next = 0;
            return Spec.Replace(format, m =>
            {
                var conversion = m.Groups[5].Value;
                if (conversion == "%") return "%";
                if (conversion == "n") return "\n";
                var index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                var arg = index < args.Length ? args[index] : null;
                string text;
                switch (conversion)
                {
                    case "d":
                        text = Convert.ToInt64(arg, CultureInfo.CurrentCulture).ToString(m.Groups[2].Value.Contains(",") ? "N0" : "D", CultureInfo.CurrentCulture);
                        break;
                    case "f":
                        text = Convert.ToDouble(arg, CultureInfo.CurrentCulture).ToString("F" + (m.Groups[4].Success ? m.Groups[4].Value : "6"), CultureInfo.CurrentCulture);
                        break;
                    case "x":
                    case "X":
                        text = Convert.ToInt64(arg, CultureInfo.CurrentCulture).ToString(conversion);
                        break;
                    case "b":
                        text = arg == null ? "false" : (arg is bool b ? (b ? "true" : "false") : "true");
                        break;
                    case "S":
                        text = (arg?.ToString() ?? "null").ToUpperInvariant();
                        break;
                    default:
                        text = arg?.ToString() ?? "null";
                        break;
                }
                if (m.Groups[3].Success)
                {
                    var width = int.Parse(m.Groups[3].Value);
                    text = m.Groups[2].Value.Contains("-") ? text.PadRight(width) : text.PadLeft(width, m.Groups[2].Value.Contains("0") ? '0' : ' ');
                }
                return text;
            });
        }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language)
            : this(language, string.Empty)
        {
        }

        public Locale(string language, string country)
        {
            Language = language;
            Country = country;
        }

        public string Language { get; }
        public string Country { get; }
        public static Locale Default
        {
            get
            {
                var culture = CultureInfo.CurrentCulture;
                var country = string.Empty;
                try
                {
                    country = culture.IsNeutralCulture || culture.Name.Length == 0 ? string.Empty : new RegionInfo(culture.Name).TwoLetterISORegionName;
                }
                catch (ArgumentException)
                {
                }
                return new Locale(culture.TwoLetterISOLanguageName, country);
            }
        }
        public static Locale Us => new Locale("en", "US");
        public static Locale Uk => new Locale("en", "GB");
        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
    }
}
