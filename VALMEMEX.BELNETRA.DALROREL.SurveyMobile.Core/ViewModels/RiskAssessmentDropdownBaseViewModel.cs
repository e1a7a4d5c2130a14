/*
 * Base for risk-assessment questions that score a severity choice and a likelihood choice. Setting
 * either choice recalculates the result: ResultCode becomes the sum of the two scores, and the
 * derived class's GetRiskRating supplies the rating text. That text is also copied into
 * ResultText, so it is stored with the answer.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public abstract class RiskAssessmentDropdownBaseViewModel : QuestionBaseViewModel
    {
        public RiskAssessmentDropdownBaseViewModel(Assessment question, IMvxMessenger messenger)
            : base(question, messenger)
        {
        }

        /// <summary>
        /// The option lists are exposed as plain properties with no change notice, so replacing a
        /// list is not announced to bound views.
        /// </summary>
        protected List<QuestionResponseViewModel> _severityResponses;

        public List<QuestionResponseViewModel> SeverityResponseOptions
        {
            get { return _severityResponses; }
            set { _severityResponses = value; }
        }

        protected QuestionResponseViewModel _severityResponse;

        public QuestionResponseViewModel SeverityResponse
        {
            get { return _severityResponse; }
            set
            {
                _severityResponse = value;
                // Once a real severity is chosen, the score-0 option is removed from the list so
                // it cannot be picked again. When none is left, FirstOrDefault yields null and
                // nothing is removed. This happens before the change is announced, so the bound
                // spinner selects the chosen item in the shortened list.
                if (_severityResponse.Score != 0)
                {
                    _severityResponses.Remove(_severityResponses.Where(x => x.Score == 0).FirstOrDefault());
                }
                RaisePropertyChanged(() => SeverityResponse);
                CalculateRiskRating();
            }
        }

        protected List<QuestionResponseViewModel> _likelihoodResponses;

        public List<QuestionResponseViewModel> LikelihoodResponseOptions
        {
            get { return _likelihoodResponses; }
            set { _likelihoodResponses = value; }
        }

        protected QuestionResponseViewModel _likelihoodResponse;

        /// <summary>
        /// Uses the same rule as severity: a nonzero choice removes the score-0 option before the
        /// change is announced and the rating recalculated.
        /// </summary>
        public QuestionResponseViewModel LikelihoodResponse
        {
            get { return _likelihoodResponse; }
            set
            {
                _likelihoodResponse = value;
                if (_likelihoodResponse.Score != 0)
                {
                    _likelihoodResponses.Remove(_likelihoodResponses.Where(x => x.Score == 0).FirstOrDefault());
                }
                RaisePropertyChanged(() => LikelihoodResponse);
                CalculateRiskRating();
            }
        }

        protected string _riskRating;

        /// <summary>
        /// Setting the rating also sets ResultText, so the rating text is what gets saved for this
        /// question.
        /// </summary>
        public string RiskRating
        {
            get { return _riskRating; }
            set
            {
                _riskRating = value;
                RaisePropertyChanged(() => RiskRating);
                ResultText = value;
            }
        }

        protected MvxColor _riskRatingColor;

        public MvxColor RiskRatingColor
        {
            get { return _riskRatingColor; }
            set
            {
                _riskRatingColor = value;
                RaisePropertyChanged(() => RiskRatingColor);
            }
        }

        /// <summary>
        /// Both SeverityResponse and LikelihoodResponse must already be set, because both scores
        /// are read. For example, severity score 3 and likelihood score 2 give ResultCode 5, and
        /// the rating text comes from GetRiskRating.
        /// </summary>
        public void CalculateRiskRating()
        {
            this.ResultCode = SeverityResponse.Score + LikelihoodResponse.Score;
            RiskRating = GetRiskRating();
        }

        public abstract string GetRiskRating();

        public abstract QuestionResponseViewModel GetCurrentSeverity();
        public abstract QuestionResponseViewModel GetCurrentLikelihood();
    }
}
