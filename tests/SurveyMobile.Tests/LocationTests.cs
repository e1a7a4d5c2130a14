/*
 * Drives the Android app through an AppSession to test the location tree: browsing it with
 * breadcrumbs, editing, copying and adding locations, adding and removing headings at a location,
 * and saving each kind of location data. Each test starts its own session in a using block, so the
 * session is disposed when the test ends. OpenGroundFloor gives the tests a common starting point,
 * and ChooseFromContextMenu acts on a row of the list it returns. Every test checks both the
 * screen and the stored records, resolved through Mvx. Added records are expected to be
 * RecordState.New and edited ones RecordState.Dirty.
 */
using System;
using System.Linq;
using Android.App;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Droid.Views;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>The location tree, location edit and copy, headings, location data.</summary>
    public class LocationTests
    {
        /// <summary>
        /// Guids of seeded locations that the tests compare with stored parent and assessment
        /// location guids: MainBuilding for headings, GroundFloor as the parent of an added room,
        /// and FirstFloor as the target of a copy.
        /// </summary>
        private static readonly Guid MainBuilding = new Guid("10000000-0000-4000-8000-000000000002");
        private static readonly Guid GroundFloor = new Guid("10000000-0000-4000-8000-000000000003");
        private static readonly Guid FirstFloor = new Guid("10000000-0000-4000-8000-000000000006");

        /// <summary>Opens Locations and Assets from the survey menu and walks down to Main Building, Ground Floor.</summary>
        private static SurveyAssessmentView OpenGroundFloor(AppSession app)
        {
            SurveyMenuTests.OpenSurveyMenu(app);
            app.Tap("EditLocationsCommand");
            // The screen is taken once, before the row taps; each tap swaps the rows shown in this
            // same view, so the returned view is the one the context menus below are opened on.
            var view = app.Screen<SurveyAssessmentView>();
            // Rows are tapped top-down; each tap lists the children of the tapped location, so
            // Ground Floor can only be reached after Main Building.
            app.TapRow("Locations", "Main Building");
            app.TapRow("Locations", "Ground Floor");
            return view;
        }

        /// <summary>The names the location rows show (a row shows the name, then the child count).</summary>
        private static string[] Names(AppSession app) => app.Rows("Locations").Select(r => r.Split(" | ")[0]).ToArray();

        /// <summary>
        /// Opens the context menu of the row at the given index in the location list, then picks
        /// the menu item with the given resource id.
        /// </summary>
        private static void ChooseFromContextMenu(SurveyAssessmentView view, int row, int item)
        {
            // The menu is asserted to exist first, so a row without a menu fails here and not
            // later on the wrong screen.
            Assert.NotNull(ActivityHost.OpenContextMenu(view.FindViewById<MvxListView>(Resource.Id.ingredientsList), row));
            ActivityHost.SelectContextMenuItem(item);
        }

        /// <summary>
        /// Resolved again on each use, so it reads the repository registered by the running
        /// session.
        /// </summary>
        private static ILocationRepository Locations => Mvx.Resolve<ILocationRepository>();

        [Fact]
        public void TreeIsBrowsedAndARoomEditedAndCopiedWithItsAsset()
        {
            using (var app = AppSession.Start())
            {
                var view = OpenGroundFloor(app);
                // Four breadcrumb fields are read; at three levels deep the fourth shows an empty
                // string.
                Assert.Equal(new[] { "Riverside Campus", "Main Building", "Ground Floor", "" }, new[] { 1, 2, 3, 4 }.Select(i => app.Shown("Text Breadcrumb" + i)));
                Assert.Equal(new[] { "Reception", "Plant Room" }, Names(app));
                // The first breadcrumb goes back to the campus's children, so the test then walks
                // down to Ground Floor again before editing.
                app.Tap("BreadCrumbClicked1");
                Assert.Equal(new[] { "Main Building", "Annexe" }, Names(app));
                app.TapRow("Locations", "Main Building");
                app.TapRow("Locations", "Ground Floor");

                // Row 0 is Reception, which the assertion below then shows as the edited name.
                ChooseFromContextMenu(view, 0, Resource.Id.editLocation);
                var edit = (LocationViewModel)app.Screen<LocationView>().ViewModel;
                Assert.Equal("Reception", app.Shown("LocationName"));
                // An empty name sets the LocationName error as soon as it is typed, and Save then
                // keeps the edit screen open.
                app.Type("LocationName", "");
                Assert.True(edit.Errors.ContainsKey("LocationName"));
                app.Tap("SaveCommand");
                Assert.IsType<LocationView>(app.Current);
                // A name of spaces only is empty once trimmed, and is refused too.
                app.Type("LocationName", "   ");
                app.Tap("SaveCommand");
                Assert.IsType<LocationView>(app.Current);
                // The trailing space is dropped when saved: both the list and the stored record
                // show "Front Desk".
                app.Type("LocationName", "Front Desk ");
                app.Tap("SaveCommand");
                app.Screen<SurveyAssessmentView>();
                Assert.Equal(new[] { "Front Desk", "Plant Room" }, Names(app));
                // The guid of the edited Reception record; an edit of an existing record is stored
                // as Dirty, not New.
                var edited = Locations.GetByGuid(new Guid("10000000-0000-4000-8000-000000000004"));
                Assert.Equal(("Front Desk", RecordState.Dirty), (edited.Name, edited.RecordState));

                // Row 1 is Plant Room. The copy screen opens with the current floor shown, and it
                // is not yet valid to save.
                ChooseFromContextMenu(view, 1, Resource.Id.copyLocation);
                var copy = (LocationCopyViewModel)app.Screen<LocationCopyView>().ViewModel;
                Assert.Equal("Ground Floor", app.Shown("Text FloorLocation"));
                Assert.False(copy.DataValid);
                // The floor is chosen on a separate location list screen; tapping First Floor
                // returns to the copy screen with that floor selected.
                app.Tap("SelectFloorCommand");
                app.Screen<LocationListView>();
                app.TapRow("Locations", "First Floor");
                app.Screen<LocationCopyView>();
                app.Type("LocationName", "Plant Room 2");
                app.Tap("SaveCommand");
                app.Screen<SurveyAssessmentView>();

                // The copy is found by its new name. It must hang under First Floor and be New,
                // and its asset must be copied with it under the same identifier, also as New.
                var copied = Locations.GetAll().Single(l => l.Name == "Plant Room 2");
                Assert.Equal((FirstFloor, RecordState.New), (copied.ParentGuid, copied.RecordState));
                var asset = Mvx.Resolve<IAssetRepository>().GetAll().Single(a => a.LocationGuid == copied.Guid);
                Assert.Equal(("EXT-001", RecordState.New), (asset.AssetIdentifier, asset.RecordState));
            }
        }

        [Fact]
        public void AddedLocationIsStoredNewAndNeedsAFreeName()
        {
            using (var app = AppSession.Start())
            {
                // Starts on Ground Floor, so the new location gets Ground Floor as its parent.
                OpenGroundFloor(app);
                // This menu item id opens the location screen in add mode; the empty name is
                // already an error before anything is typed.
                ActivityHost.SelectMenuItem(Resource.Id.menu_assessment_add_asset);
                var add = (LocationViewModel)app.Screen<LocationView>().ViewModel;
                Assert.True(add.IsNew);
                Assert.True(add.Errors.ContainsKey("LocationName"));
                // The name clashes with "Plant Room" even though its case differs; this sets the
                // LocationNameExists error and Save is refused.
                app.Type("LocationName", "plant room");
                Assert.True(add.Errors.ContainsKey("LocationNameExists"));
                app.Tap("SaveCommand");
                Assert.IsType<LocationView>(app.Current);
                app.Type("LocationName", "Kitchen");
                Assert.True(add.DataValid);
                app.Tap("SaveCommand");
                app.Screen<SurveyAssessmentView>();

                Assert.Contains("Kitchen", Names(app));
                var stored = Locations.GetAll().Single(l => l.Name == "Kitchen");
                // The test expects Order 3 on a floor that showed two rooms, along with
                // GroundFloor as the parent and the New state.
                Assert.Equal((GroundFloor, 3, RecordState.New), (stored.ParentGuid, stored.Order, stored.RecordState));
            }
        }

        [Fact]
        public void HeadingIsAddedAtALocationAndRemovedAgain()
        {
            using (var app = AppSession.Start())
            {
                SurveyMenuTests.OpenSurveyMenu(app);
                app.Tap("EditHeadingsCommand");
                var headings = (HeadingsViewModel)app.Screen<HeadingsView>().ViewModel;
                // The survey starts with a single heading row.
                Assert.Single(app.Rows("Headings"));

                ActivityHost.SelectMenuItem(Resource.Id.headingsview_menu_add);
                var add = (AddHeadingViewModel)app.Screen<AddHeadingView>().ViewModel;
                // Saving before a heading is chosen sets NoHeadingSelected and stays on the add
                // screen.
                app.Tap("SaveCommand");
                Assert.True(add.Errors.ContainsKey("NoHeadingSelected"));
                app.Pick("ResponseOptions", "Main Building");
                // The row is found by assessment type id, not by position, so the test does not
                // depend on how the headings are ordered.
                app.TapRow("Headings", add.Headings.FindIndex(h => h.AssessmentTypeId == 120));
                app.Tap("SaveCommand");
                app.Screen<HeadingsView>();
                Assert.Contains(headings.Headings, h => h.AssessmentTypeId == 120 && h.HeadingLocation == "Main Building");
                Assert.Equal(2, app.Rows("Headings").Count);
                // Adding heading 120 at Main Building stores three assessments, with type ids 120,
                // 121 and 122, and all of them are New.
                var added = Mvx.Resolve<IAssessmentRepository>().GetAll().Where(a => a.LocationGuid == MainBuilding).ToList();
                Assert.Equal(new[] { 120, 121, 122 }, added.Select(a => a.AssessmentTypeId).OrderBy(id => id));
                Assert.All(added, a => Assert.Equal(RecordState.New, a.RecordState));

                // Removal also picks Main Building first. Tapping row 0 and saving then leaves one
                // heading row, and no assessment remains at Main Building.
                ActivityHost.SelectMenuItem(Resource.Id.headingsview_menu_clear);
                app.Screen<RemoveHeadingView>();
                app.Pick("ResponseOptions", "Main Building");
                app.TapRow("Headings", 0);
                app.Tap("SaveCommand");
                app.Screen<HeadingsView>();
                Assert.Single(app.Rows("Headings"));
                Assert.DoesNotContain(Mvx.Resolve<IAssessmentRepository>().GetAll(), a => a.LocationGuid == MainBuilding);
            }
        }

        [Fact]
        public void EachLocationDataKindIsSavedForTheSite()
        {
            using (var app = AppSession.Start())
            {
                SurveyMenuTests.OpenSurveyMenu(app);
                app.Tap("EditLocationDataCommand");
                var view = app.Screen<LocationDataEditView>();
                // One fragment per prompt kind; five are expected, and the dropdown starts on
                // "Brick".
                Assert.Equal(5, view.FragmentManager.Fragments.Count);
                Assert.Equal("Brick", SurveyDataTests.Chosen(app, "ResponseOptions"));

                // The spinner and text fields are bound; the date comes from the picker.
                app.Pick("ResponseOptions", "Timber frame");
                // Both fragments bind a field named "Text Text", so each one is found by its tag
                // and typed into within its own view.
                app.Type("Text Text", "3", view.FragmentManager.FindFragmentByTag("textBoxView").View);
                app.Type("Text Text", "Assemble in the car park", view.FragmentManager.FindFragmentByTag("textAreaView").View);
                var dateField = view.FindViewById<EditText>(Resource.Id.assessmentquestiondropdownView);
                dateField.PerformClick();
                var picker = (DatePickerDialog)ActivityHost.LastDialog;
                // The Android date picker takes a zero-based month, so month 3 is stored as the
                // fourth month, as the expected DateTime below shows.
                picker.UpdateDate(2024, 3, 2);
                picker.PressPositive();
                app.Tap("SaveCommand");
                app.Screen<SurveyMenuView>();

                // Records for location id 1 are keyed by prompt type, so this assumes one record
                // per kind; a second record of a kind would make ToDictionary throw.
                var stored = Mvx.Resolve<ILocationDataRepository>().GetAllByLocationId(1).ToDictionary(d => d.PromptType);
                Assert.Equal(("Timber frame", (int?)2), (stored[LocationDataPromptType.Dropdown].Text, stored[LocationDataPromptType.Dropdown].ValueId));
                Assert.Equal("3", stored[LocationDataPromptType.TextBox].Text);
                Assert.Equal("Assemble in the car park", stored[LocationDataPromptType.TextArea].Text);
                // The date is stored as text in the short date format ("d") of the current UI
                // culture.
                Assert.Equal(new DateTime(2024, 4, 2).ToString("d", System.Globalization.CultureInfo.CurrentUICulture), stored[LocationDataPromptType.DatePicker].Text);
                Assert.All(stored.Values.Where(d => d.PromptType != LocationDataPromptType.SubHeading), d => Assert.Equal(RecordState.Dirty, d.RecordState));
                // The sub-heading holds no input, so it stays Clean while every other kind becomes
                // Dirty.
                Assert.Equal(RecordState.Clean, stored[LocationDataPromptType.SubHeading].RecordState);
            }
        }
    }
}
