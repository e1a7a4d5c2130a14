/*
 * Defines four drop-down questions built on the shared drop-down base; they differ only in their
 * answer lists and in which score is listed in _scoresForFailure. Every constructor first adds a
 * "-" placeholder with score -2, then Yes with score 0 and the type's other options. It then
 * preselects the option whose score matches the assessment's stored result code. A result code
 * that matches no option leaves the placeholder selected.
 */
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    /// <summary>
    /// Yes/No question where No, with score 1, is the only score in _scoresForFailure.
    /// </summary>
    public class QuestionYesNoViewModel : QuestionDropDownBaseViewModel
    {
        public QuestionYesNoViewModel(Models.Assessment question, Services.IFailureService failureService, Services.IAssessmentService assessmentService, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger) :
            base(question, failureService, assessmentService, messenger)
        {
            _scoresForFailure = new List<int>()
            {
                1
            };

            _responses = new List<QuestionResponseViewModel>(2);
            // The placeholder comes first and is the default in the selection below, since
            // _response starts at _responses[0].
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = -2,
                Name = "-",
            });
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = 0,
                Name = Resx.AppResources.Answer_Yes,
            });
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = 1,
                Name = Resx.AppResources.Answer_No,
            });

            _response = _responses[0];
            // The first option whose score equals ResultCode wins; for example, a result code of 1
            // selects No, and 7 leaves "-" selected.
            foreach (QuestionResponseViewModel response in _responses)
            {
                if (question.ResultCode == response.Score)
                {
                    _response = response;
                    break;
                }
            }

        }
    }

    /// <summary>
    /// Yes/No variant with the failure reversed: Yes, with score 0, is the failing score, and No
    /// uses score -3 instead of 1.
    /// </summary>
    public class QuestionYesNo2ViewModel : QuestionDropDownBaseViewModel
    {
        public QuestionYesNo2ViewModel(Models.Assessment question, Services.IFailureService failureService, Services.IAssessmentService assessmentService, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger) :
            base(question, failureService, assessmentService, messenger)
        {
            _scoresForFailure = new List<int>()
            {
                0
            };

            _responses = new List<QuestionResponseViewModel>(2);
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = -2,
                Name = "-",
            });
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = 0,
                Name = Resx.AppResources.Answer_Yes,
            });
            // With No at -3, a stored result code of 1 matches nothing here and falls back to the
            // placeholder.
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = -3,
                Name = Resx.AppResources.Answer_No,
            });

            // Same selection rule as the other types: default to the placeholder, then take the
            // first option whose score equals ResultCode. Here -3 selects No.
            _response = _responses[0];
            foreach (QuestionResponseViewModel response in _responses)
            {
                if (question.ResultCode == response.Score)
                {
                    _response = response;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Yes/No/NA question; No, with score 1, is the failing score, and NA adds score -1.
    /// </summary>
    public class QuestionYesNoNAViewModel : QuestionDropDownBaseViewModel
    {
        public QuestionYesNoNAViewModel(Models.Assessment question, Services.IFailureService failureService, Services.IAssessmentService assessmentService, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger) :
            base(question, failureService, assessmentService, messenger)
        {
            _scoresForFailure = new List<int>()
            {
                1
            };

            _responses = new List<QuestionResponseViewModel>(3);
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = -2,
                Name = "-",
            });
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = 0,
                Name = Resx.AppResources.Answer_Yes,
            });
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = 1,
                Name = Resx.AppResources.Answer_No,
            });
            // NA is appended last, and its score of -1 differs from the placeholder's -2, so a
            // stored -1 reselects NA.
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = -1,
                Name = Resx.AppResources.Answer_NA,
            });

            _response = _responses[0];
            foreach (QuestionResponseViewModel response in _responses)
            {
                if (question.ResultCode == response.Score)
                {
                    _response = response;
                    break;
                }
            }

        }
    }

    /// <summary>
    /// Yes/No question with a fourth option, See comments, at score -4; No, with score 1, stays the
    /// only failing score.
    /// </summary>
    public class QuestionYesNoSeeCommentsViewModel : QuestionDropDownBaseViewModel
    {
        public QuestionYesNoSeeCommentsViewModel(Models.Assessment question, Services.IFailureService failureService, Services.IAssessmentService assessmentService, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger) :
            base(question, failureService, assessmentService, messenger)
        {
            _scoresForFailure = new List<int>()
            {
                1
            };

            _responses = new List<QuestionResponseViewModel>(3);
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = -2,
                Name = "-",
            });
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = 0,
                Name = Resx.AppResources.Answer_Yes,
            });
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = 1,
                Name = Resx.AppResources.Answer_No,
            });
            // A stored result code of -4 reselects See comments in the loop below, and 1 selects
            // No.
            _responses.Add(new QuestionResponseViewModel()
            {
                Score = -4,
                Name = Resx.AppResources.Answer_SeeComments,
            });

            _response = _responses[0];
            foreach (QuestionResponseViewModel response in _responses)
            {
                if (question.ResultCode == response.Score)
                {
                    _response = response;
                    break;
                }
            }

        }
    }

}
