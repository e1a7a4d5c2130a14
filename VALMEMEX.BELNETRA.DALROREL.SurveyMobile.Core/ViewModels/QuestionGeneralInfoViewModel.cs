/*
 * Shows an assessment question's general information, replacing a null or empty comment with the
 * localised "none" text and exposing that same text as NoComments.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionGeneralInfoViewModel : QuestionBaseViewModel
    {
        private string _noComments = AppResources.None;

        public QuestionGeneralInfoViewModel(Assessment question, IMvxMessenger messenger) : base(question, messenger)
        {
            _comments = question.Comments;

            if (string.IsNullOrEmpty(_comments))
                _comments = _noComments;
        }

        public string NoComments { get { return _noComments; } }
    }
}
