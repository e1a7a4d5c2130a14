/*
 * Tests the background sync that login starts or skips depending on the auto-sync preference.
 * ChangedSurveyThenLogIn leaves survey 1 dirty, writes the preference and restarts, so the second
 * login reads the setting. BackgroundSync's non-public timer property and Sync method are reached
 * by reflection, letting a test run a sync at once instead of waiting out the interval. Results
 * are checked locally through the survey's record state and remotely through a separately
 * signed-in JsonServiceClient. Each test stops BackgroundSync in a finally block because the timer
 * is held statically.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Timers;
using Android.Preferences;
using Cirrious.CrossCore;
using ServiceStack.ServiceClient.Web;
using ServiceStack.Common.ServiceClient.Web;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>Background sync on the auto-sync setting read at login.</summary>
    public class SyncTests
    {
        /// <summary>The running timer BackgroundSync keeps (null when none has been made).</summary>
        internal static Timer SyncTimer => (Timer)typeof(BackgroundSync).GetProperty("SyncTimer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>Runs what the timer's Elapsed runs.</summary>
        private static void Tick() => typeof(BackgroundSync).GetMethod("Sync", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, null });

        /// <summary>Logs in, checks survey 1 out, and closes the app with the survey changed (as its Save does) and auto sync set.</summary>
        private static AppSession ChangedSurveyThenLogIn(bool autoSync)
        {
            var app = AppSession.Start();
            app.LogIn();
            app.CheckOut(1);
            Change("T-1");
            // The preference is committed before the restart so that the login which follows reads
            // it.
            PreferenceManager.GetDefaultSharedPreferences(app.Current.Application).Edit().PutBoolean("use_auto_sync_preference", autoSync).Commit();
            app.Restart();
            app.LogIn();
            return app;
        }

        private static void Change(string thermometer)
        {
            var service = Mvx.Resolve<ISurveyService>();
            var survey = service.GetOneById(1);
            // The record state is set by hand, as the screen's Save would, so that sync treats the
            // survey as changed.
            survey.ThermometerRef = thermometer;
            survey.RecordState = RecordState.Dirty;
            service.UpdateOne(survey);
        }

        private static RecordState LocalState() => Mvx.Resolve<ISurveyService>().GetOneById(1).RecordState;

        /// <summary>A client of the service of its own, signed in as the test user.</summary>
        internal static JsonServiceClient Service(AppSession app)
        {
            var client = new JsonServiceClient(app.ServiceUrl);
            // Posting Auth with the credentials provider signs this client in before any request
            // is made.
            client.Post(new Auth { provider = "credentials", UserName = AppSession.User, Password = AppSession.Password });
            return client;
        }

        /// <summary>Survey 1's thermometer reference as the service holds it.</summary>
        private static string AtService(AppSession app)
        {
            var client = Service(app);
            var local = Mvx.Resolve<ISurveyService>().GetOneById(1);
            // The query is scoped by the local survey's client and assessor; Single throws unless
            // survey 1 appears exactly once.
            return client.Post(new GetSurveysForClientAndAssessorRequest { ClientId = local.ClientId, AssessorId = local.AssessorId }).Surveys.Single(s => s.Id == 1).ThermometerRef;
        }

        [Fact]
        public void AutoSyncSendsTheChangesAtLoginAndOnEachTick()
        {
            using (var app = ChangedSurveyThenLogIn(true))
            {
                try
                {
                    // A sync marks the survey clean when it finishes, so waiting for Clean is how
                    // completion is detected.
                    Assert.True(app.Host.WaitFor(() => LocalState() == RecordState.Clean), "The login sync did not complete");
                    Assert.Equal("T-1", AtService(app));
                    Assert.True(SyncTimer.Enabled);
                    // The interval is in milliseconds: 30 * 60000 = 1,800,000, that is 30 minutes.
                    Assert.Equal(30 * 60000, SyncTimer.Interval);

                    Change("T-2");
                    Tick();
                    Assert.True(app.Host.WaitFor(() => LocalState() == RecordState.Clean), "The timer's sync did not complete");
                    Assert.Equal("T-2", AtService(app));
                    // Waiting for the lock to report NoSync keeps the next tick from overlapping a
                    // sync that is still running.
                    Assert.True(app.Host.WaitFor(() => CheckInLock.ServiceIsRunning == SyncType.NoSync), "The timer's sync did not end");

                    // A new photo whose file is gone is not sent, so it stays new for a later sync.
                    var documents = Mvx.Resolve<IDocumentService>();
                    // The photo's path points at a file that does not exist under the device root.
                    var photo = documents.CreateNewDocument(Path.Combine(app.DeviceRoot, "gone.jpg"), "Gone", "Gone", 1);
                    documents.SaveNewOrExisting(photo);
                    Change("T-3");
                    Tick();
                    Assert.True(app.Host.WaitFor(() => LocalState() == RecordState.Clean), "The timer's sync did not complete");
                    // The survey still goes out, but the photo without a file keeps its New state.
                    Assert.Equal(RecordState.New, documents.GetOneByGuid(photo.Guid).RecordState);
                    Assert.True(app.Host.WaitFor(() => CheckInLock.ServiceIsRunning == SyncType.NoSync), "The timer's sync did not end");
                }
                finally
                {
                    BackgroundSync.Stop();
                }
            }
        }

        [Fact]
        public void WithAutoSyncOffNothingIsSent()
        {
            using (var app = ChangedSurveyThenLogIn(false))
            {
                // A null timer and a disabled one both count as off.
                Assert.False(SyncTimer?.Enabled ?? false);
                Tick();
                // A predicate that is never true simply waits one second for any sync the tick
                // might start.
                Android.App.ActivityHost.WaitFor(() => false, TimeSpan.FromSeconds(1));
                Assert.Equal(RecordState.Dirty, LocalState());
                Assert.NotEqual("T-1", AtService(app));

                // The frequency cannot be chosen (so sync cannot be started) until auto sync is switched on.
                Assert.True(Android.App.ActivityHost.SelectMenuItem(Resource.Id.menu_settings));
                var settings = app.Screen<SettingsView>();
                var frequency = settings.FindPreference("auto_sync_frequency_preference");
                try
                {
                    // While auto sync is off the frequency preference is disabled, so clicking it
                    // opens no dialog and starts no timer.
                    Assert.False(frequency.Enabled);
                    frequency.PerformClick();
                    Assert.Empty(Android.App.ActivityHost.Dialogs);
                    Assert.False(SyncTimer?.Enabled ?? false);
                    Assert.Equal(RecordState.Dirty, LocalState());
                    // Switching auto sync on enables the frequency choice.
                    settings.FindPreference("use_auto_sync_preference").PerformClick();
                    Assert.True(frequency.Enabled);
                    frequency.PerformClick();
                    app.Alert().ChooseItem("2 hours");
                    // Choosing two hours resets the interval to 120 * 60000 = 7,200,000 ms.
                    Assert.Equal(120 * 60000, SyncTimer.Interval);
                    // Switching sync on started a sync; it ends before the app does.
                    Assert.True(app.Host.WaitFor(() => CheckInLock.ServiceIsRunning == SyncType.NoSync), "The sync started by the switch did not end");
                }
                finally
                {
                    // Stopping in finally keeps the static timer from running on after the test.
                    BackgroundSync.Stop();
                }
            }
        }
    }
}
