/*
 * Wraps a sub-heading assessment; it only passes the assessment and messenger to the base question
 * view model.
 */
using Cirrious.MvvmCross.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionSubHeadingViewModel : QuestionBaseViewModel
    {
        public QuestionSubHeadingViewModel(Models.Assessment question, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger)
            : base(question, messenger)
        {
        }
    }
}
