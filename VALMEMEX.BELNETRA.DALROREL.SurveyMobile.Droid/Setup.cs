/*
 * Starts the MvvmCross application on Android and prepares what the shared core code needs before
 * any view model runs. CreateApp builds the core App and starts App Center analytics and crash
 * reporting. It then gives the app a JSON web-service client and its package name, registers the
 * SQLite connection manager as a singleton with the database path, and records the device details
 * in App.Device. The other overrides add the custom colour and number-picker bindings, the debug
 * trace, property injection and the Messenger plugin.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.ViewModels;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using ServiceStack.ServiceClient.Web;
using Android.Graphics;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Cirrious.MvvmCross.Binding;
using System.IO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid
{
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext)
            : base(applicationContext)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            var app = new Core.App();

            AppCenter.Start("APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));

            app.InitServiceClient(new JsonServiceClient("https://service.example/MobileNLWebService"));
            app.InitAppName(ApplicationContext.ApplicationInfo.PackageName);

            // The connection manager is registered once, with the path from GetLocalFilePath.
            // Every later resolve of IWaterSQLiteConnectionManager gets this same instance and
            // database file.
            Mvx.RegisterSingleton<IWaterSQLiteConnectionManager>(new WaterSQLiteConnectionManager(GetLocalFilePath("DALRORELWaterMobile.sql", ApplicationContext)));

            // SetDevice runs before the app is returned, so App.Device is filled in by the time
            // startup continues.
            SetDevice();

            return app;
        }

        /// <summary>
        /// The filename argument is not used; the path always ends in DALRORELWaterMobile.sql under
        /// the app's private files folder, the same path the backup and restore helpers in Utils
        /// build.
        /// </summary>
        protected string GetLocalFilePath(string filename, Context appContext)
        {
            var path = System.IO.Path.Combine(
#pragma warning disable 0612
                Android.OS.Environment.DataDirectory.Path,
                string.Format("data/{0}/files/{1}", appContext.PackageName, "DALRORELWaterMobile.sql"));
#pragma warning restore 0612
            return path;
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Base factories are registered first. The three custom ones then add the Value,
            // TextColor and BackgroundColor targets for NumberPicker, TextView and any View.
            base.FillTargetFactories(registry);
            registry.RegisterFactory(
                new MvxCustomBindingFactory<NumberPicker>
                    ("Value", (numberPicker) => new NumberPickerBinding(numberPicker)));
            registry.RegisterFactory(
                new MvxCustomBindingFactory<TextView>
                    ("TextColor", (textView) => new TextColorBinding(textView)));
            registry.RegisterFactory(
                new MvxCustomBindingFactory<View>
                    ("BackgroundColor", (view) => new BackgroundColorBinding(view)));
        }

        protected override IMvxTrace CreateDebugTrace()
        {
            return new DebugTrace();
        }

        protected override IMvxIocOptions CreateIocOptions()
        {
            // Property injection fills only properties marked for MvxInject.
            return new MvxIocOptions
            {
                PropertyInjectorOptions = MvxPropertyInjectorOptions.MvxInject
            };
        }

        protected override void InitializeLastChance()
        {
            // Loads the Messenger plugin before the base setup finishes, so messenger services can
            // be resolved from then on.
            Cirrious.MvvmCross.Plugins.Messenger.PluginLoader.Instance.EnsureLoaded();

            base.InitializeLastChance();
        }

        protected void SetDevice()
        {
            // Preferences come from a private file named after the package. Missing keys fall back
            // to -1 for the device id and false for the flags.
            var preference = ApplicationContext.GetSharedPreferences(ApplicationContext.PackageName, FileCreationMode.Private);
            var deviceID = preference.GetInt("DeviceId", -1);
            var deviceRegistered = preference.GetBoolean("DeviceIsRegistered", false);
            var isAllowed = preference.GetBoolean("IsAllowed", false);
            var packageInfo = ApplicationContext.PackageManager.GetPackageInfo(ApplicationContext.PackageName, 0);

            // The unique device id is built from the Android ID setting. The build number and
            // version name come from the installed package's version code and version name.
            Core.App.Device = new Core.Models.Device
            {
                Id = deviceID,
#pragma warning disable 0612
                UniqueDeviceID = Core.Models.Device.GetUniqueDeviceIdArrayFromString
                    (Android.Provider.Settings.Secure.GetString(ApplicationContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId)),
#pragma warning restore 0612
                DeviceName = Android.OS.Build.Model,
                BuildNumber = packageInfo.VersionCode,
                VersionName = packageInfo.VersionName,
                IsAllowed = isAllowed,
                OSVersion = Android.OS.Build.VERSION.Release
            };
        }
    }
}
