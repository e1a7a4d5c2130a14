/*
 * An Android activity that shows the asset table bound to its view model, taking the title from
 * it. Each resume first calls the view model's UnsubscribeAllMessages and then warns about assets
 * counted as bad. The warning text depends on whether the survey is partially checked out and on
 * whether there is one bad asset or several. The menu item navigates to the locations screen.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;

using Cirrious.MvvmCross.Droid.Views;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// Declaring orientation and screen-size changes keeps the activity alive on rotation, so
    /// OnCreate does not run again.
    /// </summary>
    [Activity(Label = "Asset Table", ConfigurationChanges = ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, Theme = "@android:style/Theme.Holo.Light")]
    public class AssetTableView : MvxActivity
    {
        protected AssetTableViewModel AssetTableViewModel { get; set; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.AssetTableView);
            AssetTableViewModel = (AssetTableViewModel)ViewModel;
            Title = AssetTableViewModel.Title;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The view model is set in OnCreate, which runs before the first resume.
            if (AssetTableViewModel != null)
            {
                AssetTableViewModel.UnsubscribeAllMessages();
            }
            // Because this runs on every resume, the warning appears again each time the screen
            // returns while the count is above zero.
            ShowMissingAssetsMessage();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.asset_table_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.Locations:
                    AssetTableViewModel.GoToLocations();
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Four cases: partially checked out with one asset shows a single-asset warning, and with
        /// several fills the count into a format string, e.g. 3. Not checked out with one asset
        /// keeps the warning title; with several the title becomes the error string.
        /// </summary>
        private void ShowMissingAssetsMessage()
        {
            if (AssetTableViewModel.BadAssetsCount > 0)
            {
                string title = GetString(Resource.String.companion_warning);
                string message;

                if (AssetTableViewModel.PartiallyCheckedOutSurvey)
                {
                    if (AssetTableViewModel.BadAssetsCount == 1)
                    {
                        message = GetString(Resource.String.partially_checked_out_asset_warning);
                    }
                    else
                    {
                        message = string.Format(GetString(Resource.String.partially_checked_out_assets), AssetTableViewModel.BadAssetsCount);
                    }
                }
                else
                {
                    if (AssetTableViewModel.BadAssetsCount == 1)
                    {
                        message = GetString(Resource.String.not_checked_out_asset_warning);
                    }
                    else
                    {
                        title = GetString(Resource.String.error);
                        message = string.Format(GetString(Resource.String.not_checked_out_assets), AssetTableViewModel.BadAssetsCount);
                    }
                }

                new AlertDialog.Builder(this)
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetCancelable(true)
                    .SetPositiveButton(Resource.String.ok, (sender, e) => { })
                    .Show();
            }
        }
    }
}
