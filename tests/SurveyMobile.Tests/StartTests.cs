/*
 * Tests of a fresh start through the login screen. One test checks that setup registered the
 * database manager and every core service and repository interface, and that confirming the first
 * alert registers the device and stores its id. The other logs in, reaches the surveys list,
 * restarts the app and expects the user name to be offered on the login screen.
 */
using System;
using System.Linq;
using Android.App;
using Android.Widget;
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>The start, device registration and log in, through the login screen.</summary>
    public class StartTests
    {
        [Fact]
        public void StartRunsSetupAndRegistersTheDevice()
        {
            using (var app = AppSession.Start())
            {
                var login = app.Screen<LoginView>();
                Assert.NotNull(Mvx.Resolve<IWaterSQLiteConnectionManager>());
                // Reflection collects every interface in the core assembly whose name ends in
                // Service or Repository, and each must resolve; the type name is the failure
                // message.
                var core = typeof(App).Assembly.GetTypes().Where(t => t.IsInterface && (t.Name.EndsWith("Service") || t.Name.EndsWith("Repository")));
                foreach (var type in core)
                {
                    Assert.True(Mvx.CanResolve(type), type.Name);
                }

                // Not registered yet, so the login screen registers the device with the service.
                app.Alert().PressPositive();
                // Registration must give the device a positive id and allow it.
                Assert.True(App.Device.Id > 0);
                Assert.True(App.Device.IsAllowed);
                // The device id is kept in a private preferences file named after the package; the
                // default of -1 makes a missing key fail.
                var preferences = login.Application.GetSharedPreferences(login.Application.PackageName, Android.Content.FileCreationMode.Private);
                Assert.Equal(App.Device.Id, preferences.GetInt("DeviceId", -1));
                // Once the device is registered, the register button is hidden with Gone.
                Assert.Equal(Android.Views.ViewStates.Gone, login.FindViewById<Button>(Resource.Id.RegisterButton).Visibility);
            }
        }

        [Fact]
        public void LoginOpensSurveysAndTheNextStartListsTheUser()
        {
            using (var app = AppSession.Start())
            {
                // The first alert is the registration prompt, so the device is registered before
                // the login.
                app.Alert().PressPositive();
                var login = app.Screen<LoginView>();
                app.Type("UserName", AppSession.User);
                app.Type("PassWord", AppSession.Password);
                login.FindViewById<Button>(Resource.Id.LoginButton).PerformClick();
                app.Screen<SurveysView>();
                Assert.Equal(AppSession.User, App.CurrentUser.UserName);

                app.Restart();
                login = app.Screen<LoginView>();
                var names = login.FindViewById<AutoCompleteTextView>(Resource.Id.UserName).Adapter;
                // The adapter's items are read by position from 0 to Count-1 and compared as
                // strings.
                Assert.Contains(AppSession.User, Enumerable.Range(0, names.Count).Select(i => names.GetItem(i).ToString()));
            }
        }
    }
}
