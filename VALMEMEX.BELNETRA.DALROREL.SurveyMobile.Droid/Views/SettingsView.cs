/*
 * Shows the app's preference screen: maintenance actions (reset, backup, share, log copy,
 * auto-text refresh, restore, delete old files) and the auto-sync settings that drive
 * BackgroundSync. The auto-sync switch starts or stops sync directly. While the screen is resumed,
 * a shared-preference listener restarts sync whenever the frequency changes, and each time it
 * updates the list summary to the chosen entry label. The auto-text refresh subscribes to
 * AutoTextRefreshMessage on the messenger and shows a progress dialog. The completion handler
 * dismisses the dialog and removes the subscription, and OnDestroy also removes it if the screen
 * closes first.
 */
using System;
using System.IO;

using Android.App;
using Android.Util;
using Android.OS;
using Android.Preferences;
using Android.Content;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    [Activity(Label = "Settings"
        , ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation
        , Theme = "@android:style/Theme.Holo.Light"
        )]
    public class SettingsView : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _refreshAutoTextMessageToken;
        /// <summary>
        /// Single dialog for the auto-text refresh; DisplayProgress replaces it, and the handlers
        /// and lifecycle methods dismiss it.
        /// </summary>
        private ProgressDialog _progressDialog;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            AddPreferencesFromResource(Resource.Xml.Preferences);

            ISharedPreferences SharedPreferences = PreferenceManager.GetDefaultSharedPreferences(this);
            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
            Preference resetData = FindPreference("reset");
            Preference backupDatabase = FindPreference("backup");
            Preference sendDatabase = FindPreference("save_and_send");
            Preference logFile = FindPreference("logfile");
            Preference refreshAutoText = FindPreference("refresh_auto_text");
            Preference restoreDatabase = FindPreference("restore_database");
            Preference deleteOldFiles = FindPreference("delete");

            resetData.PreferenceClick += (sender, e) =>
            {
                new AlertDialog.Builder(this)
                .SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
                .SetTitle(Resource.String.ResetDatabaseTitle)
                .SetMessage(Resource.String.ResetDatabaseMessage)
                .SetPositiveButton(Resource.String.ResetDatabaseButton, (dialog, dialogClickE) => {
                    // The database is backed up before it is cleared, so the reset can be undone
                    // with a restore.
                    Utils.BackupDatabase(this);	
                    App.ClearDatabase();	//clear the database	
                })
                .SetNegativeButton(Resource.String.cancelButtonText, (dialog, dialogClickE) => { return; })  //This empty method is used on purpose to close cancel the dialog
                .Create().Show();
            };

            backupDatabase.PreferenceClick += (sender, e) =>
            {
                Utils.BackupDatabase(this);	//backup the database
                var _surveyService = Mvx.Resolve<ISurveyService>();

                // After a manual backup, an on-demand sync flag that is still set is reset to
                // None.
                if (_surveyService.CheckIfSyncInProgress(SyncType.On_Demand))
                    _surveyService.SetSyncInProgress(SyncType.None);
            };

            sendDatabase.PreferenceClick += (sender, e) =>
            {
                Utils.BackupAndShareDatabase(this);
            };

            logFile.PreferenceClick += (sender, e) =>
            {
                    Utils.CopyLogFile(this);
            };

            refreshAutoText.PreferenceClick += (sender, e) =>
            {
                _messenger = Mvx.Resolve<IMvxMessenger>();
                {
                    // A zero subscription count serves as the "no refresh running" test. A refresh
                    // holds its subscription until AutoTextRefeshDone removes it, and a subscriber
                    // anywhere else on the messenger also blocks a new refresh.
                    if (_messenger.CountSubscriptionsFor<AutoTextRefreshMessage>() == 0)
                    {
                        _refreshAutoTextMessageToken = _messenger.SubscribeOnMainThread<AutoTextRefreshMessage>(AutoTextRefeshDone);
                        DisplayProgress(this.GetString(Resource.String.AutoTextRefresh), this.GetString(Resource.String.WaitForAutoText), false);
                        Mvx.Resolve<IAutoTextService>().RefreshAutoText();
                    }
                }
            };

            SwitchPreference useAutoSync = FindPreference("use_auto_sync_preference") as SwitchPreference;
            useAutoSync.PreferenceChange += useAutoSync_PreferenceChange;

            Preference autoSave = FindPreference("autosave");

            ListPreference autoSyncFrequency = FindPreference("auto_sync_frequency_preference") as ListPreference;
  
            // Summary shows the label matching the stored value, defaulting to "30". A value not
            // in the list gives -1, and then the first entry's label is used.
            int prefIndex = autoSyncFrequency.FindIndexOfValue(SharedPreferences.GetString("auto_sync_frequency_preference", "30")); //set up the summary boxes
            if (prefIndex < 0)  //if its not found use the first option
                prefIndex = 0; 

            // GetEntries holds display labels and GetEntryValues the stored values, both in the
            // same order, so one index serves both.
            string freqEntries = autoSyncFrequency.GetEntries()[prefIndex];
            autoSyncFrequency.Summary = freqEntries;

            restoreDatabase.PreferenceClick += (sender, e) =>
            {
                new AlertDialog.Builder(this)
                .SetTitle(this.GetString(Resource.String.RestoreDatabaseTitle))
                .SetMessage(this.GetString(Resource.String.ImportDatabaseMessage))
                .SetPositiveButton(this.GetString(Resource.String.okButtonText), ImportDatabase)
                .SetNegativeButton(this.GetString(Resource.String.cancelButtonText), (System.EventHandler<DialogClickEventArgs>)null)
                .Show();
            };

            deleteOldFiles.PreferenceClick += (sender, e) =>
            {
                new AlertDialog.Builder(this)
                .SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
                .SetTitle(Resource.String.deleteOldFilesTitle)
                .SetMessage(Resource.String.deleteOldFilesMessage)
                .SetPositiveButton(Resource.String.ResetDatabaseButton, (dialog, dialogClickE) =>
                {
                    Utils.DeleteOldFiles(this);
                })
                .SetNegativeButton(Resource.String.cancelButtonText, (dialog, dialogClickE) => { return; })  //This empty method is used on purpose to close cancel the dialog
                .Create().Show();
            };

            // Releases the managed wrappers for these preferences; the click handlers were
            // attached before this.
            resetData.Dispose();
            backupDatabase.Dispose();
            sendDatabase.Dispose();
            logFile.Dispose();
            refreshAutoText.Dispose();
            useAutoSync.Dispose();
            deleteOldFiles.Dispose();
        }

        private void ImportDatabase(object sender, DialogClickEventArgs e)
        {
            // The confirmation appears only when the import reports success; on failure nothing is
            // shown here.
            if (Utils.ImportDatabase(this))
            {
                new AlertDialog.Builder(this)
                .SetTitle(this.GetString(Resource.String.RestoreDatabaseTitle))
                .SetMessage(this.GetString(Resource.String.RestoreDatabaseMessage))
                .SetPositiveButton(this.GetString(Resource.String.okButtonText), (System.EventHandler<DialogClickEventArgs>)null)
                .Show();
            }
        }

        private void useAutoSync_PreferenceChange(object sender, Preference.PreferenceChangeEventArgs e)
        {
            // NewValue is the switch's new state, given before it is saved.
            if ((bool)e.NewValue)
            {
                ListPreference autoSyncFrequency = (ListPreference)FindPreference("auto_sync_frequency_preference");
                ISharedPreferences SharedPreferences = PreferenceManager.GetDefaultSharedPreferences(this);
  
                int prefIndex = autoSyncFrequency.FindIndexOfValue(SharedPreferences.GetString("auto_sync_frequency_preference", "30")); //set up the summary boxes
                if (prefIndex < 0)  //if its not found use the first option
                    prefIndex = 0; 

                string freqEntries = autoSyncFrequency.GetEntries()[prefIndex];
                string freqEntryValues = autoSyncFrequency.GetEntryValues()[prefIndex];
                autoSyncFrequency.Summary = freqEntries;            
                // The entry value is parsed as minutes, for example "60" gives 60.
                BackgroundSync.SyncMinutes = int.Parse(freqEntryValues);
                BackgroundSync.Start();
            }
            else
                 BackgroundSync.Stop();

           
        }

        private void AutoTextRefeshDone(AutoTextRefreshMessage message)
        {
            if (_progressDialog != null)
            {
                _progressDialog.Dismiss();
            }
            RunOnUiThread(() =>
            {
                // On success with no message the toast text is empty; otherwise the message is
                // shown.
                Toast.MakeText(Application.Context, (string.IsNullOrEmpty(message.Message) && message.Success) ? "" : message.Message, ToastLength.Long).Show(); Log.Info("DALROREL", string.Format("Auto-Text Refreshed {0}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));
            });
            // Removing the subscription brings the count back to zero, so the refresh can be
            // started again.
            _messenger.Unsubscribe<AutoTextRefreshMessage>(_refreshAutoTextMessageToken);
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (this != null)
            {
                // The listener runs only while this screen is in front, so only frequency changes
                // made here restart sync.
                PreferenceScreen.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
            }
        }

        protected override void OnPause()
        {
            if (this != null)
            {
                PreferenceScreen.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
            }

            base.OnPause();
        }

        protected override void OnDestroy()
        {
            //Avoid a crash in the case that the user leaves the activity by going back and the messenger is fired
            if (_refreshAutoTextMessageToken != null)
            { 
                // Done here in case the user leaves before the refresh reports back.
                _messenger.Unsubscribe<AutoTextRefreshMessage>(_refreshAutoTextMessageToken);
            }

            if (_progressDialog != null)
            {
                _progressDialog.Dismiss();
                _progressDialog = null;
            }

            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            //if thread still active then the progress dialog has to be dismissed
            if (_messenger != null)
            {
                // The dialog is dismissed only when no AutoTextRefreshMessage subscriber remains,
                // meaning no refresh is still pending.
                if (_messenger.CountSubscriptionsFor<AutoTextRefreshMessage>() == 0)
                {
                    if (_progressDialog != null)
                    {
                        if (_progressDialog.IsShowing)
                        {
                            _progressDialog.Dismiss();
                        }
                    }
                }
            }
            base.OnBackPressed();
        }

        public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
        {
            base.OnPreferenceTreeClick(preferenceScreen, preference);
            // A nested PreferenceScreen opens as its own dialog, which gets an up button wired to
            // close it.
            if (preference.GetType() == typeof(PreferenceScreen))
                initializeActionBar((PreferenceScreen)preference);

            // Returns false whether or not the base class handled the click.
            return false;
        }

        public static void initializeActionBar(PreferenceScreen preferenceScreen)
        {
            // Dialog is null until the nested screen has been shown.
            var dialog = preferenceScreen.Dialog;

            if (dialog != null)
            {
                dialog.ActionBar.SetDisplayHomeAsUpEnabled(true);
                var homeBtn = dialog.FindViewById(Android.Resource.Id.Home);
                if (homeBtn != null)
                {
                    homeBtn.Click += (sender, e) => dialog.Dismiss();
                }
            }
        }
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            // Home finishes the activity; every item reports true, handled or not.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return true;
        }

        void ISharedPreferencesOnSharedPreferenceChangeListener.OnSharedPreferenceChanged(ISharedPreferences prefs, string key)
        {
            switch (key)
            {
                case ("auto_sync_frequency_preference"):
                    {
                        ListPreference autoSyncFrequency = (ListPreference)FindPreference("auto_sync_frequency_preference");
                        int prefIndex = autoSyncFrequency.FindIndexOfValue(prefs.GetString("auto_sync_frequency_preference", "30"));
                        string freqEntries = autoSyncFrequency.GetEntries()[prefIndex];
                        string freqEntryValues = autoSyncFrequency.GetEntryValues()[prefIndex];
                        autoSyncFrequency.Summary = freqEntries;
                        // Sync is stopped first, so the new interval applies. It restarts only
                        // when the switch is on; for example "60" restarts it at 60 minutes.
                        BackgroundSync.Stop();
                        BackgroundSync.SyncMinutes = int.Parse(freqEntryValues);
                        if (((SwitchPreference)FindPreference("use_auto_sync_preference")).Checked)
                            BackgroundSync.Start();
                    }
                    break;
            }
        }
        private void DisplayProgress(string title, string message, bool cancelable)
        {
            // A dialog that is still showing is dismissed before a new one replaces it.
            if (_progressDialog != null)
            {
                if (_progressDialog.IsShowing)
                {
                    _progressDialog.Dismiss();
                    _progressDialog = null;
                }
            }
            _progressDialog = new ProgressDialog(this);
            _progressDialog.SetTitle(title);
            _progressDialog.SetMessage(message);
            _progressDialog.SetCancelable(cancelable);
            _progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            _progressDialog.Show();
        }
    }
}
