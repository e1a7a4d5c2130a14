/*
 * Drives the app's survey screens as a user would and checks both what the screens show and what
 * the repositories resolved through Mvx hold afterwards. Each UI test starts an AppSession, logs
 * in and checks out survey 1 before any SurveyScreens helper runs, because those helpers expect
 * the surveys list or survey menu. Some tests start from the JSON written by Seed(), which adds
 * questions, a second heading and an extinguisher checks table to the default seed. Controls are
 * reached by their binding names through Pick, Type and Tap, scoped to one question panel or pager
 * page wherever a name repeats. RiskRatingsFollowSeverityAndLikelihood builds risk view models
 * directly, with no app session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Android.App;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>Locations and assets of a survey, the questions of a heading, asset assessments, tables.</summary>
    public class AssessmentTests
    {
        /// <summary>
        /// Autosave is off, so every answer stays in the view models until SaveCommand. The stored
        /// records, Reset, the return from the photo gallery and save-next are then checked in turn
        /// on the same screen.
        /// </summary>
        [Fact]
        public void QuestionsOfAHeadingAreAnsweredSavedResetAndFollowed()
        {
            // The seed file is needed because the 5x5 risk, the yes/NA2 question and the Security
            // heading come only from Seed().
            using (var app = AppSession.Start(true, "--seed", Seed()))
            {
                app.LogIn();
                app.CheckOut(1);
                // With autoSave false the Save, Reset and SaveNext buttons are shown. The
                // auto-save test below asserts that ShowButtons is false when it is on.
                var view = SurveyScreens.OpenHeading(app, "Fire Safety", autoSave: false);
                var questions = (QuestionsViewModel)view.ViewModel;
                // Several questions bind controls with the same name, such as ResponseOptions and
                // SeverityResponseOptions. Passing a question's own fragment view keeps each
                // lookup inside that question's panel.
                View Of(object question) => SurveyScreens.QuestionView(view, question);
                Assert.Equal("NW001-01 - Riverside Campus - Fire Safety", view.Title);
                // "Question" and "ViewModel" are stripped from each type name so the list reads as
                // question kinds. The last two kinds come from the Seed() entries 111 and 112,
                // whose Order is 9 and 10.
                Assert.Equal(new[] { "SubHeading", "YesNo", "TextBox", "Observations", "RiskAssessment3x3", "StandardTable", "StandardTableNonAsset", "VerticalTableNonAsset", "RiskAssessment5x5", "YesNoNA2" },
                    questions.Questions.Select(q => q.GetType().Name.Replace("Question", "").Replace("ViewModel", "")));

                // One answer of each kind, given through its bound control.
                var doors = questions.Questions.OfType<QuestionYesNoViewModel>().Single();
                app.Pick("ResponseOptions", AppResources.Answer_Yes, Of(doors));
                // No root is given, so this relies on ResultText being bound only once on the
                // whole questions screen.
                app.Type("ResultText", "4");
                // By the kind list above, index 3 is the Observations question, and its Comments
                // field is typed into.
                app.Type("Comments", "Exit sign missing", Of(questions.Questions[3]));
                var risk = questions.Questions.OfType<QuestionRiskAssessment3x3ViewModel>().Single();
                app.Pick("SeverityResponseOptions", AppResources.Medium, Of(risk));
                app.Pick("LikelihoodResponseOptions", AppResources.High, Of(risk));
                var risk5 = questions.Questions.OfType<QuestionRiskAssessment5x5ViewModel>().Single();
                app.Pick("SeverityResponseOptions", AppResources.Serious, Of(risk5));
                app.Pick("LikelihoodResponseOptions", AppResources.Medium, Of(risk5));
                var signs = questions.Questions.OfType<QuestionYesNoNA2ViewModel>().Single();
                Assert.Equal("2. Signs in place?", app.Shown("QuestionLabelWithNumber", Of(signs)));
                app.Pick("ResponseOptions", AppResources.Answer_NA, Of(signs));
                // Worked example: the 3x3 Medium+High sums to index 1+2=3, which is "High". The
                // 5x5 Serious (severity 4) times Medium (likelihood 3) is 12, which falls in the
                // 10–15 band, also "High".
                Assert.Equal(("High", "High"), (app.Shown("RiskRating", Of(risk)), app.Shown("RiskRating", Of(risk5))));

                app.Tap("SaveCommand");
                // WaitFor polls until the condition holds and returns whether it did. Asserting on
                // it makes a save that never toasts fail here rather than later.
                Assert.True(app.Host.WaitFor(() => ActivityHost.LastToast == "Saved."));
                var stored = Mvx.Resolve<IAssessmentRepository>();
                // The record is re-read from the repository by the question's assessment Guid, so
                // these checks see what was written, not the view model's state.
                Assessment Stored(QuestionBaseViewModel q) => stored.GetByGuid(q.Assessment.Guid);
                Assert.Equal((RecordState.Dirty, 0), (Stored(doors).RecordState, Stored(doors).ResultCode));
                Assert.Equal((RecordState.Dirty, "4"), (Stored(questions.Questions[2]).RecordState, Stored(questions.Questions[2]).ResultText));
                Assert.Equal((RecordState.Dirty, "Exit sign missing"), (Stored(questions.Questions[3]).RecordState, Stored(questions.Questions[3]).Comments));
                // The stored code is the sum of the severity and likelihood codes: Medium severity
                // 4 + High likelihood 32 = 36. The rating name goes to ResultText.
                Assert.Equal((RecordState.Dirty, 4 + 32, "High"), (Stored(risk).RecordState, Stored(risk).ResultCode, Stored(risk).ResultText));
                // 64 is the fourth severity code and 32 the third likelihood code in levels5 and
                // likely5 below, that is Serious and Medium.
                Assert.Equal((RecordState.Dirty, 64 + 32, "High"), (Stored(risk5).RecordState, Stored(risk5).ResultCode, Stored(risk5).ResultText));
                // An NA answer is stored as ResultCode -1. The seeded unanswered state is -2.
                Assert.Equal((RecordState.Dirty, -1), (Stored(signs).RecordState, Stored(signs).ResultCode));
                // Unanswered ones (the sub-heading and the tables) stay clean.
                Assert.All(new[] { 0, 5, 6, 7 }, i => Assert.Equal(RecordState.Clean, Stored(questions.Questions[i]).RecordState));

                // Reset asks first, then puts back what was saved.
                app.Type("ResultText", "9");
                // Reset acts only after the alert's positive button. The shown "4" proves the
                // saved value came back in place of the typed "9", and no question is left
                // Modified.
                app.Tap("ResetCommand");
                app.Alert().PressPositive();
                Assert.Equal(("4", false), (app.Shown("ResultText"), questions.Questions.Any(q => q.Modified)));

                // Back from another screen, saving still shows its toast.
                app.Tap("GoToPhotos", Of(doors));
                // Confirms the gallery really opened, so the following back press returns to the
                // questions screen.
                app.Screen<AssessmentGalleryView>();
                ActivityHost.PressBack();
                app.Screen<QuestionsView>();
                // The count is taken first because LastToast still reads "Saved." from the earlier
                // save. Only a new toast proves this save ran after the return from the gallery.
                var toasts = ActivityHost.Toasts.Count;
                app.Type("ResultText", "5");
                app.Tap("SaveCommand");
                Assert.True(app.Host.WaitFor(() => ActivityHost.Toasts.Count > toasts && ActivityHost.LastToast == "Saved."));

                // Save and next opens the next heading of the location.
                app.Tap("SaveNextCommand");
                // QuestionsView is already current, so the wait has to look for a QuestionsView
                // other than the first one.
                app.Host.WaitFor(() => app.Current is QuestionsView next && next != view);
                var security = (QuestionsViewModel)app.Screen<QuestionsView>().ViewModel;
                Assert.Equal("NW001-01 - Riverside Campus - Security", app.Current.Title);
                Assert.False(app.Bound<View>("Click SaveNextCommand").Enabled);
                // Security holds only the seeded question 151, which the view model maps to a
                // yes/no/NA question.
                Assert.IsType<QuestionYesNoNAViewModel>(security.Questions.Single());
            }
        }

        /// <summary>
        /// For each of the four risk spinners, picking an item must leave it selected and remove
        /// the NotChosen placeholder from the adapter.
        /// </summary>
        [Fact]
        public void RiskDropDownsShowThePickedItemAndNoLongerOfferNotChosen()
        {
            using (var app = AppSession.Start(true, "--seed", Seed()))
            {
                app.LogIn();
                app.CheckOut(1);
                var view = SurveyScreens.OpenHeading(app, "Fire Safety", autoSave: false);
                var questions = ((QuestionsViewModel)view.ViewModel).Questions;
                var risk3 = SurveyScreens.QuestionView(view, questions.OfType<QuestionRiskAssessment3x3ViewModel>().Single());
                var risk5 = SurveyScreens.QuestionView(view, questions.OfType<QuestionRiskAssessment5x5ViewModel>().Single());
                // Each tuple is a question panel, the binding name of one of its spinners and the
                // resource text to pick in it.
                foreach (var (root, options, text) in new[] { (risk3, "SeverityResponseOptions", AppResources.High), (risk3, "LikelihoodResponseOptions", AppResources.Low),
                    (risk5, "SeverityResponseOptions", AppResources.Moderate), (risk5, "LikelihoodResponseOptions", AppResources.High) })
                {
                    app.Pick(options, text, root);
                    // The spinner is found by its ItemsSource binding inside that panel, because
                    // both risk questions bind the same names.
                    var spinner = app.Bound<Spinner>("ItemsSource " + options, root);
                    Assert.Equal(text, AdapterText.Of(spinner.Adapter, spinner.SelectedItemPosition));
                    // Every adapter position is read, not just the selected one, so the
                    // placeholder must be gone from the whole list.
                    Assert.DoesNotContain(AppResources.NotChosen, Enumerable.Range(0, spinner.Count).Select(i => AdapterText.Of(spinner.Adapter, i)));
                }
            }
        }

        /// <summary>
        /// Uses the default seed, without Seed(), and checks that Reset and leaving the screen
        /// write nothing, while auto save writes each answer as it is given.
        /// </summary>
        [Fact]
        public void ResetAndLeavingWriteNothingAndAutoSaveWritesEachAnswer()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.CheckOut(1);
                var view = SurveyScreens.OpenHeading(app, "Fire Safety", autoSave: false);
                var doors = ((QuestionsViewModel)view.ViewModel).Questions.OfType<QuestionYesNoViewModel>().Single();
                var stored = Mvx.Resolve<IAssessmentRepository>();
                app.Pick("ResponseOptions", AppResources.Answer_Yes, SurveyScreens.QuestionView(view, doors));
                app.Tap("ResetCommand");
                app.Alert().PressPositive();
                // Score 1 with Modified false shows that Reset restored the stored answer. The
                // stored ResultCode is 1, as the check after leaving confirms.
                Assert.Equal((1, false), (doors.Response.Score, doors.Modified));
                app.Tap("SaveCommand");
                // Nothing is modified after the reset, so Save reports that there were no changes
                // instead of writing.
                Assert.True(app.Host.WaitFor(() => ActivityHost.LastToast == "No changes made."));

                // Leaving with an answer not saved warns, and continuing drops it.
                app.Pick("ResponseOptions", AppResources.Answer_Yes, SurveyScreens.QuestionView(view, doors));
                // Back with a modified answer raises a confirmation, and its positive button
                // leaves the screen without saving.
                ActivityHost.PressBack();
                app.Alert().PressPositive();
                app.Screen<SurveyMenuView>();
                // The record still has its original code 1 and stays Clean, so the dropped answer
                // never reached the repository.
                Assert.Equal((1, RecordState.Clean), (stored.GetByGuid(doors.Assessment.Guid).ResultCode, stored.GetByGuid(doors.Assessment.Guid).RecordState));

                // With auto save (the settings' default) each answer is stored as it is given.
                var questions = (QuestionsViewModel)SurveyScreens.OpenHeading(app, "Fire Safety", autoSave: true).ViewModel;
                Assert.False(questions.ShowButtons);
                var exits = questions.Questions.OfType<QuestionTextBoxViewModel>().Single();
                // No Save is tapped: with auto save on, typing alone must leave the record Dirty
                // with the new text.
                app.Type("ResultText", "5");
                Assert.Equal(("5", RecordState.Dirty), (stored.GetByGuid(exits.Assessment.Guid).ResultText, stored.GetByGuid(exits.Assessment.Guid).RecordState));
            }
        }

        /// <summary>
        /// Needs no app session. One messenger hub and one assessment type are shared by every view
        /// model built here.
        /// </summary>
        [Fact]
        public void RiskRatingsFollowSeverityAndLikelihood()
        {
            var messenger = new MvxMessengerHub();
            var type = new AssessmentType { Name = "Risk" };
            // levels3 and likely3 hold the severity and likelihood codes in ascending order. A
            // stored ResultCode is one of each added together, so each sum is unique.
            var levels3 = new[] { 1, 4, 16 };
            var likely3 = new[] { 2, 8, 32 };
            // The 3x3 rating is chosen by index, with s+l running from 0 to 4, so each of the five
            // names is reachable.
            var names3 = new[] { "Negligible", "Low", "Medium", "High", AppResources.VeryHigh };
            for (var s = 0; s < 3; s++)
            {
                for (var l = 0; l < 3; l++)
                {
                    // ResultCode -2 marks an unanswered assessment, which shows as "Unanswered".
                    var risk = new QuestionRiskAssessment3x3ViewModel(new Assessment { ResultCode = -2, AssessmentType = type }, messenger);
                    Assert.Equal("Unanswered", risk.RiskRating);
                    risk.SeverityResponse = risk.SeverityResponseOptions.Single(r => r.Score == levels3[s]);
                    // With only the severity set, the rating stays "Unanswered". Both choices are
                    // needed.
                    Assert.Equal("Unanswered", risk.RiskRating);
                    risk.LikelihoodResponse = risk.LikelihoodResponseOptions.Single(r => r.Score == likely3[l]);
                    // Worked example: s=1 and l=2 give 4+32=36 and names3[3]="High". The choice
                    // also sets Modified.
                    Assert.Equal((levels3[s] + likely3[l], names3[s + l], true), (risk.ResultCode, risk.RiskRating, risk.Modified));
                    // The same colour components are asserted for every one of the nine
                    // combinations.
                    Assert.Equal((255, 2, 8, 255), (risk.RiskRatingColor.R, risk.RiskRatingColor.G, risk.RiskRatingColor.B, risk.RiskRatingColor.A));
                    // After a pick, no severity option with score 0 is left, which matches the
                    // placeholder being removed in the spinner test.
                    Assert.DoesNotContain(risk.SeverityResponseOptions, r => r.Score == 0);

                    // Stored, the code gives back the same choices and rating.
                    var again = new QuestionRiskAssessment3x3ViewModel(new Assessment { ResultCode = risk.ResultCode, AssessmentType = type }, messenger);
                    Assert.Equal((levels3[s], likely3[l], names3[s + l]), (again.SeverityResponse.Score, again.LikelihoodResponse.Score, again.RiskRating));
                }
            }

            // 5x5: the band of severity times likelihood (1 to 25).
            var levels5 = new[] { 1, 4, 16, 64, 256 };
            var likely5 = new[] { 2, 8, 32, 128, 512 };
            for (var s = 1; s <= 5; s++)
            {
                for (var l = 1; l <= 5; l++)
                {
                    var product = s * l;
                    var band = product < 4 ? "Low" : product < 10 ? "Medium" : product < 16 ? "High" : AppResources.VeryHigh;
                    var risk = new QuestionRiskAssessment5x5ViewModel(new Assessment { ResultCode = levels5[s - 1] + likely5[l - 1], AssessmentType = type }, messenger);
                    // Built from a stored code, the view model shows the choices but is not
                    // Modified.
                    Assert.Equal((levels5[s - 1], likely5[l - 1], band, false), (risk.SeverityResponse.Score, risk.LikelihoodResponse.Score, risk.RiskRating, risk.Modified));
                }
            }
        }

        /// <summary>
        /// Walks the location tree by list rows and breadcrumbs, then checks that back moves up a
        /// level from the assets tab and leaves the screen at the site.
        /// </summary>
        [Fact]
        public void LocationsAndAssetsAreWalkedByListBreadcrumbAndBack()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.CheckOut(1);
                var view = SurveyScreens.OpenLocations(app);
                var survey = (SurveyAssessmentViewModel)view.ViewModel;
                Assert.Equal("NW001-01: Riverside Campus", view.Title);
                // Names keeps the text before " | " in each row, which is the location name.
                Assert.Equal(new[] { "Main Building", "Annexe" }, Names(app.Rows("Locations")));
                SurveyScreens.Walk(app, "Main Building", "Ground Floor");
                // There are four breadcrumb slots: site, building, floor and room. The fourth is
                // empty on a floor.
                Assert.Equal(("Riverside Campus", "Main Building", "Ground Floor", ""), (app.Shown("Breadcrumb1"), app.Shown("Breadcrumb2"), app.Shown("Breadcrumb3"), app.Shown("Breadcrumb4")));
                Assert.Equal(new[] { "Reception", "Plant Room" }, Names(app.Rows("Locations")));
                // A floor lists the assets of its rooms, named by their path below it.
                Assert.Equal(new[] { "Plant Room/EXT-001" }, survey.Assets.Select(a => a.AssetLocationAndIdentifier));
                Assert.Equal("Add Room", ActivityHost.GetOptionsMenu().FindItem(Resource.Id.menu_assessment_add_asset).Title);

                // Tapping crumb 2 goes back to the building and clears the deeper crumbs. The
                // asset path then grows by one level.
                app.Tap("BreadCrumbClicked2");
                Assert.Equal(("Main Building", ""), (survey.CurrentLocation.Name, app.Shown("Breadcrumb3")));
                Assert.Equal(new[] { "Ground Floor/Plant Room/EXT-001" }, survey.Assets.Select(a => a.AssetLocationAndIdentifier));
                // Crumb 4 is empty here, and tapping it leaves the current location unchanged.
                app.Tap("BreadCrumbClicked4");
                Assert.Equal("Main Building", survey.CurrentLocation.Name);

                // Back from the assets tab shows the locations again and goes one level up; at the
                // site it leaves the screen.
                view.ActionBar.GetTabAt(1).Select();
                ActivityHost.PressBack();
                Assert.Equal((0, "Riverside Campus"), (view.ActionBar.SelectedTab.Position, survey.CurrentLocation.Name));
                SurveyScreens.Walk(app, "Annexe", "Ground Floor", "Store");
                Assert.Empty(survey.Assets);
                // Crumb 1 returns to the site, where back leaves to the survey menu instead of
                // moving up.
                app.Tap("BreadCrumbClicked1");
                ActivityHost.PressBack();
                app.Screen<SurveyMenuView>();
            }
        }

        /// <summary>
        /// Works on the Plant Room's one asset: its seeded table page, an added checks page,
        /// saving, reset, deletion, and adding the checks again after they were deleted.
        /// </summary>
        [Fact]
        public void AssetAssessmentsArePagedSavedResetAndDeleted()
        {
            using (var app = AppSession.Start(true, "--seed", Seed()))
            {
                app.LogIn();
                app.CheckOut(1);
                var locations = SurveyScreens.OpenLocations(app, "Main Building", "Ground Floor", "Plant Room");
                var survey = (SurveyAssessmentViewModel)locations.ViewModel;
                locations.ActionBar.GetTabAt(1).Select();
                Assert.Single(app.Rows("Assets"));
                app.TapRow("Assets", 0);
                var view = app.Screen<AssetAssessmentsView>();
                var asset = (AssetAssessmentsViewModel)view.ViewModel;
                var pager = view.FindViewById<BindableViewPager>(Resource.Id.pager);
                Assert.Equal(("Plant Room: EXT-001", "Extinguishers"), (view.Title, view.ActionBar.GetTabAt(0).Text));
                // Question rows read "label | value". The value here is the seeded table cell of
                // EXT-001.
                Assert.Equal(new[] { "Last serviced | 2024-01-10" }, app.Rows("Questions", pager.GetPageView(0)));

                // Another assessment type of the asset gets its own page, shown at once.
                ActivityHost.SelectMenuItem(Resource.Id.Assesments);
                // Only "Extinguisher checks" is offered, as the Seed() AssetTypeAssigns entry
                // links its table 113 to asset type 1.
                var types = app.Alert();
                Assert.Equal(new[] { "Extinguisher checks" }, types.Items);
                types.ChooseItem("Extinguisher checks");
                // The added page gets the second tab, and both the tab and the pager switch to it
                // at once.
                Assert.Equal((2, 1, 1), (view.ActionBar.TabCount, view.ActionBar.SelectedTab.Position, pager.CurrentItem));
                var checks = asset.CurrentAssessment;
                Assert.Equal(new[] { "Pressure | " }, app.Rows("Questions", pager.GetPageView(1)));
                app.Type("Value", "OK", QuestionRow(app, 0, pager.GetPageView(1)));
                app.Tap("SaveCommand", pager.GetPageView(1));
                Assert.True(app.Host.WaitFor(() => ActivityHost.LastToast == "Assessment saved."));
                var stored = Mvx.Resolve<IAssessmentRepository>();
                // 114 is the seeded Pressure question under table 113, so its answer is found
                // among the page's vertical table answers.
                var pressure = stored.GetByGuid(checks.VerticalTableAnswers.Single(a => a.AssessmentTypeId == 114).Guid);
                // The answer did not exist before this session, so it is saved as New rather than
                // Dirty.
                Assert.Equal(("OK", RecordState.New), (pressure.ResultText, pressure.RecordState));

                // Paging back to the table row and saving a cell makes it dirty.
                view.ActionBar.GetTabAt(0).Select();
                // Selecting tab 0 also moves CurrentAssessment back to the asset's table row.
                var row = asset.CurrentAssessment;
                Assert.Equal("EXT-001: Extinguishers", row.Name);
                app.Type("Value", "2025-02-01", QuestionRow(app, 0, pager.GetPageView(0)));
                app.Tap("SaveCommand", pager.GetPageView(0));
                // The saved cell is picked out of the asset's table data by its column header id.
                var cell = Mvx.Resolve<IAssessmentTableDataRepository>().GetAllForAsset(asset.Asset.Guid).Single(d => d.ColumnHeaderId == 8);
                Assert.Equal(("2025-02-01", RecordState.Dirty), (cell.Data, cell.RecordState));

                // Reset clears the page after asking; leaving with it unsaved asks to abandon.
                app.Tap("ResetCommand", pager.GetPageView(0));
                app.Alert().PressPositive();
                // Reset empties the field but leaves HasBeenModified true, which is why the back
                // press later offers to abandon.
                Assert.Equal(("", true), (app.Shown("Value", QuestionRow(app, 0, pager.GetPageView(0))), row.HasBeenModified));

                // Only an assessment added on the tablet can be deleted: the one on the page shown.
                ActivityHost.SelectMenuItem(Resource.Id.DeleteAssessment);
                app.Alert().PressPositive();
                Assert.Equal(view.GetString(Resource.String.cant_delete_assessment), app.Alert().Message);
                app.Alert().PressPositive();
                view.ActionBar.GetTabAt(1).Select();
                ActivityHost.SelectMenuItem(Resource.Id.DeleteAssessment);
                app.Alert().PressPositive();
                Assert.Equal(new[] { "Extinguishers" }, Enumerable.Range(0, view.ActionBar.TabCount).Select(i => view.ActionBar.GetTabAt(i).Text));
                // The only checks table of the survey keeps its rows, emptied; the asset's link goes.
                pressure = stored.GetByGuid(pressure.Guid);
                Assert.Equal(("", -2), (pressure.ResultText, pressure.ResultCode));
                // Deleting removes the asset's assign link to the checks assessment, while the
                // table's rows stay, emptied.
                Assert.Empty(Mvx.Resolve<IAssetAssessmentAssignRepository>().GetAll().Where(l => l.AssessmentGuid == checks.Assessment.Guid));

                ActivityHost.PressBack();
                // The page is still modified after the reset, so leaving needs the abandon button.
                app.Alert().PressButton(view.GetString(Resource.String.abandon_and_leave));
                app.Screen<SurveyAssessmentView>();

                // The emptied table is unanswered again, so adding the checks once more takes it
                // instead of starting a second table.
                Assert.Equal(-2, stored.GetByGuid(checks.Assessment.Guid).ResultCode);
                app.TapRow("Assets", 0);
                asset = (AssetAssessmentsViewModel)app.Screen<AssetAssessmentsView>().ViewModel;
                ActivityHost.SelectMenuItem(Resource.Id.Assesments);
                app.Alert().ChooseItem("Extinguisher checks");
                // Adding the checks again must reuse the emptied assessment, so its Guid matches
                // the deleted page's.
                Assert.Equal(checks.Assessment.Guid, asset.CurrentAssessment.Assessment.Guid);
            }
        }

        /// <summary>
        /// Opens the asset table and the alarm panel table from their questions, edits one panel
        /// row, adds another, and checks the stored cells and the row message.
        /// </summary>
        [Fact]
        public void TablesListTheirRowsAndRowsAreEditedAndAdded()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.CheckOut(1);
                var view = SurveyScreens.OpenHeading(app, "Fire Safety", autoSave: false);
                var questions = (QuestionsViewModel)view.ViewModel;

                // The asset table lists each asset's row; a row opens the asset's assessments.
                var extinguishers = SurveyScreens.QuestionView(view, questions.Questions.OfType<QuestionStandardTableViewModel>().Single());
                // RowMessage sums up the table's rows. One asset gives the one-asset text.
                Assert.Equal(AppResources.OneAssetAdded, app.Shown("RowMessage", extinguishers));
                app.Tap("GoToDetail", extinguishers);
                app.Screen<AssetTableView>();
                // Asset rows read the asset's location path and identifier, then the answered
                // column.
                Assert.Equal(new[] { "Main Building, Ground Floor, Plant Room, EXT-001 | Last serviced: 2024-01-10" }, app.Rows("AssetRows"));
                app.TapRow("AssetRows", 0);
                Assert.Equal("EXT-001: Extinguishers", ((AssetAssessmentsViewModel)app.Screen<AssetAssessmentsView>().ViewModel).CurrentAssessment.Name);
                // The first back leaves the asset assessments screen and the second leaves the
                // asset table, returning to the questions.
                ActivityHost.PressBack();
                ActivityHost.PressBack();

                // The alarm panel table: a row edited, a row added.
                app.Screen<QuestionsView>();
                var panels = questions.Questions.OfType<QuestionStandardTableNonAssetViewModel>().Single();
                app.Tap("GoToDetail", SurveyScreens.QuestionView(view, panels));
                app.Screen<NonAssetTableView>();
                // Data keeps the text after " | ", the row's "column: value" summary.
                Assert.Equal(new[] { "Panel: Panel A, Zones: 8" }, Data(app.Rows("Rows")));
                app.TapRow("Rows", 0);
                var edit = (NonAssetEditViewModel)app.Screen<NonAssetEditView>().ViewModel;
                Assert.Equal(new[] { "Panel | Panel A", "Zones | 8" }, app.Rows("Questions"));
                // Row 1 of the question list is the Zones column.
                app.Type("Value", "12", QuestionRow(app, 1));
                app.Tap("SaveCommand");
                Assert.True(app.Host.WaitFor(() => ActivityHost.LastToast == "Record saved."));
                ActivityHost.PressBack();
                app.Screen<NonAssetTableView>();
                ActivityHost.SelectMenuItem(Resource.Id.AddRow);
                edit = (NonAssetEditViewModel)app.Screen<NonAssetEditView>().ViewModel;
                Assert.Equal(new[] { "Panel | ", "Zones | " }, app.Rows("Questions"));
                app.Type("Value", "Panel X", QuestionRow(app, 0));
                // Reset on this new row is tapped with no alert answered here. It empties the
                // typed text and clears HasBeenModified.
                app.Tap("ResetCommand");
                Assert.Equal(("", false), (app.Shown("Value", QuestionRow(app, 0)), edit.HasBeenModified));
                app.Type("Value", "Panel B", QuestionRow(app, 0));
                app.Tap("SaveCommand");
                ActivityHost.PressBack();
                app.Screen<NonAssetTableView>();
                // An unanswered cell is summed up as "?".
                Assert.Equal(new[] { "Panel: Panel A, Zones: 12", "Panel: Panel B, Zones: ?" }, Data(app.Rows("Rows")));
                var cells = Mvx.Resolve<IAssessmentTableDataRepository>().GetAllForAssessment(panels.Assessment.Guid);
                // Cells are sorted by row and then column. The edited row is Dirty, and the added
                // row is New even for its empty Zones cell.
                Assert.Equal(new[] { "1 Panel A Dirty", "1 12 Dirty", "2 Panel B New", "2  New" }, cells.OrderBy(c => c.RowNo).ThenBy(c => c.ColumnNo).Select(c => $"{c.RowNo} {c.Data} {c.RecordState}"));
                ActivityHost.PressBack();
                app.Screen<QuestionsView>();
                // The message now counts the two panel rows.
                Assert.Equal(string.Format(AppResources.MultipleRowsAdded, 2), app.Shown("RowMessage", SurveyScreens.QuestionView(view, panels)));
            }
        }

        /// <summary>The first texts of the rows (a location's name).</summary>
        private static IEnumerable<string> Names(List<string> rows) => rows.Select(r => r.Split(" | ")[0]);

        /// <summary>The second texts of the rows (a table row's data).</summary>
        private static IEnumerable<string> Data(List<string> rows) => rows.Select(r => r.Split(" | ")[1]);

        /// <summary>Row <paramref name="position"/> of the question list (of the screen, or of a pager page).</summary>
        private static View QuestionRow(AppSession app, int position, View root = null) =>
            app.Bound<AdapterView>("ItemsSource Questions", root).GetItemView(position);

        /// <summary>
        /// The service's seed plus, under Fire Safety, a 5x5 risk and a yes/yes with
        /// recommendations/no/NA question and the emergency lighting table's first row of answers,
        /// a second heading (Security) at the site, and a vertical table of extinguisher checks
        /// offered for fire extinguishers.
        /// </summary>
        internal static string Seed()
        {
            // seed.json is read from the test binaries' folder and parsed into a mutable tree.
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            // Single quotes keep the JSON readable inside C# strings and are turned into double
            // quotes before parsing. A list name missing from seed.json fails here.
            void Add(string list, string json) => seed[list].AsArray().Add(JsonNode.Parse(json.Replace('\'', '"')));
            Add("AssessmentTypes", "{'Id':111,'ModuleId':1,'ParentId':100,'Name':'Fire risk','Order':9,'QuestionTypeId':13,'IsActive':true}");
            Add("AssessmentTypes", "{'Id':112,'ModuleId':1,'ParentId':100,'Name':'Signs in place?','Order':10,'QuestionTypeId':16,'IsActive':true}");
            Add("AssessmentTypes", "{'Id':150,'ModuleId':1,'Name':'Security','Order':2,'IsActive':true}");
            Add("AssessmentTypes", "{'Id':151,'ModuleId':1,'ParentId':150,'Name':'Doors locked?','Order':1,'QuestionTypeId':4,'IsActive':true}");
            Add("AssessmentTypes", "{'Id':160,'ModuleId':1,'Name':'Extinguisher checks','Order':3,'IsActive':true}");
            // This forms a chain: heading 160, then table 113 (a child of 160), then question 114
            // (a child of 113).
            Add("AssessmentTypes", "{'Id':113,'ModuleId':1,'ParentId':160,'Name':'Checks','Order':1,'QuestionTypeId':9,'IsActive':true}");
            Add("AssessmentTypes", "{'Id':114,'ModuleId':1,'ParentId':113,'Name':'Pressure','Order':1,'QuestionTypeId':6,'IsActive':true}");
            Add("AssetTypeAssigns", "{'Id':3,'AssessmentTypeId':113,'AssetTypeId':1}");
            // One unanswered assessment (-2, instance 1) is added per type at the same location.
            // The type id ends the Guid and is also the AssessmentId, so each Guid differs.
            foreach (var type in new[] { 109, 110, 111, 112, 150, 151 })
            {
                Add("Assessments", $"{{'Guid':'20000000-0000-4000-8000-000000000{type}','AssessmentId':{type},'AssessmentTypeId':{type},'LocationGuid':'10000000-0000-4000-8000-000000000001','SurveyId':1,'ResultCode':-2,'Instance':1}}");
            }
            // The process id keeps separate test processes from sharing a file. Calls within one
            // process overwrite the same path.
            var path = Path.Combine(Path.GetTempPath(), $"surveymobile-seed-{Environment.ProcessId}.json");
            File.WriteAllText(path, seed.ToJsonString());
            return path;
        }

        /// <summary>
        /// Answers a vertical table row with no stored answers, checks that they are shown again,
        /// then checks the survey in and reads the assessments back from the service.
        /// </summary>
        [Fact]
        public void VerticalTableAnswersWithoutAStoredRowAreSavedShownAndSent()
        {
            using (var app = AppSession.Start())
            {
                app.LogIn();
                app.CheckOut(1);
                var questions = (QuestionsViewModel)SurveyScreens.OpenHeading(app, "Fire Safety", autoSave: false).ViewModel;
                var lighting = questions.Questions.OfType<QuestionVerticalTableNonAssetViewModel>().Single();
                app.Tap("GoToDetail", SurveyScreens.QuestionView((QuestionsView)app.Current, lighting));
                app.Screen<NonAssetTableView>();
                // A plant is added first so the table has a row to open.
                ActivityHost.SelectMenuItem(Resource.Id.AddRow);
                app.Screen<AddPlantFixtureView>();
                app.Type("NewPlant", "Exit sign 1");
                app.Tap("SaveCommand");
                app.Screen<NonAssetTableView>();

                // The seed's first row has no answers stored: both are new on the tablet.
                app.TapRow("Rows", 0);
                app.Screen<NonAssetEditView>();
                var rows = app.Bound<ListView>("ItemsSource Questions");
                app.Type("Value", "LED", rows.GetItemView(0));
                app.Type("Value", "2024-05", rows.GetItemView(1));
                app.Tap("SaveCommand");
                Assert.True(app.Host.WaitFor(() => ActivityHost.LastToast == "Record saved."));
                ActivityHost.PressBack();
                app.Screen<NonAssetTableView>();
                // The row shows its plant name, then each question's answer in order.
                Assert.Equal("Exit sign 1 | Q1: LED, Q2: 2024-05", app.Rows("Rows")[0]);
                app.TapRow("Rows", 0);
                app.Screen<NonAssetEditView>();
                rows = app.Bound<ListView>("ItemsSource Questions");
                Assert.Equal(new[] { "LED", "2024-05" }, new[] { 0, 1 }.Select(i => app.Bound<EditText>("Value", rows.GetItemView(i)).Text));

                ActivityHost.PressBack();
                ActivityHost.PressBack();
                ActivityHost.PressBack();
                app.Screen<SurveyMenuView>();
                app.Tap("CheckInSurveyCommand");
                app.Screen<SurveyCheckinView>();
                ActivityHost.SelectMenuItem(Resource.Id.action_checkin);
                // The check-in screen closes when check-in finishes. The message names the failure
                // if it never does.
                Assert.True(app.Host.WaitFor(() => !ActivityHost.Stack.OfType<SurveyCheckinView>().Any()), "The check-in did not finish");
                // Downloading survey 1 again from the service shows what the check-in sent. Types
                // 109 and 110 are the row's two questions.
                var sent = App.ServiceClient.Post(new VALMEMEX.BELNETRA.DALROREL.DTO.Requests.DownloadSurveysRequest { SurveyIds = new[] { 1 } }).Assessments;
                Assert.Equal(new[] { "1 LED", "1 2024-05" }, sent.Where(a => a.AssessmentTypeId == 109 || a.AssessmentTypeId == 110).OrderBy(a => a.AssessmentTypeId).Select(a => a.Instance + " " + a.ResultText));
            }
        }
    }

    /// <summary>The way to the survey screens of checked-out survey 1, as a user goes.</summary>
    internal static class SurveyScreens
    {
        /// <summary>
        /// Taps the surveys list row at the index of the survey with that id. The surveys screen
        /// must be current.
        /// </summary>
        public static SurveyMenuView OpenSurvey(AppSession app, int surveyId = 1)
        {
            var surveys = (SurveysViewModel)app.Screen<SurveysView>().ViewModel;
            app.TapRow("Surveys", surveys.Surveys.FindIndex(s => s.Id == surveyId));
            return app.Screen<SurveyMenuView>();
        }

        /// <summary>Survey menu, locations (the site), then down the named locations.</summary>
        public static SurveyAssessmentView OpenLocations(AppSession app, params string[] path)
        {
            // Locations open on the site. Each name in path is then a child of the previous one.
            OpenSurvey(app);
            app.Tap("EditLocationsCommand");
            var view = app.Screen<SurveyAssessmentView>();
            Walk(app, path);
            return view;
        }

        /// <summary>Taps the row of each named child location in turn.</summary>
        public static void Walk(AppSession app, params string[] path)
        {
            foreach (var name in path)
            {
                app.TapRow("Locations", name);
            }
        }

        /// <summary>(Survey menu,) headings, the named heading; auto save as set in the settings.</summary>
        public static QuestionsView OpenHeading(AppSession app, string heading, bool autoSave)
        {
            // Reuses the survey menu if it is already current, so a test can open a second heading
            // after backing out.
            var menu = app.Current as SurveyMenuView ?? OpenSurvey(app);
            // The preference is committed before the heading opens, so the questions screen reads
            // it when it starts.
            PreferenceManager.GetDefaultSharedPreferences(menu).Edit().PutBoolean("autosave", autoSave).Commit();
            app.Tap("EditHeadingsCommand");
            var headings = (HeadingsViewModel)app.Screen<HeadingsView>().ViewModel;
            // A heading is matched by its name followed by a space, so a name that is only a
            // prefix of another heading's name does not match.
            app.TapRow("Headings", headings.Headings.FindIndex(h => h.ToString().StartsWith(heading + " ")));
            return app.Screen<QuestionsView>();
        }

        /// <summary>The shown panel (fragment view) of a question on the questions screen.</summary>
        public static View QuestionView(QuestionsView view, object question) =>
            view.FragmentManager.Fragments.OfType<MvxFragment>().Single(f => f.ViewModel == question).View;
    }
}
