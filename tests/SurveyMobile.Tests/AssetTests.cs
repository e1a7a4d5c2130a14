/*
 * Adds, edits and copies assets through the asset screens and adds plant and fixtures to the
 * emergency lighting table, checking the repositories after each save. Each test logs in and
 * checks out survey 1, then reaches the screens through SurveyScreens from the assessment tests.
 * The Save helper chooses between tapping the bound button and running the asset view model's
 * command, depending on whether the button is shown. PickType and PickLocation go through the
 * selection screens and return to the asset screen, so later steps can assume AssetView is current
 * again.
 */
using System;
using System.Linq;
using Android.App;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Droid.Views;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>The assets of a location, asset add, edit and copy, plant and fixtures.</summary>
    public class AssetTests
    {
        /// <summary>
        /// The Guid the tests expect for the Plant Room reached by Main Building/Ground Floor/Plant
        /// Room.
        /// </summary>
        private static readonly Guid PlantRoom = new Guid("10000000-0000-4000-8000-000000000005");

        /// <summary>
        /// Adds an asset in the Plant Room, edits the seeded extinguisher through the context menu,
        /// and copies it from the site's list.
        /// </summary>
        [Fact]
        public void AssetsOfARoomAreAddedEditedAndCopied()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.CheckOut(1);
                var view = SurveyScreens.OpenLocations(app, "Main Building", "Ground Floor", "Plant Room");
                var survey = (SurveyAssessmentViewModel)view.ViewModel;
                view.ActionBar.GetTabAt(1).Select();
                // The part after the last " | " is dropped, so only identifier and type are
                // compared.
                Assert.Equal(new[] { "EXT-001 | Fire extinguisher" }, app.Rows("Assets").Select(r => r.Substring(0, r.LastIndexOf(" | "))));

                // Add: the room shown is preselected; the type comes from the asset type screen.
                ActivityHost.SelectMenuItem(Resource.Id.menu_assessment_add_new_toilet);
                app.Screen<AssetView>();
                Assert.Equal("Main Building/Ground Floor/Plant Room", $"{app.Shown("BuildingLocation")}/{app.Shown("FloorLocation")}/{app.Shown("RoomLocation")}");
                PickType(app, "Fire blanket");
                // The trailing space is trimmed on save, as the lookup of "BLK-001" below shows.
                app.Type("AssetName", "BLK-001 ");
                Save(app);
                app.Screen<SurveyAssessmentView>();
                var assets = Mvx.Resolve<IAssetRepository>();
                var added = assets.GetAll().Single(a => a.AssetIdentifier == "BLK-001");
                // The asset is New, placed in the Plant Room, and given the picked type's id.
                Assert.Equal((RecordState.New, PlantRoom, 2), (added.RecordState, added.LocationGuid, added.AssetTypeId));

                // Edit through the list's context menu.
                var list = view.FindViewById<MvxListView>(Resource.Id.SurveyAssets);
                // The index in survey.Assets is used as the list position, so the context menu
                // depends on the list showing assets in that order.
                var first = survey.Assets.FindIndex(a => a.Asset.AssetIdentifier == "EXT-001");
                ActivityHost.OpenContextMenu(list, first);
                ActivityHost.SelectContextMenuItem(Resource.Id.survey_assessment_asset_context_menu_edit);
                var asset = (AssetViewModel)app.Screen<AssetView>().ViewModel;
                Assert.Equal((ViewModelMode.Edit, "EXT-001", "Fire extinguisher"), (asset.ViewMode, app.Shown("AssetName"), app.Shown("AssetTypeName")));
                app.Type("AssetName", "EXT-001A");
                Save(app);
                app.Screen<SurveyAssessmentView>();
                Assert.Equal(RecordState.Dirty, assets.GetAll().Single(a => a.AssetIdentifier == "EXT-001A").RecordState);

                // Copy from the site's list: the copy goes beside the original, with its table row.
                app.Tap("BreadCrumbClicked1");
                // At the site the renamed asset is listed by its full path below the site.
                app.Row("Assets", "Main Building/Ground Floor/Plant Room/EXT-001A");
                ActivityHost.OpenContextMenu(list, survey.Assets.FindIndex(a => a.Asset.AssetIdentifier == "EXT-001A"));
                ActivityHost.SelectContextMenuItem(Resource.Id.survey_assessment_asset_context_menu_copy);
                app.Screen<AssetCopyView>();
                app.Type("NewAssetName", "EXT-002");
                Save(app);
                app.Screen<SurveyAssessmentView>();
                var copied = assets.GetAll().Single(a => a.AssetIdentifier == "EXT-002");
                Assert.Equal((RecordState.New, PlantRoom, 1), (copied.RecordState, copied.LocationGuid, copied.AssetTypeId));
                // The copy's row matches the original's with only the name changed, so its table
                // data was copied too.
                Assert.Contains(app.Rows("Assets").Single(r => r.Contains("/EXT-001A |")).Replace("EXT-001A", "EXT-002"), app.Rows("Assets"));
                // The copy gets its own assessment link, saved as New.
                Assert.Equal(RecordState.New, Mvx.Resolve<IAssetAssessmentAssignRepository>().GetAll().Single(l => l.AssetGuid == copied.Guid).RecordState);
            }
        }

        /// <summary>
        /// Checks that the asset screen needs a room, a type and a name unused in the room, and
        /// that the copy screen refuses empty and used names.
        /// </summary>
        [Fact]
        public void AnAssetNeedsARoomATypeAndAFreeName()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.CheckOut(1);
                var view = SurveyScreens.OpenLocations(app);
                ActivityHost.SelectMenuItem(Resource.Id.menu_assessment_add_new_toilet);
                var asset = (AssetViewModel)app.Screen<AssetView>().ViewModel;
                // Opened at the site with no room, all three errors are present at once.
                Assert.Equal(new[] { AppResources.EnterName, AppResources.PleaseSelectAssetType, AppResources.PleaseSelectRoom }.OrderBy(e => e), asset.Errors.Values.OrderBy(e => e));
                // The type button stays disabled until a room is picked.
                Assert.False(app.Bound<Button>("Click SelectAssetTypeCommand").Enabled);
                // With errors present, Save leaves the asset screen open.
                Save(app);
                Assert.IsType<AssetView>(app.Current);

                // Building, floor and room are picked in turn from the location lists.
                PickLocation(app, "SelectBuildingCommand", "Annexe");
                PickLocation(app, "SelectFloorCommand", "Ground Floor");
                PickLocation(app, "SelectRoomCommand", "Store");
                PickType(app, "Fire extinguisher");
                Assert.Equal(new[] { AppResources.EnterName }, asset.Errors.Values);
                // Changing the building resets the floor and room to Select, so a room must be
                // picked again.
                PickLocation(app, "SelectBuildingCommand", "Main Building");
                Assert.Equal((AppResources.Select, AppResources.Select, false), (app.Shown("FloorLocation"), app.Shown("RoomLocation"), asset.RoomSelected));
                PickLocation(app, "SelectFloorCommand", "Ground Floor");
                PickLocation(app, "SelectRoomCommand", "Plant Room");

                // A name already used in the room (case and spaces aside) is refused.
                app.Type("AssetName", " ext-001");
                Assert.Equal(new[] { AppResources.AssetNameAlreadyExists }, asset.Errors.Values);
                Save(app);
                Assert.IsType<AssetView>(app.Current);
                app.Type("AssetName", "EXT-009");
                Assert.True(asset.DataValid);
                Save(app);
                app.Screen<SurveyAssessmentView>();
                Assert.Equal(PlantRoom, Mvx.Resolve<IAssetRepository>().GetAll().Single(a => a.AssetIdentifier == "EXT-009").LocationGuid);

                // The copy screen refuses an empty name and one in use in the room.
                var survey = (SurveyAssessmentViewModel)view.ViewModel;
                view.ActionBar.GetTabAt(1).Select();
                ActivityHost.OpenContextMenu(view.FindViewById<MvxListView>(Resource.Id.SurveyAssets), 0);
                ActivityHost.SelectContextMenuItem(Resource.Id.survey_assessment_asset_context_menu_copy);
                var copy = (AssetCopyViewModel)app.Screen<AssetCopyView>().ViewModel;
                // A name of only spaces counts as empty.
                app.Type("NewAssetName", " ");
                Assert.Equal(new[] { AppResources.EnterName }, copy.Errors.Values);
                app.Type("NewAssetName", "Ext-009 ");
                Save(app);
                // On the copy screen the used name is reported only after Save.
                Assert.Equal(new[] { AppResources.AssetNameAlreadyExists }, copy.Errors.Values);
                Assert.IsType<AssetCopyView>(app.Current);
                app.Tap("CancelCommand");
                app.Screen<SurveyAssessmentView>();
                // Cancel copies nothing: the site still lists just EXT-001 and EXT-009.
                Assert.Equal(2, app.Rows("Assets").Count);
            }
        }

        /// <summary>
        /// Adds two plant items to the emergency lighting table, checking the locations and
        /// instances created and the answer saved for the first one.
        /// </summary>
        [Fact]
        public void PlantAndFixturesAreAddedToAnEmergencyLightingTable()
        {
            using (var app = AppSession.Start(true, "--seed", AssessmentTests.Seed()))
            {
                app.LogIn();
                app.CheckOut(1);
                var questions = (QuestionsViewModel)SurveyScreens.OpenHeading(app, "Fire Safety", autoSave: false).ViewModel;
                var lighting = questions.Questions.OfType<QuestionVerticalTableNonAssetViewModel>().Single();
                app.Tap("GoToDetail", SurveyScreens.QuestionView((QuestionsView)app.Current, lighting));
                var table = (NonAssetTableViewModel)app.Screen<NonAssetTableView>().ViewModel;
                // This table starts with no rows under the Seed() data.
                Assert.Empty(app.Rows("Rows"));

                ActivityHost.SelectMenuItem(Resource.Id.AddRow);
                var plant = (AddPlantFixtureViewModel)app.Screen<AddPlantFixtureView>().ViewModel;
                // With no plant locations yet, the option to add a new one is preselected.
                Assert.True(app.Bound<RadioButton>("AddIsChecked").Checked);
                Save(app);
                Assert.Equal(new[] { AppResources.EnterNamePlantFixture }, plant.Errors.Values);
                app.Type("NewPlant", "Exit sign 1");
                Save(app);
                app.Screen<NonAssetTableView>();
                Assert.Equal(new[] { "Exit sign 1" }, app.Rows("Rows").Select(r => r.Split(" | ")[0]));

                // The plant goes under the site's "Emergency lights" location, both new; the
                // table's first instance is taken for it.
                var locations = Mvx.Resolve<ILocationRepository>().GetAll().ToList();
                var item = locations.Single(l => l.Name == "Exit sign 1");
                // The plant's parent location, found by ParentGuid, is the site's "Emergency
                // lights" group.
                var group = locations.Single(l => l.Guid == item.ParentGuid);
                Assert.Equal(("Emergency lights", LocationType.PlantOrEquipmentOrFixtures, RecordState.New, RecordState.New), (group.Name, item.LocationType, group.RecordState, item.RecordState));
                var instance = Mvx.Resolve<IAssessmentRepository>().GetByGuid(lighting.Assessment.Guid);
                // The table's seeded instance is reused for the first plant: it takes the plant's
                // location Guid and name and becomes Dirty.
                Assert.Equal((item.Guid, "Exit sign 1", RecordState.Dirty), (instance.LocationGuid, instance.ResultText, instance.RecordState));

                // Next time the existing items are offered; a new one must have another name.
                ActivityHost.SelectMenuItem(Resource.Id.AddRow);
                plant = (AddPlantFixtureViewModel)app.Screen<AddPlantFixtureView>().ViewModel;
                // With a plant already present, the existing list is shown and the add option
                // starts unchecked, so AddCommand is tapped first.
                Assert.Equal((false, "Exit sign 1"), (app.Bound<RadioButton>("AddIsChecked").Checked, app.Rows("PlantLocations").Single()));
                app.Tap("AddCommand");
                app.Type("NewPlant", "EXIT SIGN 1");
                Save(app);
                // The name is compared without case, so "EXIT SIGN 1" clashes with "Exit sign 1".
                Assert.Equal(new[] { AppResources.NameAlreadyExists }, plant.Errors.Values);
                app.Type("NewPlant", "Exit sign 2");
                Save(app);
                app.Screen<NonAssetTableView>();
                Assert.Equal(new[] { "Exit sign 1", "Exit sign 2" }, app.Rows("Rows").Select(r => r.Split(" | ")[0]));
                // The second plant gets a new table instance, saved as New.
                Assert.Equal(RecordState.New, Mvx.Resolve<IAssessmentRepository>().GetByGuid(table.Rows[1].AssessmentGuid).RecordState);

                // A row opens the questions of its instance.
                app.TapRow("Rows", 0);
                var edit = (NonAssetEditViewModel)app.Screen<NonAssetEditView>().ViewModel;
                Assert.Equal((string.Format(AppResources.EditVerticalTable, "Exit sign 1"), "Lamp type, Last test"), (edit.Title, string.Join(", ", app.Rows("Questions").Select(r => r.Split(" | ")[0]))));
                app.Type("Value", "LED", app.Bound<ListView>("ItemsSource Questions").GetItemView(0));
                Save(app);
                var lamp = Mvx.Resolve<IAssessmentRepository>().GetByGuid(edit.Questions[0].AssessmentGuid);
                // The first question of instance 1 stores the text with ResultCode 0 and becomes
                // Dirty.
                Assert.Equal(("LED", 0, 1, RecordState.Dirty), (lamp.ResultText, lamp.ResultCode, lamp.Instance, lamp.RecordState));
                ActivityHost.PressBack();
                app.Screen<NonAssetTableView>();
                // The unanswered second question shows as "?".
                Assert.Equal("Exit sign 1 | Q1: LED, Q2: ?", app.Rows("Rows")[0]);
            }
        }

        /// <summary>
        /// Taps Save. The asset screen shows its Save button only when the asset type may be edited
        /// as it opens (a new asset in a room); where it is hidden no view runs the save, so the
        /// bound command is run as the button would.
        /// </summary>
        private static void Save(AppSession app)
        {
            // Screens without this button return null and go to the plain tap. Only AssetView
            // hides it.
            var save = app.Current.FindViewById(Resource.Id.saveLocationButton);
            if (save == null || save.IsShown)
            {
                app.Tap("SaveCommand");
            }
            else
            {
                ((AssetViewModel)((AssetView)app.Current).ViewModel).SaveCommand.Execute(null);
            }
        }

        /// <summary>
        /// Opens the asset type list, taps the named type and checks that the asset screen shows
        /// it.
        /// </summary>
        private static void PickType(AppSession app, string name)
        {
            app.Tap("SelectAssetTypeCommand");
            app.Screen<AssetTypeView>();
            app.TapRow("AssetTypes", name);
            app.Screen<AssetView>();
            Assert.Equal(name, app.Shown("AssetTypeName"));
        }

        /// <summary>
        /// Runs one of the building, floor or room commands, taps the named location in the list,
        /// and waits to return to AssetView.
        /// </summary>
        private static void PickLocation(AppSession app, string select, string name)
        {
            app.Tap(select);
            app.Screen<LocationListView>();
            app.TapRow("Locations", name);
            app.Screen<AssetView>();
        }
    }
}
