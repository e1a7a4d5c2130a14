/*
 * Presents a 5x5 risk-assessment question as severity and likelihood dropdowns, each with a
 * not-chosen option plus five levels. Construction follows the same steps as the 3x3 model: build
 * both option lists, decode the stored ResultCode into each current choice, drop the zero-score
 * option once a choice exists, then compute the rating. Here the rating multiplies the two levels'
 * points, giving 1 to 25, and sorts the product into Low, Medium, High or very-high bands.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionRiskAssessment5x5ViewModel : RiskAssessmentDropdownBaseViewModel
    {
        public QuestionRiskAssessment5x5ViewModel(Assessment question, IMvxMessenger messenger) : base(question, messenger)
        {
            _severityResponses = new List<QuestionResponseViewModel>(5);
            _severityResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentSeverity5x5.NotChosen, Name = AppResources.NotChosen });
            _severityResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentSeverity5x5.PropertyDamage, Name = AppResources.PropertyDamage });
            _severityResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentSeverity5x5.Minor, Name = AppResources.Minor });
            _severityResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentSeverity5x5.Moderate, Name = AppResources.Moderate });
            _severityResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentSeverity5x5.Serious, Name = AppResources.Serious });
            _severityResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentSeverity5x5.Fatality, Name = AppResources.Fatality });

            _likelihoodResponses = new List<QuestionResponseViewModel>(5);
            _likelihoodResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentLikelihood5x5.NotChosen, Name = AppResources.NotChosen });
            _likelihoodResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentLikelihood5x5.Unlikely, Name = AppResources.Unlikely });
            _likelihoodResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentLikelihood5x5.Low, Name = AppResources.Low });
            _likelihoodResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentLikelihood5x5.Medium, Name = AppResources.Medium });
            _likelihoodResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentLikelihood5x5.High, Name = AppResources.High });
            _likelihoodResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentLikelihood5x5.Certain, Name = AppResources.Certain });

            // Placeholder rating from the stored result text, replaced at the end of the
            // constructor.
            _riskRating = ResultText;

            // Decoding needs the option lists above, because it returns an entry from them. A
            // non-zero score means a saved answer, so the zero-score option is removed from that
            // dropdown.
            _severityResponse = GetCurrentSeverity();
            if (_severityResponse.Score != 0)
            {
                _severityResponses.Remove(_severityResponses.Where(x => x.Score == 0).FirstOrDefault());
            }
            _likelihoodResponse = GetCurrentLikelihood();
            if (_likelihoodResponse.Score != 0)
            {
                _likelihoodResponses.Remove(_likelihoodResponses.Where(x => x.Score == 0).FirstOrDefault());
            }

            // Computed last, once both current responses are set.
            _riskRating = GetRiskRating();
        }

        /// <summary>
        /// Decodes the severity part of ResultCode. Codes below PropertyDamage mean not chosen;
        /// otherwise levels are tried from PropertyDamage up to Fatality, and the first whose bits
        /// are all present wins, so lower levels take precedence when several bits are set. With no
        /// match the score stays NotChosen, and the method returns the option with that score or
        /// null.
        /// </summary>
        public override QuestionResponseViewModel GetCurrentSeverity()
        {
            int severityScore = Convert.ToInt32(RiskAssessmentSeverity5x5.NotChosen);

            if (this.ResultCode < Convert.ToInt32(RiskAssessmentSeverity5x5.PropertyDamage))
                severityScore = Convert.ToInt32(RiskAssessmentSeverity5x5.NotChosen);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentSeverity5x5.PropertyDamage)) == Convert.ToInt32(RiskAssessmentSeverity5x5.PropertyDamage))
                severityScore = Convert.ToInt32(RiskAssessmentSeverity5x5.PropertyDamage);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentSeverity5x5.Minor)) == Convert.ToInt32(RiskAssessmentSeverity5x5.Minor))
                severityScore = Convert.ToInt32(RiskAssessmentSeverity5x5.Minor);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentSeverity5x5.Moderate)) == Convert.ToInt32(RiskAssessmentSeverity5x5.Moderate))
                severityScore = Convert.ToInt32(RiskAssessmentSeverity5x5.Moderate);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentSeverity5x5.Serious)) == Convert.ToInt32(RiskAssessmentSeverity5x5.Serious))
                severityScore = Convert.ToInt32(RiskAssessmentSeverity5x5.Serious);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentSeverity5x5.Fatality)) == Convert.ToInt32(RiskAssessmentSeverity5x5.Fatality))
                severityScore = Convert.ToInt32(RiskAssessmentSeverity5x5.Fatality);

            return this.SeverityResponseOptions.Where(x => x.Score == severityScore).FirstOrDefault();
        }

        /// <summary>
        /// Uses the same scheme for likelihood, tried from Unlikely up to Certain on the same
        /// ResultCode, so both answers are packed into one stored value.
        /// </summary>
        public override QuestionResponseViewModel GetCurrentLikelihood()
        {
            int likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood5x5.NotChosen);

            if (this.ResultCode < Convert.ToInt32(RiskAssessmentLikelihood5x5.Unlikely))
                likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood5x5.NotChosen);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentLikelihood5x5.Unlikely)) == Convert.ToInt32(RiskAssessmentLikelihood5x5.Unlikely))
                likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood5x5.Unlikely);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentLikelihood5x5.Low)) == Convert.ToInt32(RiskAssessmentLikelihood5x5.Low))
                likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood5x5.Low);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentLikelihood5x5.Medium)) == Convert.ToInt32(RiskAssessmentLikelihood5x5.Medium))
                likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood5x5.Medium);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentLikelihood5x5.High)) == Convert.ToInt32(RiskAssessmentLikelihood5x5.High))
                likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood5x5.High);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentLikelihood5x5.Certain)) == Convert.ToInt32(RiskAssessmentLikelihood5x5.Certain))
                likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood5x5.Certain);

            return this.LikelihoodResponseOptions.Where(x => x.Score == likelihoodScore).FirstOrDefault();
        }

        /// <summary>
        /// Unlike the 3x3 model, this method does not touch RiskRatingColor. If either axis is not
        /// chosen, the result is the Unanswered name.
        /// </summary>
        public override string GetRiskRating()
        {
            int riskRating = 0;

            // Option scores are cast back to the 5x5 enums, so they must be the enum values used
            // when the lists were built.
            RiskAssessmentSeverity5x5 severity = (RiskAssessmentSeverity5x5)this.SeverityResponse.Score;
            RiskAssessmentLikelihood5x5 likelihood = (RiskAssessmentLikelihood5x5)this.LikelihoodResponse.Score;

            if (severity == RiskAssessmentSeverity5x5.NotChosen && likelihood == RiskAssessmentLikelihood5x5.NotChosen)
                return Enum.GetName(typeof(RiskAssessmentScore5x5), RiskAssessmentScore5x5.Unanswered);

            // Severity sets the base points, from 1 for PropertyDamage up to 5 for Fatality; an
            // unrecognised score leaves 0.
            switch (severity)
            {
                case RiskAssessmentSeverity5x5.NotChosen:
                    return Enum.GetName(typeof(RiskAssessmentScore5x5), RiskAssessmentScore5x5.Unanswered);
                case RiskAssessmentSeverity5x5.PropertyDamage:
                    riskRating = 1;
                    break;
                case RiskAssessmentSeverity5x5.Minor:
                    riskRating = 2;
                    break;
                case RiskAssessmentSeverity5x5.Moderate:
                    riskRating = 3;
                    break;
                case RiskAssessmentSeverity5x5.Serious:
                    riskRating = 4;
                    break;
                case RiskAssessmentSeverity5x5.Fatality:
                    riskRating = 5;
                    break;
                default:
                    break;
            }
            // Likelihood multiplies the base by 1 (Unlikely) up to 5 (Certain), and an
            // unrecognised likelihood leaves the severity points unchanged. For example, Moderate
            // (3) with High (4) gives 12.
            switch (likelihood)
            {
                case RiskAssessmentLikelihood5x5.NotChosen:
                    return Enum.GetName(typeof(RiskAssessmentScore5x5), RiskAssessmentScore5x5.Unanswered);
                case RiskAssessmentLikelihood5x5.Unlikely:
                    riskRating = riskRating * 1;
                    break;
                case RiskAssessmentLikelihood5x5.Low:
                    riskRating = riskRating * 2;
                    break;
                case RiskAssessmentLikelihood5x5.Medium:
                    riskRating = riskRating * 3;
                    break;
                case RiskAssessmentLikelihood5x5.High:
                    riskRating = riskRating * 4;
                    break;
                case RiskAssessmentLikelihood5x5.Certain:
                    riskRating = riskRating * 5;
                    break;
                default:
                    break;
            }

            // The bands are 1–3 Low, 4–9 Medium, 10–15 High, and 16–25 the localised very-high
            // text. So 12 is High, and Serious (4) with High (4) gives 16, which is very high. A
            // product of 0, which comes from an unrecognised severity, falls through to
            // Unanswered.
            if (riskRating > 0 && riskRating < 4)
                return Enum.GetName(typeof(RiskAssessmentScore5x5), RiskAssessmentScore5x5.Low);
            else if (riskRating > 3 && riskRating < 10)
                return Enum.GetName(typeof(RiskAssessmentScore5x5), RiskAssessmentScore5x5.Medium);
            else if (riskRating > 9 && riskRating < 16)
                return Enum.GetName(typeof(RiskAssessmentScore5x5), RiskAssessmentScore5x5.High);
            else if (riskRating > 15)
                return AppResources.VeryHigh;

            return Enum.GetName(typeof(RiskAssessmentScore5x5), RiskAssessmentScore5x5.Unanswered);
        }
    }
}
