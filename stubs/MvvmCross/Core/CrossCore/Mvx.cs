// Replacement for MvvmCross 3's Cirrious.CrossCore.Mvx: static front door to the IoC container and trace.
using System;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Platform;

namespace Cirrious.CrossCore
{
    public static class Mvx
    {
        private static IMvxIoCProvider Ioc
        {
            get
            {
                var ioc = MvxSimpleIoCContainer.Instance;
                if (ioc == null)
                    throw new InvalidOperationException("The MvvmCross IoC container is not initialized (run the setup or MvxSimpleIoCContainer.Initialize first).");
                return ioc;
            }
        }

        public static bool CanResolve<TService>() where TService : class
        {
            return Ioc.CanResolve<TService>();
        }

        public static bool CanResolve(Type serviceType)
        {
            return Ioc.CanResolve(serviceType);
        }

        public static TService Resolve<TService>() where TService : class
        {
            return Ioc.Resolve<TService>();
        }

        public static object Resolve(Type serviceType)
        {
            return Ioc.Resolve(serviceType);
        }

        public static bool TryResolve<TService>(out TService service) where TService : class
        {
            return Ioc.TryResolve(out service);
        }

        public static bool TryResolve(Type serviceType, out object service)
        {
            return Ioc.TryResolve(serviceType, out service);
        }

        public static void RegisterSingleton<TInterface>(TInterface service) where TInterface : class
        {
            Ioc.RegisterSingleton(service);
        }

        public static void RegisterSingleton<TInterface>(Func<TInterface> serviceConstructor) where TInterface : class
        {
            Ioc.RegisterSingleton(serviceConstructor);
        }

        public static void RegisterSingleton(Type interfaceType, object service)
        {
            Ioc.RegisterSingleton(interfaceType, service);
        }

        public static void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            Ioc.RegisterType<TInterface, TType>();
        }

        public static void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            Ioc.RegisterType(constructor);
        }

        public static void RegisterType(Type interfaceType, Type implementationType)
        {
            Ioc.RegisterType(interfaceType, implementationType);
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            Ioc.LazyConstructAndRegisterSingleton<TInterface, TType>();
        }

        public static T IocConstruct<T>() where T : class
        {
            return Ioc.IoCConstruct<T>();
        }

        public static object IocConstruct(Type type)
        {
            return Ioc.IoCConstruct(type);
        }

        // Trace

        public static void Trace(string message, params object[] args)
        {
            MvxTrace.Trace(MvxTraceLevel.Diagnostic, message, args);
        }

        public static void Trace(MvxTraceLevel level, string message, params object[] args)
        {
            MvxTrace.Trace(level, message, args);
        }

        public static void Warning(string message, params object[] args)
        {
            MvxTrace.Trace(MvxTraceLevel.Warning, message, args);
        }

        public static void Error(string message, params object[] args)
        {
            MvxTrace.Trace(MvxTraceLevel.Error, message, args);
        }

        public static void TaggedTrace(string tag, string message, params object[] args)
        {
            MvxTrace.TaggedTrace(MvxTraceLevel.Diagnostic, tag, message, args);
        }

        public static void TaggedTrace(MvxTraceLevel level, string tag, string message, params object[] args)
        {
            MvxTrace.TaggedTrace(level, tag, message, args);
        }

        public static void TaggedWarning(string tag, string message, params object[] args)
        {
            MvxTrace.TaggedTrace(MvxTraceLevel.Warning, tag, message, args);
        }

        public static void TaggedError(string tag, string message, params object[] args)
        {
            MvxTrace.TaggedTrace(MvxTraceLevel.Error, tag, message, args);
        }
    }
}
