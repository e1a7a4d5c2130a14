// Replacement for MvvmCross 3's plugin loading (Cirrious.CrossCore.Plugins): loaders and bootstrap actions.
using System;
using System.Reflection;

namespace Cirrious.CrossCore.Plugins
{
    /// <summary>A plugin's loader: a class with a static Instance whose EnsureLoaded registers the plugin's services.</summary>
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    /// <summary>A step the setup runs while it starts (plugin bootstrap classes derive from one).</summary>
    public interface IMvxBootstrapAction
    {
        void Run();
    }

    /// <summary>
    /// Bootstrap action that loads plugin TPluginLoader: it reads TPluginLoader's static Instance
    /// (property or field) and calls EnsureLoaded on it.
    /// </summary>
    public class MvxPluginBootstrapAction<TPluginLoader> : IMvxBootstrapAction
        where TPluginLoader : IMvxPluginLoader
    {
        public virtual void Run()
        {
            Load();
        }

        protected virtual void Load()
        {
            var loader = FindInstance();
            loader.EnsureLoaded();
        }

        private static IMvxPluginLoader FindInstance()
        {
            var type = typeof(TPluginLoader);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            object value = null;
            var property = type.GetProperty("Instance", flags);
            if (property != null)
                value = property.GetValue(null, null);
            else
            {
                var field = type.GetField("Instance", flags);
                if (field != null)
                    value = field.GetValue(null);
            }
            if (value == null)
                throw new InvalidOperationException("Plugin loader " + type.FullName + " has no static Instance.");
            return (IMvxPluginLoader)value;
        }
    }
}
