/*
 * Drives the edit survey screen through an app session to check how its data prompts load, save
 * and get discarded, and how the assessor and cover photo are kept. Each test starts its own
 * AppSession in a using block, reaches the screen from the survey menu, acts on bound views, then
 * reads the stored results back through repositories resolved from Mvx. The answers are located by
 * prompt fragment tag or spinner binding, and saved rows are matched by prompt type. Chosen is
 * internal so other tests can read a spinner the same way.
 */
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>The survey's data questions on the edit survey screen.</summary>
    public class SurveyDataTests
    {
        /// <summary>
        /// The edit command is only tapped once the survey menu is open, so OpenSurveyMenu must run
        /// first; Screen then returns the edit view that appeared.
        /// </summary>
        private static SurveyEditView OpenEditSurvey(AppSession app)
        {
            SurveyMenuTests.OpenSurveyMenu(app);
            app.Tap("EditSurveyCommand");
            return app.Screen<SurveyEditView>();
        }

        /// <summary>The text the spinner bound to <paramref name="itemsSource"/> shows for its chosen item.</summary>
        internal static string Chosen(AppSession app, string itemsSource)
        {
            // The spinner is found by its binding text, and the answer is read from the adapter at
            // the selected position, so it is the text the user sees rather than a view model
            // value.
            var spinner = app.Bound<Spinner>("ItemsSource " + itemsSource);
            return AdapterText.Of(spinner.Adapter, spinner.SelectedItemPosition);
        }

        [Fact]
        public void EachKindShowsItsAnswerAndSavesAChangedOneAsDirty()
        {
            using (var app = AppSession.Start())
            {
                var view = OpenEditSurvey(app);
                // Six fragments are expected, the same number as the prompt types read back from
                // the repository after saving.
                Assert.Equal(6, view.FragmentManager.Fragments.Count);
                // Each prompt's own view scopes the lookups below, because the text box and the
                // text area both use the same "Text Text" binding and would be ambiguous
                // otherwise.
                View Prompt(string tag) => view.FragmentManager.FindFragmentByTag(tag).View;
                // The date field is found by resource id rather than by binding, since its value
                // is set through a dialog.
                var dateField = view.FindViewById<EditText>(Resource.Id.locationdatadate);
                // These are survey 1's stored answers as loaded into the screen before anything is
                // changed.
                Assert.Equal("Office", Chosen(app, "ResponseOptions"));
                Assert.Equal("Facilities Manager", app.Shown("Text Text", Prompt("textBoxView")));
                Assert.Equal("Keys at reception", app.Shown("Text Text", Prompt("textAreaView")));
                Assert.Equal("Yes", Chosen(app, "Responses"));
                Assert.Equal("2024-03-01", dateField.Text);
                Assert.Equal("Contacts", app.Shown("SurveyDataLabel", Prompt("subHeadingView")));

                // The spinners and text fields are bound; the date comes from the picker.
                app.Pick("ResponseOptions", "Retail");
                app.Type("Text Text", "Site manager", Prompt("textBoxView"));
                app.Type("Text Text", "Ask security for keys", Prompt("textAreaView"));
                app.Pick("Responses", "No");
                // Clicking the date field opens a DatePickerDialog, which the host exposes as its
                // last dialog.
                dateField.PerformClick();
                var picker = (DatePickerDialog)ActivityHost.LastDialog;
                // The picker's month argument is zero-based, so 5 here is the sixth month, which
                // is why the expected DateTime below uses 6.
                picker.UpdateDate(2024, 5, 20);
                picker.PressPositive();
                // Saving leaves the edit screen; Screen confirms the survey menu is showing before
                // the store is read.
                ActivityHost.SelectMenuItem(Resource.Id.surveyview_menu_save);
                app.Screen<SurveyMenuView>();

                // ToDictionary throws on a repeated key, so this also checks that survey 1 holds
                // one answer per prompt type.
                var stored = Mvx.Resolve<ISurveyDataRepository>().GetAllBySurveyId(1).ToDictionary(d => d.PromptType);
                // A dropdown answer keeps both the chosen text and its option id, here 2 for
                // "Retail".
                Assert.Equal(("Retail", (int?)2), (stored[SurveyDataPromptType.DropDown].Text, stored[SurveyDataPromptType.DropDown].ValueId));
                Assert.Equal("Site manager", stored[SurveyDataPromptType.TextBox].Text);
                Assert.Equal("Ask security for keys", stored[SurveyDataPromptType.TextArea].Text);
                // The yes/no answer is stored the same way, with "No" carrying id 1.
                Assert.Equal(("No", (int?)1), (stored[SurveyDataPromptType.YesNo].Text, stored[SurveyDataPromptType.YesNo].ValueId));
                // The date is stored as short-date text in the current UI culture, so the expected
                // value is formatted the same way and the test holds under any culture.
                Assert.Equal(new System.DateTime(2024, 6, 20).ToString("d", System.Globalization.CultureInfo.CurrentUICulture), stored[SurveyDataPromptType.DatePicker].Text);
                // The changed answers go out in the next check-in; the untouched sub-heading does not.
                Assert.All(stored.Values.Where(d => d.PromptType != SurveyDataPromptType.SubHeading), d => Assert.Equal(RecordState.Dirty, d.RecordState));
                Assert.Equal(RecordState.Clean, stored[SurveyDataPromptType.SubHeading].RecordState);
                // Changing any answer also marks the survey record itself dirty.
                Assert.Equal(RecordState.Dirty, Mvx.Resolve<ISurveyRepository>().GetById(1).RecordState);
            }
        }

        [Fact]
        public void LeavingWithAChangedAnswerAsksAndKeepsTheStoredOne()
        {
            using (var app = AppSession.Start())
            {
                var view = OpenEditSurvey(app);
                // Only the text box is changed, and the screen is not saved.
                app.Type("Text Text", "Site manager", view.FragmentManager.FindFragmentByTag("textBoxView").View);

                // Backing out with an unsaved change raises an alert; the negative button cancels,
                // so the very same view stays current.
                ActivityHost.PressBack();
                app.Alert().PressNegative();
                Assert.Same(view, app.Current);
                // The second back is confirmed, which leaves the screen without saving.
                ActivityHost.PressBack();
                app.Alert().PressPositive();
                app.Screen<SurveyMenuView>();

                // The stored text box answer is untouched and still clean, so nothing is queued
                // for check-in.
                var textBox = Mvx.Resolve<ISurveyDataRepository>().GetAllBySurveyId(1).Single(d => d.PromptType == SurveyDataPromptType.TextBox);
                Assert.Equal("Facilities Manager", textBox.Text);
                Assert.Equal(RecordState.Clean, textBox.RecordState);
            }
        }

        [Fact]
        public void TheSurveysAssessorIsKeptWhileTheAssessorsAreFetched()
        {
            using (var app = AppSession.Start())
            {
                // Only Paul Jones is stored on the tablet, so the screen fetches the assessors first.
                SurveyMenuTests.OpenSurveyMenu(app);
                var users = Mvx.Resolve<IUserRepository>();
                // Removing user 1 leaves a single assessor stored, which makes the screen fetch
                // the full list.
                users.DeleteUser(users.GetOneById(1));
                app.Tap("EditSurveyCommand");
                var view = app.Screen<SurveyEditView>();
                // WaitFor polls until the view model holds two assessors and fails with the
                // message if that never happens.
                Assert.True(app.Host.WaitFor(() => ((SurveyEditViewModel)view.ViewModel).Assessors.Count == 2), "The assessors were not fetched");

                // The spinner still shows the survey's own assessor after the list has been
                // replaced.
                Assert.Equal("Jane Smith", Chosen(app, "Assessors"));
                ActivityHost.SelectMenuItem(Resource.Id.surveyview_menu_save);
                app.Screen<SurveyMenuView>();
                // Saving keeps assessor id 1 even though that user was deleted locally before the
                // fetch.
                Assert.Equal(1, Mvx.Resolve<ISurveyRepository>().GetById(1).AssessorId);
            }
        }

        [Fact]
        public void ANewCoverPhotoIsStoredOnSave()
        {
            using (var app = AppSession.Start())
            {
                var view = OpenEditSurvey(app);
                // The cover photo button raises an alert; accepting it leads to the camera, fed an
                // 800 by 600 picture, and then back to the edit screen.
                view.FindViewById<Button>(Resource.Id.takeCoverPhotoBtn).PerformClick();
                app.Alert().PressPositive();
                PhotoTests.TakePicture(app, 800, 600);
                app.Screen<SurveyEditView>();
                ActivityHost.SelectMenuItem(Resource.Id.surveyview_menu_save);
                app.Screen<SurveyMenuView>();

                // The survey points at its cover through a guid, which the document service
                // resolves.
                var cover = Mvx.Resolve<ISurveyRepository>().GetById(1).CoverPhotoGuid;
                var document = Mvx.Resolve<VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services.IDocumentService>().GetOneByGuid(cover);
                Assert.Equal("NW001-01_C", document.Name);
                // The document is still New after saving, so it is sent as a new record on the
                // next sync.
                Assert.Equal(RecordState.New, document.RecordState);
            }
        }
    }
}
