/*
 * Declares the bootstrap action that MvvmCross picks up at startup to load the Visibility plugin
 * through its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Visibility;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Bootstrap
{
    public class VisibilityPluginBootstrap
        : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
