/*
 * Declares the bootstrap action that MvvmCross picks up at startup to load the ResourceLoader
 * plugin through its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.ResourceLoader;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Bootstrap
{
    public class ResourceLoaderPluginBootstrap
        : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
