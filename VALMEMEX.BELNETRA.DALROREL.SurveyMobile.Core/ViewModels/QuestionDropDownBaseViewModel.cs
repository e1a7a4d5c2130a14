/*
 * Adds a scored list of answer choices plus failure and photo counts to a question. The
 * constructor reads both counts from the services and subscribes to the count-changed messages, so
 * the counts are re-read whenever such a message arrives. Choosing a response sets ResultCode from
 * its score, which marks the question modified. The failure and photo commands first write the
 * local values back to the assessment, clear Modified and save it, then navigate with the
 * assessment guid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public abstract class QuestionDropDownBaseViewModel
		: QuestionBaseViewModel
	{
		protected IFailureService _failureService;
		protected IAssessmentService _assessmentService;
		protected IMvxMessenger _messenger;
		protected List<QuestionResponseViewModel> _responses;
		protected QuestionResponseViewModel _response;
		protected List<int> _scoresForFailure;
		protected int _numberOfFailures;
		protected int _numberOfPhotos;
		protected int _questionNumber;

		MvxSubscriptionToken _failureCountChanged;
		MvxSubscriptionToken _photoCountChanged;

		public QuestionDropDownBaseViewModel(Assessment question,
			IFailureService failureService,
			IAssessmentService assessmentService,
			IMvxMessenger messenger)
			: base(question, messenger)
		{
			_failureService = failureService;
			_assessmentService = assessmentService;
			_messenger = messenger;

			RefreshFailureCount();
			RefreshPhotoCount();
			// The subscription tokens are kept in fields because the messenger drops a
			// subscription once its token is released.
			_failureCountChanged = _failureCountChanged ?? _messenger.Subscribe<FailureCountChangedMessage>(OnFailureCountChanged);
			_photoCountChanged = _photoCountChanged ?? _messenger.Subscribe<PhotoCountChangedMessage>(OnPhotoCountChanged);
		}

		/// <summary>
		/// The message content is not inspected; the count is re-read from the service on every
		/// PhotoCountChangedMessage.
		/// </summary>
		private void OnPhotoCountChanged(PhotoCountChangedMessage obj)
		{
			RefreshPhotoCount();
		}

		private void OnFailureCountChanged(FailureCountChangedMessage obj)
		{
			RefreshFailureCount();
		}

		public void RefreshFailureCount()
		{
			// Counts only records not marked Deleted; for example, three failures with one deleted
			// give 2. The three properties are raised only when the count changes.
			var oldValue = _numberOfFailures;
			_numberOfFailures = 0;
			var failures = _failureService.GetAllByAssessmentGuid(Assessment.Guid);
			foreach (var fail in failures)
			{
				if (fail.RecordState != RecordState.Deleted)
				{
					_numberOfFailures++;
				}
			}

			if (oldValue != _numberOfFailures)
			{
				RaisePropertyChanged(() => FailureCount);
				RaisePropertyChanged(() => FailureColour);
				RaisePropertyChanged(() => FailureCountMessage);
			}
		}

		public void RefreshPhotoCount()
		{
			var oldValue = _numberOfPhotos;
			_numberOfPhotos = 0;

			_numberOfPhotos = _assessmentService.GetPhotoCount(Assessment.Guid);

			if (oldValue != _numberOfPhotos)
			{
				RaisePropertyChanged(() => PhotoCount);
			}
		}

		public List<QuestionResponseViewModel> ResponseOptions
		{
			get
			{
				return _responses;
			}
			set
			{
				_responses = value;
				RaisePropertyChanged(() => ResponseOptions);
			}
		}

		public QuestionResponseViewModel Response
		{
			get
			{
				return _response;
			}
			set
			{
				// A null response would fail when its Score is read. Otherwise the score goes
				// through ResultCode, which sets Modified, and OnModifiedChanged is published on
				// every change of response, even when Modified was already true.
				if (_response == value)
					return;
				_response = value;
				ResultCode = _response.Score;
				RaisePropertyChanged(() => Response);
				RaisePropertyChanged(() => IsFailure);
				RaisePropertyChanged(() => FailureCountMessage);
				var msg = new OnModifiedChanged(this);
				_messenger.Publish(msg);
			}
		}

		public void ResetResponse()
		{
			// Selects the first option whose score equals the assessment's stored ResultCode; with
			// no match, Response is left as it is. Because it goes through the setters, a changed
			// response also marks the question modified.
			foreach (QuestionResponseViewModel response in _responses)
			{
				if (Assessment.ResultCode == response.Score)
				{
					Response = response;
					return;
				}
			}
		}

		public int QuestionNumber
		{
			get
			{
				return _questionNumber;
			}
			// No change notification is raised, so the number should be set before
			// QuestionLabelWithNumber is bound.
			set
			{
				_questionNumber = value;
			}
		}

		public string QuestionLabelWithNumber
		{
			get
			{
				// Question 3 labelled "Doors" gives "3. Doors".
				return string.Format("{0}. {1}", _questionNumber, QuestionLabel);
			}
		}

		public bool IsFailure
		{
			get
			{
				if (_response != null)
				{
					// _scoresForFailure must be set once a response exists, or this lookup fails.
					if (_scoresForFailure.Contains(_response.Score))
						return true;
				}

				return false;
			}
		}

		public string FailureCountMessage
		{
			get
			{
				// With no failures and the yes-with-recommendations answer chosen, the
				// recommendation text wins; otherwise the text depends on the count: zero, one, or
				// a formatted message such as one with 4.
				if (_numberOfFailures == 0 && Response != null && Response.Name == AppResources.Answer_YesWithRecommendations)
				{
					return AppResources.FailureCountRecommendation;
				}
				else
				{
					if (_numberOfFailures == 0)
					{
						return AppResources.FailureCount;
					}
					if (_numberOfFailures == 1)
					{
						return AppResources.FailureCountOne;
					}
					return string.Format(AppResources.FailureCountMultiple, _numberOfFailures);
				}
			}
		}

		public string FailureCount
		{
			get
			{
				if (_numberOfFailures == 0)
				{
					return "0";
				}
				if (_numberOfFailures == 1)
				{
					return "1";
				}
				return _numberOfFailures.ToString();
			}
		}

		public MvxColor FailureColour
		{
			get
			{
				// Always red, whatever the count.
				return new MvxColor(255, 0, 0);
			}
		}

		public string PhotoCount
		{
			get
			{
				// Zero photos give an empty string rather than "0".
				if (_numberOfPhotos == 0)
				{
					return string.Empty;
				}
				return _numberOfPhotos.ToString();
			}
		}

		MvxCommand<QuestionBaseViewModel> _goToFailures;

		public ICommand GoToFailures
		{
			get
			{
				_goToFailures = _goToFailures ?? new MvxCommand<QuestionBaseViewModel>(DoGoToFailures);
				return _goToFailures;
			}
		}

		MvxCommand<QuestionBaseViewModel> _goToPhotos;

		public ICommand GoToPhotos
		{
			get
			{
				_goToPhotos = _goToPhotos ?? new MvxCommand<QuestionBaseViewModel>(DoGoToPhotos);
				return _goToPhotos;
			}
		}

		private void DoGoToFailures(QuestionBaseViewModel vm)
		{
			//Save the assessment
			this.Assessment.ResultCode = ResultCode;
			this.Assessment.ResultText = ResultText;
			this.Assessment.Comments = Comments;
			this.Modified = false;
			var assessments = new List<Assessment>(1);
			assessments.Add(this.Assessment);
			this._assessmentService.SaveMany(assessments);

			ShowViewModel<FailureListViewModel>(new { userId = App.CurrentUser.Id, assessmentGuid = AssessmentGuid.Value });
		}

		private void DoGoToPhotos(QuestionBaseViewModel vm)
		{
			//Save the assessment
			this.Assessment.ResultCode = ResultCode;
			this.Assessment.ResultText = ResultText;
			this.Assessment.Comments = Comments;
			this.Modified = false;
			var assessments = new List<Assessment>(1);
			assessments.Add(this.Assessment);
			this._assessmentService.SaveMany(assessments);

			// Uses the same save-then-navigate steps as DoGoToFailures; an empty location guid is
			// passed to the gallery along with the assessment guid.
			ShowViewModel<AssessmentGalleryViewModel>(new { userId = App.CurrentUser.Id, assessmentGuid = AssessmentGuid.Value, locationGuid = System.Guid.Empty });
		}
	}
}
