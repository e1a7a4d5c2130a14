/*
 * Walks the failure screens of seed survey 1, from the questions screen to the failure list, the
 * failure editor, the failure type picker and the corrective task screen, and checks both what
 * they show and what the failure and corrective task services store. The internal helpers are used
 * in a chain: OpenFireDoorQuestion logs in, checks out and reaches the questions screen,
 * OpenFailures needs that screen current, and OpenFailure needs the list screen; CheckInTests
 * reuses them. Records changed here are expected to carry New, Dirty or Deleted so that a later
 * check-in knows what to send.
 */
using System;
using System.Linq;
using Android.App;
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>
    /// Failures (non-compliances) raised from a question, their preset type, edit,
    /// save and delete; corrective tasks added to a failure.
    /// </summary>
    public class FailureTests
    {
        /// <summary>Seed survey 1: the Fire Safety heading and its yes/no question answered "No", with one failure.</summary>
        internal static readonly Guid Heading = new Guid("20000000-0000-4000-8000-000000000100");
        /// <summary>
        /// Assessment Guid of the fire-door question; failures are fetched from the service by this
        /// Guid.
        /// </summary>
        internal static readonly Guid FireDoors = new Guid("20000000-0000-4000-8000-000000000102");
        /// <summary>
        /// The one failure the seed attaches to that question.
        /// </summary>
        internal static readonly Guid SeedFailure = new Guid("60000000-0000-4000-8000-000000000001");

        /// <summary>Logs in, checks out survey 1, opens it, its headings and the Fire Safety questions; gives the fire-door question.</summary>
        internal static QuestionYesNoViewModel OpenFireDoorQuestion(AppSession app)
        {
            app.LogIn();
            app.CheckOut(1);
            SurveyScreens.OpenSurvey(app);
            app.Tap("EditHeadingsCommand");
            var headings = (HeadingsViewModel)app.Screen<HeadingsView>().ViewModel;
            // Rows are tapped by position, so the heading's index in the view model must match its
            // row in the list.
            app.TapRow("Headings", headings.Headings.FindIndex(h => h.AssessmentGuid == Heading));
            var questions = (QuestionsViewModel)app.Screen<QuestionsView>().ViewModel;
            // Single throws unless exactly one yes/no question has the fire-door Guid.
            return questions.Questions.OfType<QuestionYesNoViewModel>().Single(q => q.AssessmentGuid == FireDoors);
        }

        /// <summary>From the question's panel on the questions screen: its failure list.</summary>
        internal static FailureListViewModel OpenFailures(AppSession app, QuestionYesNoViewModel question)
        {
            // GoToFailures is tapped inside that question's own panel, not elsewhere on the
            // screen.
            app.Tap("GoToFailures", SurveyScreens.QuestionView((QuestionsView)app.Current, question));
            return (FailureListViewModel)app.Screen<FailureListView>().ViewModel;
        }

        internal static FailureEditViewModel OpenFailure(AppSession app, FailureListViewModel list, Guid failure)
        {
            // The row is found by its position in the list view model's Rows.
            app.TapRow("Rows", list.Rows.FindIndex(r => r.FailureGuid == failure));
            return (FailureEditViewModel)app.Screen<FailureEditView>().ViewModel;
        }

        /// <summary>The names the corrective task panels of the failure screen show.</summary>
        private static IOrderedEnumerable<string> Tasks(AppSession app) =>
            app.Current.FragmentManager.Fragments.Select(f => app.Shown("Name", f.View)).OrderBy(n => n);

        [Fact]
        public void FailureRaisedFromAQuestionTakesAPresetAndIsSavedAndCounted()
        {
            using (var app = AppSession.Start())
            {
                var question = OpenFireDoorQuestion(app);
                var panel = SurveyScreens.QuestionView(app.Screen<QuestionsView>(), question);
                // The panel captured here is checked again after saving, when its count should
                // have risen.
                Assert.Equal("1", app.Shown("FailureCount", panel));
                OpenFailures(app, question);
                Assert.Single(app.Rows("Rows"));

                // The default preset of the "No" answer fills the new failure.
                ActivityHost.SelectMenuItem(Resource.Id.menu_add);
                app.Screen<FailureEditView>();
                Assert.Equal("Fire door is damaged", app.Shown("Failure.Description"));
                Assert.Equal("Repair door", app.Shown("TaskTitle"));

                app.Tap("SelectFailureCommand");
                app.Screen<SelectFailureTypeView>();
                // Each type row shows its name and description separated by " | ".
                Assert.Equal(new[] { "Door damaged | Fire door is damaged", "Door wedged open | Fire door is held open" }, app.Rows("FailureTypes"));
                app.TapRow("FailureTypes", "Door wedged open");
                app.Screen<FailureEditView>();
                // Choosing a type replaces the recommendation, reference, task title and priority
                // with that type's values.
                Assert.Equal("Remove the wedge; fit a hold-open device", app.Shown("Failure.Recommendation"));
                Assert.Equal("FD-2", app.Shown("Failure.Reference"));
                Assert.Equal("Fit hold-open device", app.Shown("TaskTitle"));
                Assert.Equal("Medium", SurveyDataTests.Chosen(app, "Priorities"));

                // The description is typed over after the type is chosen, so the saved failure
                // keeps the user's text.
                app.Type("Failure.Description", "Kitchen door wedged open");
                app.Pick("Priorities", "Medium");
                app.Tap("SaveCommand");

                app.Screen<FailureListView>();
                Assert.Equal("Non-compliance saved.", ActivityHost.LastToast);
                Assert.Contains(app.Rows("Rows"), r => r.Contains("Kitchen door wedged open"));
                Assert.Equal("2", app.Shown("FailureCount", panel));
                var saved = Mvx.Resolve<IFailureService>().GetAllByAssessmentGuid(FireDoors).Single(f => f.Guid != SeedFailure);
                Assert.Equal(RecordState.New, saved.RecordState);
                // Medium is stored as priority 2, and OffsetDays is 30 though no offset was typed.
                Assert.Equal(2, saved.Priority);
                Assert.Equal(30, saved.OffsetDays);
                // The preset's action type becomes the failure's first corrective task.
                var task = Mvx.Resolve<IFailureService>().GetCorrectivesForFailure(saved.Guid).Single();
                Assert.True(task.First);
                Assert.Equal(2, task.SkillTypeId);
            }
        }

        [Fact]
        public void AnIncompleteFailureIsNotSaved()
        {
            using (var app = AppSession.Start())
            {
                var list = OpenFailures(app, OpenFireDoorQuestion(app));
                ActivityHost.SelectMenuItem(Resource.Id.menu_add);
                var edit = (FailureEditViewModel)app.Screen<FailureEditView>().ViewModel;
                // Clearing the description and task title leaves the two errors below; the
                // description's error is reported under the key Hazard.
                app.Type("Failure.Description", string.Empty);
                app.Type("TaskTitle", string.Empty);
                app.Tap("SaveCommand");

                Assert.Equal(new[] { "Hazard", "TaskTitle" }, edit.Errors.Keys.OrderBy(k => k));
                // The save is refused: the editor stays open and only the seed failure is stored.
                app.Screen<FailureEditView>();
                Assert.Single(Mvx.Resolve<IFailureService>().GetAllByAssessmentGuid(FireDoors));
            }
        }

        [Fact]
        public void EditedAndDeletedFailuresKeepWhatTheCheckInNeeds()
        {
            using (var app = AppSession.Start())
            {
                var question = OpenFireDoorQuestion(app);
                var panel = SurveyScreens.QuestionView(app.Screen<QuestionsView>(), question);
                var list = OpenFailures(app, question);
                OpenFailure(app, list, SeedFailure);
                app.Type("Failure.Recommendation", "Replace the door leaf");
                app.Type("TaskTitle", "Replace door");
                app.Tap("SaveCommand");
                app.Screen<FailureListView>();

                // A checked-out failure becomes Dirty and its task takes the new title.
                var failures = Mvx.Resolve<IFailureService>();
                Assert.Equal(RecordState.Dirty, failures.GetByGuid(SeedFailure).RecordState);
                var task = failures.GetCorrectivesForFailure(SeedFailure).Single();
                Assert.Equal("Replace door", task.Name);
                // Retitling the task marks the task itself Dirty, not only its failure.
                Assert.Equal(RecordState.Dirty, task.RecordState);

                // Deleting it keeps the row, marked Deleted, so the check-in can remove it at the service.
                OpenFailure(app, list, SeedFailure);
                ActivityHost.SelectMenuItem(Resource.Id.menu_delete);
                app.Alert().PressPositive();
                app.Screen<FailureListView>();
                // The deleted failure disappears from the list and from the question's count,
                // while its row stays in the store.
                Assert.Empty(app.Rows("Rows"));
                Assert.Equal("0", app.Shown("FailureCount", panel));
                Assert.Equal(RecordState.Deleted, failures.GetByGuid(SeedFailure).RecordState);
            }
        }

        [Fact]
        public void CorrectiveTaskAddedToAFailureIsSavedAndListed()
        {
            using (var app = AppSession.Start())
            {
                var list = OpenFailures(app, OpenFireDoorQuestion(app));
                OpenFailure(app, list, SeedFailure);
                // Tasks reads one name per fragment on the failure screen and sorts them, so panel
                // order does not matter; the seed failure has only one task before another is
                // added.
                Assert.Equal(new[] { "Repair door" }, Tasks(app));

                ActivityHost.SelectMenuItem(Resource.Id.menu_addtask);
                var taskView = app.Screen<CorrectiveTaskView>();
                var task = (CorrectiveTaskViewModel)taskView.ViewModel;
                app.Type("Task.Name", "Fit door closer");
                app.Type("Task.Description", "Overhead self-closing device");
                app.Pick("SkillTypes", "Carpenter");
                // OffsetDays is entered as text and stored as the number 30.
                app.Type("Task.OffsetDays", "30");
                app.Tap("SaveCommand");
                Assert.Equal("Record saved.", ActivityHost.LastToast);
                // After the first save the task screen offers deletion, since the task now exists.
                Assert.True(task.DeleteAvailable);

                ActivityHost.PressBack();
                app.Screen<FailureEditView>();
                // Back on the failure screen both task panels show, sorted by name.
                Assert.Equal(new[] { "Fit door closer", "Repair door" }, Tasks(app));
                var stored = Mvx.Resolve<ICorrectiveTaskService>().GetAllBySurveyId(1).Single(t => t.Name == "Fit door closer");
                Assert.Equal(RecordState.New, stored.RecordState);
                // Carpenter is stored as skill type 1, and the task is tied to the seed failure by
                // FailureGuid.
                Assert.Equal(1, stored.SkillTypeId);
                Assert.Equal(30, stored.OffsetDays);
                Assert.Equal(SeedFailure, stored.FailureGuid);
            }
        }
    }
}
