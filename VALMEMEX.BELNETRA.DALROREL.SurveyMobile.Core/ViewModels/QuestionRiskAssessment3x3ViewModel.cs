/*
 * Presents a 3x3 risk-assessment question as two dropdowns, severity and likelihood, each with a
 * not-chosen option plus low, medium and high. The constructor builds both option lists, decodes
 * the stored ResultCode into the current selection of each, and drops the zero-score option from a
 * list once a real choice exists. It then computes the rating text. GetRiskRating adds the two
 * levels' points and turns the sum into a RiskAssessmentScore3x3 name.
 */
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionRiskAssessment3x3ViewModel : RiskAssessmentDropdownBaseViewModel
    {
        public QuestionRiskAssessment3x3ViewModel(Assessment question, IMvxMessenger messenger) : base (question, messenger)
        {
            _severityResponses = new List<QuestionResponseViewModel>(3);
            _severityResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentSeverity3x3.NotChosen, Name = AppResources.NotChosen });
            _severityResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentSeverity3x3.LowSeverity, Name = AppResources.Low });
            _severityResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentSeverity3x3.MediumSeverity, Name = AppResources.Medium });
            _severityResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentSeverity3x3.HighSeverity, Name = AppResources.High });

            _likelihoodResponses = new List<QuestionResponseViewModel>(3);
            _likelihoodResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentLikelihood3x3.NotChosen, Name = AppResources.NotChosen });
            _likelihoodResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentLikelihood3x3.LowLikelihood, Name = AppResources.Low });
            _likelihoodResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentLikelihood3x3.MediumLikelihood, Name = AppResources.Medium });
            _likelihoodResponses.Add(new QuestionResponseViewModel { Score = (int)RiskAssessmentLikelihood3x3.HighLikelihood, Name = AppResources.High });

            // Seeds the rating with the stored result text; GetRiskRating overwrites it at the end
            // of the constructor.
            _riskRating = ResultText;

            // Both option lists must already exist, since decoding returns an entry from them. A
            // non-zero decoded score means an answer was saved, so the zero-score entry is removed
            // and can no longer be picked.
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

            // Runs last because it reads the severity and likelihood responses set just above.
            _riskRating = GetRiskRating();            
        }

        public override string GetRiskRating()
        {
            int riskRating = 0;

            RiskAssessmentSeverity3x3 severity = (RiskAssessmentSeverity3x3)this.SeverityResponse.Score;
            RiskAssessmentLikelihood3x3 likelihood = (RiskAssessmentLikelihood3x3)this.LikelihoodResponse.Score;
            
            // RiskRatingColor is reset to this fixed colour on every call, before any early
            // return.
            MvxColor defaultColor = new MvxColor(255, 02, 08, 255);
            RiskRatingColor = defaultColor;

            // If either axis is not chosen, the result is the Unanswered name. This first test and
            // the NotChosen cases below give the same answer.
            if (severity == RiskAssessmentSeverity3x3.NotChosen && likelihood == RiskAssessmentLikelihood3x3.NotChosen)
                return Enum.GetName(typeof(RiskAssessmentScore3x3), RiskAssessmentScore3x3.Unanswered);

            // Each level adds 1, 2 or 3 points, so a full answer sums to 2–6. For example, Medium
            // severity (2) plus High likelihood (3) gives 5. A score outside these cases adds
            // nothing.
            switch (severity)
            {
                case RiskAssessmentSeverity3x3.NotChosen:
                    return Enum.GetName(typeof(RiskAssessmentScore3x3), RiskAssessmentScore3x3.Unanswered);
                case RiskAssessmentSeverity3x3.LowSeverity:
                    riskRating += 1;
                    break;
                case RiskAssessmentSeverity3x3.MediumSeverity:
                    riskRating += 2;
                    break;
                case RiskAssessmentSeverity3x3.HighSeverity:
                    riskRating += 3;
                    break;
                default:
                    break;
            }
            switch (likelihood)
            {
                case RiskAssessmentLikelihood3x3.NotChosen:
                    return Enum.GetName(typeof(RiskAssessmentScore3x3), RiskAssessmentScore3x3.Unanswered);
                case RiskAssessmentLikelihood3x3.LowLikelihood:
                    riskRating += 1;
                    break;
                case RiskAssessmentLikelihood3x3.MediumLikelihood:
                    riskRating += 2;
                    break;
                case RiskAssessmentLikelihood3x3.HighLikelihood:
                    riskRating += 3;
                    break;
                default:
                    break;
            }
            
            // The sum is cast straight to RiskAssessmentScore3x3, so the enum's values must line
            // up with these sums; if no member has the value, Enum.GetName returns null. Only
            // VeryHigh is shown as localised text, and the rest are shown by enum member name.
            RiskAssessmentScore3x3 scale = (RiskAssessmentScore3x3)riskRating;

            if(scale == RiskAssessmentScore3x3.VeryHigh)
                return AppResources.VeryHigh;

            return Enum.GetName(typeof(RiskAssessmentScore3x3),scale);
        }

        /// <summary>
        /// Decodes the severity part of ResultCode. Codes below LowSeverity mean not chosen;
        /// otherwise Low, Medium and High are tested in that order, and the first whose bits are
        /// all set wins, so a code holding both Low and High bits reads as Low. With no match the
        /// score stays NotChosen. Returns the option with that score, or null if none has it.
        /// </summary>
        public override QuestionResponseViewModel GetCurrentSeverity()
        {
            int severityScore = Convert.ToInt32(RiskAssessmentSeverity3x3.NotChosen);

            if (this.ResultCode < Convert.ToInt32(RiskAssessmentSeverity3x3.LowSeverity))
                severityScore = Convert.ToInt32(RiskAssessmentSeverity3x3.NotChosen);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentSeverity3x3.LowSeverity)) == Convert.ToInt32(RiskAssessmentSeverity3x3.LowSeverity))
                severityScore = Convert.ToInt32(RiskAssessmentSeverity3x3.LowSeverity);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentSeverity3x3.MediumSeverity)) == Convert.ToInt32(RiskAssessmentSeverity3x3.MediumSeverity))
                severityScore = Convert.ToInt32(RiskAssessmentSeverity3x3.MediumSeverity);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentSeverity3x3.HighSeverity)) == Convert.ToInt32(RiskAssessmentSeverity3x3.HighSeverity))
                severityScore = Convert.ToInt32(RiskAssessmentSeverity3x3.HighSeverity);

            return this.SeverityResponseOptions.Where(x => x.Score == severityScore).FirstOrDefault();
        }

        /// <summary>
        /// Applies the same decoding as GetCurrentSeverity to the likelihood levels of the same
        /// ResultCode, so one stored code carries both answers.
        /// </summary>
        public override QuestionResponseViewModel GetCurrentLikelihood()
        {
            int likelihoodScore = Convert.ToInt32(RiskAssessmentSeverity3x3.NotChosen);

            if (this.ResultCode < Convert.ToInt32(RiskAssessmentLikelihood3x3.LowLikelihood))
                likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood3x3.NotChosen);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentLikelihood3x3.LowLikelihood)) == Convert.ToInt32(RiskAssessmentLikelihood3x3.LowLikelihood))
                likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood3x3.LowLikelihood);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentLikelihood3x3.MediumLikelihood)) == Convert.ToInt32(RiskAssessmentLikelihood3x3.MediumLikelihood))
                likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood3x3.MediumLikelihood);
            else if ((this.ResultCode & Convert.ToInt32(RiskAssessmentLikelihood3x3.HighLikelihood)) == Convert.ToInt32(RiskAssessmentLikelihood3x3.HighLikelihood))
                likelihoodScore = Convert.ToInt32(RiskAssessmentLikelihood3x3.HighLikelihood);

            return this.LikelihoodResponseOptions.Where(x => x.Score == likelihoodScore).FirstOrDefault();
        }
    }
}
