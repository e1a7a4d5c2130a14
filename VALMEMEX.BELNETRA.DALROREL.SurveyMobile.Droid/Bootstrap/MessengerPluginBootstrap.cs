/*
 * Declares the bootstrap action that MvvmCross picks up at startup to load the Messenger plugin
 * through its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Bootstrap
{
    public class MessengerPluginBootstrap
        : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
