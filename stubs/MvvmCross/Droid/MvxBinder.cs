// Replacement for MvvmCross 3's binding engine on Android (not served by NuGet): binds the MvxBind
// text of views ("Target Path", several separated by ';', and "Target Converter(Path)") and the
// fluent binding sets to a data context. Paths may be dotted; a path that the data context does not
// have is reported in the trace as a warning.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding.Bindings.Target;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Target;

namespace Cirrious.MvvmCross.Binding
{
    /// <summary>Makes the bindings of views to a data context.</summary>
    public static class MvxBinder
    {
        public const string Tag = "MvxBind";

        /// <summary>Value converters by the name used in MvxBind text (plugins add theirs).</summary>
        public static readonly Dictionary<string, Func<object, object>> Converters = new Dictionary<string, Func<object, object>>();

        /// <summary>
        /// Binds every view of the tree that has MvxBind text to the data context. The item views of
        /// lists, spinners, grids and pagers are bound to their items by their adapters.
        /// </summary>
        public static List<IDisposable> BindTree(View root, object dataContext)
        {
            var bindings = new List<IDisposable>();
            Walk(root, dataContext, bindings);
            return bindings;
        }

        private static void Walk(View view, object dataContext, List<IDisposable> bindings)
        {
            var text = view.Attributes?.GetAttributeValue(null, Tag);
            if (text != null)
            {
                foreach (var part in text.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
                {
                    var space = part.IndexOf(' ');
                    var target = space < 0 ? part : part.Substring(0, space);
                    var source = space < 0 ? string.Empty : part.Substring(space + 1).Trim();
                    string converter = null;
                    var open = source.IndexOf('(');
                    if (open > 0 && source.EndsWith(")"))
                    {
                        converter = source.Substring(0, open).Trim();
                        source = source.Substring(open + 1, source.Length - open - 2).Trim();
                    }
                    var binding = Bind(view, dataContext, target, source, converter);
                    if (binding != null)
                    {
                        bindings.Add(binding);
                    }
                }
            }
            if (view is ViewGroup group && !(view is AdapterView) && !(view is ViewPager))
            {
                foreach (var child in group.Children)
                {
                    Walk(child, dataContext, bindings);
                }
            }
        }

        /// <summary>Binds one target property of a view to a source path of the data context.</summary>
        public static IDisposable Bind(object view, object dataContext, string targetName, string sourcePath, string converterName)
        {
            Func<object, object> converter = null;
            if (converterName != null && !Converters.TryGetValue(converterName, out converter))
            {
                MvxTrace.TaggedWarning(Tag, "Unable to bind: value converter {0} not found", converterName);
                return null;
            }
            IMvxTargetBinding target;
            if (!Mvx.Resolve<IMvxTargetBindingFactoryRegistry>().TryCreateBinding(view, targetName, out target))
            {
                var property = FindProperty(view.GetType(), targetName);
                if (property == null || !property.CanWrite)
                {
                    MvxTrace.TaggedWarning(Tag, "Unable to bind: target property {0} not found on {1}", targetName, view.GetType().Name);
                    return null;
                }
                target = new MvxPropertyTargetBinding(view, property);
            }
            return new MvxFullBinding(dataContext, sourcePath, converter, target);
        }

        /// <summary>The public property of that name, the most derived one where a property hides another.</summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            return null;
        }

        /// <summary>A value made fit for a property of the given type; false when it can't be.</summary>
        internal static bool TryConvert(object value, Type type, out object result)
        {
            result = null;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || (value is string empty && empty.Length == 0 && underlying != type))
            {
                result = type.IsValueType && underlying == type ? Activator.CreateInstance(type) : null;
                return true;
            }
            if (type.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            if (type == typeof(string))
            {
                result = value.ToString();
                return true;
            }
            try
            {
                result = underlying.IsEnum ? Enum.Parse(underlying, value.ToString()) : Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>Runs an update on the UI thread (at once when already on it).</summary>
        internal static void OnUiThread(Action action)
        {
            IMvxMainThreadDispatcher dispatcher;
            if (Mvx.TryResolve(out dispatcher))
            {
                dispatcher.RequestMainThreadAction(action);
            }
            else
            {
                action();
            }
        }
    }

    /// <summary>
    /// One binding: watches each object along the source path (INotifyPropertyChanged) and sets the
    /// target from the value; a two-way target sets the source back when the user changes the view, and
    /// what the source then announces goes back to the view (a spinner selects the announced item).
    /// </summary>
    internal sealed class MvxFullBinding : IDisposable
    {
        private readonly object _dataContext;
        private readonly string[] _path;
        private readonly Func<object, object> _converter;
        private readonly IMvxTargetBinding _target;
        private readonly List<INotifyPropertyChanged> _watched = new List<INotifyPropertyChanged>();
        private object _leaf;
        private PropertyInfo _leafProperty;

        public MvxFullBinding(object dataContext, string sourcePath, Func<object, object> converter, IMvxTargetBinding target)
        {
            _dataContext = dataContext;
            _path = sourcePath.Split('.');
            _converter = converter;
            _target = target;
            Watch(true);
            var mode = target.DefaultMode;
            if (mode != MvxBindingMode.OneWayToSource)
            {
                UpdateTarget();
            }
            if (mode == MvxBindingMode.TwoWay || mode == MvxBindingMode.OneWayToSource)
            {
                target.ValueChanged += OnTargetValueChanged;
                target.SubscribeToEvents();
            }
        }

        private void Watch(bool report)
        {
            Unwatch();
            _leaf = null;
            _leafProperty = null;
            var current = _dataContext;
            for (var i = 0; i < _path.Length && current != null; i++)
            {
                if (current is INotifyPropertyChanged notifying)
                {
                    notifying.PropertyChanged += OnSourcePropertyChanged;
                    _watched.Add(notifying);
                }
                var property = MvxBinder.FindProperty(current.GetType(), _path[i]);
                if (property == null)
                {
                    if (report)
                    {
                        MvxTrace.TaggedWarning(MvxBinder.Tag, "Unable to bind: source property source not found {0} on {1}", _path[i], current.GetType().Name);
                    }
                    return;
                }
                if (i == _path.Length - 1)
                {
                    _leaf = current;
                    _leafProperty = property;
                }
                else
                {
                    current = property.GetValue(current);
                }
            }
        }

        private void Unwatch()
        {
            foreach (var notifying in _watched)
            {
                notifying.PropertyChanged -= OnSourcePropertyChanged;
            }
            _watched.Clear();
        }

        private object SourceValue => _leafProperty != null && _leafProperty.CanRead ? _leafProperty.GetValue(_leaf) : null;

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.PropertyName) && !_path.Contains(e.PropertyName))
            {
                return;
            }
            MvxBinder.OnUiThread(() =>
            {
                Watch(false);
                UpdateTarget();
            });
        }

