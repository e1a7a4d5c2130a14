/*
 * Shows the survey list activity. Each resume reloads surveys through the view model and then
 * updates the sync-all menu item, which is visible only when at least one survey is listed. The
 * menu sends check-out and sync-all to view model navigation and opens settings as its own
 * activity. Back asks for confirmation before closing. A delete-completion handler dismisses any
 * progress dialog and reloads the list.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using Cirrious.MvvmCross.Droid.Views;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// SingleTask launch mode keeps a single instance of this activity in its task.
    /// </summary>
    [Activity(Label = "Surveys",
        LaunchMode = Android.Content.PM.LaunchMode.SingleTask, Theme = "@android:style/Theme.Holo.Light")]
    public class SurveysView : MvxActivity
    {
        protected SurveysViewModel SurveyViewModel { get; set; }
        /// <summary>
        /// Null until the options menu is created. SetSyncAllVisible does nothing while it is null,
        /// so the call from OnResume before the menu exists is harmless, and OnCreateOptionsMenu
        /// repeats the check once the item is found.
        /// </summary>
        private IMenuItem _syncAllMenuItem;
        private ProgressDialog ProgressDialog { get; set; }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_view_surveys);
            Title = Resources.GetString(Resource.String.Surveys);

            SurveyViewModel = (SurveysViewModel)ViewModel;
        }

        protected override void OnResume()
        {
            base.OnResume();
            ((SurveysViewModel)ViewModel).GetSurveys();
            // Checked after GetSurveys is called, so it sees whatever Surveys holds at that
            // moment.
            SetSyncAllVisible();
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.menu_survey, menu);
            _syncAllMenuItem = menu.FindItem(Resource.Id.menu_syncall);
            SetSyncAllVisible();
            return true;
        }

        private void SetSyncAllVisible()
        {
            bool syncAllVisible = false;
            if (_syncAllMenuItem != null)
            {
                // A null view model, a null list or an empty list all hide the item. A list with
                // one survey shows it.
                if (ViewModel != null && ((SurveysViewModel)ViewModel).Surveys != null &&
                    ((SurveysViewModel)ViewModel).Surveys.Count > 0)
                {
                    syncAllVisible = true;
                }

                _syncAllMenuItem.SetVisible(syncAllVisible);
            }

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Resource.Id.menu_checkoutsurveys:
                    {
                        ((SurveysViewModel)ViewModel).GoToCheckOutSurveys();
                        break;
                    }
                case Resource.Id.menu_settings:
                    {
                        var settingsIntent = new Intent(this, typeof(SettingsView));
                        StartActivity(settingsIntent);
                    }
                    break;

                case Resource.Id.menu_syncall:
                    {
                        ((SurveysViewModel)ViewModel).GoToCheckInAllSurveys();
                        break;
                    }
            }

            // Returns true for every item, including ids not matched above, so no selection falls
            // through to the base handler.
            return true;
        }

        void SurveyViewModel_DeleteSurveyCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // The handler detaches itself first, so each subscription handles only one completion.
            SurveyViewModel.DeleteSurveyCompleted -=
                new System.ComponentModel.AsyncCompletedEventHandler(
                    SurveyViewModel_DeleteSurveyCompleted);

            // The dialog exists only if DisplayDeleteProgress ran, hence the null check before
            // dismissing.
            if (this.ProgressDialog != null)
                this.ProgressDialog.Dismiss();

            ((SurveysViewModel)ViewModel).GetSurveys();
        }

        public override void OnBackPressed()
        {
            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.Alert)
                .SetMessage(Resource.String.BackButtonClosesX)
                .SetPositiveButton(Resource.String.Yes, (sender, e) =>
                {
                    // Finish closes the activity, and the base back handling then runs as well.
                    // Choosing No leaves the screen open.
                    Finish();
                    base.OnBackPressed();
                })
                .SetNegativeButton(Resource.String.No, (sender, e) =>
                {
                })
                .Show();
        }

        private void DisplayDeleteProgress()
        {
            var progress = new ProgressDialog(this);
            progress.SetTitle(this.Resources.GetString(Resource.String.ProgressDialogTitle));
            progress.SetMessage(this.Resources.GetString(Resource.String.DeleteSurveyDialog));
            // The dialog is cancelable, so the user can dismiss the spinner with back before the
            // delete completes.
            progress.SetCancelable(true);
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            this.ProgressDialog = progress;

            this.ProgressDialog.Show();
        }
    }
}
