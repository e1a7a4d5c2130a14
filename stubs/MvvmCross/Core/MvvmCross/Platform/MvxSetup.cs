// Replacement for MvvmCross 3's setup base (Cirrious.MvvmCross.Platform): the start-up steps in order,
// each a protected virtual the platform setup and the app's Setup override.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Platform;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.ViewModels;

namespace Cirrious.MvvmCross.Platform
{
    public abstract class MvxSetup
    {
        /// <summary>
        /// Runs, in order: a fresh IoC container (CreateIocOptions), the trace (CreateDebugTrace),
        /// the plugin bootstrap actions of the setup's assembly, the app (CreateApp, registered as
        /// IMvxApplication, then Initialize), the views container, view dispatcher and binding
        /// builder, and InitializeLastChance.
        /// </summary>
        public virtual void Initialize()
        {
            InitializeIoC();
            InitializeDebugServices();
            PerformBootstrapActions();
            InitializeApp();
            InitializeViewsContainer();
            InitializeViewDispatcher();
            InitializeBindingBuilder();
            InitializeLastChance();
        }

        protected virtual IMvxIocOptions CreateIocOptions()
        {
            return new MvxIocOptions();
        }

        protected virtual void InitializeIoC()
        {
            var container = MvxSimpleIoCContainer.Initialize(CreateIocOptions());
            Mvx.RegisterSingleton<IMvxIoCProvider>(container);
        }

        /// <summary>The trace registered as IMvxTrace; null registers none (trace lines go to Debug output).</summary>
        protected virtual IMvxTrace CreateDebugTrace()
        {
            return null;
        }

        protected virtual void InitializeDebugServices()
        {
            var trace = CreateDebugTrace();
            if (trace != null)
                Mvx.RegisterSingleton<IMvxTrace>(trace);
        }

        /// <summary>Assemblies searched for bootstrap actions; the setup's own by default.</summary>
        protected virtual IEnumerable<Assembly> GetBootstrapOwningAssemblies()
        {
            return new[] { GetType().Assembly };
        }

        /// <summary>Creates and runs every non-abstract IMvxBootstrapAction class (plugin bootstraps) found.</summary>
        protected virtual void PerformBootstrapActions()
        {
            foreach (var assembly in GetBootstrapOwningAssemblies().Distinct())
            {
                var actions = assembly.CreatableTypes()
                    .Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t))
                    .OrderBy(t => t.FullName, StringComparer.Ordinal);
                foreach (var actionType in actions)
                {
                    var action = (IMvxBootstrapAction)Activator.CreateInstance(actionType);
                    action.Run();
                }
            }
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual void InitializeApp()
        {
            var app = CreateApp();
            Mvx.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();
        }

        /// <summary>Platform hook: views lookup and presenter.</summary>
        protected virtual void InitializeViewsContainer()
        {
        }

        /// <summary>Platform hook: main-thread dispatcher.</summary>
        protected virtual void InitializeViewDispatcher()
        {
        }

        /// <summary>Platform hook: binding setup.</summary>
        protected virtual void InitializeBindingBuilder()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }
    }
}