        private void UpdateTarget()
        {
            var value = SourceValue;
            _target.SetValue(_converter != null ? _converter(value) : value);
        }

        private void OnTargetValueChanged(object sender, object value)
        {
            if (_leafProperty == null || !_leafProperty.CanWrite)
            {
                return;
            }
            object converted;
            if (!MvxBinder.TryConvert(value, _leafProperty.PropertyType, out converted) || Equals(converted, SourceValue))
            {
                return;
            }
            _leafProperty.SetValue(_leaf, converted);
        }

        public void Dispose()
        {
            Unwatch();
            _target.ValueChanged -= OnTargetValueChanged;
            _target.Dispose();
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.BindingContext
{
    /// <summary>An activity or fragment that inflates layouts over its view model.</summary>
    public interface IMvxAndroidBindingContextOwner
    {
        object DataContext { get; }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>Inflates the layout with the owner's context (a fragment uses its activity's) and binds it to the owner's data context.</summary>
        public static View BindingInflate(this IMvxAndroidBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            var context = owner is Fragment fragment ? (Context)fragment.Activity : (Context)owner;
            return new MvxAndroidBindingContext(context, owner.DataContext).BindingInflate(resourceId, viewGroup, viewGroup != null);
        }
    }

    /// <summary>Inflates layouts bound to one data context.</summary>
    public class MvxAndroidBindingContext
    {
        private readonly Context _context;

        public MvxAndroidBindingContext(Context context, object dataContext)
        {
            _context = context;
            DataContext = dataContext;
        }

        public object DataContext { get; private set; }

        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var view = LayoutInflater.From(_context).Inflate(resourceId, viewGroup, false);
            MvxBinder.BindTree(view, DataContext);
            if (attachToRoot)
            {
                viewGroup.AddView(view);
                return viewGroup;
            }
            return view;
        }
    }
}

namespace Cirrious.MvvmCross.Binding.BindingContext
{
    /// <summary>Fluent binding descriptions of an owner's views, bound to the owner's data context on Apply.</summary>
    public class MvxFluentBindingDescriptionSet<TOwner, TSource>
        where TOwner : IMvxAndroidBindingContextOwner
    {
        private readonly TOwner _owner;
        private readonly List<MvxFluentBindingDescription<TSource>> _descriptions = new List<MvxFluentBindingDescription<TSource>>();

        public MvxFluentBindingDescriptionSet(TOwner owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TSource> Bind(object target)
        {
            var description = new MvxFluentBindingDescription<TSource>(target);
            _descriptions.Add(description);
            return description;
        }

        public void Apply()
        {
            foreach (var description in _descriptions)
            {
                MvxBinder.Bind(description.Target, _owner.DataContext, description.TargetName, description.SourcePath, null);
            }
            _descriptions.Clear();
        }
    }

    public class MvxFluentBindingDescription<TSource>
    {
        internal MvxFluentBindingDescription(object target)
        {
            Target = target;
        }

        internal object Target { get; private set; }

        /// <summary>The view's default target: Text for the text views that are bound this way.</summary>
        internal string TargetName => "Text";

        internal string SourcePath { get; private set; }

        public MvxFluentBindingDescription<TSource> To(Expression<Func<TSource, object>> sourcePropertyPath)
        {
            var names = new List<string>();
            var body = sourcePropertyPath.Body is UnaryExpression unary ? unary.Operand : sourcePropertyPath.Body;
            for (var member = body as MemberExpression; member != null; member = member.Expression as MemberExpression)
            {
                names.Insert(0, member.Member.Name);
            }
            SourcePath = string.Join(".", names);
            return this;
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : IMvxAndroidBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
        }
    }
}
