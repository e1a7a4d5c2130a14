/*
 * Exercises check-out against the running service: the surveys and checkout screens, selection by
 * client or by building, and the state both the tablet and the service hold afterwards. Each test
 * starts its own AppSession and logs in before navigating; checked-out data is read back through
 * repositories resolved from Mvx, and the service's lock shows up as a Locked flag on the checkout
 * and building lists. Failure cases stop the service, lock a survey from a second
 * JsonServiceClient, or start the app with an argument that makes its build too old, and expect an
 * error dialog with nothing stored locally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Android.App;
using Android.Widget;
using Cirrious.CrossCore;
using ServiceStack.Common.ServiceClient.Web;
using ServiceStack.ServiceClient.Web;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>The surveys list, check-out by client and by building, with the rules they rest on.</summary>
    public class CheckoutTests
    {
        /// <summary>
        /// SiteGuid of the site survey 1 is listed under; every location checked out with it must
        /// carry this value.
        /// </summary>
        private static readonly Guid Riverside = new Guid("10000000-0000-4000-8000-000000000001");

        [Fact]
        public void CheckOutByClientSavesTheSurveyAndLocksIt()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                var checkout = app.OpenCheckout();
                var viewModel = (CheckoutSurveysViewModel)checkout.ViewModel;
                // The two seed clients, in the order the view model lists them.
                Assert.Equal(new[] { "Northwind Estates", "Contoso Housing" }, viewModel.Clients.Select(c => c.Name));

                // Northwind's surveys for jsmith only (survey 2 is pjones's).
                app.PickClientOf(checkout, 1);
                Assert.Equal(new[] { 1 }, viewModel.SurveyAndSites.Select(s => s.Id));
                // The site name is the last " | " segment of the row text.
                Assert.Equal("Riverside Campus", app.Rows("SurveyAndSites").Single().Split(" | ").Last());
                app.TapRow("SurveyAndSites", 0);
                ActivityHost.SelectMenuItem(Resource.Id.selectMenuItem);

                // The progress dialog follows the stages the survey service publishes.
                var progress = (ProgressDialog)ActivityHost.Dialogs.Last(d => d is ProgressDialog);
                var seen = new HashSet<int>();
                // seen.Add runs on every poll and returns false once a value repeats, so the wait
                // ends only when progress has stopped changing and the dialog has closed. For
                // polls reading 0, 40, 100, 100 with the dialog hidden, the fourth ends it with
                // seen holding 0, 40 and 100.
                app.Host.WaitFor(() => !seen.Add(progress.Progress) && !progress.IsShowing);
                app.ScreenOrAlert<SurveysView>();
                // A value strictly between 0 and 100 shows an intermediate stage was reported, not
                // just the start and end.
                Assert.Contains(seen, p => p > 0 && p < 100);

                var survey = Mvx.Resolve<ISurveyRepository>().GetAll().Single();
                Assert.Equal(1, survey.Id);
                Assert.All(Mvx.Resolve<ILocationRepository>().GetAll(), l => Assert.Equal(Riverside, l.SiteGuid));
                // Every local location id lies between 1 and 10; the building check-out below
                // narrows this to 1 to 7.
                Assert.Subset(Mvx.Resolve<ILocationRepository>().GetAll().Select(l => l.LocationId.Value).ToHashSet(), Enumerable.Range(1, 10).ToHashSet());
                Assert.Equal(9, Mvx.Resolve<IAssessmentRepository>().GetAllByAssessmentSurveyId(1).Count);
                Assert.Equal("EXT-001", Mvx.Resolve<IAssetRepository>().GetAll().Single().AssetIdentifier);
                Assert.Contains("Facilities Manager", Mvx.Resolve<ISurveyDataRepository>().GetAllBySurveyId(1).Select(d => d.Text));
                Assert.Contains("Brick", Mvx.Resolve<ILocationDataRepository>().GetAllByLocationId(1).Select(d => d.Text));
                // Reference types of the survey's module only.
                var types = Mvx.Resolve<IAssessmentTypeRepository>().GetAll();
                Assert.Contains(types, t => t.Id == 102);
                Assert.All(types, t => Assert.Equal(1, t.ModuleId));
                Assert.Equal(new[] { 1, 2 }, Mvx.Resolve<IFailureTypeRepository>().GetAll().Select(f => f.Id).OrderBy(i => i));
                Assert.NotEmpty(Mvx.Resolve<IAssetTypeRepository>().GetAll());

                // Locked at the service: listed as locked and no longer selectable.
                checkout = app.OpenCheckout();
                // A fresh checkout screen and view model are used, so the list is loaded again
                // after the lock was taken.
                viewModel = (CheckoutSurveysViewModel)checkout.ViewModel;
                app.PickClientOf(checkout, 1);
                Assert.True(viewModel.SurveyAndSites[0].Locked);
                // The row's checkbox is found through its "Checked Selected" binding in the first
                // list item.
                var box = app.Bound<CheckBox>("Checked Selected", checkout.FindViewById<ListView>(Resource.Id.SurveyListView).GetItemView(0));
                Assert.False(box.Enabled);
                app.TapRow("SurveyAndSites", 0);
                // Tapping the locked row neither ticks the box nor enables the selection.
                Assert.False(box.Checked);
                Assert.False(viewModel.SurveysSelected);
            }
        }

        [Fact]
        public void SurveysListShowsSiteNamesAndOpensTheSurveyMenu()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.CheckOut(1, 3);
                // In the rows compared below, the regex strips a " - " followed by two digits, a
                // word and four digits, the date part of each row, and the rows are sorted, so
                // neither the date nor the list order affects the comparison.
                app.Screen<SurveysView>();
                // Each row shows module, project code and date, then the site name.
                Assert.Equal(new[] { "FRA - NW001-01 | Riverside Campus", "HS - CH002-01 | Harbour Office" }, app.Rows("Surveys").Select(r => Regex.Replace(r, @" - \d\d \S+ \d{4}", "")).OrderBy(s => s));

                // Rows can be tapped by their text; this row belongs to survey 3.
                app.TapRow("Surveys", "Harbour Office");
                var menu = app.Screen<SurveyMenuView>();
                Assert.Equal(3, ((SurveyMenuViewModel)menu.ViewModel).SurveyId);
                Assert.Equal("Harbour Office", app.Shown("Text SiteName"));
            }
        }

        [Fact]
        public void SurveyLockedByAnotherDeviceIsRefusedAndNothingKept()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.PickClientOf(app.OpenCheckout(), 1);
                app.TapRow("SurveyAndSites", 0);

                // Meanwhile another tablet checks survey 1 out.
                var otherTablet = new JsonServiceClient(app.ServiceUrl);
                // A second client signs in with the other seed assessor's account and locks survey
                // 1 for device 99, after the survey was chosen here but before the check-out
                // starts.
                otherTablet.Post(new Auth { provider = "credentials", UserName = "pjones", Password = "Assess456!" });
                Assert.True(otherTablet.Post(new LockSurveysRequest { Device = new DeviceDTO { Id = 99 }, SurveyIds = new[] { 1 } }).Success);

                ActivityHost.SelectMenuItem(Resource.Id.selectMenuItem);
                // The view model reports the error after removing what was downloaded.
                Assert.True(app.Host.WaitFor(() => ActivityHost.Dialogs.Any(d => d.Title == "Web Service Error")));
                // The message names the lock, the checkout screen stays current and no survey is
                // stored.
                Assert.Contains("checked out to another device", ((AlertDialog)ActivityHost.LastDialog).Message);
                Assert.IsType<CheckoutSurveysView>(app.Current);
                Assert.Empty(Mvx.Resolve<ISurveyRepository>().GetAll());
            }
        }

        [Fact]
        public void CheckOutShowsTheErrorsOfTheServiceAndOfAnOldBuild()
        {
            // The session starts with a minimum build number of 5, which the alert says the app's
            // build falls short of; the clients are then never loaded.
            using (var app = AppSession.Start(true, "--MinimumBuildNumber", "5"))
            {
                app.LogIn();
                ActivityHost.SelectMenuItem(Resource.Id.menu_checkoutsurveys);
                var checkout = app.Screen<CheckoutSurveysView>();
                Assert.Contains("older than the minimum build", app.Alert().Message);
                Assert.Null(((CheckoutSurveysViewModel)checkout.ViewModel).Clients);
            }

            using (var app = AppSession.Start())
            {
                app.LogIn();
                var checkout = app.OpenCheckout();
                var viewModel = (CheckoutSurveysViewModel)checkout.ViewModel;
                app.PickClientOf(checkout, 1);
                app.TapRow("SurveyAndSites", 0);
                // The service stops after a survey is selected, so only the check-out call fails.
                app.StopService();

                ActivityHost.SelectMenuItem(Resource.Id.selectMenuItem);
                Assert.True(app.Host.WaitFor(() => ActivityHost.Dialogs.Any(d => d.Title == "Web Service Error")));
                Assert.Contains("Connection refused", ((AlertDialog)ActivityHost.LastDialog).Message);
                // The in-progress flag is cleared on failure, so another check-out can be tried.
                Assert.False(viewModel.CheckOutInProgress);
                Assert.Empty(Mvx.Resolve<ISurveyRepository>().GetAll());

                // The buildings of a survey cannot be loaded either: the building screen says so.
                app.Alert().PressPositive();
                // LongClickItem reports whether the long click was handled, which opens the
                // context menu used next.
                Assert.True(checkout.FindViewById<ListView>(Resource.Id.SurveyListView).LongClickItem(0));
                ActivityHost.SelectContextMenuItem(Resource.Id.ctxMenuSelectBuildings);
                var select = app.Screen<SelectBuildingView>();
                Assert.Contains("Connection refused", app.Alert().Message);
                // The error is shown just before the view model stops waiting.
                Assert.True(app.Host.WaitFor(() => !((SelectBuildingViewModel)select.ViewModel).GetLocationsInProgress));
            }
        }

        [Fact]
        public void ALocationWithoutAnOfflineIdIsCheckedOutWithTheSurvey()
        {
            // The seed file beside the tests is copied and extended rather than changed in place,
            // leaving the other tests' seed untouched.
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            // The added location has a parent but no LocationId field, the case this test covers.
            seed["Locations"].AsArray().Add(JsonNode.Parse("{\"Guid\":\"10000000-0000-4000-8000-000000000011\",\"ParentGuid\":\"10000000-0000-4000-8000-000000000003\",\"Name\":\"Kitchen\",\"LocationTypeId\":10,\"Order\":3}"));
            // The process id in the file name keeps test processes from writing the same temp
            // file.
            var path = Path.Combine(Path.GetTempPath(), $"surveymobile-seed-kitchen-{Environment.ProcessId}.json");
            File.WriteAllText(path, seed.ToJsonString());

            // The session reads its seed from the extended copy.
            using (var app = AppSession.Start(true, "--seed", path))
            {
                app.LogIn();
                app.CheckOut(1);
                // The location is checked out with the survey and keeps a null LocationId.
                Assert.Null(Mvx.Resolve<ILocationRepository>().GetAll().Single(l => l.Name == "Kitchen").LocationId);
            }
        }

        [Fact]
        public void CheckOutByBuildingDownloadsAndLocksOnlyThoseBuildings()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.OpenBuildings(1);
                // The building screen lists both buildings, named in the last " | " segment of
                // each row.
                Assert.Equal(new[] { "Main Building", "Annexe" }, app.Rows("Locations").Select(r => r.Split(" | ").Last()));
                // Two back presses leave the building and checkout screens before checking out by
                // building.
                ActivityHost.PressBack();
                ActivityHost.PressBack();

                app.CheckOutBuildings(1, "Main Building");
                // Checking out a single building marks the local survey as a partial check-out.
                Assert.True(Mvx.Resolve<ISurveyRepository>().GetById(1).PartialCheckout);
                // The site and the Main Building's floors and rooms, nothing of the Annexe (8 to 10).
                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, Mvx.Resolve<ILocationRepository>().GetAll().Select(l => l.LocationId.Value).OrderBy(i => i));
                Assert.Equal("EXT-001", Mvx.Resolve<IAssetRepository>().GetAll().Single().AssetIdentifier);

                // Locked at the service: the Main Building is listed locked and cannot be selected.
                var viewModel = (SelectBuildingViewModel)app.OpenBuildings(1).ViewModel;
                Assert.True(viewModel.Locations.Single(l => l.Name == "Main Building").Locked);
                Assert.False(viewModel.Locations.Single(l => l.Name == "Annexe").Locked);
                app.TapRow("Locations", "Main Building");
                // Tapping the locked building selects nothing.
                Assert.False(viewModel.LocationsSelected);
            }
        }

        [Fact]
        public void NextCheckOutDownloadsOnlyWhatChanged()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.CheckOut(1);

                // Local copies: type 102 and the site as new as the service's, type 103 older.
                var types = Mvx.Resolve<IAssessmentTypeRepository>();
                // Type 102 keeps its LastUpdated, so the local copy counts as current; type 103 is
                // dated a day earlier, so it counts as stale.
                var current = types.GetById(102);
                current.Name = "Held";
                types.UpdateOne(current);
                var older = types.GetById(103);
                older.Name = "Outdated";
                older.LastUpdated = older.LastUpdated.AddDays(-1);
                types.UpdateOne(older);
                var locations = Mvx.Resolve<ILocationRepository>();
                var site = locations.GetAll().Single(l => l.LocationId == 1);
                site.Name = "Held site";
                // The site is renamed without touching any timestamp.
                locations.Update(site);

                // pjones checks out survey 2 of the same site and module on this tablet.
                app.Restart();
                app.LogIn("pjones", "Assess456!");
                app.CheckOut(2);
                // Repositories are resolved again after the restart rather than reusing the
                // references taken before it.
                types = Mvx.Resolve<IAssessmentTypeRepository>();
                locations = Mvx.Resolve<ILocationRepository>();
                // The current type and site keep their local edits while the stale type takes the
                // service's name, so only records newer at the service are downloaded.
                Assert.Equal("Held", types.GetById(102).Name);
                Assert.Equal("Number of exits", types.GetById(103).Name);
                Assert.Equal("Held site", locations.GetAll().Single(l => l.LocationId == 1).Name);
                // Both surveys are now on the tablet, checked out by two users.
                Assert.Equal(new[] { 1, 2 }, Mvx.Resolve<ISurveyRepository>().GetAll().Select(s => s.Id).OrderBy(i => i));
            }
        }
    }
}
