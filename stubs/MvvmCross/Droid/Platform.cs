// Replacement for MvvmCross 3's Android setup (Cirrious.MvvmCross.Droid.Platform), not served by NuGet.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Platform;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.Droid.Platform
{
    /// <summary>The setup steps of an Android app, run by MvxSetup.Initialize in order.</summary>
    public abstract class MvxAndroidSetup : MvxSetup
    {
        protected MvxAndroidSetup(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        public Context ApplicationContext { get; private set; }

        protected override void InitializeViewsContainer()
        {
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxUiThreadDispatcher());
            Mvx.RegisterSingleton<IMvxViewPresenter>(new MvxAndroidViewPresenter(ApplicationContext, GetType().Assembly));
            var registry = new MvxTargetBindingFactoryRegistry();
            Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
            MvxAndroidTargetBindings.Fill(registry);
            FillTargetFactories(registry);
        }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        /// <summary>Runs an action at once on the UI thread, and queues it for the UI thread from any other.</summary>
        private class MvxUiThreadDispatcher : IMvxMainThreadDispatcher
        {
            public bool RequestMainThreadAction(Action action)
            {
                if (ActivityHost.IsUiThread)
                {
                    action();
                }
                else
                {
                    ActivityHost.Post(action);
                }
                return true;
            }
        }
    }

    /// <summary>Creates the app's Setup (the class named Setup in the app assembly) once and runs it.</summary>
    public static class MvxAndroidSetupSingleton
    {
        private static MvxAndroidSetup _setup;

        public static MvxAndroidSetup Setup => _setup;

        public static void EnsureInitialized(Context applicationContext, Assembly appAssembly)
        {
            if (_setup != null)
            {
                return;
            }
            var setupType = appAssembly.GetTypes().First(t => t.Name == "Setup" && typeof(MvxAndroidSetup).IsAssignableFrom(t));
            _setup = (MvxAndroidSetup)Activator.CreateInstance(setupType, applicationContext);
            _setup.Initialize();
        }

        /// <summary>Forgets the setup, so that a new application context can start afresh.</summary>
        public static void Reset()
        {
            _setup = null;
        }
    }
}
