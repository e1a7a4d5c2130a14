/*
 * Shows the child locations of the view model's current tree node and adds a long-press context
 * menu to edit, move, copy or delete one of them. List positions are matched to indexes in
 * CurrentTreeNode.GetChildLocations(), so both handlers bounds-check the position before indexing.
 * Move opens a dialog where the user picks a building and, for non-buildings, a floor; the chosen
 * guid is kept in a local and only written to the location and saved on confirm. Delete is refused
 * with a notice when the location or its descendants have loaded assets, otherwise it asks for
 * confirmation. The view model comes only from the one-argument constructor; the parameterless one
 * leaves it null.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Tree;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Helpers;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    public class SurveyLocationsFragment : MvxFragment
    {
        protected SurveyAssessmentViewModel SurveyAssessmentViewModel { get; set; }

        public SurveyLocationsFragment()
        {
        }

        public SurveyLocationsFragment(SurveyAssessmentViewModel surveyAssessmentViewModel)
        {
            SurveyAssessmentViewModel = surveyAssessmentViewModel;
        }

        /// <summary>
        /// The list is looked up in the host activity, not in this fragment's view; if it is not
        /// found, no context menu is registered and long-press does nothing.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            MvxListView myList = Activity.FindViewById<MvxListView>(Resource.Id.ingredientsList);
            if (myList != null)
            {
                RegisterForContextMenu(myList);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates with binding against this fragment's data context and with no parent; the
            // base call's return value is not used.
            View view = this.BindingInflate(Resource.Layout.SurveyLocationsFragment, null);   
           
            return view;
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);
            var inflater = new MenuInflater(this.Activity);
            inflater.Inflate(Resource.Menu.contextmenu_survey_locations, menu);
            // The position here is the row index in the list, used below as an index into the
            // current node's child locations.
            var info = (AdapterView.AdapterContextMenuInfo) menuInfo;
            var SurveyLocationNode = SurveyAssessmentViewModel.CurrentTreeNode;
            var SurveyLocationNodeChildren = SurveyLocationNode.GetChildLocations();            

            // Delete shows only for locations in Review, copy only for Space locations, and move
            // only when the current node has a parent and the location is in Review; edit is never
            // hidden. Example: a Space in Review at position 1 of 3, under a node with a parent,
            // shows all four items.
            if (SurveyLocationNodeChildren.Count > 0 && info.Position >= 0 && info.Position < SurveyLocationNodeChildren.Count)
            {
                var childLocation = SurveyLocationNodeChildren[info.Position];
                (menu as IMenu).FindItem(Resource.Id.deleteLocation).SetVisible(childLocation.RecordState == RecordState.Review);
                (menu as IMenu).FindItem(Resource.Id.copyLocation).SetVisible(childLocation.LocationType == LocationType.Space);
                (menu as IMenu).FindItem(Resource.Id.moveLocation).SetVisible(SurveyAssessmentViewModel.CurrentTreeNode.Parent != null && childLocation.RecordState == RecordState.Review);
                menu.SetHeaderTitle(childLocation.Name);
            }
            else
            {
                (menu as IMenu).FindItem(Resource.Id.deleteLocation).SetVisible(false);
                (menu as IMenu).FindItem(Resource.Id.copyLocation).SetVisible(false);
                (menu as IMenu).FindItem(Resource.Id.moveLocation).SetVisible(false);
                // An out-of-range position hides delete, copy and move and shows a fixed
                // placeholder title.
                menu.SetHeaderTitle("Unknown");
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            var info = (AdapterView.AdapterContextMenuInfo) item.MenuInfo;
            // The children are read again here, so a change since the menu opened is handled by
            // the bounds check below.
            var allLocationsAtTreeLevel = SurveyAssessmentViewModel.CurrentTreeNode.GetChildLocations();

            if (info.Position >= 0 && info.Position < allLocationsAtTreeLevel.Count)
            {
                switch (item.ItemId)
                {
                    case Resource.Id.editLocation:
                        SurveyAssessmentViewModel.GoToEditLocationScreen(allLocationsAtTreeLevel[info.Position]);
                        return true;
                    case Resource.Id.moveLocation:
                        ShowMoveLocationDialog(allLocationsAtTreeLevel[info.Position]);
                        return true;
                    case Resource.Id.copyLocation:
                        SurveyAssessmentViewModel.GoToCopyLocationScreen(allLocationsAtTreeLevel[info.Position]);
                        return true;
                    case Resource.Id.deleteLocation:
                        ShowDeleteLocationDialog(allLocationsAtTreeLevel[info.Position]);
                        return true;
                    default:
                        // Unknown item ids, and positions out of range, fall through to the base
                        // handler, which decides the return value.
                        return base.OnContextItemSelected(item);
                }
            }
            return base.OnContextItemSelected(item);
        }

        /// <summary>
        /// Lets the user pick a new building, and for non-buildings a floor, writing the choice
        /// into location.ParentGuid only when saving.
        /// </summary>
        private void ShowMoveLocationDialog(Location location)
        {
            var view = Activity.LayoutInflater.Inflate(Resource.Layout.AddArea_MoveSpaceFragment, null);
            var buildingButton = view.FindViewById<Button>(Resource.Id.buildingButton);
            var floorButtonTitle = view.FindViewById<TextView>(Resource.Id.floorButtonTitle);
            var floorButton = view.FindViewById<Button>(Resource.Id.floorButton);

            var oldLocationNode = SurveyAssessmentViewModel.Survey.GetSurveyLocationNodeByLocationGuid(location.Guid);
            // Starts as the current parent, so saving without picking anything leaves the location
            // where it was.
            var newParentGuid = location.ParentGuid;
            string title;
            Location building;
            Location floor;

            if (location.LocationType == LocationType.Building)
            {
                //Don't show floor button for buildings
                floorButtonTitle.Visibility = ViewStates.Gone;
                floorButton.Visibility = ViewStates.Gone;
                //Building location
                building = oldLocationNode.Parent.Location;
                buildingButton.Text = building.Name;

                EventHandler<DialogClickEventArgs> onBuildingSelected = (sender, e) =>
                {
                    // e.Which indexes a fresh fetch of the site's children, which must be in the
                    // same order as the names list built when the button was wired.
                    building = SurveyAssessmentViewModel.GetAllChildLocationsByParentGuid(SurveyAssessmentViewModel.Survey.SiteGuid)[e.Which];
                    buildingButton.Text = building.Name;
                    // The new parent is only applied to the location when the dialog is saved.
                    newParentGuid = building.Guid;
                };

                Helper.SetUpButtonListSelect(Activity, buildingButton, Resources.GetString(Resource.String.COMMON_SelectFromList), SurveyAssessmentViewModel.GetAllChildLocationsByParentGuid(SurveyAssessmentViewModel.Survey.SiteGuid).Select(l => l.Name).ToArray(), onBuildingSelected);
            }
            else
            {
                // A non-building sits two levels below its building: the grandparent node gives
                // the building and the parent node gives the floor.
                building = oldLocationNode.Parent.Parent.Location;
                buildingButton.Text = building.Name;

                floor = oldLocationNode.Parent.Location;
                floorButton.Text = floor.Name;

                EventHandler<DialogClickEventArgs> onFloorSelected = (sender, e) =>
                    {
                        // Uses the captured building variable, so after a building change it
                        // indexes the new building's children, matching the rebuilt floor list.
                        floor = SurveyAssessmentViewModel.GetAllChildLocationsByParentGuid(building.Guid)[e.Which];
                        floorButton.Text = floor.Name;
                        newParentGuid = floor.Guid;
                    };

                // The returned delegate is kept so a later building change can detach it when
                // rebuilding the floor list.
                EventHandler floorClick = Helper.SetUpButtonListSelect(Activity, floorButton, Resources.GetString(Resource.String.COMMON_SelectFromList), SurveyAssessmentViewModel.GetAllChildLocationsByParentGuid(building.Guid).Select(l => l.Name).ToArray(), onFloorSelected);

                EventHandler<DialogClickEventArgs> onBuildingSelected = (sender, e) =>
                {
                    building = SurveyAssessmentViewModel.GetAllChildLocationsByParentGuid(SurveyAssessmentViewModel.Survey.SiteGuid)[e.Which];
                    buildingButton.Text = building.Name;
                    // Choosing a building keeps the original parent until a floor is picked,
                    // since floor is reset to null.
                    newParentGuid = location.ParentGuid;

                    //Re-assign the floor list for the new building
                    building = SurveyAssessmentViewModel.GetAllChildLocationsByParentGuid(SurveyAssessmentViewModel.Survey.SiteGuid)[e.Which];
                    floor = null;
                    floorButton.Text = Resources.GetString(Resource.String.COMMON_ChooseEllipsis);
                    // Detaches the previous floor click handler and keeps the new one, so each
                    // later building change replaces it again rather than adding a second one.
                    floorClick = Helper.SetUpButtonListSelect(Activity, floorButton, Resources.GetString(Resource.String.COMMON_SelectFromList), SurveyAssessmentViewModel.GetAllChildLocationsByParentGuid(building.Guid).Select(l => l.Name).ToArray(), onFloorSelected, floorClick);
                };

                Helper.SetUpButtonListSelect(Activity, buildingButton, Resources.GetString(Resource.String.COMMON_SelectFromList), SurveyAssessmentViewModel.GetAllChildLocationsByParentGuid(SurveyAssessmentViewModel.Survey.SiteGuid).Select(l => l.Name).ToArray(), onBuildingSelected);
            }

            // The location's name follows the localized prefix, separated by a space.
            title = string.Format("{0} {1}", Resources.GetString(Resource.String.SurveyLocationsFragment_MovingThe), location.Name);

            // Save writes the chosen parent guid into the location before saving it; cancel does
            // nothing, and only the local guid was changed.
            new Android.App.AlertDialog.Builder(Activity)
.SetIcon(Resource.Drawable.ic_ClipBoardSmall)
.SetTitle(title)
.SetView(view)
.SetPositiveButton(Resource.String.COMMON_SaveLocation, (sender, e) => { location.ParentGuid = newParentGuid; SurveyAssessmentViewModel.SaveExistingLocation(location); })

.SetNegativeButton(Resource.String.COMMON_Cancel, (sender, e) => { })
.Show();
        }

        protected void ShowDeleteLocationDialog(Location location)
        {
            // Counts loaded assets on this location and all its descendants; any at all blocks the
            // delete and only shows a notice.
            if (SurveyAssessmentViewModel.Survey.GetLoadedAssetsForLocationAndDescendentsByLocationGuid(location.Guid).Count > 0)
            {
                new Android.App.AlertDialog.Builder(Activity)
    .SetTitle(Resource.String.COMMON_CantDelete)
    .SetMessage(Resource.String.COMMON_HasAssets)
    .SetPositiveButton(Resource.String.COMMON_Ok, (button, clickeventargs) => {  })
    .Show();
            }
            else
            {
                string message = Resources.GetString(Resource.String.COMMON_RemoveLocationConfirm);
                // The location's name fills the first placeholder in the localized confirmation
                // text.
                message = string.Format(message, location.Name);

                new Android.App.AlertDialog.Builder(Activity)
.SetIcon(Resource.Drawable.ic_AlertTriangleLarge64)
.SetTitle(Resource.String.COMMON_AreYouSure)
.SetMessage(message)
.SetPositiveButton(Resource.String.COMMON_Delete, (sender, e) => SurveyAssessmentViewModel.DeleteLocation(location))

.SetNegativeButton(Resource.String.COMMON_Cancel, (sender, e) => { })
.Show();
            }
        }

    }
}
