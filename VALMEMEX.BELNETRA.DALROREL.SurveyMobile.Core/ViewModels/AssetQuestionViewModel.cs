/*
 * Holds one question's text and answer for data binding, plus commands that publish messenger
 * messages. Value raises a change notification, while InitialValue is a plain property the owning
 * assessment uses for change tracking. ShowAutoTextCommand loads suggestion texts once, choosing
 * the lookup by whether AssessmentTypeId is positive. QuestionClickedCommand publishes the
 * question's Id.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class AssetQuestionViewModel : MvxViewModel
	{
		public Guid AssessmentGuid { get; set; }

		public string QuestionText { get; set; }

		private string m_value;
		public string Value
		{
			get
			{
				return m_value;
			}
			set
			{
				m_value = value;
				RaisePropertyChanged(() => Value);
			}
		}

		/// <summary>
		/// Type 12 gives "ID12XX". Type 0 with column 7 gives "ID7XX", and a vertical question with
		/// type 0 would give "ID-1XX".
		/// </summary>
		public string Id { get { if (AssessmentTypeId > 0) { return "ID" + AssessmentTypeId.ToString() + "XX"; }
								else { return "ID" + ColumnId.ToString() + "XX"; } } }
		public string InitialValue { get; set; }
		public int ParentAssessmentTypeId { get; set; }
		public int ColumnId { get; set; }
		public int AssessmentTypeId { get; set; }

		public bool IsLocation { get; set; }
		/// <summary>
		/// Always the inverse of IsLocation.
		/// </summary>
		public bool AllowEdit { get { return !IsLocation; } }

		private MvxCommand _showAutoTextCommand;
		public ICommand ShowAutoTextCommand
		{
			get
			{
				_showAutoTextCommand = _showAutoTextCommand ?? new MvxCommand(ShowAutoText);
				return _showAutoTextCommand;
			}
		}

		private MvxCommand _questionClickedCommand;
		public ICommand QuestionClickedCommand
		{
			get
			{
				_questionClickedCommand = _questionClickedCommand ?? new MvxCommand(QuestionClicked);
				return _questionClickedCommand;
			}
		}

		/// <summary>
		/// Filled on the first ShowAutoText call and reused afterwards without reloading.
		/// </summary>
		private List<AutoText> AutoTexts { get; set; }

		private IMvxMessenger _messenger;
		private IAutoTextService _autoTextService;

		public AssetQuestionViewModel(IAutoTextService autoTextService, IMvxMessenger messenger)
		{
			_autoTextService = autoTextService;
			_messenger = messenger;
		}

		private void ShowAutoText()
		{
			// Location questions publish nothing.
			if(!IsLocation)
			{
				if (AutoTexts == null)
				{
					if (AssessmentTypeId > 0) { AutoTexts = _autoTextService.GetAllByAssessmentTypeIds(new int[] { AssessmentTypeId }).ToList(); }
					else { AutoTexts = _autoTextService.GetAllByAssessmentTableColumnIds(new int[] { ColumnId }).ToList(); }
				}
				// AutoTexts is passed as a deferred Select over the cached list. The instance is
				// sent both as the sender and as AssetQuestionViewModel, so a receiver can write
				// the chosen text back to Value.
				_messenger.Publish(new ShowAssetAssessmentQuestionAutoTextMessage(this) { AutoTexts = AutoTexts.Select(at => at.Text), AssetQuestionViewModel = this });
			}
		}

		private void QuestionClicked()
		{
			_messenger.Publish(new QuestionClickedMessage(this) { Id = Id });
		}
	}
}
