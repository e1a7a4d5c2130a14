// Stand-in for Android's shared preferences: ISharedPreferences kept in an XML file in the app's data folder (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        ISharedPreferencesEditor Edit();
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    /// <summary>One preferences file; one instance per file in a process, as on a device.</summary>
    internal sealed class SharedPreferencesFile : ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferencesFile> _open = new Dictionary<string, SharedPreferencesFile>();
        private readonly object _lock = new object();
        private readonly string _path;
        private readonly Dictionary<string, object> _values;
        /// <summary>
        /// Listeners are held by strong references here. Android keeps them weakly, so there a
        /// listener the app no longer refers to can stop being called.
        /// </summary>
        private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        private SharedPreferencesFile(string path)
        {
            _path = path;
            _values = Load(path);
        }

        public static ISharedPreferences Open(string path)
        {
            path = Path.GetFullPath(path);
            lock (_open)
            {
                if (!_open.TryGetValue(path, out var prefs))
                {
                    prefs = new SharedPreferencesFile(path);
                    _open[path] = prefs;
                }
                return prefs;
            }
        }

        /// <summary>Forgets the loaded files (a new process), so the next open reads the disk again.</summary>
        internal static void ForgetAll()
        {
            lock (_open)
            {
                _open.Clear();
            }
        }

        public IDictionary<string, object> All
        {
            get { lock (_lock) return new Dictionary<string, object>(_values); }
        }

        public bool Contains(string key)
        {
            lock (_lock) return _values.ContainsKey(key);
        }

        private T Get<T>(string key, T defValue)
        {
            lock (_lock)
            {
                if (!_values.TryGetValue(key, out var value) || value == null)
                {
                    return defValue;
                }
                if (value is T typed)
                {
                    return typed;
                }
                throw new InvalidCastException($"{value.GetType().Name} cannot be cast to {typeof(T).Name} (preference \"{key}\")");
            }
        }

        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);

        public ICollection<string> GetStringSet(string key, ICollection<string> defValues)
        {
            var set = Get<HashSet<string>>(key, null);
            return set == null ? defValues : new HashSet<string>(set);
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            lock (_lock)
            {
                if (!_listeners.Contains(listener)) _listeners.Add(listener);
            }
        }

        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            lock (_lock) _listeners.Remove(listener);
        }

        private void Apply(Dictionary<string, object> puts, bool clear)
        {
            var changed = new List<string>();
            ISharedPreferencesOnSharedPreferenceChangeListener[] listeners;
            lock (_lock)
            {
                if (clear && _values.Count > 0)
                {
                    changed.AddRange(_values.Keys);
                    _values.Clear();
                }
                foreach (var pair in puts)
                {
                    if (pair.Value == null)
                    {
                        if (_values.Remove(pair.Key)) changed.Add(pair.Key);
                    }
                    else if (!_values.TryGetValue(pair.Key, out var old) || !ValueEquals(old, pair.Value))
                    {
                        _values[pair.Key] = pair.Value;
                        changed.Add(pair.Key);
                    }
                }
                Save();
                listeners = _listeners.ToArray();
            }
            foreach (var key in changed.Distinct())
            {
                foreach (var listener in listeners)
                {
                    // Listeners run on the thread that commits, right after the file is written.
                    // Android delivers this callback on the main thread.
                    listener.OnSharedPreferenceChanged(this, key);
                }
            }
        }

        private static bool ValueEquals(object a, object b)
        {
            if (a is HashSet<string> sa && b is HashSet<string> sb) return sa.SetEquals(sb);
            return Equals(a, b);
        }

        private void Save()
        {
            var root = new XElement("map");
            foreach (var pair in _values.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                switch (pair.Value)
                {
                    case string s:
                        root.Add(new XElement("string", new XAttribute("name", pair.Key), s));
                        break;
                    case bool b:
                        root.Add(new XElement("boolean", new XAttribute("name", pair.Key), new XAttribute("value", b ? "true" : "false")));
                        break;
                    case int i:
                        root.Add(new XElement("int", new XAttribute("name", pair.Key), new XAttribute("value", i.ToString(CultureInfo.InvariantCulture))));
                        break;
                    case long l:
                        root.Add(new XElement("long", new XAttribute("name", pair.Key), new XAttribute("value", l.ToString(CultureInfo.InvariantCulture))));
                        break;
                    case float f:
                        root.Add(new XElement("float", new XAttribute("name", pair.Key), new XAttribute("value", f.ToString("R", CultureInfo.InvariantCulture))));
                        break;
                    case HashSet<string> set:
                        root.Add(new XElement("set", new XAttribute("name", pair.Key), set.Select(v => new XElement("string", v))));
                        break;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            var temp = _path + ".tmp";
            new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Save(temp);
            File.Move(temp, _path, true);
        }

        private static Dictionary<string, object> Load(string path)
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return values;
            }
            foreach (var element in XDocument.Load(path).Root.Elements())
            {
                var name = (string)element.Attribute("name");
                var value = (string)element.Attribute("value");
                switch (element.Name.LocalName)
                {
                    case "string": values[name] = element.Value; break;
                    case "boolean": values[name] = value == "true"; break;
                    case "int": values[name] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "long": values[name] = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case "float": values[name] = float.Parse(value, CultureInfo.InvariantCulture); break;
                    case "set": values[name] = new HashSet<string>(element.Elements("string").Select(e => e.Value)); break;
                }
            }
            return values;
        }

        private sealed class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferencesFile _owner;
            private readonly Dictionary<string, object> _puts = new Dictionary<string, object>();
            private bool _clear;

            public Editor(SharedPreferencesFile owner)
            {
                _owner = owner;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                _puts[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values == null ? null : new HashSet<string>(values));
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);

            public ISharedPreferencesEditor Clear()
            {
                _clear = true;
                return this;
            }

            public bool Commit()
            {
                _owner.Apply(new Dictionary<string, object>(_puts), _clear);
                _puts.Clear();
                _clear = false;
                // Returns true whenever it returns. A failed write throws out of Save instead of
                // giving false, as Android's commit does.
                return true;
            }

            public void Apply()
            {
                // Writes to disk at once on the calling thread, just as Commit does. Android's
                // apply updates memory at once but writes to disk asynchronously.
                Commit();
            }
        }
    }
}
