/*
 * Tests device registration and log in against the app's service: a device the service does not
 * allow, a wrong password online, offline log in from stored users, and a refused device that is
 * later accepted. Each test starts its own AppSession. Offline cases stop the service, and Restart
 * goes back to the login screen between attempts.
 */
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>The rules behind device registration and log in (online, wrong password, offline).</summary>
    public class LoginTests
    {
        [Fact]
        public void DeviceNotAllowedKeepsTheRegisterButtonAndIsRefusedAtLogin()
        {
            // The session is started with the arguments "--AllowDevices" and "false". The test
            // expects the device to be registered but not allowed.
            using (var app = AppSession.Start(true, "--AllowDevices", "false"))
            {
                var login = app.Screen<LoginView>();
                var registered = app.Alert();
                Assert.Contains("not allowed", registered.Message);
                registered.PressPositive();
                // A positive Id shows the registration was stored, even though the device is
                // refused.
                Assert.True(App.Device.Id > 0);
                Assert.False(App.Device.IsAllowed);
                Assert.Equal(ViewStates.Visible, login.FindViewById<Button>(Resource.Id.RegisterButton).Visibility);

                // Log in asks the service again whether the device is allowed, and stays on the login screen.
                app.TapLogin(AppSession.User, AppSession.Password);
                // Polls until an alert says "not allowed". ProgressDialog derives from AlertDialog
                // on Android, so progress dialogs are excluded. Their message may be null, so that
                // is checked before Contains.
                Assert.True(app.Host.WaitFor(() => ActivityHost.Dialogs.OfType<AlertDialog>().Any(d => !(d is ProgressDialog) && d.Message != null && d.Message.Contains("not allowed"))));
                Assert.Null(App.CurrentUser);
                Assert.IsType<LoginView>(app.Current);
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedAndShown()
        {
            using (var app = AppSession.Start())
            {
                app.TapLogin(AppSession.User, "wrong");
                var refused = app.Alert();
                Assert.Equal("Login failed", refused.Title);
                Assert.Equal("Invalid UserName or Password", refused.Message);
                Assert.IsType<LoginView>(app.Current);
                // A failed online log in stores no user.
                Assert.Empty(Mvx.Resolve<IUserService>().GetAll());

                // The screen stays usable: the right password then logs in.
                refused.PressPositive();
                app.LogIn();
            }
        }

        [Fact]
        public void OfflineOnlyAStoredUserWithTheStoredPasswordLogsIn()
        {
            using (var app = AppSession.Start())
            {
                // Online, the user and the assessors are stored with their password blobs.
                app.LogIn();
                var users = Mvx.Resolve<IUserService>().GetAll();
                // An online log in stores the logged-in user and the other assessor. Each needs a
                // password blob for the offline checks below.
                Assert.Equal(new[] { "jsmith", "pjones" }, users.Select(u => u.UserName).OrderBy(n => n));
                Assert.All(users, u => Assert.NotNull(u.PasswordBlob));
                // From here on the service is down, so each log in is checked only against the
                // stored users.
                app.StopService();

                // Two refusals: a known user with the wrong password, and an unknown user with the
                // right password.
                foreach (var (user, password) in new[] { (AppSession.User, "wrong"), ("nobody", AppSession.Password) })
                {
                    app.Restart();
                    app.TapLogin(user, password);
                    var refused = app.Alert();
                    Assert.Equal("Login failed", refused.Title);
                    Assert.False(string.IsNullOrEmpty(refused.Message));
                    Assert.IsType<LoginView>(app.Current);
                }

                app.Restart();
                app.LogIn();
                Assert.Equal(AppSession.User, App.CurrentUser.UserName);
            }
        }

        [Fact]
        public void RefusedDeviceOnceAllowedLogsInOnTheFirstTap()
        {
            using (var app = AppSession.Start(true, "--AllowDevices", "false"))
            {
                app.Screen<LoginView>();
                app.Alert().PressPositive();
                // The service is stopped and started again without the refusing arguments, and the
                // test expects the device to log in on its first tap.
                app.StopService();
                app.StartService();
                app.Restart();
                app.LogIn();
                Assert.Equal(AppSession.User, App.CurrentUser.UserName);
            }
        }
    }
}
