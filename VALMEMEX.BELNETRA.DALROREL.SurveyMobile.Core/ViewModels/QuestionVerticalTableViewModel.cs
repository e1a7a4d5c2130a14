/*
 * Summarizes an asset vertical table question by counting the assets assigned to it.
 * RefreshRowCount finds every assessment of this question's type in the same survey, then counts
 * the asset assignment records the asset-assessment service returns for their guids. The count
 * drives RowCount and a localized RowMessage, and GoToDetail opens the asset table for this survey
 * and assessment. RefreshRowCount runs in the constructor and may be called again when assignments
 * change.
 */
using System;
using System.Linq;


using Cirrious.MvvmCross.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionVerticalTableViewModel : QuestionBaseViewModel
    {
        private int _rowCount;
        private Services.IAssessmentService _assessmentService;
        private Services.IAssetAssessmentAssignService _assetAssessmentService;

        public QuestionVerticalTableViewModel(Models.Assessment question, Services.IAssessmentService assessmentService, Services.IAssetAssessmentAssignService assetAssessmentService, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger)
            : base(question, messenger)
        {
            _assessmentService = assessmentService;
            _assetAssessmentService = assetAssessmentService;
            RefreshRowCount();
        }

        public void RefreshRowCount()
        {
            int currentCount = _rowCount;

            _rowCount = 0;

            // Guids are collected across all matching assessments of the survey, not just this
            // one, so the count covers every table instance of this type. When there are none, an
            // empty array is passed.
            Guid[] assessmentGuids = (from ass in _assessmentService.GetAllByAssessmentTypedIdsAndSurveyId(new int[] { AssessmentTypeId }, _assessment.SurveyId)
                                      select ass.Guid).ToArray();

            _rowCount = _assetAssessmentService.GetAllByAssessmentGuids(assessmentGuids).Count();

            // Notifications fire only on change, and _rowCount starts at 0, so the first call from
            // the constructor notifies only when the count is non-zero.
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
                if (_rowCount == 0)
                {
                    return Resx.AppResources.NoAssetsAddedQuestion;
                }
                else if (_rowCount == 1)
                {
                    return string.Format(Resx.AppResources.OneAssetAdded);
                }
                else
                {
                    return string.Format(Resx.AppResources.MultipleAssetsAdded, _rowCount);
                }
            }
        }

        private MvxCommand<QuestionVerticalTableViewModel> _goToDetail;
        public System.Windows.Input.ICommand GoToDetail
        {
            get
            {
                _goToDetail = _goToDetail ?? new MvxCommand<QuestionVerticalTableViewModel>(vm => goToDetail(vm));
                return _goToDetail;
            }
        }

        private void goToDetail(QuestionVerticalTableViewModel vm)
        {
            ShowViewModel<AssetTableViewModel>(new { userId = App.CurrentUser.Id, surveyId = _assessment.SurveyId, assessmentGuid = _assessment.Guid });
        }

    }
}
