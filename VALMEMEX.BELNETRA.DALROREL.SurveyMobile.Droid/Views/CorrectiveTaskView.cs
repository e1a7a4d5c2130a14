/*
 * Shows one corrective task in a full-screen MvvmCross activity and wraps the view model's delete,
 * reset and save flows in dialogs and toasts. Between OnResume and OnStop it listens on the
 * MvvmCross messenger for corrective-saved and reset-request messages. The options menu's delete
 * item is cached so that a later save message can show or hide it from DeleteAvailable. Back
 * navigation asks for confirmation whenever the view model reports unsaved changes.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// Declaring orientation and screen-size changes stops Android from recreating the activity on
    /// rotation, so the view model, the cached menu item and the message tokens survive turning the
    /// device.
    /// </summary>
    [Activity(Label = "Corrective Task",
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
              Theme = "@android:style/Theme.Holo.Light")]
    public class CorrectiveTaskView : MvxActivity
    {
        /// <summary>
        /// Resolved once in OnResume and reused for every later subscribe and unsubscribe call.
        /// </summary>
        protected IMvxMessenger _messenger;
        /// <summary>
        /// Both tokens double as flags: non-null means subscribed. OnResume subscribes only while a
        /// token is null, and OnStop unsubscribes and sets it back to null so the next resume
        /// subscribes again.
        /// </summary>
        protected MvxSubscriptionToken _resetClicked;
        /// <summary>
        /// Stays null until OnCreateOptionsMenu runs, so every use checks for null first.
        /// </summary>
        protected IMenuItem _menuDelete;
        protected MvxSubscriptionToken _correctiveSaved;

        protected CorrectiveTaskViewModel CorrectiveTaskViewModel { get; set; }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.CorrectiveTaskView);

            Title = Resources.GetString(Resource.String.CorrectiveTask); // sets action bar title

            CorrectiveTaskViewModel = (CorrectiveTaskViewModel)ViewModel;
        }

        protected override void OnResume()
        {
            base.OnResume();

            _messenger = _messenger ?? Mvx.Resolve<IMvxMessenger>();
                    
            // listen to corrective saved
            if (_correctiveSaved == null)
            {
                // SubscribeOnMainThread runs the handler on the UI thread, which the toast and the
                // menu update in CorrectiveSaved require.
                _correctiveSaved = _messenger.SubscribeOnMainThread<CorrectiveSavedMessage>(CorrectiveSaved);
            }

            // listen to corrective reset clicked
            if (_resetClicked == null)
            {
                _resetClicked = _messenger.SubscribeOnMainThread<CorrectiveResetRequestMessage>(ResetClicked);
            }
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Messages published while the activity is stopped are not handled here, because the
            // subscriptions are gone until the next OnResume.
            if (_correctiveSaved != null)
            {
                _messenger.Unsubscribe<CorrectiveSavedMessage>(_correctiveSaved);
                _correctiveSaved = null;
            }

            if (_resetClicked != null)
            {
                _messenger.Unsubscribe<CorrectiveResetRequestMessage>(_resetClicked);
                _resetClicked = null;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var menuInflater = new MenuInflater(this);
            menuInflater.Inflate(Resource.Menu.CorrectiveMenu, menu);

            _menuDelete = menu.FindItem(Resource.Id.menu_deletecorrective);

            if (_menuDelete != null)
            {
                // The initial visibility mirrors DeleteAvailable, and CorrectiveSaved refreshes it
                // after each save message.
                _menuDelete.SetVisible(CorrectiveTaskViewModel.DeleteAvailable);
            }
            
            // Returning true lets the inflated menu be shown.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the delete item is handled here. Returning false for any other item leaves it
            // to default processing.
            if (item.ItemId == Resource.Id.menu_deletecorrective)
            {
                new AlertDialog.Builder(this)
                .SetTitle(Resource.String.Delete)
                .SetMessage(Resource.String.RecordWIllBeDeleted)
                .SetPositiveButton(Resource.String.OK, (sender, e) =>
                {
                    // Deletion runs only after OK; Cancel leaves the task untouched.
                    CorrectiveTaskViewModel.DeleteTask();
                })
                .SetNegativeButton(Resource.String.Cancel, (sender, e) =>
                {
                    return;
                })
                .Show();

               return true;
            }

            return false;
        }

        private void ResetClicked(CorrectiveResetRequestMessage message)
        {
            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.Reset)
                .SetMessage(Resource.String.AssessmentWillBeReset)
                .SetPositiveButton(Resource.String.OK, (sender, e) =>
                {
                    // The GUID carried by the message is passed unchanged to ResetCorrective, and
                    // only after the user confirms.
                    CorrectiveTaskViewModel.ResetCorrective(message.TaskGuid);
                })
                .SetNegativeButton(Resource.String.Cancel, (sender, e) =>
                {
                    return;
                })
                .Show();
        }

        void CorrectiveSaved(CorrectiveSavedMessage obj)
        {
            if (_menuDelete != null)
            {
                // Visibility is read again from the view model on every save message, so the menu
                // follows its current state.
                _menuDelete.SetVisible(CorrectiveTaskViewModel.DeleteAvailable);
            }

            // confirm the save unless the record was deleted
            if (obj.Deleted == false)
            {
                // A toast appears only for a real save; a delete also arrives as
                // CorrectiveSavedMessage, flagged by Deleted.
                Toast.MakeText(Application.Context, Resource.String.RecordSaved, ToastLength.Short).Show();
            }

        }

        public override void OnBackPressed()
        {
            var hasChanged = CorrectiveTaskViewModel.CheckHasChanged();

            // if record modified, ask user if they want to leave and lose changes
            if (hasChanged == true)
            {
                new AlertDialog.Builder(this)
                .SetTitle(Resource.String.Unsaved)
                .SetMessage(Resource.String.LoseChanges)
                .SetCancelable(true)
                .SetPositiveButton(Resource.String.Yes, (sender, e) =>
                {
                    // Closing is deferred into the Yes handler, so the activity finishes only
                    // after confirmation. No, or cancelling the dialog, keeps the edits.
                    base.OnBackPressed();
                })
                .SetNegativeButton(Resource.String.No, (sender, e) =>
                {
                    // do nothing
                })
                .Show();
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }

}
