using System;
using System.IO;
using System.Linq;
using AutoMapper;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Platform;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using ServiceStack.ServiceClient.Web;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using Xunit;

namespace SurveyMobile.Tests
{
    /// <summary>
    /// Loads the messenger during setup, as Droid's MessengerPluginBootstrap does.
    /// </summary>
    public class CoreStartMessengerBootstrap : MvxPluginBootstrapAction<Cirrious.MvvmCross.Plugins.Messenger.PluginLoader>
    {
    }

    /// <summary>
    /// Starts the Core the way Droid's Setup does: App with a JSON service client, the local
    /// database registered before the app is returned, messenger loaded.
    /// </summary>
    public class CoreStartSetup : MvxSetup
    {
        private readonly string _databasePath;

        public CoreStartSetup(string databasePath)
        {
            _databasePath = databasePath;
        }

        public App App { get; private set; }

        protected override IMvxIocOptions CreateIocOptions()
        {
            return new MvxIocOptions { PropertyInjectorOptions = MvxPropertyInjectorOptions.MvxInject };
        }

        protected override IMvxApplication CreateApp()
        {
            App = new App();
            App.InitServiceClient(new JsonServiceClient("http://127.0.0.1:1/"));
            App.InitAppName("SurveyMobile.Tests");
            Mvx.RegisterSingleton<IWaterSQLiteConnectionManager>(new WaterSQLiteConnectionManager(_databasePath));
            // AutoMapper's static Mapper may be initialised once a process; App.Initialize runs
            // Mapper.Initialize again, so the earlier configuration is dropped first.
            Mapper.Reset();
            return App;
        }

        protected override void InitializeLastChance()
        {
            Cirrious.MvvmCross.Plugins.Messenger.PluginLoader.Instance.EnsureLoaded();
            base.InitializeLastChance();
        }
    }

    [Collection("SurveyMobile.Core")]
    public class CoreStartTests : IDisposable
    {
        private readonly string _databasePath = Path.Combine(Path.GetTempPath(), "surveymobile-core-" + Guid.NewGuid().ToString("N") + ".sql");

        public void Dispose()
        {
            try
            {
                IWaterSQLiteConnectionManager connection;
                if (Mvx.TryResolve(out connection))
                    connection.Connection.Close();
            }
            catch (InvalidOperationException)
            {
            }
            File.Delete(_databasePath);
        }

        [Fact]
        public void SetupStartsCoreAndEveryServiceAndRepositoryResolves()
        {
            var setup = new CoreStartSetup(_databasePath);
            setup.Initialize();

            Assert.Same(setup.App, Mvx.Resolve<IMvxApplication>());
            Assert.NotNull(Mvx.Resolve<IMvxMessenger>());
            Assert.NotNull(Mvx.Resolve<IMvxAppStart>());
            Assert.NotNull(Mapper.Configuration);

            var contracts = typeof(App).Assembly.GetTypes()
                .Where(t => t.IsInterface && !t.IsGenericTypeDefinition)
                .Where(t => t.Namespace == typeof(IUserRepository).Namespace || t.Namespace == typeof(VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services.IUserService).Namespace)
                .Where(t => t.Name.StartsWith("I") && (t.Name.EndsWith("Service") || t.Name.EndsWith("Repository")))
                .ToList();
            Assert.Contains(typeof(IUserRepository), contracts);
            Assert.Contains(typeof(VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services.ISurveyService), contracts);

            var failures = contracts
                .Select(contract =>
                {
                    try
                    {
                        var resolved = Mvx.Resolve(contract);
                        return resolved != null && contract.IsInstanceOfType(resolved) ? null : contract.Name + ": resolved to nothing usable";
                    }
                    catch (Exception ex)
                    {
                        return contract.Name + ": " + ex.GetBaseException().Message;
                    }
                })
                .Where(failure => failure != null)
                .ToList();

            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
            // Lazy singletons: the same instance on every resolve.
            Assert.Same(Mvx.Resolve<IUserRepository>(), Mvx.Resolve<IUserRepository>());
        }
    }
}
