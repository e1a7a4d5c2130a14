/*
 * Edits one non-compliance record and shows its corrective tasks as a stack of
 * CorrectiveTaskFragment instances inside the correctives container. OnResume subscribes to
 * failure-saved and reset-request messages, clears the paused flag and rebuilds the task fragments
 * from the view model. OnPause sets that flag, and OnStop drops the subscriptions. A save message
 * refreshes the add-task and delete menu items and, when the activity is not paused, rebuilds the
 * fragments. Deleting, resetting and leaving with unsaved changes each pass through a confirmation
 * dialog before the view model is called.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// View for creating a new failure or amending an existing one.
    /// </summary>
    [Activity(Label = "Non-Compliance",
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
              Theme = "@android:style/Theme.Holo.Light")]
    public class FailureEditView : MvxActivity
    {
        /// <summary>
        /// Resolved once in OnResume and reused for all subscribe and unsubscribe calls.
        /// </summary>
        protected IMvxMessenger _messenger;
        /// <summary>
        /// A non-null token means subscribed. OnResume subscribes only when a token is null, and
        /// OnStop nulls each token after unsubscribing.
        /// </summary>
        protected MvxSubscriptionToken _resetClicked;
        protected MvxSubscriptionToken _failureSaved;
        /// <summary>
        /// Both menu items are cached by OnCreateOptionsMenu and remain null until it runs.
        /// </summary>
        protected IMenuItem _menuAddTask;
        protected IMenuItem _menuDelete;
        /// <summary>
        /// True from OnPause until the next OnResume. It stops FailureSaved from committing
        /// fragment transactions while the activity is in the background, where Android throws if a
        /// commit comes after its state was saved.
        /// </summary>
        protected bool _paused;
        /// <summary>
        /// Holds the fragments added by the last BuildCorrectives call so that the next rebuild can
        /// remove exactly those.
        /// </summary>
        protected List<Fragment> _fragments;

        protected FailureEditViewModel FailureEditViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.FailureEditView);

            Title = Resources.GetString(Resource.String.NonCompliance); // sets action bar title

            FailureEditViewModel = (FailureEditViewModel)ViewModel;
        }

        protected override void OnResume()
        {
            base.OnResume();

            _messenger = _messenger ?? Mvx.Resolve<IMvxMessenger>();
            
            // listen to failure saved
            if (_failureSaved == null)
            {
                _failureSaved = _messenger.SubscribeOnMainThread<FailureSavedMessage>(FailureSaved);
            }

            // listen to failure reset clicked
            if (_resetClicked == null)
            {
                _resetClicked = _messenger.SubscribeOnMainThread<FailureResetRequestMessage>(ResetClicked);
            }

            _paused = false;
            // Rebuilding on every resume picks up task changes made while another screen was in
            // front, including rebuilds skipped while paused.
            BuildCorrectives();
        }

        protected override void OnStop()
        {
            base.OnStop();

            if (_failureSaved != null)
            {
                _messenger.Unsubscribe<FailureSavedMessage>(_failureSaved);
                _failureSaved = null;
            }

            if (_resetClicked != null)
            {
                _messenger.Unsubscribe<FailureResetRequestMessage>(_resetClicked);
                _resetClicked = null;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            _paused = true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {            
            var menuInflater = new MenuInflater(this);
            menuInflater.Inflate(Resource.Menu.NonComplianceMenu, menu);

            _menuAddTask = menu.FindItem(Resource.Id.menu_addtask);
            _menuDelete = menu.FindItem(Resource.Id.menu_delete);

            if (_menuAddTask != null)
            {
                _menuAddTask.SetVisible(FailureEditViewModel.AddTaskAvailable);
            }

            if (_menuDelete != null)
            {
                // Delete visibility follows AddTaskAvailable, the same flag as the add-task item,
                // so the two items show or hide together.
                _menuDelete.SetVisible(FailureEditViewModel.AddTaskAvailable);
            }

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_addtask:
                    // This only calls the view model; the fragments on screen change only when
                    // BuildCorrectives runs again.
                    FailureEditViewModel.AddTask(); // add task
                    return true;
                case Resource.Id.menu_delete:
                    new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.DeleteNonCompliance)
                    .SetMessage(Resource.String.RecordWIllBeDeleted)
                    .SetPositiveButton(Resource.String.OK, (sender, e) =>
                    {
                        FailureEditViewModel.DeleteFailure();
                    })
                    .SetNegativeButton(Resource.String.Cancel, (sender, e) =>
                    {
                        return;
                    })
                    .Show();
                    return true;
                default:
                    // Items not handled here return false so default processing can take them.
                    return false;
            }
        }

        /// <summary>
        /// Builds Corrective fragments
        /// </summary>
        private void BuildCorrectives()
        {
            var fragmentManager = this.FragmentManager;

            // The previous fragments are removed in a single transaction before any new ones are
            // added, so a rebuild does not stack duplicates. On the first call _fragments is null
            // and this step is skipped.
            if (_fragments != null && _fragments.Count > 0)
            {
                var fragmentTx = fragmentManager.BeginTransaction();

                foreach (var fragment in _fragments)
                {
                    fragmentTx.Remove(fragment);
                }
                _fragments.Clear();

                fragmentTx.Commit();
            }


            // Each task gets its own add transaction, in CorrectiveTasks order, and all of them
            // share the tag "corrective". For example, a rebuild with three earlier and three
            // current tasks commits one removal transaction, then three add transactions.
            _fragments = new List<Fragment>();
            foreach (var correctiveTask in FailureEditViewModel.CorrectiveTasks)
            {
                var fragmentTx = fragmentManager.BeginTransaction();

                // Every item in CorrectiveTasks must be a CorrectiveTaskRowViewModel. Otherwise
                // the cast throws and the rebuild stops partway through, with earlier adds already
                // committed.
                Fragment newFragment = new CorrectiveTaskFragment((CorrectiveTaskRowViewModel)correctiveTask);
                fragmentTx.Add(Resource.Id.correctives, newFragment, "corrective");
                _fragments.Add(newFragment);

                fragmentTx.Commit();
            }
        }

        private void ResetClicked(FailureResetRequestMessage message)
        {
            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.Reset)
                .SetMessage(Resource.String.AssessmentWillBeReset)
                .SetPositiveButton(Resource.String.OK, (sender, e) =>
                {
                    // The AssessmentGuid from the message is passed straight to ResetFailure, and
                    // only after the user confirms.
                    FailureEditViewModel.ResetFailure(message.AssessmentGuid);
                })
                .SetNegativeButton(Resource.String.Cancel, (sender, e) =>
                {
                    return;
                })
                .Show();
        }

        void FailureSaved(FailureSavedMessage obj)
        {
            // update enabled state of add task and delete menu items
            if (_menuAddTask != null)
            {
                _menuAddTask.SetVisible(FailureEditViewModel.AddTaskAvailable);
            }

            if (_menuDelete != null)
            {
                _menuDelete.SetVisible(FailureEditViewModel.AddTaskAvailable);
            }

            // While paused the rebuild is skipped; the rebuild in OnResume brings the list up to
            // date when the activity returns.
            if (_paused == false)
            {
                BuildCorrectives();
            }


            // confirm the save unless the record was deleted
            if (obj.Deleted == false)
            {
                // Skipped for deletions, which arrive as the same message type with Deleted set.
                Toast.MakeText(Application.Context, Resource.String.NonComplianceSaved, ToastLength.Short).Show();
            }

        }

        public override void OnBackPressed()
        {
            var hasChanged = FailureEditViewModel.CheckHasChanged();

            // if record modified, ask user if they want to leave and lose changes
            if (hasChanged == true)
            {
                new AlertDialog.Builder(this)
                .SetTitle(Resource.String.Unsaved)
                .SetMessage(Resource.String.LoseChanges)
                .SetCancelable(true)
                .SetPositiveButton(Resource.String.Yes, (sender, e) =>
                {
                    // Closing happens only in the Yes handler; No or cancelling keeps the user on
                    // the screen with the edits.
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
