// Replacement for the MvvmCross 3 plugin loaders that Droid's bootstrap classes load (not served by NuGet).
// Nothing in the app resolves the services of the others, so loading them only marks them loaded;
// the Visibility plugin adds the Visibility value converter (true: Visible, false or null: Gone).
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

        public void EnsureLoaded()
        {
            Cirrious.MvvmCross.Binding.MvxBinder.Converters["Visibility"] = value =>
                (value is bool visible ? visible : value != null) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            IsLoaded = true;
        }
    }
}
