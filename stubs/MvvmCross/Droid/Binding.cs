// Replacement for MvvmCross 3's binding on Android (Cirrious.MvvmCross.Binding.*), not served by NuGet.
// Binds the MvxBind text of inflated views, and the fluent binding sets, to their data context
// (MvxBinder.cs); target bindings are real objects that set and watch their view, created through the
// factory registry (MvxTargets.cs), else through a public property of the view.
using System;
using System.Collections.Generic;
using Cirrious.MvvmCross.Binding.Bindings.Target;

namespace Cirrious.MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target
{
    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        void SubscribeToEvents();
        event EventHandler<object> ValueChanged;
    }
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxPluginTargetBindingFactory
    {
        Type TargetType { get; }
        string TargetName { get; }
        IMvxTargetBinding CreateBinding(object target);
    }

    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);
        bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
    }

    /// <summary>Makes a target binding for one named property of views of type T.</summary>
    public class MvxCustomBindingFactory<T> : IMvxPluginTargetBindingFactory where T : class
    {
        private readonly Func<T, IMvxTargetBinding> _creator;

        public MvxCustomBindingFactory(string targetName, Func<T, IMvxTargetBinding> creator)
        {
            TargetName = targetName;
            _creator = creator;
        }

        public Type TargetType => typeof(T);
        public string TargetName { get; private set; }

        public IMvxTargetBinding CreateBinding(object target)
        {
            return _creator((T)target);
        }
    }

    /// <summary>Keeps the factories by view type and property name; the most derived type wins.</summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly List<IMvxPluginTargetBindingFactory> _factories = new List<IMvxPluginTargetBindingFactory>();

        public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
        {
            _factories.Add(factory);
        }

        public bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var factory = _factories.Find(f => f.TargetType == type && f.TargetName == targetName);
                if (factory != null)
                {
                    binding = factory.CreateBinding(target);
                    return true;
                }
            }
            binding = null;
            return false;
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.Target
{
    /// <summary>A binding onto one property of an Android view.</summary>
    public abstract class MvxAndroidTargetBinding : IMvxTargetBinding
    {
        protected MvxAndroidTargetBinding(object target)
        {
            Target = target;
        }

        protected object Target { get; private set; }

        public abstract Type TargetType { get; }

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public event EventHandler<object> ValueChanged;

        public void SetValue(object value)
        {
            SetValueImpl(Target, value);
        }

        protected abstract void SetValueImpl(object target, object value);

        public virtual void SubscribeToEvents()
        {
        }

        protected void FireValueChanged(object newValue)
        {
            ValueChanged?.Invoke(this, newValue);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }
}


