// Replacement for the MvvmCross 3 plugin loaders that Droid's bootstrap classes load (not served by NuGet).
// Nothing in the app resolves these plugins' services, so loading only marks them loaded.
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.DownloadCache
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();
        public bool IsLoaded { get; private set; }
        public void EnsureLoaded() => IsLoaded = true;
    }
}

namespace Cirrious.MvvmCross.Plugins.File
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();
        public bool IsLoaded { get; private set; }
        public void EnsureLoaded() => IsLoaded = true;
    }
}

namespace Cirrious.MvvmCross.Plugins.ResourceLoader
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();
        public bool IsLoaded { get; private set; }
        public void EnsureLoaded() => IsLoaded = true;
    }
}

namespace Cirrious.MvvmCross.Plugins.Visibility
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();
        public bool IsLoaded { get; private set; }
        public void EnsureLoaded() => IsLoaded = true;
    }
}
