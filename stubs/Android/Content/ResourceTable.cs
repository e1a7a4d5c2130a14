// Stand-in for the compiled resource table: maps the app's Resource class ids to names and reads Resources/values/*.xml (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: ids come from the app assembly's generated Resource class (nested classes
    /// Layout, Id, String, ... whose int fields name the resources) and from the framework's
    /// Android.Resource; values come from the files under the app's Resources folder.
    /// </summary>
    public sealed class ResourceTable
    {
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        private readonly object _lock = new object();
        private readonly Dictionary<string, Dictionary<string, int>> _byName = new Dictionary<string, Dictionary<string, int>>();
        private readonly Dictionary<int, (string Kind, string Name)> _byId = new Dictionary<int, (string, string)>();
        private readonly HashSet<int> _framework = new HashSet<int>();
        private Dictionary<(string Kind, string Name), XElement> _values;
        /// <summary>
        /// Ids that "@+id/" creates but the Resource class lacks are numbered upward from this
        /// value at run time, in the order they are first asked for; on a device every id is fixed
        /// when the app is built.
        /// </summary>
        private int _nextDynamicId = 0x7f7f0000;
        private bool _loaded;

        public ResourceTable(Assembly appAssembly, string resourcesFolder)
        {
            AppAssembly = appAssembly;
            ResourcesFolder = resourcesFolder;
        }

        public Assembly AppAssembly { get; }

        /// <summary>The app's Resources folder (layout/, values/, menu/, xml/, drawable/ ...).</summary>
        public string ResourcesFolder { get; }

        private static readonly Dictionary<string, string> KindByClass = new Dictionary<string, string>
        {
            { "Animation", "anim" }, { "Animator", "animator" }, { "Array", "array" }, { "Attribute", "attr" },
            { "Boolean", "bool" }, { "Color", "color" }, { "Dimension", "dimen" }, { "Drawable", "drawable" },
            { "Font", "font" }, { "Id", "id" }, { "Integer", "integer" }, { "Interpolator", "interpolator" },
            { "Layout", "layout" }, { "Menu", "menu" }, { "Mipmap", "mipmap" }, { "Plurals", "plurals" },
            { "Raw", "raw" }, { "String", "string" }, { "Style", "style" }, { "Transition", "transition" }, { "Xml", "xml" },
        };

        private void EnsureLoaded()
        {
            if (_loaded) return;
            lock (_lock)
            {
                if (_loaded) return;
                AddResourceClass(typeof(Android.Resource), true);
                var appResource = FindAppResourceClass(AppAssembly);
                if (appResource != null)
                {
                    AddResourceClass(appResource, false);
                }
                _loaded = true;
            }
        }

        /// <summary>The app assembly's generated Resource class (the one with the most ids).</summary>
        public static Type FindAppResourceClass(Assembly assembly)
        {
            if (assembly == null) return null;
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types
                .Where(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedTypes().Any(n => n.Name == "Layout" || n.Name == "Id"))
                .OrderByDescending(t => t.GetNestedTypes().Sum(n => n.GetFields(BindingFlags.Public | BindingFlags.Static).Length))
                .FirstOrDefault();
        }

        private void AddResourceClass(Type resourceClass, bool framework)
        {
            foreach (var nested in resourceClass.GetNestedTypes())
            {
                if (!KindByClass.TryGetValue(nested.Name, out var kind))
                {
                    continue;
                }
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetValue(null);
                    var name = framework ? "android:" + FrameworkName(field.Name) : field.Name;
                    Add(kind, name, id, framework);
                    if (framework)
                    {
                        Add(kind, "android:" + field.Name, id, true);
                    }
                }
            }
        }

        /// <summary>Framework field names are Pascal case (SimpleListItem1); resource names are snake case (simple_list_item_1).</summary>
        private static string FrameworkName(string fieldName)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < fieldName.Length; i++)
            {
                var c = fieldName[i];
                if (i > 0 && (char.IsUpper(c) || (char.IsDigit(c) && !char.IsDigit(fieldName[i - 1]))) && fieldName[i - 1] != '_')
                {
                    sb.Append('_');
                }
                sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        private void Add(string kind, string name, int id, bool framework)
        {
            if (!_byName.TryGetValue(kind, out var names))
            {
                names = new Dictionary<string, int>(StringComparer.Ordinal);
                _byName[kind] = names;
            }
            names[name] = id;
            if (!_byId.ContainsKey(id))
            {
                _byId[id] = (kind, name);
            }
            if (framework)
            {
                _framework.Add(id);
            }
        }

        /// <summary>The id of a resource by kind ("layout", "id", "string" ...) and name (framework names as "android:name"); 0 when there is none.</summary>
        public int GetId(string kind, string name)
        {
            EnsureLoaded();
            lock (_lock)
            {
                return _byName.TryGetValue(kind, out var names) && names.TryGetValue(name, out var id) ? id : 0;
            }
        }

        /// <summary>The id for "@+id/name": the generated one, or a new one for an id the Resource class lacks.</summary>
        public int GetOrAddId(string name)
        {
            var id = GetId("id", name);
            if (id != 0) return id;
            lock (_lock)
            {
                id = GetId("id", name);
                if (id == 0)
                {
                    id = _nextDynamicId++;
                    Add("id", name, id, false);
                }
                return id;
            }
        }

        public bool TryGetName(int id, out string kind, out string name)
        {
            EnsureLoaded();
            lock (_lock)
            {
                if (_byId.TryGetValue(id, out var entry))
                {
                    kind = entry.Kind;
                    name = entry.Name;
                    return true;
                }
            }
            kind = null;
            name = null;
            return false;
        }

        /// <summary>The name of resource id of the given kind, or throws Resources.NotFoundException.</summary>
        public string GetName(int id, string kind)
        {
            if (!TryGetName(id, out var actualKind, out var name) || (kind != null && actualKind != kind))
            {
                throw new Resources.NotFoundException($"Resource ID #0x{id:x}" + (kind == null ? string.Empty : $" type #{kind}") + " is not valid");
            }
            return name;
        }

        public bool IsFramework(int id)
        {
            EnsureLoaded();
            return _framework.Contains(id);
        }

        /// <summary>The file of a file resource (layout/menu/xml/drawable/raw) for an id, or null when the folder has none.</summary>
        public string FindFile(string kind, string name, params string[] extensions)
        {
            // Framework file resources always give null in this stub, while a device has the
            // framework's own layouts and drawables.
            if (name.StartsWith("android:")) return null;
            // Only the folder named exactly after the kind is searched, so qualified folders such
            // as layout-land are ignored; a device chooses among those folders by its
            // configuration.
            var folder = Path.Combine(ResourcesFolder ?? string.Empty, kind);
            if (!Directory.Exists(folder)) return null;
            foreach (var ext in extensions)
            {
                var exact = Path.Combine(folder, name + ext);
                if (File.Exists(exact)) return exact;
            }
            foreach (var file in Directory.EnumerateFiles(folder))
            {
                var fileName = Path.GetFileName(file);
                if (extensions.Any(ext => string.Equals(fileName, name + ext, StringComparison.OrdinalIgnoreCase)))
                {
                    return file;
                }
            }
            return null;
        }

        /// <summary>Loads the XML file of a layout/menu/xml resource; throws Resources.NotFoundException when it is missing.</summary>
        public XDocument LoadXml(int id, string kind)
        {
            var name = GetName(id, kind);
            var file = FindFile(kind, name, ".xml", ".axml");
            if (file == null)
            {
                throw new Resources.NotFoundException($"Resource ID #0x{id:x} ({kind}/{name}): file res/{kind}/{name}.xml not found under {ResourcesFolder}");
            }
            return XDocument.Load(file, LoadOptions.SetLineInfo);
        }

        private Dictionary<(string Kind, string Name), XElement> Values
        {
            get
            {
                if (_values != null) return _values;
                lock (_lock)
                {
                    if (_values != null) return _values;
                    var values = new Dictionary<(string, string), XElement>();
                    // Only the unqualified values folder is read, so values-xx folders for other
                    // locales, sizes or versions are ignored; a device picks among them by its
                    // configuration.
                    var folder = Path.Combine(ResourcesFolder ?? string.Empty, "values");
                    if (Directory.Exists(folder))
                    {
                        foreach (var file in Directory.EnumerateFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                        {
                            foreach (var element in XDocument.Load(file).Root.Elements())
                            {
                                var name = (string)element.Attribute("name");
                                if (name == null) continue;
                                var kind = element.Name.LocalName;
                                switch (kind)
                                {
                                    case "string-array":
                                    case "integer-array":
                                        kind = "array";
                                        break;
                                    case "item":
                                        kind = (string)element.Attribute("type") ?? "item";
                                        break;
                                    case "declare-styleable":
                                        continue;
                                }
                                values[(kind, name)] = element;
                            }
                        }
                    }
                    _values = values;
                    return values;
                }
            }
        }

        private static readonly Dictionary<string, string> FrameworkStrings = new Dictionary<string, string>
        {
            { "android:ok", "OK" }, { "android:cancel", "Cancel" }, { "android:yes", "OK" }, { "android:no", "Cancel" },
            { "android:copy", "Copy" }, { "android:cut", "Cut" }, { "android:paste", "Paste" }, { "android:select_all", "Select all" },
            { "android:unknown", "Unknown" }, { "android:unknown_name", "Unknown" }, { "android:untitled", "<Untitled>" },
            { "android:dialog_alert_title", "Attention" }, { "android:empty_phone_number", "(No phone number)" },
            { "android:copy_url", "Copy URL" }, { "android:default_text_encoding", "UTF-8" },
        };

        private static readonly Dictionary<string, int> FrameworkColors = new Dictionary<string, int>
        {
            { "android:white", unchecked((int)0xFFFFFFFF) }, { "android:black", unchecked((int)0xFF000000) }, { "android:transparent", 0 },
            { "android:darker_gray", unchecked((int)0xFFAAAAAA) }, { "android:holo_blue_dark", unchecked((int)0xFF0099CC) },
            { "android:holo_blue_light", unchecked((int)0xFF33B5E5) }, { "android:holo_green_light", unchecked((int)0xFF99CC00) },
            { "android:holo_orange_light", unchecked((int)0xFFFFBB33) }, { "android:holo_red_light", unchecked((int)0xFFFF4444) },
        };

        private XElement GetValueElement(int id, string kind)
        {
            var name = GetName(id, kind);
            if (!Values.TryGetValue((kind, name), out var element))
            {
                throw new Resources.NotFoundException($"String resource ID #0x{id:x} ({kind}/{name}) is not in {Path.Combine(ResourcesFolder ?? string.Empty, "values")}");
            }
            return element;
        }

        public string GetString(int id)
        {
            var name = GetName(id, "string");
            // Framework strings resolve only for the names listed in FrameworkStrings. Any other
            // "android:" string throws NotFoundException, because the values files hold only app
            // names. On a device every framework string resolves, in the device's language.
            if (FrameworkStrings.TryGetValue(name, out var text)) return text;
            return Unescape(ResolveText(GetValueElement(id, "string").Value));
        }

        public string[] GetStringArray(int id)
        {
            var element = GetValueElement(id, "array");
            return element.Elements("item").Select(item => Unescape(ResolveText(item.Value))).ToArray();
        }

        public int GetColor(int id)
        {
            var name = GetName(id, "color");
            // Only the framework colors listed in FrameworkColors resolve. Any other "android:"
            // color throws NotFoundException here, unlike on a device.
            if (FrameworkColors.TryGetValue(name, out var argb)) return argb;
            return ParseColor(ResolveText(GetValueElement(id, "color").Value.Trim()));
        }

        public float GetDimension(int id)
        {
            var text = ResolveText(GetValueElement(id, "dimen").Value.Trim());
            // The unit after the number (dp, sp, px ...) is dropped and the number is returned as
            // written, so "16dp" gives 16. Android's getDimension scales dp and sp to pixels by
            // the display density.
            var number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return float.Parse(number, CultureInfo.InvariantCulture);
        }

        public int GetInteger(int id) => int.Parse(ResolveText(GetValueElement(id, "integer").Value.Trim()), CultureInfo.InvariantCulture);

        public bool GetBoolean(int id) => ResolveText(GetValueElement(id, "bool").Value.Trim()) == "true";

        /// <summary>Resolves a resource reference ("@string/x", "@android:string/ok", "@color/x" ...) to its text; other text is returned as it is.</summary>
        public string ResolveText(string value)
        {
            if (value == null || value.Length < 2 || value[0] != '@' || value.StartsWith("@+")) return value;
            var (kind, name) = ParseReference(value);
            if (kind == null) return value;
            var id = GetId(kind, name);
            if (id == 0) throw new Resources.NotFoundException($"Resource {value} is not defined");
            switch (kind)
            {
                case "string": return GetString(id);
                case "color": return "#" + GetColor(id).ToString("X8");
                case "integer": return GetInteger(id).ToString(CultureInfo.InvariantCulture);
                case "bool": return GetBoolean(id) ? "true" : "false";
                case "dimen": return GetValueElement(id, "dimen").Value.Trim();
                default: return value;
            }
        }

        /// <summary>Splits "@kind/name" or "@android:kind/name" (names of framework resources come back as "android:name").</summary>
        public static (string Kind, string Name) ParseReference(string value)
        {
            if (value == null || value.Length < 2 || (value[0] != '@' && value[0] != '?')) return (null, null);
            var body = value.Substring(1).TrimStart('+');
            var framework = false;
            if (body.StartsWith("android:"))
            {
                framework = true;
                body = body.Substring("android:".Length);
            }
            var slash = body.IndexOf('/');
            if (slash < 0) return (null, null);
            var kind = body.Substring(0, slash);
            var name = body.Substring(slash + 1);
            if (name.StartsWith("android:"))
            {
                framework = true;
                name = name.Substring("android:".Length);
            }
            return (kind, framework ? "android:" + name : name);
        }

        /// <summary>The id for a "@kind/name" reference, or 0.</summary>
        public int ResolveId(string reference)
        {
            var (kind, name) = ParseReference(reference);
            if (kind == null) return 0;
            return kind == "id" && reference.StartsWith("@+") ? GetOrAddId(name) : GetId(kind, name);
        }

        public static int ParseColor(string text)
        {
            text = text.Trim();
            if (!text.StartsWith("#")) throw new ArgumentException("Unknown color " + text);
            var hex = text.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }
            var value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (hex.Length == 6) value |= 0xFF000000;
            return unchecked((int)value);
        }

        /// <summary>Android string escapes: surrounding quotes kept literally, \' \" \n \t \\ \@ \? and \uXXXX.</summary>
        public static string Unescape(string text)
        {
            if (text == null) return null;
            var sb = new StringBuilder();
            var quoted = false;
            var hadQuotes = false;
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    var n = text[++i];
                    switch (n)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            if (i + 4 < text.Length)
                            {
                                sb.Append((char)int.Parse(text.Substring(i + 1, 4), NumberStyles.HexNumber));
                                i += 4;
                            }
                            break;
                        default: sb.Append(n); break;
                    }
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                    hadQuotes = true;
                }
                else if (!quoted && char.IsWhiteSpace(c))
                {
                    if (sb.Length == 0 || sb[sb.Length - 1] != ' ') sb.Append(' ');
                }
                else
                {
                    sb.Append(c);
                }
            }
            return hadQuotes ? sb.ToString() : sb.ToString().Trim();
        }
    }
}
