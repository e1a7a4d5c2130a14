/*
 * Runs the screen that checks a survey in, syncs it, or uploads its pending photos. Which menu
 * actions appear depends on whether the survey is new (SurveyId 0) and on how many gallery and
 * assessment photos are still new. Each action resolves the messenger and subscribes on a
 * thread-pool thread to SurveyCheckInMessage, then starts the matching view model operation.
 * SureyCheckInMessageReceived reacts to each stage: it moves UI work onto the UI thread, advances
 * the progress bar, and ends the subscription at End, at Notifying or on failure. OnStart
 * reattaches to a check-in that is still running, and OnDestroy removes both this screen's
 * subscription and the view model's.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;

using Cirrious.MvvmCross.Droid.Views;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
	/// <summary>
	/// Because orientation and screen-size changes are declared as handled, rotating the device
	/// does not recreate the activity, so the progress dialog and subscription token survive it.
	/// </summary>
	[Activity (Label = "Survey Check In", ConfigurationChanges= ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@android:style/Theme.Holo.Light")]			
	public class SurveyCheckinView : MvxActivity
	{
        /// <summary>
        /// Kept so the Notifying stage can remove the sync-images item after photos are uploaded.
        /// </summary>
        IMenu checkInMenu = null;
        /// <summary>
        /// Resolved just before each subscription is made. UnsubscribeCheckinMessages uses it only
        /// when a token exists, and a token is only set after the resolve.
        /// </summary>
        IMvxMessenger _messenger;
		/// <summary>
		/// A null token means no subscription is active; OnStart and UnsubscribeCheckinMessages
		/// both rely on this.
		/// </summary>
		MvxSubscriptionToken _surveyCheckInMessageToken;

        private ProgressDialog ProgressDialog { get; set; }

        /// <summary>
        /// Casts the MvvmCross ViewModel on every access and gives null if none is attached.
        /// </summary>
        private SurveyCheckinViewModel SurveyCheckinViewModel
        {
            get { return (SurveyCheckinViewModel)ViewModel; }
        }

        protected override void OnCreate (Bundle bundle)
		{
            // Any exception during setup is only logged, so the screen still opens.
            try
            {
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.SurveyCheckinView);
                
                if (SurveyCheckinViewModel != null)
                {
                    // SurveyId 0 means a new survey is being created, so the page is relabelled
                    // for creating one.
                    if (SurveyCheckinViewModel.SurveyId == 0)
                    {
                        var createNewSurvey = FindViewById<TextView>(Resource.Id.survey_createnew);
                        createNewSurvey.SetText(Resource.String.survey_create_new_survey);
                        this.Title = Resources.GetString(Resource.String.survey_checkin_new_survey);
                    }
                    else if (SurveyCheckinViewModel.SurveyId > 0 && (SurveyCheckinViewModel.GalleryNew + SurveyCheckinViewModel.AssmntPhotosNew) > 19)
                    {
                        var syncImagesMsg = FindViewById<TextView>(Resource.Id.survey_sync_images_msg);
                        syncImagesMsg.Visibility = ViewStates.Visible;
                    }
                }

                if (!SurveyCheckinViewModel.IsValid)
                {
                    //this is a delapidation survey, the delaps have been removed or archived, show warning dialog
                    Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    alert.SetTitle(Resource.String.Warning);
                    alert.SetMessage(Resource.String.survey_delap_items_not_from_current_schedule);
                    alert.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                    // Both buttons only close the alert; the screen stays open whichever is
                    // chosen.
                    alert.SetPositiveButton(Resource.String.Continue, (s, e) => { });
                    alert.SetNegativeButton(Resource.String.Cancel, (s, e) => {});
                    alert.Show();
                }
            }
            catch (Exception ex)
            {
                Log.Error("DALROREL", ex.Message);
            }
        }

        /// <summary>
        /// Items are chosen from the counts at the time the menu is built; later changes come from
        /// the Notifying stage removing an item.
        /// </summary>
        public override bool OnCreateOptionsMenu (IMenu menu)
		{
            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.checkinmenu, menu);
            if (SurveyCheckinViewModel.SurveyId == 0)
            {
                //checking in a new survey
                menu.RemoveItem(Resource.Id.action_sync);
            }
            // The sync-images item is dropped for a new survey or when no photo is pending.
            if (SurveyCheckinViewModel.SurveyId == 0 || (SurveyCheckinViewModel.GalleryNew + SurveyCheckinViewModel.AssmntPhotosNew) == 0)
            {
                menu.RemoveItem(Resource.Id.action_sync_images);
            }
            else
            {
                int nPhotosToUpload = SurveyCheckinViewModel.GalleryNew + SurveyCheckinViewModel.AssmntPhotosNew;
                // With fewer than 5 pending, every "5" in the title becomes the real count; for
                // example, 3 pending photos turns each "5" into "3". At 5 or more the title stays
                // as it is, matching the 5 passed to UploadImages.
                if (nPhotosToUpload < 5)
                {
                    string nPhotosToUploadMenuItemText = GetString(Resource.String.survey_sync_images);
                    nPhotosToUploadMenuItemText = nPhotosToUploadMenuItemText.Replace("5", nPhotosToUpload.ToString());
                    menu.FindItem(Resource.Id.action_sync_images).SetTitle(nPhotosToUploadMenuItemText);
                }
            }
            checkInMenu = menu;

            return true;
		}

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            // Unknown item ids fall through, yet the method still reports the selection as
            // handled.
            switch (item.ItemId)
            {
                case Resource.Id.action_checkin:
                    CheckIn();
                    break;
                case Resource.Id.action_sync:
                    Sync();
                    break;
                case Resource.Id.action_sync_images:
                    SyncImages();
                    break;
            }

            return true;
        }

        protected override void OnStart()
		{
			base.OnStart ();

            if (SurveyCheckinViewModel != null)
            {
                // A check-in still running in the view model when the activity starts again gets a
                // progress dialog and subscription if it has none, so later stages still reach this
                // screen.
                if (SurveyCheckinViewModel.CheckInProgress)
                {
                    // The field may not have been set on this instance yet, so it is resolved
                    // before subscribing.
                    _messenger = Mvx.Resolve<IMvxMessenger>();
                    if (ProgressDialog == null)
                    {
                        ShowCheckInProgressDialog();
                    }
                    if (_surveyCheckInMessageToken == null)
                    {
                        // The token check keeps a second subscription from being added when
                        // OnStart runs again.
                        _surveyCheckInMessageToken = _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>(SureyCheckInMessageReceived);
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            // The screen's own subscription is removed before the view model drops its messages.
            UnsubscribeCheckinMessages();
            SurveyCheckinViewModel.UnsubscribeAllMessages();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            //if the checkin is still in progress and the user backs out, progress is lost...
            ProgressDialog = null;
            this.Finish();
            base.OnBackPressed();
        }

		private void ShowCheckInProgressDialog ()
		{
			// The horizontal style with a maximum of 100 lets the Export and Archive stages show
			// 25 and 75.
			ProgressDialog = new ProgressDialog(this);
			ProgressDialog.SetIcon(Resource.Drawable.dalrorel250_64);
			ProgressDialog.SetTitle(Resource.String.checking_in);
			ProgressDialog.SetMessage(Resources.GetString(Resource.String.checking_in_msg));
			// After a user cancels, the field is still set; only the End, Notifying and failure
			// paths clear it, and the other stages null-check it.
			ProgressDialog.SetCancelable(true);
			ProgressDialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
			ProgressDialog.Max = 100;
			ProgressDialog.Progress = 0;
			ProgressDialog.Show();
		}
		
		private void CheckIn()
		{
			Log.Info("DALROREL", string.Format("Check-in started {0}",DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));
            // The database is backed up before the check-in begins.
            Utils.BackupDatabase(this);
            ShowCheckInProgressDialog();
			_messenger = Mvx.Resolve<IMvxMessenger>();
			// The subscription is made before CheckIn starts so that early stage messages are
			// received.
			_surveyCheckInMessageToken = _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>(SureyCheckInMessageReceived);
			SurveyCheckinViewModel.CheckIn();
		}

        /// <summary>
        /// Runs on a thread-pool thread, so every dialog, menu and toast change goes through
        /// RunOnUiThread. A message counts as success only when Success is set and Message is
        /// empty; a success that carries any text takes the failure branch and is shown as an
        /// alert.
        /// </summary>
        void SureyCheckInMessageReceived(SurveyCheckInMessage message)
        {
            if (message.Success && message.Message == string.Empty)
            {
                Log.Info("DALROREL", string.Format("Checkin/sync phase {0}", message.Stage.ToString()));
                switch (message.Stage)
                {
                    // The Checkin stage needs no change on screen.
                    case CheckInStage.Checkin:
                        break;
                    case CheckInStage.End:
                        // End is a final stage, so the subscription is removed before the dialog
                        // closes.
                        UnsubscribeCheckinMessages();

                        this.RunOnUiThread(() =>
                        {
                            if (ProgressDialog != null)
                            {
                                ProgressDialog.Dismiss();
                            }

                            ProgressDialog = null;
                            string title = this.GetString(Resource.String.sync);

                            // The completion alert is titled "check in" for a check-in and "sync"
                            // otherwise.
                            if (message.CheckIn)
                            {
                                title = this.GetString(Resource.String.check_in);
                            }

                            try
                            {
                                Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this);
                                alert.SetTitle(title);
                                alert.SetMessage(Resource.String.checkin_complete_msg);
                                alert.SetPositiveButton(Resource.String.Ok, (s, e) => { });
                                alert.Show();
                            }
                            catch (Exception ex)
                            {
                                Log.Error("DALROREL", ex.Message);
                                Crashes.TrackError(ex);
                            }
                        });

                        break;
                    case CheckInStage.Export:
                        //update the progress dialog

                        try
                        {
                            // For a new survey (SurveyId 0) the dialog text and progress are left
                            // unchanged.
                            if (SurveyCheckinViewModel.SurveyId != 0)
                            {
                                this.RunOnUiThread(() =>
                                {
                                    if (ProgressDialog != null)
                                    {
                                        ProgressDialog.SetMessage("Uploading data this may take some time, please be patient...");
                                        // The first progress step, reached while data is exported.
                                        ProgressDialog.Progress = 25;
                                    }
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error("DALROREL", ex.Message);
                            Crashes.TrackError(ex);
                        }

                        break;
                    case CheckInStage.Archive:
                        //update the progress dialog

                        try
                        {
                            if (SurveyCheckinViewModel.SurveyId != 0)
                            {
                                this.RunOnUiThread(() =>
                                {
                                    if (ProgressDialog != null)
                                    {
                                        ProgressDialog.SetMessage("Survey checked in deleting local data, almost there...");
                                        // The second step, reached when local data is archived
                                        // after the survey is checked in.
                                        ProgressDialog.Progress = 75;
                                    }
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error("DALROREL", ex.Message);
                            Crashes.TrackError(ex);
                        }
                        break;
                    case CheckInStage.UploadImages:
                        // Image-upload progress is shown as a toast using the application context.
                        this.RunOnUiThread(() =>
                        {
                            Log.Error("DALROREL", message.Message);
                            Toast.MakeText(Android.App.Application.Context, message.Message, ToastLength.Long).Show();
                        });
                        break;
                    case CheckInStage.Notifying:
                        // Notifying is also a final stage; the subscription is removed first.
                        UnsubscribeCheckinMessages();

                        if (message.CheckIn)
                        {
                            //traack that checkin has occurred...
                            string eventName = "Checked In Survey";
                            // The analytics event records only the survey id, and only for a
                            // check-in.
                            Dictionary<string, string> properties = new Dictionary<string, string>
                                {
                                    { "SurveyId", SurveyCheckinViewModel.SurveyId.ToString() }
                                };
                            Analytics.TrackEvent(eventName, properties);
                        }

                        try
                        {
                            this.RunOnUiThread(() =>
                            {
                                if (ProgressDialog != null)
                                {
                                    ProgressDialog.Dismiss();
                                }

                                ProgressDialog = null;

                                //survey has been checked so no more photos to sync so remove the menu option & text...

                                if (SurveyCheckinViewModel.GalleryNew + SurveyCheckinViewModel.AssmntPhotosNew == 0)
                                {
                                    if (checkInMenu != null)
                                    {
                                        checkInMenu.RemoveItem(Resource.Id.action_sync_images);
                                    }

                                    var syncImagesMsg = FindViewById<TextView>(Resource.Id.survey_sync_images_msg);
                                    syncImagesMsg.Visibility = ViewStates.Gone;
                                }

                                // A new survey or a sync or image upload keeps the page open and
                                // reloads the records for fresh counts; a check-in of an existing
                                // survey closes the page.
                                if (SurveyCheckinViewModel.SurveyId == 0 || !message.CheckIn)
                                {
                                    //don't close the page after uploading images or if this is a new survey being created...
                                    SurveyCheckinViewModel.GetRecords(); //get the updated photo counts..
                                    Toast.MakeText(Android.App.Application.Context, Resource.String.upload_complete, ToastLength.Long).Show();
                                }
                                else
                                {
                                    Toast.MakeText(Android.App.Application.Context, Resource.String.done, ToastLength.Long).Show();
                                    this.Finish();
                                }

                            });
                        }
                        catch (Exception ex)
                        {
                            Log.Error("DALROREL", ex.Message);
                            Crashes.TrackError(ex);
                        }

                        break;
                }
            }
            else
            {
                // On failure the subscription is removed before any UI change, so later stages are
                // ignored.
                UnsubscribeCheckinMessages();

                this.RunOnUiThread(() =>
                    {
                        if (ProgressDialog != null)
                        {
                            ProgressDialog.Dismiss();
                        }
                        ProgressDialog = null;
                        // OpenAlert shows the message on its own; any other failure is logged and
                        // shown under the failed-upload title.
                        if (message.Stage == CheckInStage.OpenAlert)
                        {
                            Android.App.AlertDialog.Builder open = new AlertDialog.Builder(this);
                            open.SetMessage(message.Message);
                            open.SetPositiveButton(Resource.String.Ok, (s, e) => { });
                            open.Show();
                        }
                        else
                        {
                            Log.Error("DALROREL", message.Message);
                            try
                            {
                            Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this);
                            alert.SetTitle(Resource.String.survey_failed_upload);
                            alert.SetMessage(message.Message);
                            alert.SetPositiveButton(Resource.String.Ok, (s, e) => { });
                            alert.Show();
                            }catch(Exception ex)
                            {
                                Log.Error("DALROREL", ex.Message);
                                Crashes.TrackError(ex);
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Can be called more than once: the token is cleared after use, and a null token is
        /// skipped.
        /// </summary>
        void UnsubscribeCheckinMessages()
        {
            if (_surveyCheckInMessageToken != null)
            {
                _messenger.Unsubscribe<SurveyCheckInMessage>(_surveyCheckInMessageToken);
                _surveyCheckInMessageToken = null;
            }
        }

        private void Sync()
        {
            Log.Info("DALROREL", string.Format("Sync started {0}",DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));
            _messenger = Mvx.Resolve<IMvxMessenger>();
            _surveyCheckInMessageToken = _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>(SureyCheckInMessageReceived);
            SurveyCheckinViewModel.Sync();
        }

        private void SyncImages()
        {
            Log.Info("DALROREL", string.Format("Sync Images started {0}",DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));
            _messenger = Mvx.Resolve<IMvxMessenger>();
            _surveyCheckInMessageToken = _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>(SureyCheckInMessageReceived);
            // 5 is the same figure that the menu title's count replaces.
            SurveyCheckinViewModel.UploadImages(5);
        }
    }
}
