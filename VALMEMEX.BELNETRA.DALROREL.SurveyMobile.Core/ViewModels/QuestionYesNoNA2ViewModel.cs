/*
 * Sets up a yes/no/N/A dropdown question on top of the drop-down base view model. It defines which
 * scores count as failures, lists the answer choices with their scores, and selects the choice
 * whose score matches the assessment's stored ResultCode.
 */
using System.Collections.Generic;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class QuestionYesNoNA2ViewModel : QuestionDropDownBaseViewModel
    {
        public QuestionYesNoNA2ViewModel(Assessment question, IFailureService failureService, IAssessmentService assessmentService, IMvxMessenger messenger) 
            : base(question, failureService, assessmentService, messenger)
        {
            _scoresForFailure = new List<int> { 1, -4 }; // scores 1 = No, -4 = YesWithRecommendation - for failure logging

            _responses = new List<QuestionResponseViewModel> (3);
            // The "-" entry, with score -2, acts as the unanswered placeholder and is selected by
            // default.
            _responses.Add(new QuestionResponseViewModel { Score = -2, Name = "-" });
            _responses.Add(new QuestionResponseViewModel { Score = 0, Name = AppResources.Answer_Yes });
            _responses.Add(new QuestionResponseViewModel { Score = -4, Name = AppResources.Answer_YesWithRecommendations });
            _responses.Add(new QuestionResponseViewModel { Score = 1, Name = AppResources.Answer_No });
            _responses.Add(new QuestionResponseViewModel { Score = -1, Name = AppResources.Answer_NA });

            _response = _responses[0];

            foreach (var response in _responses)
            {
                // The constructor returns at the first score match. For example, ResultCode 0
                // selects Yes, while a code that matches no score leaves "-" selected.
                if (question.ResultCode == response.Score) {_response = response;return;}
            }
        }
      } 
   }
