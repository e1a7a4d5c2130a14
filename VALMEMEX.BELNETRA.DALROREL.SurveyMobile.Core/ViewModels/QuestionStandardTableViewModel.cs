/*
 * Shows how many assets are assigned to one assessment and opens the asset table for it. The
 * constructor stores the assign service before counting, because RefreshRowCount reads that
 * service at once. RowCount and RowMessage both read the cached _rowCount. RefreshRowCount is
 * public, so callers can recount later. GoToDetail navigates with the current user, the survey id
 * and the assessment guid.
 */
using System;


using Cirrious.MvvmCross.ViewModels;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    /// <summary>
    /// Counts assets assigned to this single assessment only, unlike the vertical table which
    /// counts across the survey.
    /// </summary>
    public class QuestionStandardTableViewModel : QuestionBaseViewModel
    {
        /// <summary>
        /// Starts at 0, so if the first refresh finds no assets it raises no change notification.
        /// </summary>
        private int _rowCount;

        private Services.IAssetAssessmentAssignService _assetAssessmentService;

        public QuestionStandardTableViewModel(Models.Assessment question, Services.IAssetAssessmentAssignService assetAssessmentService, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger)
            : base(question, messenger)
        {
            _assetAssessmentService = assetAssessmentService;
            RefreshRowCount();
        }

        public void RefreshRowCount()
        {
            int currentCount = _rowCount;

            _rowCount = 0;

            // AssessmentGuid.Value throws if the guid is null, so this question must have an
            // assessment guid before construction.
            _rowCount = _assetAssessmentService.GetAllByAssessmentGuids(new Guid[] { AssessmentGuid.Value }).Count();

            // Notifies only when the count actually changes.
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
                // Picks the text by count: 0 gives the no-assets text, 1 the single-asset text,
                // and 3 formats MultipleAssetsAdded with 3.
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

        private MvxCommand<QuestionStandardTableViewModel> _goToDetail;
        public System.Windows.Input.ICommand GoToDetail
        {
            get
            {
                // Created on first read and reused after that; the command parameter is not used
                // by goToDetail.
                _goToDetail = _goToDetail ?? new MvxCommand<QuestionStandardTableViewModel>(vm => goToDetail(vm));
                return _goToDetail;
            }
        }

        private void goToDetail(QuestionStandardTableViewModel vm)
        {
            // The anonymous object's properties become the asset table's navigation parameters.
            ShowViewModel<AssetTableViewModel>(new { userId = App.CurrentUser.Id, surveyId = _assessment.SurveyId, assessmentGuid = _assessment.Guid});
        }
    }
}
