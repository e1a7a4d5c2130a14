/*
 * Runs a survey's location and asset work on an MvvmCross activity with two action bar tabs. Each
 * tab swaps its own fragment (locations or assets) into one placeholder, and both fragments share
 * this activity's SurveyAssessmentViewModel. On start it checks whether assets can be added and
 * reports location integrity problems, closing itself after a critical one. While resumed it
 * handles the view model's location-change and add-locations-error events. The options menu
 * changes with the current location type and opens an Add Locations dialog that ValidateBFR checks
 * against existing child locations, a full-screen notes editor saved into the survey, and a photo
 * activity whose result is stored as a document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
	/// <summary>
	/// ConfigChanges lists Orientation and ScreenSize, so rotating the tablet does not recreate the
	/// activity; the tabs and any open Add Locations dialog survive the rotation.
	/// </summary>
	[Activity(Label = "Survey Locations and Assets", Theme = "@android:style/Theme.Holo.Light", ParentActivity = typeof(SurveysView), ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class SurveyAssessmentView : MvxActivity
	{		
        /// <summary>
        /// Fragments indexed by tab position: 0 is the locations fragment and 1 is the assets
        /// fragment. TabSelected looks them up by that position.
        /// </summary>
        private Fragment[] _fragments;
        private IMvxMessenger _messenger;
        /// <summary>
        /// Subscription token that OnDestroy and SurveyCheckedIn release through _messenger; null
        /// means there is nothing to unsubscribe.
        /// </summary>
        private MvxSubscriptionToken _surveyCheckInToken;
		/// <summary>
		/// Kept after OnCreateOptionsMenu so a location change can toggle this item at once; it
		/// stays null until the menu has been created, hence the null check in
		/// HandleOnLoctionChanged.
		/// </summary>
		private IMenuItem _addBuildingFloorRoomMenu;
		
        /// <summary>
        /// Typed view of the MvvmCross ViewModel; the cast fails if the activity is bound to a
        /// different view model type.
        /// </summary>
        protected SurveyAssessmentViewModel SurveyAssessmentViewModel
        {
            get { return (SurveyAssessmentViewModel) ViewModel; }
        }
    	
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Tab navigation mode has to be on before CreateTabs adds tabs to the action bar.
            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
            SetContentView(Resource.Layout.SurveyAssessmentView);

            //This creates the tabs
            CreateTabs();
            // Reads Survey and CurrentLocation from the view model, so both must already be set
            // when the activity is created; the title looks like "ProjectCode: LocationName".
            Title = SurveyAssessmentViewModel.Survey.ProjectCode + ": " + SurveyAssessmentViewModel.CurrentLocation.Name;
        }

        protected override void OnResume()
        {
            // Subscribed here and unsubscribed in OnPause, so a paused activity gets no dialogs or
            // tab switches, and repeated resumes don't stack handlers.
            SurveyAssessmentViewModel.OnAddLocationsError += HandleOnAddLocationsError;
            SurveyAssessmentViewModel.OnLocationChanged += HandleOnLoctionChanged;
            // Makes the bindings reread Locations each time the activity returns to the
            // foreground, for example after coming back from one of the add screens it opens.
            SurveyAssessmentViewModel.RaisePropertyChanged(() => SurveyAssessmentViewModel.Locations);
            base.OnResume();
        }

        protected override void OnStart()
        {
            // Set when any integrity message carries the critical marker; the OK button's handler
            // reads it and closes the activity.
            bool criticalError = false;
            // Runs on every start, so the closed-survey or integrity dialog appears again each
            // time the activity becomes visible.
            if (SurveyAssessmentViewModel.CheckCanAddAssets())
            {
                List<string> messages = SurveyAssessmentViewModel.CheckLocationIntegrity(true);
                if (messages.Count > 0)
                {                    
                    // The messages are joined one per line under a localized prefix, with a blank
                    // line between the prefix and the list.
                    var message = Resources.GetString(Resource.String.locationIntegrity_prefix) + "\r\n\r\n";
                    message += string.Join("\r\n", messages);

                    // The search runs on the whole text, which begins with the prefix, so a marker
                    // is found wherever it appears in the list. Example: messages "A (critical)"
                    // and "B" produce a message with "A " and "B", the critical suffix is
                    // appended, and OK finishes the activity.
                    if (message.IndexOf("(critical)") > 0)
                    {
                        criticalError = true;
                        // Every occurrence of the marker is stripped before display, so the user
                        // never sees it.
                        message = message.Replace("(critical)", string.Empty);
                        message += "\r\n\r\n";
                        message += Resources.GetString(Resource.String.locationIntegrity_sufix_critical);
                    }

                    new AlertDialog.Builder(this)
                        .SetTitle(Resource.String.locationIntegrity_title)
                        .SetMessage(message)
                        .SetCancelable(true)
                        .SetPositiveButton(Resource.String.ok,
                            (button, dialogClickEventArgs) =>
                            {
                                if (criticalError)
                                    Finish();
                            }
                        ).Show();

                }
            }
            else
            {
                // Shown when CheckCanAddAssets is false; its OK button does nothing, and the
                // activity stays open.
                new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.surveyStatusCode_Closed_title)
                    .SetMessage(Resource.String.surveyStatusCode_Closed_message)
                    .SetCancelable(true)
                    .SetPositiveButton(Resource.String.ok,
                        delegate(object sender, DialogClickEventArgs e)
                        {
                        }
                    ).Show();
            }

            base.OnStart();
        }

	    protected override void OnPause()
        {
            SurveyAssessmentViewModel.OnAddLocationsError -= HandleOnAddLocationsError;
            SurveyAssessmentViewModel.OnLocationChanged -= HandleOnLoctionChanged;

            base.OnPause();
        }

        protected override void OnDestroy()
        {
            // Releases the check-in subscription if SurveyCheckedIn has not already done so.
            if (_surveyCheckInToken != null)
                _messenger.Unsubscribe<SurveyCheckInMessage>(_surveyCheckInToken);

            if (SurveyAssessmentViewModel != null)
                SurveyAssessmentViewModel.UnsubscribeAllMessages();

            base.OnDestroy();
        }

		
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.survey_assessment_menu, menu);
			
			//Sets "Add Building Floor Room" menu enabled or not depending on if it's a child or not
			_addBuildingFloorRoomMenu = menu.FindItem (Resource.Id.menu_assessment_add_building_floor_room);
            // Hidden for Child locations. HandleOnLoctionChanged applies the same rule after a
            // location change.
            _addBuildingFloorRoomMenu.SetVisible(SurveyAssessmentViewModel.CurrentLocation.LocationType != LocationType.Child);

            return true;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Runs on the first display and again after every InvalidateOptionsMenu, so the shared
            // add item is relabelled for whichever location is now current.
            if (menu != null)
            {
                //Config "Add Rooms" and "Add Floors" for specific locations
                if (SurveyAssessmentViewModel.CurrentLocation.LocationType == LocationType.Site)
                {
                    // A single menu item serves as "add location", "Add Floor" or "Add Room"
                    // depending on the location type; for Child it is hidden, and any other type
                    // leaves it as it was.
                    menu.FindItem(Resource.Id.menu_assessment_add_asset).SetVisible(true);
                    menu.FindItem(Resource.Id.menu_assessment_add_asset).SetTitle(Resource.String.add_location);
                }
                else if (SurveyAssessmentViewModel.CurrentLocation.LocationType == LocationType.Building)
                {
                    menu.FindItem(Resource.Id.menu_assessment_add_asset).SetVisible(true);
                    menu.FindItem(Resource.Id.menu_assessment_add_asset).SetTitle("Add Floor");
                }
                else if (SurveyAssessmentViewModel.CurrentLocation.LocationType == LocationType.Floor)
                {
                    menu.FindItem(Resource.Id.menu_assessment_add_asset).SetVisible(true);
                    menu.FindItem(Resource.Id.menu_assessment_add_asset).SetTitle("Add Room");
                }
                else if (SurveyAssessmentViewModel.CurrentLocation.LocationType == LocationType.Child)
                {
                    menu.FindItem(Resource.Id.menu_assessment_add_asset).SetVisible(false);
                }
            }

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Returns true for the IDs handled here and false for any other item.
            switch (item.ItemId)
            {
                case Resource.Id.menu_assessment_add_building_floor_room:
                    // Empty names open the dialog with blank fields; the error handler reopens it
                    // with the rejected names instead.
                    ShowAddLocationsDialog(string.Empty, string.Empty, string.Empty);
                    return true;
                case Resource.Id.menu_assessment_add_asset:
                    SurveyAssessmentViewModel.GoToAddLocationScreen();
                    return true;
                case Resource.Id.menu_assessment_add_new_toilet:
                    SurveyAssessmentViewModel.GoToAddAssetScreen();
                    return true;
                case Resource.Id.menu_assessment_add_notes:
                    ShowNotesDialog();
                    return true;
                case Resource.Id.menu_assessment_add_photo:
                    TakeGalleryPhoto();
                    return true;
                case Resource.Id.menu_assessment_go_to_gallery:
                    SurveyAssessmentViewModel.GoToGallery();
                    return true;
                default:
                    return false;
            }
        }

        private void TakeGalleryPhoto()
        {
            // The extras are read by PhotoHandlerActivity: the photo subfolder is the survey's
            // directory and the title is a localized description hint.
            var CameraIntent = new Intent(this, typeof(PhotoHandlerActivity));
            CameraIntent.PutExtra("SubFolder", SurveyAssessmentViewModel.SurveyDirectoryName);
            CameraIntent.PutExtra("Title", Resources.GetString(Resource.String.hint_document_description));

            // Request code 1; OnActivityResult does not check the request code and treats any OK
            // result as a saved photo.
            StartActivityForResult(CameraIntent, 1);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Cancelled or failed results are ignored; no document is added.
            if (resultCode == Result.Ok)
            {
                // Missing extras become empty strings, so AddDocument never receives null for
                // these three values.
                string filePath = data.GetStringExtra("FilePath") ?? string.Empty;
				string description = data.GetStringExtra("Description") ?? string.Empty;
				string photoName = data.GetStringExtra("PhotoName") ?? string.Empty;

				SurveyAssessmentViewModel.AddDocument(filePath, description, photoName);

                Toast.MakeText(this, Resource.String.document_saved_message, ToastLength.Long).Show();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            // When the assets tab (position 1) is showing, the locations tab is selected before
            // the view model navigates back.
            if (ActionBar.SelectedTab.Position == 1)
                ActionBar.SelectTab(ActionBar.GetTabAt(0));

            SurveyAssessmentViewModel.GoBack();
        }

        protected void CreateTabs()
        {
            //This creaters the fragments
            _fragments = new Fragment[] {
                new SurveyLocationsFragment(SurveyAssessmentViewModel),
                new SurveyAssetsFragment(SurveyAssessmentViewModel)
            };

            //This fills in the tabs
            ActionBar.Tab tab = ActionBar.NewTab();
            // Both tabs share TabSelected and TabReSelected; the tab's position decides which
            // fragment is shown.
            tab.SetText(Resources.GetString(Resource.String.survey_locations_title));
            tab.SetIcon(Resource.Drawable.fireicon);
            tab.TabSelected += TabSelected;
            tab.TabReselected += TabReSelected;
            ActionBar.AddTab(tab);

            tab = ActionBar.NewTab();
            tab.SetText(Resources.GetString(Resource.String.survey_list_assets_title));
            tab.SetIcon(Resource.Drawable.AssetIcon24h);
            tab.TabSelected += TabSelected;
            tab.TabReselected += TabReSelected;
            ActionBar.AddTab(tab);
        }
        
		// Handles the errors raised while adding locations
		private void HandleOnAddLocationsError(object sender, AddLocationsErrorEvent e)
        {
            // Each error goes on its own line of the alert message.
            var aggregateErrorMessage = new StringBuilder();

            foreach (string error in e.Errors)
            {
                aggregateErrorMessage.AppendLine(error);
            }

            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.addLocations_dialogTitle)
                .SetMessage(aggregateErrorMessage.ToString())
                .SetPositiveButton(Resource.String.ok,
                                   (button, dialogClickEventArgs) =>
                                   {
                                        // Reopens the Add Locations dialog with the names that
                                        // failed, so the user can correct them rather than type
                                        // them again.
                                        this.ShowAddLocationsDialog(e.BuildingName, e.FloorName, e.RoomName);
                                   }
                               ).Show();
        }

        private void HandleOnLoctionChanged(object sender, System.EventArgs e)
        {
            // Moving to a Child location switches to the assets tab.
            if (SurveyAssessmentViewModel.CurrentLocation.LocationType == LocationType.Child)
                this.ActionBar.SelectTab(this.ActionBar.GetTabAt(1));

			if (_addBuildingFloorRoomMenu != null)
				_addBuildingFloorRoomMenu.SetVisible (SurveyAssessmentViewModel.CurrentLocation.LocationType != LocationType.Child);
			
			// Causes OnPrepareOptionsMenu to run again and relabel the add item for the new
			// location type.
			this.InvalidateOptionsMenu();
        }

        private void TabSelected(object sender, ActionBar.TabEventArgs e)
        {
            ActionBar.Tab tab = (ActionBar.Tab)sender;
            // Tab position 0 maps to the locations fragment and 1 to the assets fragment.
            Fragment selectedFragment = _fragments[tab.Position];
            ((MvxFragment)selectedFragment).ViewModel = SurveyAssessmentViewModel;
            // Replace is added to the transaction that the action bar supplies for the tab change,
            // which swaps the fragment into the placeholder.
            e.FragmentTransaction.Replace(Resource.Id.survey_assessment_fragment_placeholder, selectedFragment);
        }

        private void TabReSelected(object sender, ActionBar.TabEventArgs e)
        {

        }

        protected void ShowAddLocationsDialog(string buildingName, string floorName, string roomName)
        {
            // Each call inflates a fresh layout, so no field text or handlers carry over from an
            // earlier dialog.
            View dialogLayout = LayoutInflater.Inflate(Resource.Layout.AddLocationsModal, null);

            // Rows & TextBoxes
            TextView buildingRow = dialogLayout.FindViewById<TextView>(Resource.Id.addLocationsModal_buildingBtnRow);
            AutoCompleteTextView buildingTxt = dialogLayout.FindViewById<AutoCompleteTextView>(Resource.Id.addLocationsModal_buildingBtnText);

            TextView floorRow = dialogLayout.FindViewById<TextView>(Resource.Id.addLocationsModal_floorBtnRow);
            AutoCompleteTextView floorTxt = dialogLayout.FindViewById<AutoCompleteTextView>(Resource.Id.addLocationsModal_floorBtnText);

            TextView roomRow = dialogLayout.FindViewById<TextView>(Resource.Id.addLocationsModal_roomBtnRow);
            AutoCompleteTextView roomTxt = dialogLayout.FindViewById<AutoCompleteTextView>(Resource.Id.addLocationsModal_roomBtnText);


            // Buttons
            ImageButton buildingBtn = dialogLayout.FindViewById<ImageButton>(Resource.Id.addLocationsModal_buildingBtn);
            ImageButton floorBtn = dialogLayout.FindViewById<ImageButton>(Resource.Id.addLocationsModal_floorBtn);
            ImageButton roomBtn = dialogLayout.FindViewById<ImageButton>(Resource.Id.addLocationsModal_roomBtn);

            // Prefilled only when non-empty; otherwise the fields keep the layout's defaults.
            if (!string.IsNullOrEmpty(buildingName))
                buildingTxt.Text = buildingName;

            if (!string.IsNullOrEmpty(floorName))
                floorTxt.Text = floorName;

            if (!string.IsNullOrEmpty(roomName))
                roomTxt.Text = roomName;
            
            // Field visibility follows the current location. A Site shows building, floor and
            // room. A Building hides the building row. Any other type leaves only the room row.
            // ValidateBFR reads this visibility to decide which field is checked for duplicates.
            if (SurveyAssessmentViewModel.CurrentLocation.LocationType == LocationType.Building)
            {
                buildingRow.Visibility = ViewStates.Gone;
                buildingTxt.Visibility = ViewStates.Gone;
                buildingBtn.Visibility = ViewStates.Gone;
            }
            else if (SurveyAssessmentViewModel.CurrentLocation.LocationType != LocationType.Site)
            {
                buildingRow.Visibility = ViewStates.Gone;
                buildingTxt.Visibility = ViewStates.Gone;
                buildingBtn.Visibility = ViewStates.Gone;

                floorRow.Visibility = ViewStates.Gone;
                floorTxt.Visibility = ViewStates.Gone;
                floorBtn.Visibility = ViewStates.Gone;
            }


			// The same handler is attached to all three fields, so any edit re-runs the full
			// validation and refreshes every warning label.
			EventHandler<TextChangedEventArgs> ValidateBFRHanlder = (sender, e) => {
				ValidateBFR(dialogLayout, buildingTxt, floorTxt, roomTxt);
			};
			
            //Validate on Text Change
            buildingTxt.TextChanged += ValidateBFRHanlder;
			floorTxt.TextChanged += ValidateBFRHanlder;
			roomTxt.TextChanged += ValidateBFRHanlder;
			
            //Set up Autocomplete using string arrays
            AutoCompleteTextView building_combo = dialogLayout.FindViewById<AutoCompleteTextView>(Resource.Id.addLocationsModal_buildingBtnText);
            var building_adapter = new ArrayAdapter<string>(this, Resource.Layout.dropdown_list_item, Resources.GetStringArray(Resource.Array.buildingStringArray));
            building_combo.Adapter = building_adapter;

            AutoCompleteTextView floor_combo = dialogLayout.FindViewById<AutoCompleteTextView>(Resource.Id.addLocationsModal_floorBtnText);
            var floor_adapter = new ArrayAdapter<string>(this, Resource.Layout.dropdown_list_item, Resources.GetStringArray(Resource.Array.floorStringArray));
            floor_combo.Adapter = floor_adapter;

            AutoCompleteTextView room_combo = dialogLayout.FindViewById<AutoCompleteTextView>(Resource.Id.addLocationsModal_roomBtnText);
            var room_adapter = new ArrayAdapter<string>(this, Resource.Layout.dropdown_list_item, Resources.GetStringArray(Resource.Array.roomStringArray));
            room_combo.Adapter = room_adapter;


			// Each picker button lists the same string array as its field's autocomplete; picking
			// an entry writes it into the field, which also triggers validation through
			// TextChanged.
			buildingBtn.Click += delegate {
				var array = Resources.GetStringArray (Resource.Array.buildingStringArray);	
	            new AlertDialog.Builder(this).SetTitle(Resource.String.addLocations_selectItemDialogTitle)
	                .SetItems(array, delegate (object dialogItem, DialogClickEventArgs dialogclickEvent) {
	                    buildingTxt.Text = array[dialogclickEvent.Which];
	                    building_combo.PerformCompletion();
	            }).SetNegativeButton(Resource.String.cancel, delegate (object button, DialogClickEventArgs buttonClickEvent) {
	            }).SetCancelable(true).Show();
			};

			floorBtn.Click += delegate {
				var array = Resources.GetStringArray (Resource.Array.floorStringArray);		
	            new AlertDialog.Builder(this).SetTitle(Resource.String.addLocations_selectItemDialogTitle)
	                .SetItems(array, delegate (object dialogItem, DialogClickEventArgs dialogclickEvent) {
	                    floorTxt.Text = array[dialogclickEvent.Which];
	                    floor_combo.PerformCompletion();
	            }).SetNegativeButton(Resource.String.cancel, delegate (object button, DialogClickEventArgs buttonClickEvent) {
	            }).SetCancelable(true).Show();
			};

			roomBtn.Click += delegate {
				var array = Resources.GetStringArray (Resource.Array.roomStringArray);	
                new AlertDialog.Builder(this).SetTitle(Resource.String.addLocations_selectItemDialogTitle)
                    .SetItems(array, delegate (object dialogItem, DialogClickEventArgs dialogclickEvent) {
                        roomTxt.Text = array[dialogclickEvent.Which];
                        room_combo.PerformCompletion();
                }).SetNegativeButton(Resource.String.cancel, delegate (object button, DialogClickEventArgs buttonClickEvent) {
				}).SetCancelable(true).Show();
			};


            // Runs once before the dialog appears, so empty required fields are flagged straight
            // away.
            ValidateBFR(dialogLayout, buildingTxt, floorTxt, roomTxt);
            var dialog = new AlertDialog.Builder(this)
                .SetTitle(Resource.String.addLocations_dialogTitle)
                .SetView(dialogLayout)
                .SetCancelable(false)
                .SetPositiveButton(Resource.String.ok, (EventHandler<DialogClickEventArgs>)null)
                .SetNegativeButton(Resource.String.cancel, (EventHandler<DialogClickEventArgs>)null)
                .Show();


            // GetButton only returns the buttons after Show, which is why they are wired up here.
            Button positive = dialog.GetButton((int)DialogButtonType.Positive);
			Button negative = dialog.GetButton((int)DialogButtonType.Negative);

            positive.Click += delegate(object sender, EventArgs args)
            {
                // Validation runs again on OK; AddLocations receives the text of all three fields,
                // including hidden ones, and the dialog closes only when every label is gone.
                if (this.ValidateBFR(dialogLayout, buildingTxt, floorTxt, roomTxt))
                {
                    buildingName = buildingTxt.Text;
                    floorName = floorTxt.Text;
                    roomName = roomTxt.Text;

                    SurveyAssessmentViewModel.AddLocations(buildingName, floorName, roomName);
                    dialog.Dismiss();
                }
            };

			//Handler for Cancel
			negative.Click += delegate(object sender, EventArgs args)
			{
                dialog.Dismiss();
			};
        }

        private bool ValidateBFR(View dialogLayout, EditText building, EditText floor, EditText room)
        {
            // The six labels come from the dialog layout; each call starts by hiding them all, so
            // only the current problems end up visible.
            TextView roomRequired = dialogLayout.FindViewById<TextView>(Resource.Id.addLocationsModal_roomRequired);
            TextView roomOverride = dialogLayout.FindViewById<TextView>(Resource.Id.addLocationsModal_roomOverRide);
            TextView floorRequired = dialogLayout.FindViewById<TextView>(Resource.Id.addLocationsModal_floorRequired);
            TextView floorOverride = dialogLayout.FindViewById<TextView>(Resource.Id.addLocationsModal_floorOverRide);
            TextView buildingRequired = dialogLayout.FindViewById<TextView>(Resource.Id.addLocationsModal_buildingRequired);
            TextView buildingOverride = dialogLayout.FindViewById<TextView>(Resource.Id.addLocationsModal_buildingOverRide);

            roomRequired.Visibility = ViewStates.Gone;
            roomOverride.Visibility = ViewStates.Gone;
            floorRequired.Visibility = ViewStates.Gone;
            floorOverride.Visibility = ViewStates.Gone;
            buildingRequired.Visibility = ViewStates.Gone;
            buildingOverride.Visibility = ViewStates.Gone;

            string value;
            // The topmost visible field is the one compared against existing children: building at
            // a Site, floor at a Building, and room everywhere else.
            if (building.Visibility == ViewStates.Visible) // if building is visible 
            {
                value = building.Text;
            }
            else if (floor.Visibility == ViewStates.Visible) // if floor is visible and building isn't, room is for sure too
            {
                value = floor.Text;
            }
            else // onyl room is visible
            {
                value = room.Text;
            }

            // An empty value skips the duplicate check; the empty field is caught by the required
            // checks below instead.
            if (value.Length > 0)
            {
                // The names are compared case-insensitively with spaces trimmed. Example: at a
                // Floor location, typing " room 1 " while a child named "Room 1" exists shows
                // roomOverride, and the method returns false.
                foreach (Location location in SurveyAssessmentViewModel.CurrentTreeNode.GetChildLocations())
                {
                    if (location.Name.ToUpper().Trim() == value.ToUpper().Trim())
                    {
                        if (building.Visibility == ViewStates.Visible)
                        {
                            buildingOverride.Visibility = ViewStates.Visible;
                            break;
                        }
                        else if (floor.Visibility == ViewStates.Visible)
                        {
                            floorOverride.Visibility = ViewStates.Visible;
                            break;
                        }
                        else
                        {
                            roomOverride.Visibility = ViewStates.Visible;
                            break;
                        }

                    }
                }
            }

            // Room is checked whether or not it is visible, and the layout never hides it. Floor
            // and building count as required only while they are visible.
            if (room.Text.Length < 1)
            {
                roomRequired.Visibility = ViewStates.Visible;
            }
            if (floor.Text.Length < 1 && floor.Visibility == ViewStates.Visible)
            {
                floorRequired.Visibility = ViewStates.Visible;
            }
            if (building.Text.Length < 1 && building.Visibility == ViewStates.Visible)
            {
                buildingRequired.Visibility = ViewStates.Visible;
            }
            
            // Returns true only when none of the six labels is visible, meaning there is no
            // missing field and no duplicate name.
            if(floorRequired.Visibility == ViewStates.Gone &&
               buildingRequired.Visibility == ViewStates.Gone &&
               roomRequired.Visibility == ViewStates.Gone &&
               buildingOverride.Visibility == ViewStates.Gone &&
               floorOverride.Visibility == ViewStates.Gone &&
               roomOverride.Visibility == ViewStates.Gone)
            {
                return true;
            }

            return false;
        }

        private void ShowNotesDialog()
        {
            var dialogLayout = LayoutInflater.Inflate(Resource.Layout.NotesModal, null);

            var editText = dialogLayout.FindViewById<EditText>(Resource.Id.notesText);
            // The editor opens with the survey's current notes, and changes are saved only through
            // OK.
            editText.Text = SurveyAssessmentViewModel.Survey.ConsultantNotes;

			// One toast instance is reused so that the OK and Cancel handlers can cancel it.
			var maxLengthToast = Toast.MakeText (this, Resource.String.notes_max_length_message, ToastLength.Long);
			maxLengthToast.SetGravity (GravityFlags.Center, 0, 0);

            Rect decorRect = new Rect();
            // The visible window frame is measured before the dialog opens and used to size the
            // layout to 90% of the frame's width and height.
            Window.DecorView.GetWindowVisibleDisplayFrame(decorRect);
            editText.TextChanged += delegate(object sender, TextChangedEventArgs e)
            {
                // Fires only when the length is exactly 1000 characters after an edit.
                if (editText.Length() == 1000)
                    maxLengthToast.Show();
            };

            dialogLayout.SetMinimumWidth((int)(decorRect.Width() * 0.9f));
            dialogLayout.SetMinimumHeight((int) (decorRect.Height() * 0.9f));
            var dialog = new AlertDialog.Builder(this)
                .SetTitle(Resource.String.notes_title)
                .SetView(dialogLayout)
                .SetPositiveButton(Resource.String.ok, delegate(object sender, DialogClickEventArgs e)
                {
					maxLengthToast.Cancel();
                    SurveyAssessmentViewModel.Survey.ConsultantNotes = editText.Text;
                    // OK writes the edited text into the survey and saves it; Cancel leaves the
                    // notes unchanged.
                    SurveyAssessmentViewModel.Survey.Save();
                })
                .SetNegativeButton(Resource.String.cancel, delegate(object sender, DialogClickEventArgs e)
                {
					maxLengthToast.Cancel();
                }).Show();


            // -1 is the Android MATCH_PARENT value, so the dialog window fills the screen in both
            // directions.
            dialog.Window.SetLayout(-1, -1);

            // Warns at once if the existing notes are already 1000 characters long.
            if (editText.Length() == 1000)
                maxLengthToast.Show();
        }

        private void SurveyCheckedIn(SurveyCheckInMessage message)
        {
            // Any other stage, or a failed upload, is ignored. After a successful upload the
            // subscription is released and cleared, so OnDestroy does not unsubscribe a second
            // time, and the activity closes.
            if (message.Stage == CheckInStage.UploadData && message.Success)
            {
                if (_surveyCheckInToken != null)
                    _messenger.Unsubscribe<SurveyCheckInMessage>(_surveyCheckInToken);
                _surveyCheckInToken = null;
                Finish();
            }            
        }
    }
}
