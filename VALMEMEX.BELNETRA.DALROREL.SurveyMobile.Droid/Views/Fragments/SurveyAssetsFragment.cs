/*
 * Shows the survey's assets as a bound list and adds a long-press context menu to it. Once the
 * activity exists, the list is registered for context menus. Opening the menu titles it with the
 * pressed asset, and choosing an item maps the adapter position back to an entry in
 * SurveyAssessmentViewModel.Assets. Edit and copy hand the asset's Guid to the view model, while
 * delete first asks for confirmation.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    /// <summary>
    /// The assets tab of the survey assessment screen: the assets list, bound in the layout to the survey assessment view model,
    /// with edit, copy and delete for an asset through a context menu (as SurveyLocationsFragment does for locations).
    /// </summary>
    public class SurveyAssetsFragment : MvxFragment
    {
        public SurveyAssetsFragment(SurveyAssessmentViewModel vm)
        {
            ViewModel = vm;
            SurveyAssessmentViewModel = vm;
        }

        protected SurveyAssessmentViewModel SurveyAssessmentViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.SurveyAssetsLayout, null);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The list is looked up through the activity's view tree, which holds the fragment's
            // view by the time OnActivityCreated runs. If there is no view with this id, no
            // context menu is registered, and long presses do nothing.
            MvxListView assetList = Activity.FindViewById<MvxListView>(Resource.Id.SurveyAssets);
            if (assetList != null)
            {
                RegisterForContextMenu(assetList);
            }
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);
            // The menu is rebuilt on every long press. The header is set only when the position
            // falls within Assets, so an out-of-range position gives a menu with no title.
            new MenuInflater(Activity).Inflate(Resource.Menu.survey_assessment_asset_context_menu, menu);
            // The adapter position indexes the view model's Assets, the list the layout shows.
            var info = (AdapterView.AdapterContextMenuInfo)menuInfo;
            if (info.Position >= 0 && info.Position < SurveyAssessmentViewModel.Assets.Count)
            {
                menu.SetHeaderTitle(SurveyAssessmentViewModel.Assets[info.Position].AssetLocationAndIdentifier);
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            // A missing menu info or a position outside Assets falls through to the base handler,
            // so stale positions never index the list.
            if (info == null || info.Position < 0 || info.Position >= SurveyAssessmentViewModel.Assets.Count)
            {
                return base.OnContextItemSelected(item);
            }
            // The asset is captured now, so the delete lambda acts on this asset even if the list
            // changes while the dialog is open.
            var asset = SurveyAssessmentViewModel.Assets[info.Position].Asset;
            switch (item.ItemId)
            {
                case Resource.Id.survey_assessment_asset_context_menu_edit:
                    SurveyAssessmentViewModel.GoToEditAssetScreen(asset.Guid);
                    return true;
                case Resource.Id.survey_assessment_asset_context_menu_copy:
                    SurveyAssessmentViewModel.GoToCopyAssetScreen(asset.Guid);
                    return true;
                case Resource.Id.survey_assessment_asset_context_menu_delete:
                    // The method returns true as soon as the dialog is shown, before the user
                    // answers. Only the positive button calls DeleteAsset, and Cancel just closes
                    // the dialog.
                    new Android.App.AlertDialog.Builder(Activity)
                        .SetTitle(Resource.String.COMMON_AreYouSure)
                        .SetMessage(Resource.String.RecordWIllBeDeleted)
                        .SetPositiveButton(Resource.String.COMMON_Delete, (sender, e) => SurveyAssessmentViewModel.DeleteAsset(asset))
                        .SetNegativeButton(Resource.String.COMMON_Cancel, (sender, e) => { })
                        .Show();
                    return true;
                default:
                    return base.OnContextItemSelected(item);
            }
        }
    }
}
