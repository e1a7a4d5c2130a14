/*
 * Summarizes a non-asset vertical table question: it counts the rows of this question's type
 * within the same survey and shows a localized count message. Its GoToDetail command opens the
 * table editor for the survey and assessment. RefreshRowCount runs in the constructor and can be
 * called again after rows change. It raises change notifications for RowMessage and RowCount only
 * when the count differs.
 */
using System;

using Cirrious.MvvmCross.ViewModels;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionVerticalTableNonAssetViewModel : QuestionBaseViewModel
    {
        private int _rowCount;
        private Services.IAssessmentService _assessmentService;

        public QuestionVerticalTableNonAssetViewModel(Models.Assessment question, Services.IAssessmentService assessmentService, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger)
            : base(question, messenger)
        {
            _assessmentService = assessmentService;
            RefreshRowCount();
        }

        public void RefreshRowCount()
        {
            int currentCount = _rowCount;

            _rowCount = 0;

            var assessmentList = _assessmentService.GetAllByAssessmentTypedIdsAndSurveyId(new int[] { AssessmentTypeId }, _assessment.SurveyId);
            _rowCount = assessmentList.Count;

            // A single row whose first instance the service reports as unanswered counts as no
            // rows, so one empty row shows the no-rows message. Two or more rows are counted as
            // they are, without this check.
            if (_rowCount == 1 && !_assessmentService.IsFirstInstanceOfVerticalTableNonAssetAnswered(assessmentList[0]))
            {
                _rowCount = 0;
            }

            if (currentCount != _rowCount)
            {
                RaisePropertyChanged(() => RowMessage);
                RaisePropertyChanged(() => RowCount);
            }
        }

        public int RowCount
        {
            get
            {
                return _rowCount;
            }
        }

        public string RowMessage
        {
            get
            {
                // Counts of 0 and 1 use fixed texts; any other count is inserted into the
                // multiple-rows format, for example 4.
                if (_rowCount == 0)
                {
                    return Resx.AppResources.NoRowsAddedQuestion;
                }
                else if (_rowCount == 1)
                {
                    return string.Format(Resx.AppResources.OneRowAdded);
                }
                else
                {
                    return string.Format(Resx.AppResources.MultipleRowsAdded, _rowCount);
                }
            }
        }

        private MvxCommand<QuestionVerticalTableNonAssetViewModel> _goToDetail;
        public System.Windows.Input.ICommand GoToDetail
        {
            get
            {
                // The command is created on first access, and the same instance is returned
                // afterwards.
                _goToDetail = _goToDetail ?? new MvxCommand<QuestionVerticalTableNonAssetViewModel>(vm => goToDetail(vm));
                return _goToDetail;
            }
        }

        private void goToDetail(QuestionVerticalTableNonAssetViewModel vm)
        {
            // Navigation parameters are plain values: the user, the survey and this assessment.
            ShowViewModel<NonAssetTableViewModel>(new { userId = App.CurrentUser.Id, surveyId = _assessment.SurveyId, assessmentGuid = _assessment.Guid});
        }
    }
}
