/*
 * Tests for the settings screen, which drive it through the app's activity host. Each test starts
 * a session, logs in, opens settings from the menu and clicks a preference by its key. It then
 * checks the effect on shared preferences, the sync timer, the SQLite database, the backup files
 * in the app storage folder, and any dialog, toast or external activity that follows. The private
 * helpers share one way to reach the database, count rows and list backups. NextSecond lets two
 * backups made in one test get different names.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Preferences;
using Cirrious.CrossCore;
using SQLite;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>The settings screen opened from the surveys screen's menu.</summary>
    public class SettingsTests
    {
        private static SettingsView OpenSettings(AppSession app)
        {
            // SelectMenuItem reports whether the menu item was handled, so a missing or disabled
            // entry fails here, before the screen lookup.
            Assert.True(ActivityHost.SelectMenuItem(Resource.Id.menu_settings));
            return app.Screen<SettingsView>();
        }

        /// <summary>
        /// The connection is resolved from the container on each access, so after a restart or
        /// reset it is whatever the container holds at that moment.
        /// </summary>
        private static SQLiteConnection Database => Mvx.Resolve<IWaterSQLiteConnectionManager>().Connection;

        /// <summary>
        /// The table name is wrapped in double quotes, SQLite's identifier quoting, so names read
        /// from sqlite_master work even if they clash with keywords.
        /// </summary>
        private static int Rows(SQLiteConnection db, string table) => db.ExecuteScalar<int>($"SELECT COUNT(*) FROM \"{table}\"");

        /// <summary>
        /// GetFiles without a search option looks at the top folder only, so the copy the restore
        /// test puts in the importfile subfolder is never counted as a backup.
        /// </summary>
        private static string[] Backups() => Directory.GetFiles(Utils.ApplicationStoragePath, "*.sqlite");

        /// <summary>Names in the copy are by the second, so a second copy waits for the next one.</summary>
        private static void NextSecond()
        {
            // The format has one-second resolution, for example 20240101120000, so two copies made
            // within the same second would get the same text.
            var now = DateTime.Now.ToString("yyyyMMddHHmmss");
            // WaitFor polls until the formatted second changes, for at most two seconds; its
            // result is not asserted, so a timeout just lets the test go on.
            ActivityHost.WaitFor(() => DateTime.Now.ToString("yyyyMMddHHmmss") != now, TimeSpan.FromSeconds(2));
        }

        [Fact]
        public void AutoSyncSwitchAndFrequencyAreKeptAndApplied()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                var settings = OpenSettings(app);
                var preferences = PreferenceManager.GetDefaultSharedPreferences(settings);
                try
                {
                    // The test expects the switch to start off, so this click turns auto sync on,
                    // and the stored value and the timer must both follow.
                    settings.FindPreference("use_auto_sync_preference").PerformClick();
                    Assert.True(preferences.GetBoolean("use_auto_sync_preference", false));
                    Assert.True(SyncTests.SyncTimer.Enabled);

                    var frequency = (ListPreference)settings.FindPreference("auto_sync_frequency_preference");
                    frequency.PerformClick();
                    app.Alert().ChooseItem("2 hours");
                    // The stored value is minutes as text: the "2 hours" entry saves "120".
                    Assert.Equal("120", preferences.GetString("auto_sync_frequency_preference", null));
                    Assert.Equal("2 hours", frequency.Summary);
                    // The timer interval is in milliseconds: 120 minutes × 60000 = 7,200,000.
                    Assert.Equal(120 * 60000, SyncTests.SyncTimer.Interval);

                    // Kept: the next start shows them and the login starts sync at that frequency.
                    Assert.True(app.Host.WaitFor(() => CheckInLock.ServiceIsRunning == SyncType.NoSync), "The sync did not end");
                    app.Restart();
                    app.LogIn();
                    // Right after the new login, before settings is opened, the timer already uses
                    // the kept 120-minute frequency.
                    Assert.Equal(120 * 60000, SyncTests.SyncTimer.Interval);
                    settings = OpenSettings(app);
                    Assert.True(((SwitchPreference)settings.FindPreference("use_auto_sync_preference")).Checked);
                    Assert.Equal("2 hours", settings.FindPreference("auto_sync_frequency_preference").Summary);

                    // A second click turns auto sync back off, so the stored preference ends as
                    // false.
                    settings.FindPreference("use_auto_sync_preference").PerformClick();
                    // Preferences are fetched again from the settings activity opened after the
                    // restart.
                    preferences = PreferenceManager.GetDefaultSharedPreferences(settings);
                    Assert.False(preferences.GetBoolean("use_auto_sync_preference", true));
                    Assert.False(SyncTests.SyncTimer.Enabled);
                    Assert.True(app.Host.WaitFor(() => CheckInLock.ServiceIsRunning == SyncType.NoSync), "The sync did not end");
                }
                finally
                {
                    // Background sync is stopped even when an assertion fails, so its timer does
                    // not run on into other tests.
                    BackgroundSync.Stop();
                }
            }
        }

        [Fact]
        public void BackupWritesACopyAndBackupAndSendSharesIt()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                // Checking out survey 1 puts one Survey row in the local database, which the
                // backup copy must then hold.
                app.CheckOut(1);
                var settings = OpenSettings(app);
                settings.FindPreference("backup").PerformClick();
                // Assert.Single requires exactly one .sqlite file, so the test depends on the
                // storage folder holding no backups when it starts.
                var backup = Assert.Single(Backups());
                using (var copy = new SQLiteConnection(backup))
                {
                    Assert.Equal(1, Rows(copy, "Survey"));
                }

                NextSecond();
                settings.FindPreference("save_and_send").PerformClick();
                // The share goes out as a chooser that wraps an ACTION_SEND intent, and the file
                // Uri is carried in EXTRA_STREAM.
                var share = Assert.IsType<ExternalActivity>(app.Current);
                Assert.Equal(Intent.ActionChooser, share.Action);
                var email = (Intent)share.Intent.GetParcelableExtra(Intent.ExtraIntent);
                Assert.Equal(Intent.ActionSend, email.Action);
                var sent = Android.Net.Uri.ToFilePath((Android.Net.Uri)email.GetParcelableExtra(Intent.ExtraStream));
                Assert.Contains(sent, Backups());
                Assert.NotEqual(backup, sent);
                // Answering the external activity with Ok must lead back to the settings screen.
                share.Answer(Result.Ok);
                app.Screen<SettingsView>();
            }
        }

        [Fact]
        public void ResetBacksUpThenClearsEveryTableButKeepsTheUser()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.CheckOut(1);
                var settings = OpenSettings(app);
                settings.FindPreference("refresh_auto_text").PerformClick();
                // Auto texts are fetched first so at least one table besides Survey has rows,
                // which gives the cleared-table check something to clear.
                Assert.True(app.Host.WaitFor(() => Mvx.Resolve<IAutoTextRepository>().GetAll().Any()));

                settings.FindPreference("reset").PerformClick();
                // Cancelling the reset must leave the survey in place and write no backup.
                app.Alert().PressNegative();
                Assert.Equal(1, Rows(Database, "Survey"));
                Assert.Empty(Backups());

                settings.FindPreference("reset").PerformClick();
                app.Alert().PressPositive();
                // The backup taken before the clearing still holds the checked-out survey.
                using (var copy = new SQLiteConnection(Assert.Single(Backups())))
                {
                    Assert.Equal(1, Rows(copy, "Survey"));
                }
                var tables = Database.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type = 'table'");
                Assert.Contains("Survey", tables);
                // Internal sqlite_ tables and the User table are left out; every other table must
                // be empty, and the table's name is the failure message.
                Assert.All(tables.Where(t => t != "User" && !t.StartsWith("sqlite_")), t => Assert.True(Rows(Database, t) == 0, t + " was not cleared"));
                var user = Assert.Single(Mvx.Resolve<IUserRepository>().GetAll());
                Assert.Equal(AppSession.User, user.UserName);
            }
        }

        [Fact]
        public void RestoreBringsTheBackupBackOnlyAfterConfirmation()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.CheckOut(1);
                var settings = OpenSettings(app);
                settings.FindPreference("backup").PerformClick();
                // The user puts the backup where restore reads it.
                var import = Path.Combine(Utils.ApplicationStoragePath, "importfile", "import.sqlite");
                Directory.CreateDirectory(Path.GetDirectoryName(import));
                File.Copy(Assert.Single(Backups()), import);
                var surveys = Mvx.Resolve<ISurveyService>();
                var survey = surveys.GetOneById(1);
                var original = survey.ThermometerRef;
                // The survey is changed after the backup is taken, so the restore has a difference
                // to undo.
                survey.ThermometerRef = "changed after the backup";
                surveys.UpdateOne(survey);

                settings.FindPreference("restore_database").PerformClick();
                // Cancelling the restore must keep the change.
                app.Alert().PressNegative();
                Assert.Equal("changed after the backup", surveys.GetOneById(1).ThermometerRef);

                settings.FindPreference("restore_database").PerformClick();
                app.Alert().PressPositive();
                // After the confirmation, a second alert shows the RestoreDatabaseMessage string
                // resource.
                Assert.Equal(settings.GetString(Resource.String.RestoreDatabaseMessage), app.Alert().Message);
                Assert.Equal(original, surveys.GetOneById(1).ThermometerRef);
            }
        }

        [Fact]
        public void RefreshAutoTextFetchesThemFromTheService()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                var settings = OpenSettings(app);
                var repository = Mvx.Resolve<IAutoTextRepository>();
                Assert.Empty(repository.GetAll());
                settings.FindPreference("refresh_auto_text").PerformClick();
                // The refresh shows a progress dialog, so the test waits until none is showing
                // before it reads the repository.
                Assert.True(app.Host.WaitFor(() => !ActivityHost.Dialogs.Any(d => d is ProgressDialog && d.IsShowing)));
                // The same AutoTextRequest is posted straight to the service, and the texts are
                // compared as sorted lists so their order does not matter.
                var served = SyncTests.Service(app).Post(new AutoTextRequest()).AutoTexts.Select(t => t.Text);
                Assert.Equal(served.OrderBy(t => t), repository.GetAll().Select(t => t.Text).OrderBy(t => t));
            }
        }

        [Fact]
        public void CopyLogAndDeleteOldFilesActOnTheAppFolder()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                var settings = OpenSettings(app);
                settings.FindPreference("logfile").PerformClick();
                // The log copy is the only .log file in the storage folder, and it holds the line
                // written by the login.
                var log = Assert.Single(Directory.GetFiles(Utils.ApplicationStoragePath, "*.log"));
                Assert.Contains("logged in", File.ReadAllText(log));
                // The copied log is then shared through an external activity, which is answered
                // with Ok to return to settings.
                Assert.IsType<ExternalActivity>(app.Current).Answer(Result.Ok);

                var oldFolder = Path.Combine(Utils.ApplicationStoragePath, "old survey");
                Directory.CreateDirectory(oldFolder);
                var old = Path.Combine(oldFolder, "photo.jpg");
                File.WriteAllText(old, "x");
                // The file's date is set 91 days back so delete treats it as old, while the new
                // log must survive.
                File.SetLastWriteTime(old, DateTime.Now.AddDays(-91));
                var settingsScreen = app.Screen<SettingsView>();
                settingsScreen.FindPreference("delete").PerformClick();
                app.Alert().PressPositive();
                Assert.False(Directory.Exists(oldFolder));
                Assert.True(File.Exists(log));
                // The toast counts one deleted file: photo.jpg.
                Assert.Equal("1 files were deleted.", ActivityHost.LastToast);
            }
        }
    }
}
