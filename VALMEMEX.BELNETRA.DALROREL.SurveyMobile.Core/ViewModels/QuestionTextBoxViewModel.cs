/*
 * Backs a free-text question, starting the inherited result text from the answer already stored on
 * the assessment.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionTextBoxViewModel : QuestionBaseViewModel
    {
        public QuestionTextBoxViewModel(Models.Assessment question, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger) : base(question, messenger)
        {
            _resultText = question.ResultText;
        }

    }
}
