/*
 * Declares the bootstrap action that MvvmCross picks up at startup to load the File plugin through
 * its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.File;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Bootstrap
{
    public class FilePluginBootstrap
        : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
