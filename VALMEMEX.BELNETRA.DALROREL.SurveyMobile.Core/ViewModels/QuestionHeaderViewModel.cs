/*
 * Supplies a header row of the survey form: the header text is the assessment type's default text,
 * except that the placeholder "<<date>>" is replaced by the survey date passed in at construction.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionHeaderViewModel : QuestionBaseViewModel
    {
        private DateTime _surveyDate;
        public QuestionHeaderViewModel(Models.Assessment question, DateTime surveyDate, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger)
            : base(question, messenger)
        {
            _surveyDate = surveyDate;
        }

        public DateTime SurveyDate
        {
            get
            {
                return _surveyDate;
            }
            set
            {
                _surveyDate = value;

            }
        }
        public string HeaderValue
        {
            get
            {
                // The placeholder check ignores case, so "<<DATE>>" also matches. A null default
                // text skips the check and is returned as null.
                if (_assessment.AssessmentType.DefaultText != null && _assessment.AssessmentType.DefaultText.ToLower() == "<<date>>")
                    return _surveyDate.ToString("dd MMM yyyy");
                else
                    return _assessment.AssessmentType.DefaultText;
            }
        }
    }
}
