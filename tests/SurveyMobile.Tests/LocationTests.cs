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
    /// <summary>Jobs 9 and 10: the location tree, location edit and copy, headings, location data.</summary>
    public class LocationTests
    {
        private static readonly Guid MainBuilding = new Guid("10000000-0000-4000-8000-000000000002");
        private static readonly Guid GroundFloor = new Guid("10000000-0000-4000-8000-000000000003");
        private static readonly Guid FirstFloor = new Guid("10000000-0000-4000-8000-000000000006");

        /// <summary>Opens Locations and Assets from the survey menu and walks down to Main Building, Ground Floor.</summary>
        private static SurveyAssessmentView OpenGroundFloor(AppSession app)
        {
            var menu = (SurveyMenuViewModel)SurveyMenuTests.OpenSurveyMenu(app).ViewModel;
            menu.EditLocationsCommand.Execute(null);
            var view = app.Screen<SurveyAssessmentView>();
            var vm = (SurveyAssessmentViewModel)view.ViewModel;
            foreach (var name in new[] { "Main Building", "Ground Floor" })
            {
                // The list's ItemClick binding: the clicked row becomes SelectedLocation.
                vm.SelectedLocation = vm.Locations.Single(l => l.Name == name);
                vm.LocationSelectedCommand.Execute(null);
            }
            return view;
        }

        private static void ChooseFromContextMenu(SurveyAssessmentView view, int row, int item)
        {
            Assert.NotNull(ActivityHost.OpenContextMenu(view.FindViewById<MvxListView>(Resource.Id.ingredientsList), row));
            ActivityHost.SelectContextMenuItem(item);
        }

        private static ILocationRepository Locations => Mvx.Resolve<ILocationRepository>();

        [Fact]
        public void TreeIsBrowsedAndARoomEditedAndCopiedWithItsAsset()
        {
            using (var app = AppSession.Start())
            {
                var view = OpenGroundFloor(app);
                var vm = (SurveyAssessmentViewModel)view.ViewModel;
                Assert.Equal(new[] { "Riverside Campus", "Main Building", "Ground Floor", "" }, new[] { vm.Breadcrumb1, vm.Breadcrumb2, vm.Breadcrumb3, vm.Breadcrumb4 });
                Assert.Equal(new[] { "Reception", "Plant Room" }, vm.Locations.Select(l => l.Name));
                vm.BreadCrumbClicked1.Execute(null);
                Assert.Equal(new[] { "Main Building", "Annexe" }, vm.Locations.Select(l => l.Name));
                vm.SelectedLocation = vm.Locations[0];
                vm.LocationSelectedCommand.Execute(null);
                vm.SelectedLocation = vm.Locations[0];
                vm.LocationSelectedCommand.Execute(null);

                ChooseFromContextMenu(view, 0, Resource.Id.editLocation);
                var edit = (LocationViewModel)app.Screen<LocationView>().ViewModel;
                Assert.Equal("Reception", edit.LocationName);
                edit.LocationName = "";
                Assert.True(edit.Errors.ContainsKey("LocationName"));
                edit.SaveCommand.Execute(null);
                Assert.IsType<LocationView>(app.Current);
                edit.LocationName = "Front Desk ";
                edit.SaveCommand.Execute(null);
                app.Screen<SurveyAssessmentView>();
                Assert.Equal(new[] { "Front Desk", "Plant Room" }, vm.Locations.Select(l => l.Name));
                var edited = Locations.GetByGuid(new Guid("10000000-0000-4000-8000-000000000004"));
                Assert.Equal(("Front Desk", RecordState.Dirty), (edited.Name, edited.RecordState));

                ChooseFromContextMenu(view, 1, Resource.Id.copyLocation);
                var copy = (LocationCopyViewModel)app.Screen<LocationCopyView>().ViewModel;
                Assert.Equal("Ground Floor", copy.FloorLocation);
                Assert.False(copy.DataValid);
                copy.SelectFloorCommand.Execute(null);
                var floors = (LocationListViewModel)app.Screen<LocationListView>().ViewModel;
                floors.SelectedLocation = floors.Locations.Single(l => l.Name == "First Floor");
                floors.LocationSelectedCommand.Execute(null);
                app.Screen<LocationCopyView>();
                copy.LocationName = "Plant Room 2";
                copy.SaveCommand.Execute(null);
                app.Screen<SurveyAssessmentView>();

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
                var view = OpenGroundFloor(app);
                ActivityHost.SelectMenuItem(Resource.Id.menu_assessment_add_asset);
                var add = (LocationViewModel)app.Screen<LocationView>().ViewModel;
                Assert.True(add.IsNew);
                Assert.True(add.Errors.ContainsKey("LocationName"));
                add.LocationName = "plant room";
                Assert.True(add.Errors.ContainsKey("LocationNameExists"));
                add.SaveCommand.Execute(null);
                Assert.IsType<LocationView>(app.Current);
                add.LocationName = "Kitchen";
                Assert.True(add.DataValid);
                add.SaveCommand.Execute(null);
                app.Screen<SurveyAssessmentView>();

                Assert.Contains("Kitchen", ((SurveyAssessmentViewModel)view.ViewModel).Locations.Select(l => l.Name));
                var stored = Locations.GetAll().Single(l => l.Name == "Kitchen");
                Assert.Equal((GroundFloor, 3, RecordState.New), (stored.ParentGuid, stored.Order, stored.RecordState));
            }
        }

        [Fact]
        public void HeadingIsAddedAtALocationAndRemovedAgain()
        {
            using (var app = AppSession.Start())
            {
                var menu = (SurveyMenuViewModel)SurveyMenuTests.OpenSurveyMenu(app).ViewModel;
                menu.EditHeadingsCommand.Execute(null);
                var headings = (HeadingsViewModel)app.Screen<HeadingsView>().ViewModel;
                Assert.Single(headings.Headings);

                ActivityHost.SelectMenuItem(Resource.Id.headingsview_menu_add);
                var add = (AddHeadingViewModel)app.Screen<AddHeadingView>().ViewModel;
                add.SaveCommand.Execute(null);
                Assert.True(add.Errors.ContainsKey("NoHeadingSelected"));
                add.Response = add.ResponseOptions.Single(r => r.Name == "Main Building");
                add.SelectedHeading = add.Headings.Single(h => h.AssessmentTypeId == 120);
                add.HeadingSelectedCommand.Execute(null);
                add.SaveCommand.Execute(null);
                app.Screen<HeadingsView>();
                Assert.Contains(headings.Headings, h => h.AssessmentTypeId == 120 && h.HeadingLocation == "Main Building");
                var added = Mvx.Resolve<IAssessmentRepository>().GetAll().Where(a => a.LocationGuid == MainBuilding).ToList();
                Assert.Equal(new[] { 120, 121, 122 }, added.Select(a => a.AssessmentTypeId).OrderBy(id => id));
                Assert.All(added, a => Assert.Equal(RecordState.New, a.RecordState));

                ActivityHost.SelectMenuItem(Resource.Id.headingsview_menu_clear);
                var remove = (RemoveHeadingViewModel)app.Screen<RemoveHeadingView>().ViewModel;
                remove.Response = remove.ResponseOptions.Single(r => r.Name == "Main Building");
                remove.SelectedHeading = remove.Headings.Single();
                remove.HeadingSelectedCommand.Execute(null);
                remove.SaveCommand.Execute(null);
                app.Screen<HeadingsView>();
                Assert.Single(headings.Headings);
                Assert.DoesNotContain(Mvx.Resolve<IAssessmentRepository>().GetAll(), a => a.LocationGuid == MainBuilding);
            }
        }

        [Fact]
        public void EachLocationDataKindIsSavedForTheSite()
        {
            using (var app = AppSession.Start())
            {
                var menu = (SurveyMenuViewModel)SurveyMenuTests.OpenSurveyMenu(app).ViewModel;
                menu.EditLocationDataCommand.Execute(null);
                var view = app.Screen<LocationDataEditView>();
                var vm = (LocationDataEditViewModel)view.ViewModel;
                Assert.Equal(5, view.FragmentManager.Fragments.Count);
                var dropDown = vm.LocationData.OfType<LocationDataDropDownViewModel>().Single();
                Assert.Equal("Brick", dropDown.Response.Name);

                // What the bound spinner and text fields set; the date comes from the picker.
                dropDown.Response = dropDown.ResponseOptions.Single(r => r.Name == "Timber frame");
                vm.LocationData.OfType<LocationDataTextBoxViewModel>().Single().Text = "3";
                vm.LocationData.OfType<LocationDataTextAreaViewModel>().Single().Text = "Assemble in the car park";
                var dateField = view.FindViewById<EditText>(Resource.Id.assessmentquestiondropdownView);
                dateField.PerformClick();
                var picker = (DatePickerDialog)ActivityHost.LastDialog;
                picker.UpdateDate(2024, 3, 2);
                picker.PressPositive();
                vm.LocationData.OfType<LocationDataDatePickerViewModel>().Single().Text = dateField.Text;
                vm.SaveCommand.Execute(null);
                app.Screen<SurveyMenuView>();

                var stored = Mvx.Resolve<ILocationDataRepository>().GetAllByLocationId(1).ToDictionary(d => d.PromptType);
                Assert.Equal(("Timber frame", (int?)2), (stored[LocationDataPromptType.Dropdown].Text, stored[LocationDataPromptType.Dropdown].ValueId));
                Assert.Equal("3", stored[LocationDataPromptType.TextBox].Text);
                Assert.Equal("Assemble in the car park", stored[LocationDataPromptType.TextArea].Text);
                Assert.Equal(new DateTime(2024, 4, 2).ToString("d", System.Globalization.CultureInfo.CurrentUICulture), stored[LocationDataPromptType.DatePicker].Text);
                Assert.All(stored.Values.Where(d => d.PromptType != LocationDataPromptType.SubHeading), d => Assert.Equal(RecordState.Dirty, d.RecordState));
                Assert.Equal(RecordState.Clean, stored[LocationDataPromptType.SubHeading].RecordState);
            }
        }
    }
}
