/*
 * An Android activity that shows the non-asset table bound to its view model and takes the title
 * from it. Each resume calls the view model's UnsubscribeAllMessages, and the only menu item adds
 * a row through the view model.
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
    [Activity(Label = "Non-Asset Table", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@android:style/Theme.Holo.Light")]
    public class NonAssetTableView : MvxActivity
    {
        protected NonAssetTableViewModel NonAssetTableViewModel { get; set; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.NonAssetTableView);
            NonAssetTableViewModel = (NonAssetTableViewModel)ViewModel;
            Title = NonAssetTableViewModel.Title;
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (NonAssetTableViewModel != null)
            {
                NonAssetTableViewModel.UnsubscribeAllMessages();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.non_asset_table_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The row is added by the view model; the screen updates through its bindings.
                case Resource.Id.AddRow:
                    NonAssetTableViewModel.AddRow();
                    return true;

                default:
                    return false;
            }
        }
    }
}
