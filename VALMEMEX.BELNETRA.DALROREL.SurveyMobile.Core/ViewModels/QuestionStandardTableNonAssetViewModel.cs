/*
 * Summarises a non-asset table question by counting its table rows and offering a command that
 * opens the full table screen. RefreshRowCount reloads the assessment's table data from the
 * service. The count and its message notify the view only when the number changes.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using System.Windows.Input;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionStandardTableNonAssetViewModel : QuestionBaseViewModel
    {
        private int _rowCount;
        private IAssessmentTableDataService _assessmentTableService;
        private MvxCommand<QuestionStandardTableNonAssetViewModel> _goToDetail;

        public QuestionStandardTableNonAssetViewModel(Assessment question, IAssessmentTableDataService assessmentTableService, IMvxMessenger messenger) 
            : base(question, messenger)
        {
            _assessmentTableService = assessmentTableService;
            // The count starts at 0, so this first refresh notifies only if rows already exist.
            RefreshRowCount();
        }

        public void RefreshRowCount()
        {
            int oldRowCount = _rowCount;
            _rowCount = 0;

            // Each row is counted once, through its column-1 entry. For example, 3 rows of 4
            // columns give 12 entries and a count of 3.
            var questionResponses = _assessmentTableService.GetAllForAssessment(this.Assessment.Guid);
            if (questionResponses.Count > 0)
            {
                foreach (AssessmentTableData data in questionResponses)
                {
                    if (data.ColumnNo == 1)
                        _rowCount++;
                }
            }

            //only update properties if they've changed
            if (oldRowCount != _rowCount)
            {
                RaisePropertyChanged(() => RowMessage);
                RaisePropertyChanged(() => RowCount);
            }
        }

        public int RowCount { get { return _rowCount; } }

        public string RowMessage
        {
            get
            {
                // Zero and one use fixed texts; larger counts insert the number into the
                // multiple-rows text.
                if (_rowCount == 0)
                    return AppResources.NoRowsAddedQuestion;
                else if (_rowCount == 1)
                    return string.Format(AppResources.OneRowAdded);
                else
                    return string.Format(AppResources.MultipleRowsAdded, _rowCount);
            }
        }

        public ICommand GoToDetail
        {
            get
            {
                _goToDetail = _goToDetail ?? new MvxCommand<QuestionStandardTableNonAssetViewModel>(ShowTableDetail);
                return _goToDetail;
            }
        }

        /// <summary>
        /// The command argument is not used. The detail screen opens for this question with the
        /// current user's id, the survey id and the assessment Guid, and AssessmentGuid must have a
        /// value or reading Value throws.
        /// </summary>
        private void ShowTableDetail(QuestionStandardTableNonAssetViewModel vm)
        {
            this.ShowViewModel<NonAssetTableViewModel>(new
            {
                userId = App.CurrentUser.Id,
                surveyId = this.Assessment.SurveyId,
                assessmentGuid = this.AssessmentGuid.Value
            });
        }
    }
}
