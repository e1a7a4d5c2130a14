/*
 * Wraps an assessment with no extra answer state; UnknownProp exposes the assessment's numeric
 * type id as a string, for example 42 becomes "42".
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionUnknownViewModel : QuestionBaseViewModel
    {
        public QuestionUnknownViewModel (Models.Assessment question, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger)
            : base(question, messenger)
        {
        }

        public string UnknownProp
        {
            get
            {
                return _assessment.AssessmentTypeId.ToString();
            }
        }
    }
}
