/*
 * Runs the login screen: it registers the device on first launch, fills the user-name box with
 * known users, and logs in on a background thread. Registration and login results come back as
 * messenger messages delivered on the main thread, and a device check comes back as a view-model
 * event hooked up only while the screen is resumed. Each action shows _ProgressDialog, and the
 * result handlers hide it. Successful registration or device checks save the device id and allowed
 * flag to private shared preferences and push a Device record to the view model. A successful
 * login then starts or stops BackgroundSync from the auto-sync settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content;
using Cirrious.MvvmCross.Droid.Views;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Helpers;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using Android.Content.PM;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Android.Preferences;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    [Activity(Label = "Login", Theme = "@android:style/Theme.Holo.Light")]
    public class LoginView : MvxActivity
    {
        /// <summary>
        /// Dropdown of known user names; clicking it shows the whole list at once.
        /// </summary>
        protected AutoCompleteTextView UserNameAutoComplete { get; set; }
      
        /// <summary>
        /// Shared by Login and RegisterDevice; OnLogin, OnDeviceRegistered and OnPause hide or
        /// dismiss whichever one was shown last.
        /// </summary>
        public ProgressDialog _ProgressDialog;
        protected LoginViewModel LoginViewModel { get; set; }
        /// <summary>
        /// Token for the DeviceRegisteredMessage subscription. It stays null until RegisterDevice
        /// first runs, so it is never subscribed twice.
        /// </summary>
        private MvxSubscriptionToken _Token = null;
        private MvxSubscriptionToken _LoginToken = null;
        /// <summary>
        /// Thread running LoginViewModel.Login, kept so OnPause can interrupt it.
        /// </summary>
        private Thread _loginThread;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.LoginView);

            // The MvvmCross base activity supplies ViewModel; the view model receives the
            // platform's password encryption as a delegate.
            LoginViewModel = (LoginViewModel)ViewModel;
            LoginViewModel.OnEncodePassword = new LoginViewModel.EncodePassword(Helper.EncryptUsersPasswordForUser);
            // Subscribed before any login can start, so every LoginMessage reaches OnLogin on the
            // UI thread.
            _LoginToken = LoginViewModel.Messenger.SubscribeOnMainThread<LoginMessage>(OnLogin);
            ISharedPreferences preferences = Application.GetSharedPreferences(Application.PackageName, FileCreationMode.Private);
            // "DeviceIsRegistered" is set by OnDeviceRegistered or DeviceCheckedHandler, so
            // registration runs on every OnCreate until one of them succeeds.
            if (preferences.GetBoolean("DeviceIsRegistered", false))
            {
                FindViewById<Button>(Resource.Id.RegisterButton).Visibility = ViewStates.Gone;
            }
            else
            {
                RegisterDevice();
            }
            FindViewById<Button>(Resource.Id.LoginButton).Click += (Sender, e) =>
            {
               Login();
            };
            UserNameAutoComplete = FindViewById<AutoCompleteTextView>(Resource.Id.UserName);
            // User names sorted A to Z; the list is built once here from AllUsers as it stands at
            // creation.
            ArrayAdapter<string> dataAdapter = new ArrayAdapter<string>(this, Resource.Layout.SimpleSpinnerItem , LoginViewModel.AllUsers.OrderBy(u => u.UserName).Select(u => u.UserName).ToArray());
            UserNameAutoComplete.Adapter = dataAdapter;
            UserNameAutoComplete.Click += (sender, e) =>
            {
                UserNameAutoComplete.ShowDropDown();
            };
        }

        protected override void OnResume()
        {

            // Attached in OnResume and detached in OnPause, so device-check results are handled
            // only while the screen is in front.
            LoginViewModel.OnDeviceCheck += DeviceCheckedHandler;

            CheckAppPermissions();

            base.OnResume();
        }

        protected override void OnPause()
        {
            LoginViewModel.OnDeviceCheck -= DeviceCheckedHandler;
           
            // Leaving the screen interrupts a login still waiting on its thread (.NET has no
            // Thread.Abort). Its result message may then never arrive.
            if (_loginThread != null && _loginThread.IsAlive)
            {
                _loginThread.Interrupt();
            }
            if (_ProgressDialog != null && _ProgressDialog.IsShowing)
            {
                _ProgressDialog.Dismiss();
            }
            base.OnPause();
        }

        public void OnDeviceRegistered(DeviceRegisteredMessage message)
        {
            // Hides the dialog RegisterDevice opened; the alert below shows the outcome instead.
            _ProgressDialog.Hide();

            string messageToDisplay = message.Message;

            // A non-empty server message is shown as is. Otherwise the text is built: the
            // formatted registration line with the device id, plus an upload-and-login or
            // not-allowed line chosen by IsAllowed.
            if (string.IsNullOrEmpty(message.Message))
            {
                messageToDisplay = String.Format(GetString(Resource.String.deviceRegisteredMessage), message.DeviceId);

                if (message.IsAllowed)
                { 
                    messageToDisplay += GetString(Resource.String.uploadAndLogin);
                    FindViewById<Button>(Resource.Id.RegisterButton).Visibility = ViewStates.Gone;
                }
                else
                { 
                    messageToDisplay += GetString(Resource.String.notAllowedToUpload); 
                }
            }

            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.deviceRegisteredTitle)
                .SetMessage(messageToDisplay)
                .SetPositiveButton(Resource.String.okButtonText, (sender, e) =>
                {
                    //This empty method is used on purpose to close dialog on click of Ok button
                })
                .Show();

            // Only a successful registration is stored, so a failed one runs RegisterDevice again
            // on the next OnCreate.
            if (message.Success)
            {
                ISharedPreferences preferences = Application.GetSharedPreferences(Application.PackageName, FileCreationMode.Private);
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutBoolean("DeviceIsRegistered", true);
                editor.PutInt("DeviceId", message.DeviceId);
                editor.PutBoolean("IsAllowed", message.IsAllowed);
                editor.Apply();

                var device = new Device
                {
                    Id = message.DeviceId,
                    UniqueDeviceID = Device.GetUniqueDeviceIdArrayFromString(Android.Provider.Settings.Secure.GetString(this.ApplicationContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId)),
                    DeviceName = (Android.OS.Build.Model),
                    BuildNumber = this.ApplicationContext.PackageManager.GetPackageInfo(this.ApplicationContext.PackageName, 0).VersionCode,
                    VersionName = this.ApplicationContext.PackageManager.GetPackageInfo(this.ApplicationContext.PackageName, 0).VersionName,
                    IsAllowed = message.IsAllowed,
                    OSVersion = Android.OS.Build.VERSION.Release
                };

                LoginViewModel.UpdateCoreDevice(device);
            }
        }

        public void OnLogin(LoginMessage message)
        {
            _ProgressDialog.Hide();
            if (message.Success)
            {
                // Logs the user and local time in dd-MM-yyyy HH:mm:ss form, for example 05-03-2024
                // 14:07:09.
                Log.Info("DALROREL", string.Format("User {0} logged in at {1}", message.User.Name, DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));

                AppCenter.SetUserId(message.User.Name);
                Analytics.TrackEvent("Logged In", new Dictionary<string, string>
                {
                    { "User", message.User.Name }
                });

                // Any failure in this block, including a non-numeric frequency string from
                // int.Parse or the sync-in-progress exception, leaves BackgroundSync untouched and
                // only logs, reports and shows a toast.
                try
                {
                    ISharedPreferences SharedPreferences = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);

                        bool useAutoSync = SharedPreferences.GetBoolean("use_auto_sync_preference", false);
                        // The frequency is saved as a string list value. For example a stored "15"
                        // is rewritten as "30" and used as 30 minutes, while "60" is kept.
                        int SyncMinutes = int.Parse(SharedPreferences.GetString("auto_sync_frequency_preference", "30"));
                        //make sure that auto sync is never below 30 minutes - in the past moved setting below 30mins from one install to another which caused an issue
                        if (SyncMinutes < 30)
                        {
                            ISharedPreferencesEditor editor = SharedPreferences.Edit();
                            editor.PutString("auto_sync_frequency_preference", "30");
                            editor.Commit();
                            SyncMinutes = 30;
                        }
                        if(LoginViewModel != null)
                        {
                            if (LoginViewModel.IsSyncInProgress())
                            {
                                // Thrown on purpose so the catch below reports it and auto sync is
                                // neither started nor stopped.
                                throw new ApplicationException("Sync in progress after logging in!");
                            }
                        }

                        if (useAutoSync)
                        {
                            BackgroundSync.SyncMinutes = SyncMinutes;
                            BackgroundSync.Start();
                        }
                        else
                        {
                            //Explicitly call the Stop function so running threads are killed when
                            //the tablets date/time is changed (can happen if tablet out of sync 
                            //and driver has manually synched)
                            BackgroundSync.SyncMinutes = SyncMinutes;
                            BackgroundSync.Stop();
                        }
                    }
                catch (Exception ex)
                {
                    Log.Error("DALROREL", "Auto Sync Start Error: " + ex.Message);
                    Crashes.TrackError(ex);

                    Toast.MakeText(this, Resource.String.AutoSyncErrorMessage, ToastLength.Long).Show();
                }
            }
            else
            {
                new AlertDialog.Builder(this)
                    .SetTitle("Login failed")
                    .SetMessage(message.Message)
                    .SetPositiveButton(Resource.String.okButtonText, (sender, e) =>
                    {
                        //This empty method is used on purpose to close dialog on click of Ok button
                    })
                    .Show();
            }
        }
        /// <summary>
        /// Shows a Dialog displaying a waiting message and 
        /// logs the user in on a background thread
        /// </summary>
        protected void Login()
        {
            // Cancelable, so the user can close the dialog while the thread keeps running.
            _ProgressDialog = ProgressDialog.Show(

                    this,                                   //parent
                    this.Resources.GetString(Resource.String.loginTitle),                           //title
                    this.Resources.GetString(Resource.String.AppLoggingIn),                    //message
                    false,                                  //indeterminate
                    true                                    //cancelable
                );

            // LoginViewModel.Login runs off the UI thread. Its result arrives as a LoginMessage,
            // which the main-thread subscription passes to OnLogin.
            _loginThread = new Thread(new ThreadStart(() =>
            {
                LoginViewModel.Login();
            }));

            _loginThread.Start();
        }
        protected void RegisterDevice()
        {
           // The dialog is closed again by OnDeviceRegistered when the DeviceRegisteredMessage
           // arrives.
           _ProgressDialog = ProgressDialog.Show(

                   this,                                        //parent
                   GetString(Resource.String.loginTitle),       //title
                   GetString(Resource.String.deviceRegisteringMessage), //message
                   true                                     //indeterminate               
               );
          _ProgressDialog.Show();
           if (_Token == null)
           {
               _Token = LoginViewModel.Messenger.SubscribeOnMainThread<DeviceRegisteredMessage>(OnDeviceRegistered);
           }
           // The subscription above must exist before this call, or the reply could be missed.
           LoginViewModel.RegisterDevice();
        }

        /// <summary>
        /// Rebuilds the user-name adapter from the current AllUsers, sorted as in OnCreate.
        /// </summary>
        protected void SetUpUserNameAutoComplete()
        {
            ArrayAdapter<string> dataAdapter = new ArrayAdapter<string>(this, Resource.Layout.SimpleSpinnerItem, LoginViewModel.AllUsers.OrderBy(u => u.UserName).Select(u => u.UserName).ToArray());

            UserNameAutoComplete.Adapter = dataAdapter;

            UserNameAutoComplete.Click += (sender, e) =>
            {
                UserNameAutoComplete.ShowDropDown();
            };
        }

        /// <summary>
        /// This function will handle when the device check has completed and will report back to the user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void DeviceCheckedHandler(Object sender, DeviceCheckEventArgs e)
        {
            // Only a success with no message counts as a completed check. Any other result shows
            // e.Message in an alert.
            if (e.Success && string.IsNullOrEmpty(e.Message))
            {
                if (e.IsAllowed)
                {
                    // Saves the same preference keys as OnDeviceRegistered, so the next OnCreate
                    // skips registration.
                    ISharedPreferences preferences = Application.GetSharedPreferences(Application.PackageName, FileCreationMode.Private);
                    ISharedPreferencesEditor editor = preferences.Edit();
                    editor.PutBoolean("DeviceIsRegistered", true);
                    editor.PutInt("DeviceId", e.DeviceId);
                    editor.PutBoolean("IsAllowed", e.IsAllowed);
                    editor.Apply();

                    var device = new Device
                    {
                        Id = e.DeviceId,
                        UniqueDeviceID = Device.GetUniqueDeviceIdArrayFromString(Android.Provider.Settings.Secure.GetString(this.ApplicationContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId)),
                        DeviceName = (Android.OS.Build.Model),
                        BuildNumber = this.ApplicationContext.PackageManager.GetPackageInfo(this.ApplicationContext.PackageName, 0).VersionCode,
                        VersionName = this.ApplicationContext.PackageManager.GetPackageInfo(this.ApplicationContext.PackageName, 0).VersionName,
                        IsAllowed = e.IsAllowed,
                        OSVersion = Android.OS.Build.VERSION.Release
                    };

                    LoginViewModel.UpdateCoreDevice(device);

                    // The device is now allowed, so the login itself runs; its LoginMessage
                    // closes the dialog as for a normal login.
                    LoginViewModel.Login();
                }
                else
                    new AlertDialog.Builder(this)
                        .SetTitle(Resource.String.deviceCheckTitle)
                        .SetMessage(Resource.String.deviceNotAllowed)
                        .SetPositiveButton(Resource.String.okButtonText, (button, buttonClickE) =>
                        {
                            //This empty method is used on purpose to close dialog on click of Ok button
                        })
                        .Show();
            }
            else
                new AlertDialog.Builder(this)
                     .SetTitle(Resource.String.deviceCheckTitle)
                     .SetMessage(e.Message)
                     .SetPositiveButton(Resource.String.okButtonText, (button, buttonClickE) =>
                     {
                         //This empty method is used on purpose to close dialog on click of Ok button
                     })
                     .Show();
        }
        protected override void OnDestroy()
        {
            //Remove any subscriptions if they exist
            if (_Token != null)
            {
                // Both subscriptions are removed before the view model releases its own, so no
                // message reaches a destroyed activity.
                LoginViewModel.Messenger.Unsubscribe<DeviceRegisteredMessage>(_Token);
            }
            if (_LoginToken != null)
            {
                LoginViewModel.Messenger.Unsubscribe<LoginMessage>(_LoginToken);
            }
            LoginViewModel.UnsubscribeAllMessages();
            base.OnDestroy();
        }

        private void CheckAppPermissions()
        {
            // Below API 23 permissions are granted at install time, so there is nothing to
            // request.
            if ((int)Build.VERSION.SdkInt < 23)
            {
                return;
            }
            else
            {
                // The request is made only when neither storage permission is granted. It asks for
                // both with request code 1.
                if (PackageManager.CheckPermission(Manifest.Permission.ReadExternalStorage, PackageName) != Permission.Granted 
                    && PackageManager.CheckPermission(Manifest.Permission.WriteExternalStorage, PackageName) != Permission.Granted)
                {
                    var permissions = new string[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage };
                    RequestPermissions(permissions, 1);
                }
            }
        }    
    }
}
