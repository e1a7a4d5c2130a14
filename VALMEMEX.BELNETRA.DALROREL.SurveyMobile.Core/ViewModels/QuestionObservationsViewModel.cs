/*
 * Backs an observations question that carries free-text comments and a photo count. The
 * constructor seeds the comments, falling back to a localized no-further-observations text. It
 * then reads the photo count from the assessment service, and RefreshPhotoCount can be called
 * again later to re-read it. The GoToPhotos command first writes the current answer back into the
 * assessment and saves it, then opens the photo gallery for that assessment.
 */
using System;
using System.Collections.Generic;


using Cirrious.MvvmCross.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionObservationsViewModel : QuestionBaseViewModel
    {
        protected Services.IAssessmentService _assessmentService;
        protected int _numberOfPhotos;
        private readonly string _noComments = Resx.AppResources.NoFurtherObservations;

        public QuestionObservationsViewModel(Models.Assessment question, Services.IAssessmentService assessmentService, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger) : base(question, messenger)
        {
            _comments = question.Comments;
            // Null and empty comments both get the fallback text.
            if(string.IsNullOrEmpty(_comments))
            {
                _comments = _noComments;
            }
            _assessmentService = assessmentService;
            RefreshPhotoCount();
        }

        public string NoComments
        {
            get
            {
                return _noComments;
            }
        }

        public void RefreshPhotoCount()
        {
            // _numberOfPhotos starts at 0, so the first call from the constructor raises a
            // notification only when the assessment already has photos.
            int currentCount = _numberOfPhotos;

            _numberOfPhotos = _assessmentService.GetPhotoCount(_assessment.Guid);

            if (currentCount != _numberOfPhotos)
            {
                RaisePropertyChanged(() => PhotoCount);
            }
        }

        public string PhotoCount
        {
            get
            {
                // Zero gives an empty string rather than "0", so nothing is shown; 3 gives "3".
                if (_numberOfPhotos == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return _numberOfPhotos.ToString();
                }
            }
        }

        private MvxCommand<QuestionBaseViewModel> _goToPhotos;
        public System.Windows.Input.ICommand GoToPhotos
        {
            get
            {
                _goToPhotos = _goToPhotos ?? new MvxCommand<QuestionBaseViewModel>(vm => goToPhotos(vm));
                return _goToPhotos;
            }
        }

        private void goToPhotos(QuestionBaseViewModel vm)
        {
            _assessment.ResultCode = ResultCode;
            _assessment.ResultText = ResultText;
            _assessment.Comments = Comments;

            // The current answer is saved just below, so the modified flag is cleared before
            // leaving.
            _modified = false;

            List<Models.Assessment> savedAssessments = new List<Models.Assessment>(1);
            savedAssessments.Add(_assessment);
            _assessmentService.SaveMany(savedAssessments);

            // The gallery receives the current user id, this assessment's guid, and Guid.Empty as
            // the survey result assessment guid.
            ShowViewModel<AssessmentGalleryViewModel>(new { userId = App.CurrentUser.Id, assessmentGuid = _assessment.Guid, surveyResultAssessmentGuid = Guid.Empty});
        }

    }
}
