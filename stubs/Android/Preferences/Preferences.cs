// Stand-in for Android.Preferences: PreferenceManager, PreferenceActivity built from Resources/xml/<name>.xml, Preference, ListPreference, SwitchPreference... (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>The app's default preferences file: &lt;package&gt;_preferences.</summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            return context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
        }

        /// <summary>Writes the android:defaultValue of every preference of the XML resource that has no value yet.</summary>
        public static void SetDefaultValues(Context context, int resId, bool readAgain)
        {
            // readAgain is ignored and the resource is inflated on every call; Android skips the
            // work when defaults were already set and readAgain is false.
            var screen = PreferenceInflater.Inflate(context, resId);
            screen.PersistDefaults();
        }
    }

    /// <summary>
    /// One setting. PerformClick does what a tap does: PreferenceClick, then the activity's OnPreferenceTreeClick, then the preference's own action.
    /// A preference with a Dependency is disabled while the preference of that key disables its dependents (a two-state one that is off).
    /// </summary>
    [Register("android/preference/Preference")]
    public class Preference : Java.Lang.Object
    {
        private readonly List<Preference> _dependents = new List<Preference>();
        private bool _enabled = true;
        private bool _dependencyMet = true;

        public Preference(Context context)
        {
            Context = context;
        }

        public Preference(Context context, Android.Util.IAttributeSet attrs)
            : this(context)
        {
        }

        public Context Context { get; }
        public string Key { get; set; }
        public string Title { get; set; }
        public Java.Lang.ICharSequence TitleFormatted { get => Title == null ? null : new Java.Lang.String(Title); set => Title = value?.ToString(); }
        public string Summary { get; set; }
        public Java.Lang.ICharSequence SummaryFormatted { get => Summary == null ? null : new Java.Lang.String(Summary); set => Summary = value?.ToString(); }
        public bool Enabled
        {
            get => _enabled && _dependencyMet;
            set
            {
                _enabled = value;
                NotifyDependencyChange(ShouldDisableDependents());
            }
        }

        public bool Selectable { get; set; } = true;
        public bool Persistent { get; set; } = true;
        public bool ShouldDisableView { get; set; } = true;
        public string Dependency { get; set; }
        public int Order { get; set; }
        public Intent Intent { get; set; }
        public string Fragment { get; set; }
        public object DefaultValue { get; set; }
        public PreferenceGroup Parent { get; internal set; }
        public ISharedPreferences SharedPreferences => PreferenceManager.GetDefaultSharedPreferences(Context);
        public bool HasKey => !string.IsNullOrEmpty(Key);
        internal PreferenceActivity OwnerActivity { get; set; }

        public event EventHandler<PreferenceClickEventArgs> PreferenceClick;
        public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;

        public void SetTitle(int resId) => Title = Context.GetString(resId);
        public void SetSummary(int resId) => Summary = Context.GetString(resId);
        public void SetDefaultValue(Java.Lang.Object value) => DefaultValue = Java.Lang.Object.ToManaged(value);

        public virtual bool ShouldDisableDependents() => !Enabled;

        /// <summary>Tells the preferences that depend on this one whether they are to be disabled.</summary>
        public virtual void NotifyDependencyChange(bool disableDependents)
        {
            foreach (var dependent in _dependents) dependent.OnDependencyChanged(this, disableDependents);
        }

        public virtual void OnDependencyChanged(Preference dependency, bool disableDependent)
        {
            _dependencyMet = !disableDependent;
            NotifyDependencyChange(ShouldDisableDependents());
        }

        /// <summary>Joins this preference to the one its Dependency names, and takes that one's state.</summary>
        internal void RegisterDependency(PreferenceGroup screen)
        {
            if (string.IsNullOrEmpty(Dependency)) return;
            // Android throws IllegalStateException for a missing dependency; this stub throws
            // InvalidOperationException.
            var dependency = screen.FindPreference(Dependency) ?? throw new InvalidOperationException($"Dependency \"{Dependency}\" not found for preference \"{Key}\"");
            dependency._dependents.Add(this);
            OnDependencyChanged(dependency, dependency.ShouldDisableDependents());
        }

        /// <summary>Taps the preference (only when enabled and selectable); returns whether the tap was handled.</summary>
        public bool PerformClick()
        {
            if (!Enabled || !Selectable) return false;
            ActivityHost.Enter();
            var handled = false;
            if (PreferenceClick != null)
            {
                var args = new PreferenceClickEventArgs(true, this);
                PreferenceClick(this, args);
                handled = args.Handled;
            }
            if (!handled && OwnerActivity != null)
            {
                handled = OwnerActivity.OnPreferenceTreeClick(OwnerActivity.PreferenceScreen, this);
            }
            // Android calls onClick first on every enabled tap, before the click listener and the
            // activity, and skips only the Intent start when one of them handles it; here a
            // handled tap skips OnClick, so a checkbox does not toggle and no dialog opens.
            if (!handled)
            {
                OnClick();
            }
            ActivityHost.RunPending();
            return handled;
        }

        protected virtual void OnClick()
        {
            if (Intent != null) Context.StartActivity(Intent);
        }

        /// <summary>Asks the PreferenceChange handlers; true when the new value may be kept.</summary>
        public bool CallChangeListener(Java.Lang.Object newValue)
        {
            if (PreferenceChange == null) return true;
            var args = new PreferenceChangeEventArgs(true, this, newValue);
            PreferenceChange(this, args);
            return args.Handled;
        }

        protected bool PersistString(string value)
        {
            if (!Persistent || !HasKey) return false;
            SharedPreferences.Edit().PutString(Key, value).Commit();
            return true;
        }

        protected bool PersistBoolean(bool value)
        {
            if (!Persistent || !HasKey) return false;
            SharedPreferences.Edit().PutBoolean(Key, value).Commit();
            return true;
        }

        protected string GetPersistedString(string defaultReturnValue) => HasKey ? SharedPreferences.GetString(Key, defaultReturnValue) : defaultReturnValue;

        protected bool GetPersistedBoolean(bool defaultReturnValue) => HasKey ? SharedPreferences.GetBoolean(Key, defaultReturnValue) : defaultReturnValue;

        /// <summary>Called when the preference joins the screen: a preference with no stored value stores its default.</summary>
        internal virtual void AttachedToHierarchy()
        {
        }

        internal virtual void PersistDefaults()
        {
            AttachedToHierarchy();
        }

        public override string ToString() => GetType().Name + "{" + Key + ": " + Title + "}";

        public class PreferenceClickEventArgs : EventArgs
        {
            public PreferenceClickEventArgs(bool handled, Preference preference) { Handled = handled; Preference = preference; }
            public bool Handled { get; set; }
            public Preference Preference { get; }
        }

        public class PreferenceChangeEventArgs : EventArgs
        {
            public PreferenceChangeEventArgs(bool handled, Preference preference, Java.Lang.Object newValue) { Handled = handled; Preference = preference; NewValue = newValue; }
            public bool Handled { get; set; }
            public Preference Preference { get; }
            public Java.Lang.Object NewValue { get; }
        }
    }

    [Register("android/preference/PreferenceGroup")]
    public abstract class PreferenceGroup : Preference
    {
        private readonly List<Preference> _children = new List<Preference>();

        protected PreferenceGroup(Context context) : base(context) { }

        public int PreferenceCount => _children.Count;
        public Preference GetPreference(int index) => _children[index];

        public bool AddPreference(Preference preference)
        {
            // Order is ignored and children keep the order they were added in, and an already
            // added preference is added again; Android sorts by Order and returns without change
            // for a child it already holds.
            _children.Add(preference);
            preference.Parent = this;
            preference.OwnerActivity = OwnerActivity;
            preference.AttachedToHierarchy();
            return true;
        }

        public bool RemovePreference(Preference preference) => _children.Remove(preference);
        public void RemoveAll() => _children.Clear();

        public Preference FindPreference(string key)
        {
            // Only the children are searched; Android's PreferenceGroup also returns itself when
            // its own key matches.
            foreach (var child in _children)
            {
                if (child.Key == key) return child;
                if (child is PreferenceGroup group)
                {
                    var found = group.FindPreference(key);
                    if (found != null) return found;
                }
            }
            return null;
        }

        public Preference FindPreference(Java.Lang.ICharSequence key) => FindPreference(key?.ToString());

        /// <summary>Every preference below this group (a host-side convenience).</summary>
        public IEnumerable<Preference> AllPreferences()
        {
            foreach (var child in _children)
            {
                yield return child;
                if (child is PreferenceGroup group)
                {
                    foreach (var nested in group.AllPreferences()) yield return nested;
                }
            }
        }

        internal void SetOwner(PreferenceActivity activity)
        {
            OwnerActivity = activity;
            foreach (var child in _children)
            {
                child.OwnerActivity = activity;
                (child as PreferenceGroup)?.SetOwner(activity);
            }
        }

        internal override void PersistDefaults()
        {
            foreach (var child in _children) child.PersistDefaults();
        }
    }

    [Register("android/preference/PreferenceScreen")]
    public sealed class PreferenceScreen : PreferenceGroup
    {
        internal PreferenceScreen(Context context) : base(context) { }

        /// <summary>The dialog a nested screen opens in (none in the stand-in).</summary>
        public Dialog Dialog => null;
    }

    [Register("android/preference/PreferenceCategory")]
    public class PreferenceCategory : PreferenceGroup
    {
        /// <summary>
        /// Enabled stays true here, so a category can be clicked; Android's PreferenceCategory
        /// always reports itself disabled.
        /// </summary>
        public PreferenceCategory(Context context) : base(context) { }
    }

    /// <summary>A checked/unchecked setting stored as a boolean; a tap toggles it (if PreferenceChange allows).</summary>
    [Register("android/preference/TwoStatePreference")]
    public abstract class TwoStatePreference : Preference
    {
        private bool _checked;

        protected TwoStatePreference(Context context) : base(context) { }

        public string SummaryOn { get; set; }
        public string SummaryOff { get; set; }

        public bool Checked
        {
            get => _checked;
            set
            {
                _checked = value;
                PersistBoolean(value);
                NotifyDependencyChange(ShouldDisableDependents());
            }
        }

        /// <summary>
        /// android:disableDependentsState is not supported, so dependents are disabled only while
        /// unchecked; Android can reverse that.
        /// </summary>
        public override bool ShouldDisableDependents() => !Checked || base.ShouldDisableDependents();

        protected override void OnClick()
        {
            var newValue = !Checked;
            if (CallChangeListener(newValue)) Checked = newValue;
        }

        internal override void AttachedToHierarchy()
        {
            if (HasKey && SharedPreferences.Contains(Key))
            {
                _checked = GetPersistedBoolean(false);
            }
            else if (DefaultValue is bool b)
            {
                Checked = b;
            }
        }
    }

    [Register("android/preference/CheckBoxPreference")]
    public class CheckBoxPreference : TwoStatePreference
    {
        public CheckBoxPreference(Context context) : base(context) { }
    }

    [Register("android/preference/SwitchPreference")]
    public class SwitchPreference : TwoStatePreference
    {
        public SwitchPreference(Context context) : base(context) { }
        public string SwitchTextOn { get; set; }
        public string SwitchTextOff { get; set; }
    }

    /// <summary>A setting with a text value; a tap opens an edit dialog (the host fills its EditText and presses positive).</summary>
    [Register("android/preference/EditTextPreference")]
    public class EditTextPreference : Preference
    {
        private string _text;

        public EditTextPreference(Context context) : base(context)
        {
            EditText = new EditText(context);
        }

        public EditText EditText { get; }

        public string Text
        {
            get => _text;
            set
            {
                // Empty text does not disable dependents here; Android's EditTextPreference
                // disables them while its text is empty.
                _text = value;
                PersistString(value);
            }
        }

        protected override void OnClick()
        {
            EditText.Text = Text ?? string.Empty;
            new AlertDialog.Builder(Context)
                .SetTitle(Title)
                .SetView(EditText)
                .SetPositiveButton(Android.Resource.String.Ok, (s, e) =>
                {
                    var value = EditText.Text;
                    if (CallChangeListener(value)) Text = value;
                })
                .SetNegativeButton(Android.Resource.String.Cancel, (s, e) => { })
                .Show();
        }

        internal override void AttachedToHierarchy()
        {
            if (HasKey && SharedPreferences.Contains(Key)) _text = GetPersistedString(null);
            else if (DefaultValue is string s) Text = s;
        }
    }

    /// <summary>A setting chosen from entries (shown texts) and entry values (stored strings); a tap opens a single-choice dialog.</summary>
    [Register("android/preference/ListPreference")]
    public class ListPreference : Preference
    {
        private string _value;

        public ListPreference(Context context) : base(context) { }

        public string DialogTitle { get; set; }

        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                PersistString(value);
            }
        }

        internal string[] EntriesArray { get; set; } = new string[0];
        internal string[] EntryValuesArray { get; set; } = new string[0];

        public string[] GetEntries() => EntriesArray.ToArray();
        public string[] GetEntryValues() => EntryValuesArray.ToArray();
        public Java.Lang.ICharSequence[] GetEntriesFormatted() => EntriesArray.Select(e => (Java.Lang.ICharSequence)new Java.Lang.String(e)).ToArray();
        public Java.Lang.ICharSequence[] GetEntryValuesFormatted() => EntryValuesArray.Select(e => (Java.Lang.ICharSequence)new Java.Lang.String(e)).ToArray();
        public void SetEntries(string[] entries) => EntriesArray = entries ?? new string[0];
        public void SetEntries(int entriesResId) => EntriesArray = Context.Resources.GetStringArray(entriesResId);
        public void SetEntryValues(string[] entryValues) => EntryValuesArray = entryValues ?? new string[0];
        public void SetEntryValues(int entryValuesResId) => EntryValuesArray = Context.Resources.GetStringArray(entryValuesResId);
        public int FindIndexOfValue(string value) => value == null ? -1 : Array.IndexOf(EntryValuesArray, value);
        /// <summary>
        /// Summary is not formatted with this here; Android's ListPreference fills a %s in its
        /// summary with the current entry.
        /// </summary>
        public string Entry => FindIndexOfValue(_value) is int i && i >= 0 && i < EntriesArray.Length ? EntriesArray[i] : null;
        public void SetValueIndex(int index) => Value = EntryValuesArray[index];

        protected override void OnClick()
        {
            new AlertDialog.Builder(Context)
                .SetTitle(DialogTitle ?? Title)
                .SetSingleChoiceItems(EntriesArray, FindIndexOfValue(_value), (sender, e) =>
                {
                    var value = EntryValuesArray[e.Which];
                    ((Dialog)sender).Dismiss();
                    if (CallChangeListener(value)) Value = value;
                })
                .SetNegativeButton(Android.Resource.String.Cancel, (s, e) => { })
                .Show();
        }

        internal override void AttachedToHierarchy()
        {
            if (HasKey && SharedPreferences.Contains(Key)) _value = GetPersistedString(null);
            else if (DefaultValue is string s) Value = s;
        }
    }

    /// <summary>Builds a preference tree from Resources/xml/&lt;name&gt;.xml.</summary>
    internal static class PreferenceInflater
    {
        public static PreferenceScreen Inflate(Context context, int xmlResId, PreferenceActivity owner = null)
        {
            var table = AppState.Current.Table;
            var document = table.LoadXml(xmlResId, "xml");
            var screen = new PreferenceScreen(context);
            screen.SetOwner(owner);
            Fill(context, table, document.Root, screen, screen);
            foreach (var preference in screen.AllPreferences()) preference.RegisterDependency(screen);
            return screen;
        }

        private static void Fill(Context context, ResourceTable table, XElement element, Preference preference, PreferenceScreen screen)
        {
            var android = ResourceTable.AndroidNs;
            string A(string name) => (string)element.Attribute(android + name);
            string T(string name) => A(name) is string v ? table.ResolveText(v) : null;
            preference.Key = A("key");
            preference.Title = T("title");
            preference.Summary = T("summary");
            preference.Dependency = A("dependency");
            if (A("enabled") == "false") preference.Enabled = false;
            if (A("selectable") == "false") preference.Selectable = false;
            if (A("persistent") == "false") preference.Persistent = false;
            if (T("defaultValue") is string defaultValue)
            {
                preference.DefaultValue = preference is TwoStatePreference ? (object)(defaultValue == "true") : defaultValue;
            }
            if (preference is TwoStatePreference twoState)
            {
                twoState.SummaryOn = T("summaryOn");
                twoState.SummaryOff = T("summaryOff");
            }
            if (preference is ListPreference list)
            {
                list.DialogTitle = T("dialogTitle");
                if (A("entries") is string entries) list.SetEntries(table.ResolveId(entries));
                if (A("entryValues") is string values) list.SetEntryValues(table.ResolveId(values));
            }
            if (preference is PreferenceGroup group)
            {
                foreach (var childElement in element.Elements())
                {
                    var child = Create(context, childElement.Name.LocalName);
                    if (child == null) continue;
                    child.OwnerActivity = screen.OwnerActivity;
                    Fill(context, table, childElement, child, screen);
                    group.AddPreference(child);
                }
            }
        }

        private static Preference Create(Context context, string tag)
        {
            switch (tag.Split('.').Last())
            {
                case "PreferenceCategory": return new PreferenceCategory(context);
                case "PreferenceScreen": return new PreferenceScreen(context);
                case "CheckBoxPreference": return new CheckBoxPreference(context);
                case "SwitchPreference": return new SwitchPreference(context);
                case "ListPreference": return new ListPreference(context);
                case "EditTextPreference": return new EditTextPreference(context);
                case "Preference": return new Preference(context);
                // The intent child is dropped, so the enclosing preference's Intent stays unset;
                // Android builds that Intent from it.
                case "intent": return null;
                // An unknown tag becomes a plain Preference; Android inflates the named class or
                // throws InflateException.
                default: return new Preference(context);
            }
        }
    }

    [Register("android/app/ListActivity")]
    public class ListActivity : Activity
    {
        /// <summary>
        /// Null until ListAdapter is set; Android's getListView creates the list on first use.
        /// </summary>
        public ListView ListView { get; private set; }
        public IListAdapter ListAdapter { get => ListView?.Adapter; set => EnsureList().Adapter = value; }

        private ListView EnsureList()
        {
            if (ListView == null)
            {
                ListView = FindViewById<ListView>(Android.Resource.Id.List) ?? new ListView(this) { Id = Android.Resource.Id.List };
                if (ListView.Parent == null) SetContentView(ListView);
            }
            return ListView;
        }

        /// <summary>
        /// Nothing in this class routes the list's item clicks here; Android's ListActivity calls
        /// it for each tapped item.
        /// </summary>
        protected virtual void OnListItemClick(ListView l, View v, int position, long id) { }
    }

    /// <summary>An activity showing preferences from an XML resource; FindPreference reaches them.</summary>
    [Register("android/preference/PreferenceActivity")]
    public class PreferenceActivity : ListActivity
    {
        private PreferenceScreen _screen;

        public PreferenceScreen PreferenceScreen
        {
            get => _screen;
            set
            {
                _screen = value;
                _screen?.SetOwner(this);
            }
        }

        [Obsolete("deprecated")]
        public void AddPreferencesFromResource(int preferencesResId)
        {
            var screen = PreferenceInflater.Inflate(this, preferencesResId, this);
            if (_screen == null)
            {
                PreferenceScreen = screen;
            }
            else
            {
                for (var i = 0; i < screen.PreferenceCount; i++) _screen.AddPreference(screen.GetPreference(i));
                _screen.SetOwner(this);
            }
        }

        [Obsolete("deprecated")]
        public Preference FindPreference(string key) => _screen?.FindPreference(key);

        public Preference FindPreference(Java.Lang.ICharSequence key) => _screen?.FindPreference(key?.ToString());

        [Obsolete("deprecated")]
        public virtual bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference) => false;
    }
}
