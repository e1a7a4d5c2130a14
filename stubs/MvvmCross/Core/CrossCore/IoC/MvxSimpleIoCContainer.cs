// Replacement for MvvmCross 3's IoC container (Cirrious.CrossCore.IoC): singletons, lazy singletons,
// per-resolve types, constructor injection and optional property injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Cirrious.CrossCore.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool TryResolve(Type type, out object resolved);
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        void RegisterSingleton(Type tInterface, object theObject);
        void RegisterSingleton(Type tInterface, Func<object> theConstructor);
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterType(Type tFrom, Type tTo);
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
    }

    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
        public MvxIoCResolveException(string message, Exception inner) : base(message, inner) { }
    }

    public class MvxSimpleIoCContainer : IMvxIoCProvider
    {
        private interface IResolver
        {
            object Resolve();
        }

        private class InstanceResolver : IResolver
        {
            private readonly object _instance;
            public InstanceResolver(object instance) { _instance = instance; }
            public object Resolve() { return _instance; }
        }

        private class LazySingletonResolver : IResolver
        {
            private readonly Func<object> _constructor;
            private readonly object _lock = new object();
            private bool _created;
            private object _instance;

            public LazySingletonResolver(Func<object> constructor) { _constructor = constructor; }

            public object Resolve()
            {
                lock (_lock)
                {
                    if (!_created)
                    {
                        _instance = _constructor();
                        _created = true;
                    }
                    return _instance;
                }
            }
        }

        private class DynamicResolver : IResolver
        {
            private readonly Func<object> _constructor;
            public DynamicResolver(Func<object> constructor) { _constructor = constructor; }
            public object Resolve() { return _constructor(); }
        }

        private static volatile MvxSimpleIoCContainer _instance;

        /// <summary>The container Mvx uses; null until Initialize runs.</summary>
        public static MvxSimpleIoCContainer Instance
        {
            get { return _instance; }
        }

        /// <summary>Creates a fresh, empty container and makes it the one Mvx uses.</summary>
        public static MvxSimpleIoCContainer Initialize(IMvxIocOptions options = null)
        {
            // Calling Initialize a second time here builds a new, empty container and replaces the
            // one held in Instance, so every earlier registration is lost. MvvmCross 3 instead
            // returns the container that already exists and keeps its registrations.
            var container = new MvxSimpleIoCContainer(options);
            _instance = container;
            return container;
        }

        private readonly Dictionary<Type, IResolver> _resolvers = new Dictionary<Type, IResolver>();
        private readonly object _lock = new object();
        private readonly IMvxIocOptions _options;

        public MvxSimpleIoCContainer(IMvxIocOptions options = null)
        {
            _options = options ?? new MvxIocOptions();
        }

        public IMvxIocOptions Options
        {
            get { return _options; }
        }

        private IResolver FindResolver(Type type)
        {
            lock (_lock)
            {
                IResolver resolver;
                return _resolvers.TryGetValue(type, out resolver) ? resolver : null;
            }
        }

        private void SetResolver(Type type, IResolver resolver)
        {
            lock (_lock)
            {
                _resolvers[type] = resolver;
            }
        }

        public bool CanResolve<T>() where T : class
        {
            return CanResolve(typeof(T));
        }

        public bool CanResolve(Type type)
        {
            return FindResolver(type) != null;
        }

        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            var resolver = FindResolver(type);
            if (resolver == null)
                throw new MvxIoCResolveException("Failed to resolve type " + type.FullName + ": nothing is registered for it.");
            return resolver.Resolve();
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            object value;
            var found = TryResolve(typeof(T), out value);
            resolved = value as T;
            return found;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            var resolver = FindResolver(type);
            if (resolver == null)
            {
                resolved = null;
                return false;
            }
            resolved = resolver.Resolve();
            return true;
        }

        public T IoCConstruct<T>() where T : class
        {
            return (T)IoCConstruct(typeof(T));
        }

        /// <summary>
        /// Builds type through its public constructor with the most parameters, resolving each
        /// parameter from the container (an optional parameter that can't be resolved takes its
        /// default), then fills properties as the property injection options say.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
                throw new MvxIoCResolveException("Failed to construct " + type.FullName + ": it has no public constructor.");

            var parameters = constructor.GetParameters();
            var arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                object value;
                if (TryResolve(parameters[i].ParameterType, out value))
                {
                    arguments[i] = value;
                }
                else if (parameters[i].HasDefaultValue)
                {
                    arguments[i] = parameters[i].DefaultValue;
                }
                else
                {
                    throw new MvxIoCResolveException(string.Format(
                        "Failed to construct {0}: parameter {1} of type {2} is not registered.",
                        type.FullName, parameters[i].Name, parameters[i].ParameterType.FullName));
                }
            }

            object result;
            try
            {
                result = constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex)
            {
                throw new MvxIoCResolveException("Failed to construct " + type.FullName + ": its constructor threw.", ex.InnerException ?? ex);
            }

            InjectProperties(result);
            return result;
        }

        private void InjectProperties(object target)
        {
            var options = _options.PropertyInjectorOptions;
            if (options == null || options.InjectIntoProperties == MvxPropertyInjection.None)
                return;

            var properties = target.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.PropertyType.IsInterface);
            if (options.InjectIntoProperties == MvxPropertyInjection.MvxInjectInterfaceProperties)
                properties = properties.Where(p => p.GetCustomAttributes(typeof(MvxInjectAttribute), true).Any());

            foreach (var property in properties)
            {
                object value;
                if (TryResolve(property.PropertyType, out value))
                    property.SetValue(target, value, null);
                else if (options.ThrowIfPropertyInjectionFails)
                    throw new MvxIoCResolveException("Failed to inject property " + property.Name + " of " + target.GetType().FullName + ".");
            }
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), theObject);
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), () => theConstructor());
        }

        public void RegisterSingleton(Type tInterface, object theObject)
        {
            SetResolver(tInterface, new InstanceResolver(theObject));
        }

        public void RegisterSingleton(Type tInterface, Func<object> theConstructor)
        {
            SetResolver(tInterface, new LazySingletonResolver(theConstructor));
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
        {
            RegisterType(typeof(TFrom), typeof(TTo));
        }

        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            SetResolver(typeof(TInterface), new DynamicResolver(() => constructor()));
        }

        public void RegisterType(Type tFrom, Type tTo)
        {
            SetResolver(tFrom, new DynamicResolver(() => IoCConstruct(tTo)));
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            RegisterSingleton(typeof(TInterface), () => IoCConstruct(typeof(TType)));
        }

        /// <summary>Registers one lazily built instance of implementationType for every type in serviceTypes.</summary>
        public void RegisterLazySingleton(IEnumerable<Type> serviceTypes, Type implementationType)
        {
            var shared = new LazySingletonResolver(() => IoCConstruct(implementationType));
            foreach (var serviceType in serviceTypes)
                SetResolver(serviceType, shared);
        }
    }
}
