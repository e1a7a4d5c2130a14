/*
 * Base for question view models that wrap one Assessment. The constructor copies its ResultCode,
 * ResultText and Comments into fields, so edits stay off the model until a subclass writes them
 * back. Each setter marks the question Modified, and Modified publishes OnModifiedChanged only
 * when its value actually flips.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public abstract class QuestionBaseViewModel
		: MvxViewModel
	{
		protected Assessment _assessment;
		protected bool _modified;
		protected int _resultCode;
		protected string _resultText;
		protected string _comments;

		IMvxMessenger _messenger;

		public QuestionBaseViewModel(Assessment assessment, IMvxMessenger messenger)
		{
			//Load the data
			_assessment = assessment;
			_modified = false;
			_resultCode = assessment.ResultCode;
			_resultText = assessment.ResultText;
			_comments = assessment.Comments;
			_messenger = messenger;
		}

		public Assessment Assessment
		{
			get
			{
				return _assessment;
			}
		}

		public int? AssessmentId
		{
			get
			{
				// Yields null rather than throwing when no assessment is wrapped.
				var id = _assessment?.AssessmentId;
				return id == null ? null : new int?(id.Value);
			}
		}

		public Guid? AssessmentGuid
		{
			get
			{
				return _assessment == null ? null : new Guid?(_assessment.Guid);
			}
		}

		public int AssessmentTypeId
		{
			get
			{
				return _assessment.AssessmentTypeId;
			}
		}

		public string QuestionLabel
		{
			get
			{
				return _assessment.AssessmentType.Name;
			}
		}

		public QuestionType QuestionType
		{
			get
			{
				return _assessment.AssessmentType.QuestionType;
			}
		}

		public bool Modified
		{
			get
			{
				return _modified;
			}
			set
			{
				// Skipping equal values means OnModifiedChanged is published only on a real flip,
				// not on every edit.
				if (_modified == value)
					return;

				_modified = value;
				RaisePropertyChanged(() => Modified);

				var msg = new OnModifiedChanged(this);
				_messenger.Publish(msg);
			}
		}

		public int ResultCode
		{
			get
			{
				return _resultCode;
			}
			set
			{
				// Unlike ResultText, assigning the same code here, as in Comments, still marks the
				// question modified.
				_resultCode = value;
				Modified = true;
				RaisePropertyChanged(() => ResultCode);
			}
		}

		public string ResultText
		{
			get
			{
				return _resultText;
			}
			set
			{
				if (_resultText == value)
					return;

				_resultText = value;
				Modified = true;
				RaisePropertyChanged(() => ResultText);
			}
		}

		public string Comments
		{
			get
			{
				return _comments;
			}
			set
			{
				_comments = value;
				Modified = true;
				RaisePropertyChanged(() => Comments);
			}
		}

		public override string ToString()
		{
			return QuestionLabel;
		}
	}
}
