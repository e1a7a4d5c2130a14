using System.Linq;
using Android.App;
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
    /// <summary>Job 8: the survey's data questions on the edit survey screen.</summary>
    public class SurveyDataTests
    {
        private static SurveyEditView OpenEditSurvey(AppSession app)
        {
            var menu = (SurveyMenuViewModel)SurveyMenuTests.OpenSurveyMenu(app).ViewModel;
            menu.EditSurveyCommand.Execute(null);
            return app.Screen<SurveyEditView>();
        }

        [Fact]
        public void EachKindShowsItsAnswerAndSavesAChangedOneAsDirty()
        {
            using (var app = AppSession.Start())
            {
                var view = OpenEditSurvey(app);
                var vm = (SurveyEditViewModel)view.ViewModel;
                Assert.Equal(6, view.FragmentManager.Fragments.Count);
                var dropDown = vm.SurveyData.OfType<SurveyDataDropDownViewModel>().Single();
                var textBox = vm.SurveyData.OfType<SurveyDataTextBoxViewModel>().Single();
                var textArea = vm.SurveyData.OfType<SurveyDataTextAreaViewModel>().Single();
                var yesNo = vm.SurveyData.OfType<SurveyDataYesNoViewModel>().Single();
                var date = vm.SurveyData.OfType<SurveyDataDatePickerViewModel>().Single();
                Assert.Equal("Office", dropDown.Response.Name);
                Assert.Equal("Facilities Manager", textBox.Text);
                Assert.Equal("Keys at reception", textArea.Text);
                Assert.Equal("Yes", yesNo.Response.Name);
                Assert.Equal("2024-03-01", date.Text);
                Assert.Equal("Contacts", vm.SurveyData.OfType<SurveyDataSubHeadingViewModel>().Single().SurveyDataLabel);

                // What the bound spinners and text fields set; the date comes from the picker.
                dropDown.Response = dropDown.ResponseOptions.First(r => r.Name == "Retail");
                textBox.Text = "Site manager";
                textArea.Text = "Ask security for keys";
                yesNo.Response = yesNo.Responses.First(r => r.Name == "No");
                var dateField = view.FindViewById<EditText>(Resource.Id.locationdatadate);
                dateField.PerformClick();
                var picker = (DatePickerDialog)ActivityHost.LastDialog;
                picker.UpdateDate(2024, 5, 20);
                picker.PressPositive();
                date.Text = dateField.Text;
                ActivityHost.SelectMenuItem(Resource.Id.surveyview_menu_save);
                app.Screen<SurveyMenuView>();

                var stored = Mvx.Resolve<ISurveyDataRepository>().GetAllBySurveyId(1).ToDictionary(d => d.PromptType);
                Assert.Equal(("Retail", (int?)2), (stored[SurveyDataPromptType.DropDown].Text, stored[SurveyDataPromptType.DropDown].ValueId));
                Assert.Equal("Site manager", stored[SurveyDataPromptType.TextBox].Text);
                Assert.Equal("Ask security for keys", stored[SurveyDataPromptType.TextArea].Text);
                Assert.Equal(("No", (int?)1), (stored[SurveyDataPromptType.YesNo].Text, stored[SurveyDataPromptType.YesNo].ValueId));
                Assert.Equal(new System.DateTime(2024, 6, 20).ToString("d", System.Globalization.CultureInfo.CurrentUICulture), stored[SurveyDataPromptType.DatePicker].Text);
                // The changed answers go out in the next check-in; the untouched sub-heading does not.
                Assert.All(stored.Values.Where(d => d.PromptType != SurveyDataPromptType.SubHeading), d => Assert.Equal(RecordState.Dirty, d.RecordState));
                Assert.Equal(RecordState.Clean, stored[SurveyDataPromptType.SubHeading].RecordState);
                Assert.Equal(RecordState.Dirty, Mvx.Resolve<ISurveyRepository>().GetById(1).RecordState);
            }
        }

        [Fact]
        public void LeavingWithAChangedAnswerAsksAndKeepsTheStoredOne()
        {
            using (var app = AppSession.Start())
            {
                var view = OpenEditSurvey(app);
                var vm = (SurveyEditViewModel)view.ViewModel;
                vm.SurveyData.OfType<SurveyDataTextBoxViewModel>().Single().Text = "Site manager";

                ActivityHost.PressBack();
                app.Alert().PressNegative();
                Assert.Same(view, app.Current);
                ActivityHost.PressBack();
                app.Alert().PressPositive();
                app.Screen<SurveyMenuView>();

                var textBox = Mvx.Resolve<ISurveyDataRepository>().GetAllBySurveyId(1).Single(d => d.PromptType == SurveyDataPromptType.TextBox);
                Assert.Equal("Facilities Manager", textBox.Text);
                Assert.Equal(RecordState.Clean, textBox.RecordState);
            }
        }

        [Fact]
        public void ANewCoverPhotoIsStoredOnSave()
        {
            using (var app = AppSession.Start())
            {
                var view = OpenEditSurvey(app);
                view.FindViewById<Button>(Resource.Id.takeCoverPhotoBtn).PerformClick();
                app.Alert().PressPositive();
                PhotoTests.TakePicture(app, 800, 600);
                app.Screen<SurveyEditView>();
                ActivityHost.SelectMenuItem(Resource.Id.surveyview_menu_save);
                app.Screen<SurveyMenuView>();

                var cover = Mvx.Resolve<ISurveyRepository>().GetById(1).CoverPhotoGuid;
                var document = Mvx.Resolve<VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services.IDocumentService>().GetOneByGuid(cover);
                Assert.Equal("NW001-01_C", document.Name);
                Assert.Equal(RecordState.New, document.RecordState);
            }
        }
    }
}
