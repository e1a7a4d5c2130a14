/*
 * Declares the bootstrap action that MvvmCross picks up at startup to load the DownloadCache
 * plugin through its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.DownloadCache;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Bootstrap
{   
    public class DownloadCachePluginBootstrap
 : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
