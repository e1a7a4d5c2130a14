/*
 * Tests of the survey menu. OpenSurveyMenu logs in, checks out survey 1 and taps its row in the
 * surveys list. The test then opens each menu command in turn, checks that the screen's view model
 * is bound to survey 1 or its data, and goes back to the menu before opening the next one.
 * Pressing back on the menu at the end returns to the surveys list.
 */
using System;
using System.Linq;
using Android.App;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;

namespace SurveyMobile.Tests
{
    /// <summary>The survey menu routes to each part of the survey it was opened for.</summary>
    public class SurveyMenuTests
    {
        /// <summary>Logs in, checks survey 1 out and opens it from the surveys list (as its row's click does).</summary>
        internal static SurveyMenuView OpenSurveyMenu(AppSession app)
        {
            app.LogIn();
            app.CheckOut(1);
            // The row index is looked up by id in the view model's list because list position need
            // not match the id; if the survey is missing, FindIndex returns -1.
            var surveys = (SurveysViewModel)app.Screen<SurveysView>().ViewModel;
            app.TapRow("Surveys", surveys.Surveys.FindIndex(s => s.Id == 1));
            return app.Screen<SurveyMenuView>();
        }

        [Fact]
        public void EachEntryOpensItsScreenOverTheSurvey()
        {
            using (var app = AppSession.Start())
            {
                OpenSurveyMenu(app);
                // These values come from the test data for survey 1.
                Assert.Equal("NW001-01", app.Shown("Text Project"));
                Assert.Equal("Riverside Campus", app.Shown("Text SiteName"));

                // Open taps the control bound to the named command and waits until a screen of
                // type T is on top.
                T Open<T>(string command) where T : Activity
                {
                    app.Tap(command);
                    return app.Screen<T>();
                }

                // Back checks that the menu is on top again, so each Open starts from the menu.
                void Back()
                {
                    ActivityHost.PressBack();
                    app.Screen<SurveyMenuView>();
                }

                var edit = (SurveyEditViewModel)Open<SurveyEditView>("EditSurveyCommand").ViewModel;
                // The expected directory name is the project shown above, then an underscore, then
                // the survey id 1.
                Assert.Equal("NW001-01_1", edit.SurveyDirectoryName);
                Assert.Equal(6, edit.SurveyData.Count);
                Back();

                var locationData = (LocationDataEditViewModel)Open<LocationDataEditView>("EditLocationDataCommand").ViewModel;
                Assert.NotEmpty(locationData.LocationData);
                // Every location data entry must belong to location 1.
                Assert.All(locationData.LocationData, d => Assert.Equal(1, d.LocationData.LocationId));
                Back();

                var locations = (SurveyAssessmentViewModel)Open<SurveyAssessmentView>("EditLocationsCommand").ViewModel;
                Assert.Equal(1, locations.Survey.Id);
                Assert.Equal("Riverside Campus", locations.CurrentLocation.Name);
                Back();

                var headings = (HeadingsViewModel)Open<HeadingsView>("EditHeadingsCommand").ViewModel;
                // The survey must have exactly one heading, tied to the given assessment.
                Assert.Equal(new Guid("20000000-0000-4000-8000-000000000100"), headings.Headings.Single().AssessmentGuid);
                Back();

                var gallery = (SurveyGalleryViewModel)Open<SurveyGalleryView>("ViewGalleryCommand").ViewModel;
                // The gallery uses the same survey directory name as the edit screen.
                Assert.Equal("NW001-01_1", gallery.SurveyDirectoryName);
                Back();

                var checkIn = (SurveyCheckinViewModel)Open<SurveyCheckinView>("CheckInSurveyCommand").ViewModel;
                Assert.Equal(1, checkIn.SurveyId);
                Back();

                // For the photo screen only the view model's type is checked.
                Assert.IsType<EditPhotoViewModel>(Open<EditPhotoView>("EditPhotoCommand").ViewModel);
                Back();

                // Back on the menu goes to the surveys list.
                ActivityHost.PressBack();
                // Pressing back on the menu itself leaves the surveys list on top.
                app.Screen<SurveysView>();
            }
        }
    }
}
