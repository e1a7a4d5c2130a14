// Stand-in for Android's LayoutInflater: builds views from Resources/layout/<name>.xml, resolving element names to view classes of Mono.Android and of the loaded assemblies (Mono.Android is not on this machine).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }
        public InflateException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Builds the views of a layout resource. The id is named through the app's Resource class and
    /// the file &lt;app folder&gt;/Resources/layout/&lt;name&gt;.xml is read (a missing one throws
    /// Resources.NotFoundException, as a screen without its layout fails on a device). An element
    /// name is a framework class (TextView), or a dotted name whose last part is the class name
    /// (Mvx.MvxListView, a.b.BindableViewPager): Mono.Android's classes come first, then those of
    /// every loaded assembly; the class is built with (Context, IAttributeSet) or (Context). The
    /// element's attributes are then applied (android:id, text, hint, visibility, enabled, checked,
    /// orientation, entries, src ...), and the views keep their IAttributeSet (View.Attributes) for
    /// attributes such as local:MvxBind. &lt;include&gt; and &lt;merge&gt; work as on a device.
    /// </summary>
    [Register("android/view/LayoutInflater")]
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly ConcurrentDictionary<string, Type> _types = new ConcurrentDictionary<string, Type>();

        public LayoutInflater(Context context)
        {
            Context = context;
        }

        protected LayoutInflater(LayoutInflater original, Context newContext)
        {
            Context = newContext;
            Factory = original.Factory;
            Factory2 = original.Factory2;
        }

        public Context Context { get; }
        public IFactory Factory { get; set; }
        public IFactory2 Factory2 { get; set; }

        public static LayoutInflater From(Context context)
        {
            if (context is Android.App.Activity activity) return activity.LayoutInflater;
            return new LayoutInflater(context);
        }

        public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(this, newContext);

        public void SetFactory(IFactory factory) => Factory = factory;
        public void SetFactory2(IFactory2 factory) => Factory2 = factory;

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var table = AppState.Current.Table;
            View view;
            // Framework layouts are built in code here instead of read from platform XML. The
            // two-line items become a vertical LinearLayout holding text1 and text2, where Android
            // uses a TwoLineListItem. The choice layouts become a CheckedTextView, and any other
            // framework id becomes a lone TextView with id text1.
            if (table.IsFramework(resource))
            {
                view = FrameworkLayout(resource);
            }
            else
            {
                var document = table.LoadXml(resource, "layout");
                var element = document.Root;
                var name = table.GetName(resource, "layout");
                if (element.Name.LocalName == "merge")
                {
                    if (root == null || !attachToRoot)
                    {
                        throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                    }
                    InflateChildren(element, root, name);
                    return root;
                }
                view = CreateViewFromTag(element, root, name);
                if (element.HasElements)
                {
                    InflateChildren(element, view, name);
                }
                view.FinishInflate();
            }
            if (root != null)
            {
                // ApplyAttributes already gives any element with layout_width or layout_height a
                // plain ViewGroup.LayoutParams, so the root's GenerateLayoutParams runs here only
                // when both are absent. On Android the root always builds its own LayoutParams
                // subclass from the attributes, which keeps margins, weight and gravity. A view
                // inflated with a null root also gets LayoutParams here, which Android does not
                // give it.
                if (view.LayoutParameters == null) view.LayoutParameters = root.GenerateLayoutParams(view.Attributes);
                if (attachToRoot)
                {
                    root.AddView(view);
                    return root;
                }
            }
            return view;
        }

        private View FrameworkLayout(int resource)
        {
            switch (resource)
            {
                case Android.Resource.Layout.SimpleListItem2:
                case Android.Resource.Layout.TwoLineListItem:
                    var two = new LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
                    two.AddView(new TextView(Context) { Id = Android.Resource.Id.Text1 });
                    two.AddView(new TextView(Context) { Id = Android.Resource.Id.Text2 });
                    return two;
                case Android.Resource.Layout.SimpleListItemSingleChoice:
                case Android.Resource.Layout.SimpleListItemMultipleChoice:
                case Android.Resource.Layout.SimpleListItemChecked:
                case Android.Resource.Layout.SelectDialogSingleChoice:
                case Android.Resource.Layout.SelectDialogMultiChoice:
                    return new CheckedTextView(Context) { Id = Android.Resource.Id.Text1 };
                default:
                    return new TextView(Context) { Id = Android.Resource.Id.Text1 };
            }
        }

        private void InflateChildren(XElement parentElement, View parentView, string layoutName)
        {
            foreach (var element in parentElement.Elements())
            {
                var tag = element.Name.LocalName;
                if (tag == "requestFocus")
                {
                    parentView.RequestFocus();
                    continue;
                }
                if (!(parentView is ViewGroup group))
                {
                    throw new InflateException($"{Where(element, layoutName)}: {parentView.GetType().Name} cannot hold child views ({tag})");
                }
                if (tag == "include")
                {
                    Include(element, group, layoutName);
                    continue;
                }
                if (tag == "merge")
                {
                    throw new InflateException($"{Where(element, layoutName)}: <merge /> must be the root element");
                }
                var view = CreateViewFromTag(element, group, layoutName);
                if (element.HasElements)
                {
                    InflateChildren(element, view, layoutName);
                }
                view.FinishInflate();
                if (view.LayoutParameters == null) view.LayoutParameters = group.GenerateLayoutParams(view.Attributes);
                group.AddView(view);
            }
        }

        private void Include(XElement element, ViewGroup parent, string layoutName)
        {
            var table = AppState.Current.Table;
            var layout = (string)element.Attribute("layout");
            var id = layout == null ? 0 : table.ResolveId(layout);
            if (id == 0)
            {
                throw new InflateException($"{Where(element, layoutName)}: You must specify a valid layout reference. The layout ID {layout} is not valid.");
            }
            var document = table.LoadXml(id, "layout");
            var includedName = table.GetName(id, "layout");
            if (document.Root.Name.LocalName == "merge")
            {
                InflateChildren(document.Root, parent, includedName);
                return;
            }
            var view = CreateViewFromTag(document.Root, parent, includedName);
            if (document.Root.HasElements)
            {
                InflateChildren(document.Root, view, includedName);
            }
            view.FinishInflate();
            var overrides = new XmlAttributeSet(element, includedName);
            // Only android:id and android:visibility on the include tag override the included root
            // in this stub. Android also replaces the root's layout params when the include sets
            // both layout_width and layout_height.
            var idValue = overrides.GetAttributeValue(ResourceTable.AndroidNs.NamespaceName, "id");
            if (idValue != null) view.Id = table.ResolveId(idValue);
            var visibility = overrides.GetAttributeValue(ResourceTable.AndroidNs.NamespaceName, "visibility");
            if (visibility != null) view.Visibility = ParseVisibility(visibility);
            if (view.LayoutParameters == null) view.LayoutParameters = parent.GenerateLayoutParams(view.Attributes);
            parent.AddView(view);
        }

        private View CreateViewFromTag(XElement element, ViewGroup parent, string layoutName)
        {
            var name = element.Name.LocalName;
            if (name == "view")
            {
                name = (string)element.Attribute("class") ?? throw new InflateException($"{Where(element, layoutName)}: <view> needs a class attribute");
            }
            // This stub always throws for a fragment element. On Android, the Activity's own
            // factory creates fragments named in a layout.
            if (name == "fragment")
            {
                throw new InflateException($"{Where(element, layoutName)}: <fragment> elements are not supported by the stand-in; add fragments with a FragmentTransaction");
            }
            var attrs = new XmlAttributeSet(element, layoutName);
            View view;
            try
            {
                view = Factory2?.OnCreateView(parent, name, Context, attrs)
                    ?? Factory?.OnCreateView(name, Context, attrs)
                    ?? (Context as IFactory)?.OnCreateView(name, Context, attrs)
                    ?? OnCreateView(parent, name, attrs);
            }
            catch (InflateException)
            {
                throw;
            }
            catch (Resources.NotFoundException)
            {
                throw;
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException tie && tie.InnerException != null ? tie.InnerException : e;
                throw new InflateException($"{Where(element, layoutName)}: Error inflating class {name}: {inner.Message}", inner);
            }
            if (view.Attributes == null) view.Attributes = attrs;
            ApplyAttributes(view, attrs);
            return view;
        }

        protected virtual View OnCreateView(View parent, string name, IAttributeSet attrs) => OnCreateView(name, attrs);

        protected virtual View OnCreateView(string name, IAttributeSet attrs) => CreateView(name, null, attrs);

        /// <summary>Builds the view class for a layout element name (simple or dotted).</summary>
        public View CreateView(string name, string prefix, IAttributeSet attrs)
        {
            var type = ResolveViewType(name);
            if (type == null)
            {
                throw new InflateException($"{attrs?.PositionDescription}: Error inflating class {name}: no view class of that name is loaded");
            }
            // Android requires the (Context, IAttributeSet) constructor and fails without it. This
            // stub falls back to a (Context) constructor.
            var withAttrs = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
            View view;
            if (withAttrs != null)
            {
                view = (View)withAttrs.Invoke(new object[] { Context, attrs });
            }
            else
            {
                var plain = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context) }, null)
                    ?? throw new InflateException($"{attrs?.PositionDescription}: Error inflating class {name}: {type.FullName} has no (Context, IAttributeSet) or (Context) constructor");
                view = (View)plain.Invoke(new object[] { Context });
            }
            view.Attributes = attrs;
            return view;
        }

        /// <summary>The view class for a layout element name, or null.</summary>
        public static Type ResolveViewType(string name)
        {
            if (_types.TryGetValue(name, out var known)) return known;
            var found = FindViewType(name);
            if (found != null) _types[name] = found;
            return found;
        }

        private static Type FindViewType(string name)
        {
            var simple = name.Split('.').Last();
            var android = typeof(View).Assembly;
            var assemblies = LoadedAssemblies().ToList();
            bool IsView(Type t) => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition;
            IEnumerable<Type> Types(Assembly a)
            {
                try
                {
                    return a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    return e.Types.Where(t => t != null);
                }
            }
            var all = assemblies.SelectMany(Types).Where(IsView).ToList();
            // A dotted name whose package matches no class still resolves here through its last
            // part, even ignoring case. Android loads only the exact class name and fails
            // otherwise.
            var found = all.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))
                ?? all.Where(t => t.Assembly == android).FirstOrDefault(t => t.Name == simple)
                ?? all.FirstOrDefault(t => t.Name == simple)
                ?? all.FirstOrDefault(t => string.Equals(t.Name, simple, StringComparison.OrdinalIgnoreCase));
            return found;
        }

        private static IEnumerable<Assembly> LoadedAssemblies()
        {
            var seen = new HashSet<string>();
            var list = new List<Assembly>();
            void Add(Assembly a)
            {
                if (a == null || a.IsDynamic || !seen.Add(a.FullName)) return;
                list.Add(a);
            }
            Add(typeof(View).Assembly);
            var app = AppState.Current?.AppAssembly;
            Add(app);
            if (app != null)
            {
                foreach (var reference in app.GetReferencedAssemblies())
                {
                    try
                    {
                        Add(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) Add(a);
            var android = typeof(View).Assembly.GetName().Name;
            return list.Where(a => a == typeof(View).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == android));
        }

        private static string Where(XElement element, string layoutName)
        {
            var line = ((IXmlLineInfo)element).HasLineInfo() ? ((IXmlLineInfo)element).LineNumber : 0;
            return $"Binary XML file res/layout/{layoutName}.xml line #{line}";
        }

        internal static ViewStates ParseVisibility(string value)
        {
            switch (value)
            {
                case "gone": return ViewStates.Gone;
                case "invisible": return ViewStates.Invisible;
                default: return ViewStates.Visible;
            }
        }

        private static int ParseSize(string value)
        {
            switch (value)
            {
                case "match_parent":
                case "fill_parent": return ViewGroup.LayoutParams.MatchParent;
                case "wrap_content": return ViewGroup.LayoutParams.WrapContent;
            }
            // A dimension such as 16dp or 12sp becomes that many pixels here, with the unit
            // dropped and no density scaling. Android converts dp and sp through the display
            // metrics.
            var number = new string((value ?? string.Empty).TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var size) ? (int)size : ViewGroup.LayoutParams.WrapContent;
        }

        /// <summary>Applies the android: attributes a view's own constructor reads on a device.</summary>
        private void ApplyAttributes(View view, XmlAttributeSet attrs)
        {
            // This stub ignores attributes outside these checks, such as padding, margins,
            // textSize and style. On Android, the views read those attributes in their own
            // constructors.
            var table = AppState.Current.Table;
            string A(string name) => attrs.GetAttributeValue(ResourceTable.AndroidNs.NamespaceName, name);
            string Text(string name) => A(name) is string v ? table.ResolveText(v) : null;
            bool? Bool(string name) => Text(name) is string v ? v == "true" : (bool?)null;
            int? Int(string name) => Text(name) is string v && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : (int?)null;

            if (A("id") is string id) view.Id = table.ResolveId(id);
            if (A("tag") is string tag) view.Tag = new Java.Lang.String(table.ResolveText(tag));
            if (A("visibility") is string visibility) view.Visibility = ParseVisibility(visibility);
            if (Bool("enabled") is bool enabled) view.Enabled = enabled;
            if (Bool("focusable") is bool focusable) view.Focusable = focusable;
            if (Bool("clickable") is bool clickable) view.Clickable = clickable;
            if (Bool("longClickable") is bool longClickable) view.LongClickable = longClickable;
            if (Text("contentDescription") is string description) view.ContentDescription = description;
            if (A("layout_width") is string width || A("layout_height") is string)
            {
                view.LayoutParameters = new ViewGroup.LayoutParams(ParseSize(A("layout_width")), ParseSize(A("layout_height")));
            }
            if (A("background") is string background)
            {
                if (background.StartsWith("#") || background.StartsWith("@color/") || background.StartsWith("@android:color/"))
                {
                    view.SetBackgroundColor(new Color(ResourceTable.ParseColor(table.ResolveText(background))));
                }
                else if (background.StartsWith("@"))
                {
                    var resId = table.ResolveId(background);
                    if (resId != 0) view.SetBackgroundResource(resId);
                }
            }

            if (view is TextView text)
            {
                if (Int("maxLength") is int maxLength) text.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(maxLength) });
                if (Text("text") is string t) text.Text = t;
                if (Text("hint") is string hint) text.Hint = hint;
                if (Text("textColor") is string color && color.StartsWith("#")) text.SetTextColor(new Color(ResourceTable.ParseColor(color)));
                if (Bool("singleLine") == true) text.SetSingleLine(true);
                if (Int("lines") is int lines) text.SetLines(lines);
                if (Int("maxLines") is int maxLines) text.SetMaxLines(maxLines);
                if (Int("minLines") is int minLines) text.SetMinLines(minLines);
                if (A("inputType") is string inputType) text.InputType = ParseInputType(inputType);
                if (A("imeOptions") is string ime) text.ImeOptions = ParseIme(ime);
                if (A("gravity") is string gravity) text.Gravity = ParseGravity(gravity);
                if (Bool("textIsSelectable") is bool selectable) text.SetTextIsSelectable(selectable);
            }
            if (view is CompoundButton compound && Bool("checked") is bool isChecked) compound.Checked = isChecked;
            if (view is CheckedTextView checkedText && Bool("checked") is bool ctChecked) checkedText.Checked = ctChecked;
            if (view is ImageView image && A("src") is string src)
            {
                var resId = table.ResolveId(src);
                if (resId != 0) image.SetImageResource(resId);
            }
            if (view is LinearLayout linear)
            {
                if (A("orientation") is string orientation) linear.Orientation = orientation == "vertical" ? Android.Widget.Orientation.Vertical : Android.Widget.Orientation.Horizontal;
                if (A("gravity") is string gravity) linear.SetGravity(ParseGravity(gravity));
            }
            // Only "*" stretches columns here. A list of column indexes, which Android stretches
            // one by one, sets StretchAllColumns to false.
            if (view is TableLayout table2 && A("stretchColumns") != null) table2.StretchAllColumns = A("stretchColumns") == "*";
            if (view is ProgressBar progress)
            {
                if (Int("max") is int max) progress.Max = max;
                if (Int("progress") is int value) progress.Progress = value;
                if (Bool("indeterminate") is bool indeterminate) progress.Indeterminate = indeterminate;
            }
            if (view is GridView grid && A("numColumns") is string columns) grid.NumColumns = columns == "auto_fit" ? GridView.AutoFit : int.Parse(columns, CultureInfo.InvariantCulture);
            if (view is AbsListView list && A("choiceMode") is string choice)
            {
                list.ChoiceMode = choice == "singleChoice" ? ChoiceMode.Single : choice == "multipleChoice" ? ChoiceMode.Multiple : ChoiceMode.None;
            }
            if (view is Spinner spinner && Text("prompt") is string prompt) spinner.Prompt = prompt;
            if (view is ScrollView scroll && Bool("fillViewport") is bool fill) scroll.FillViewport = fill;
            if (A("entries") is string entries)
            {
                var entriesId = table.ResolveId(entries);
                var strings = Context.Resources.GetStringArray(entriesId);
                if (view is AbsSpinner abs)
                {
                    var adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerItem, strings);
                    adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    abs.Adapter = adapter;
                }
                else if (view is AbsListView absList)
                {
                    absList.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleListItem1, strings);
                }
            }
        }

        private static InputTypes ParseInputType(string value)
        {
            var result = InputTypes.Null;
            foreach (var part in value.Split('|').Select(p => p.Trim()))
            {
                switch (part)
                {
                    case "text": result |= InputTypes.ClassText; break;
                    case "textPassword": result |= InputTypes.ClassText | InputTypes.TextVariationPassword; break;
                    case "textVisiblePassword": result |= InputTypes.ClassText | InputTypes.TextVariationVisiblePassword; break;
                    case "textEmailAddress": result |= InputTypes.ClassText | InputTypes.TextVariationEmailAddress; break;
                    case "textPersonName": result |= InputTypes.ClassText | InputTypes.TextVariationPersonName; break;
                    case "textUri": result |= InputTypes.ClassText | InputTypes.TextVariationUri; break;
                    case "textMultiLine": result |= InputTypes.ClassText | InputTypes.TextFlagMultiLine; break;
                    case "textCapCharacters": result |= InputTypes.ClassText | InputTypes.TextFlagCapCharacters; break;
                    case "textCapWords": result |= InputTypes.ClassText | InputTypes.TextFlagCapWords; break;
                    case "textCapSentences": result |= InputTypes.ClassText | InputTypes.TextFlagCapSentences; break;
                    case "textNoSuggestions": result |= InputTypes.ClassText | InputTypes.TextFlagNoSuggestions; break;
                    case "number": result |= InputTypes.ClassNumber; break;
                    case "numberDecimal": result |= InputTypes.ClassNumber | InputTypes.NumberFlagDecimal; break;
                    case "numberSigned": result |= InputTypes.ClassNumber | InputTypes.NumberFlagSigned; break;
                    case "numberPassword": result |= InputTypes.ClassNumber | InputTypes.NumberVariationPassword; break;
                    case "phone": result |= InputTypes.ClassPhone; break;
                    case "date": result |= InputTypes.ClassDatetime | InputTypes.DatetimeVariationDate; break;
                    case "time": result |= InputTypes.ClassDatetime | InputTypes.DatetimeVariationTime; break;
                    case "datetime": result |= InputTypes.ClassDatetime; break;
                }
            }
            return result;
        }

        private static Android.Widget.ImeAction ParseIme(string value)
        {
            // Only the first part before a "|" is read, so a flag listed before the action
            // (flagNoExtractUi|actionDone) gives Unspecified here. Android combines every part.
            switch (value.Split('|')[0].Trim())
            {
                case "actionDone": return Android.Widget.ImeAction.Done;
                case "actionNext": return Android.Widget.ImeAction.Next;
                case "actionGo": return Android.Widget.ImeAction.Go;
                case "actionSearch": return Android.Widget.ImeAction.Search;
                case "actionSend": return Android.Widget.ImeAction.Send;
                default: return Android.Widget.ImeAction.Unspecified;
            }
        }

        private static GravityFlags ParseGravity(string value)
        {
            var result = GravityFlags.NoGravity;
            foreach (var part in value.Split('|').Select(p => p.Trim()))
            {
                switch (part)
                {
                    case "center": result |= GravityFlags.Center; break;
                    case "center_horizontal": result |= GravityFlags.CenterHorizontal; break;
                    case "center_vertical": result |= GravityFlags.CenterVertical; break;
                    case "left": result |= GravityFlags.Left; break;
                    case "right": result |= GravityFlags.Right; break;
                    case "top": result |= GravityFlags.Top; break;
                    case "bottom": result |= GravityFlags.Bottom; break;
                    case "start": result |= GravityFlags.Start; break;
                    case "end": result |= GravityFlags.End; break;
                    case "fill": result |= GravityFlags.Fill; break;
                }
            }
            return result;
        }

        public interface IFactory
        {
            View OnCreateView(string name, Context context, IAttributeSet attrs);
        }

        public interface IFactory2 : IFactory
        {
            View OnCreateView(View parent, string name, Context context, IAttributeSet attrs);
        }
    }

    /// <summary>The attributes of one layout element (namespaced names; app attributes match res-auto and res/&lt;package&gt; alike).</summary>
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        private const string ResAuto = "http://schemas.android.com/apk/res-auto";
        private const string ResPrefix = "http://schemas.android.com/apk/res/";
        private readonly List<XAttribute> _attributes;
        private readonly int _line;
        private readonly string _layoutName;

        public XmlAttributeSet(XElement element, string layoutName)
        {
            Element = element;
            _layoutName = layoutName;
            _attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
            _line = ((IXmlLineInfo)element).HasLineInfo() ? ((IXmlLineInfo)element).LineNumber : 0;
        }

        /// <summary>The XML element (tag name, attributes).</summary>
        public XElement Element { get; }

        public string ElementName => Element.Name.LocalName;

        public int AttributeCount => _attributes.Count;
        public string PositionDescription => $"Binary XML file res/layout/{_layoutName}.xml line #{_line}";
        public string IdAttribute => GetAttributeValue(ResourceTable.AndroidNs.NamespaceName, "id");
        public string GetAttributeName(int index) => _attributes[index].Name.LocalName;
        public string GetAttributeNamespace(int index) => _attributes[index].Name.NamespaceName;
        public string GetAttributeValue(int index) => _attributes[index].Value;

        private static bool IsAppNamespace(string ns) => ns == ResAuto || (ns.StartsWith(ResPrefix) && ns != ResourceTable.AndroidNs.NamespaceName);

        public string GetAttributeValue(string namespaceUri, string name)
        {
            foreach (var attribute in _attributes)
            {
                if (attribute.Name.LocalName != name) continue;
                var ns = attribute.Name.NamespaceName;
                if (namespaceUri == null || ns == namespaceUri || (IsAppNamespace(namespaceUri) && IsAppNamespace(ns)))
                {
                    return attribute.Value;
                }
            }
            return null;
        }

        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            var id = value == null ? 0 : AppState.Current.Table.ResolveId(value);
            return id == 0 ? defaultValue : id;
        }

        public int GetAttributeResourceValue(int index, int defaultValue)
        {
            var id = AppState.Current.Table.ResolveId(GetAttributeValue(index));
            return id == 0 ? defaultValue : id;
        }

        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            return value == null ? defaultValue : AppState.Current.Table.ResolveText(value) == "true";
        }

        public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            return value != null && int.TryParse(AppState.Current.Table.ResolveText(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        }

        public float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            return value != null && float.TryParse(AppState.Current.Table.ResolveText(value), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        }

        public int GetAttributeNameResource(int index) => AppState.Current.Table.GetId("attr", GetAttributeName(index));

        public override string ToString() => PositionDescription + " <" + ElementName + ">";
    }
}
