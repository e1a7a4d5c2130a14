/*
 * Builds the editable question list for one assessment of one asset and writes the edits back. The
 * constructor caches the current user and loads the assessment type's children or columns if they
 * are missing. MakeQuestions then fills Questions from vertical-table answers or standard-table
 * row cells, creating any missing records in memory. Save copies each question's Value into its
 * matching record, persists the whole list through the resolved service and publishes
 * AssessmentSavedMessage. ResetCommand only publishes a reset request tagged with this instance's
 * Guid.
 */
using AutoMapper;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class AssetAssessmentViewModel : MvxNotifyPropertyChanged
    {
		private IMvxMessenger _messenger;

		private ObservableCollection<AssetQuestionViewModel> m_questions;
		public ObservableCollection<AssetQuestionViewModel> Questions
		{
			get
			{
				return m_questions;
			}
			set
			{
				m_questions = value;
				RaisePropertyChanged(() => Questions);
			}
		}

		/// <summary>
		/// Stops at the first question whose Value differs from its InitialValue by string
		/// equality. An empty list yields false.
		/// </summary>
		public bool HasBeenModified
		{
			get
			{
				foreach (var question in Questions)
				{
					if(question.Value != question.InitialValue)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// A fresh Guid is made for each instance, so a reset request can be traced back to the
		/// view model that sent it.
		/// </summary>
		public Guid Guid { get; private set; }
		public int SurveyId { get; set; }
		public Assessment Assessment { get; private set; }
		public AssessmentType AssessmentType { get; private set; }
		public Asset Asset { get; private set; }

		private int _userId;

		public List<Assessment> VerticalTableAnswers { get; set; }
		public List<AssessmentTableData> TableRow { get; set; }

		/// <summary>
		/// For example, asset identifier "A1" and type name "Roof" give "A1: Roof".
		/// </summary>
		public string Name { get { return string.Format("{0}: {1}", Asset.AssetIdentifier, AssessmentType.Name); } }

		private MvxCommand m_resetCommand;
		public ICommand ResetCommand
		{
			get
			{
				m_resetCommand = m_resetCommand ?? new MvxCommand(ResetRequest);
				return m_resetCommand;
			}
		}

		/// <summary>
		/// Changes no question values itself. Blanking happens only when something calls Reset.
		/// </summary>
		private void ResetRequest()
		{
			var assessmentResetRequestMessage = new AssessmentResetRequestMessage(this);
			assessmentResetRequestMessage.AssetAssessmentViewModelGuid = Guid;
			_messenger.Publish(assessmentResetRequestMessage);
		}

		private MvxCommand m_saveCommand;
		public ICommand SaveCommand
		{
			get
			{
				m_saveCommand = m_saveCommand ?? new MvxCommand(Save);
				return m_saveCommand;
			}
		}

		public AssetAssessmentViewModel(int userId, int surveyId, IUserService userService, Assessment assessment, Asset asset, IMvxMessenger messenger)
		{
			// The user is loaded only when none is cached app-wide. _userId is always taken from
			// App.CurrentUser, so it can differ from the userId argument.
			if(App.CurrentUser == null)
			{
				App.CurrentUser = userService.GetOneById(userId);
			}
			_userId = App.CurrentUser.Id;
			SurveyId = surveyId;
			Assessment = assessment;
			AssessmentType = assessment.AssessmentType ?? assessment.LoadAssessmentType(); 
			Asset = asset;
			_messenger = messenger;
			Guid = Guid.NewGuid();

			// Children and Columns must be present before MakeQuestions iterates them.
			if(AssessmentType.QuestionType == QuestionType.VerticalTable && AssessmentType.Children == null)
			{
				AssessmentType.LoadChildren();
			}

			if (AssessmentType.QuestionType == QuestionType.StandardTable && AssessmentType.Columns == null)
			{
				AssessmentType.LoadColumns();
			}

			MakeQuestions();
		}

		protected void MakeQuestions()
		{
			// Assigns the field rather than the property, so no change notification is raised. A
			// question type other than the two tables leaves the list empty.
			m_questions = new ObservableCollection<AssetQuestionViewModel>();

			if (AssessmentType.QuestionType == QuestionType.VerticalTable)
			{
				MakeVerticalTableQuestions();
			}
			else if (AssessmentType.QuestionType == QuestionType.StandardTable)
			{
				MakeTableRowQuestions();
			}
		}

		protected void MakeVerticalTableQuestions()
		{
			// One query fetches the stored answers for every child type that share this
			// assessment's Instance and survey.
			VerticalTableAnswers = Mvx.Resolve<IAssessmentService>().GetAllByAssessmentTypedIdsInstanceAndSurveyId(AssessmentType.Children.Select(at => at.Id), Assessment.Instance, SurveyId);

			foreach (var child in AssessmentType.Children)
			{
				// If several answers share a child type, the first one is used.
				var assessment = VerticalTableAnswers.Where(a => a.AssessmentTypeId == child.Id).FirstOrDefault();

				// A child with no stored answer gets a new draft marked NotAnswered (its own guid,
				// the instance and location of the table), added to the list so Save persists it
				// with the rest.
				if(assessment == null)
				{
					assessment = new Assessment()
					{
						Guid = Guid.NewGuid(),
						AssessmentTypeId = child.Id,
						LocationGuid = Assessment.LocationGuid,
						SurveyId = SurveyId,
						Instance = Assessment.Instance,
						RecordState = RecordState.Draft,
						AssessmentResultCode = AssessmentResultCode.NotAnswered
					};

					VerticalTableAnswers.Add(assessment);
				}

				// ColumnId -1 together with a positive AssessmentTypeId makes the question's Id
				// and auto-text lookup use the child type.
				m_questions.Add(new AssetQuestionViewModel(Mvx.Resolve<IAutoTextService>(), Mvx.Resolve<IMvxMessenger>())
				{
					AssessmentGuid = assessment.Guid,
					AssessmentTypeId = assessment.AssessmentTypeId,
					ColumnId = -1,
					ParentAssessmentTypeId = AssessmentType.Id,
					QuestionText = child.Name,
					Value = assessment.ResultText,
					InitialValue = assessment.ResultText
				});
			}
		}

		protected void MakeTableRowQuestions()
		{
			var assessmentTableDataService = Mvx.Resolve<IAssessmentTableDataService>();
			var assessmentService = Mvx.Resolve<IAssessmentService>();
			var locationService = Mvx.Resolve<ILocationService>();

			TableRow = assessmentTableDataService.GetAllForAssessmentAndAsset(Assessment.Guid, Asset.Guid);

			// When the asset has no row yet, AddTableRow creates one and the row is read again so
			// the new cells are included.
			if(TableRow.Count == 0)
			{
				Location location = locationService.GetOneByGuid(Asset.LocationGuid);
				assessmentService.AddTableRow(SurveyId, AssessmentType, Asset, location);
				TableRow = assessmentTableDataService.GetAllForAssessmentAndAsset(Assessment.Guid, Asset.Guid);
			}

			foreach (var column in AssessmentType.Columns)
			{
				// Location and asset columns produce no question, so they cannot be edited or
				// saved here.
				if(!column.IsLocation && !column.IsAsset)
				{
					var tableData = TableRow.Where(atd => atd.ColumnHeaderId == column.Id).FirstOrDefault();

					// A missing cell is created in memory with state New and RowNo -1. It is added
					// to TableRow so that SaveMany persists it.
					if(tableData == null)
					{
						tableData = new AssessmentTableData()
						{
							AssessmentGuid = Assessment.Guid,
							AssessmentTypeId = AssessmentType.Id,
							ColumnHeaderId = column.Id,
							ColumnNo = column.Order,
							RowNo = -1,
							AssetGuid = Asset.Guid,
							RecordState = RecordState.New,
							Guid = Guid.NewGuid()
						};

						TableRow.Add(tableData);
					}

					// AssessmentTypeId stays 0 here, so the question's Id and auto-text lookup
					// fall back to ColumnId.
					m_questions.Add(new AssetQuestionViewModel(Mvx.Resolve<IAutoTextService>(), Mvx.Resolve<IMvxMessenger>())
					{
						ColumnId = column.Id,
						ParentAssessmentTypeId = AssessmentType.Id,
						QuestionText = column.Name,
						Value = tableData.Data,
						InitialValue = tableData.Data
					});
				}
			}
		}

		/// <summary>
		/// InitialValue is left untouched, so after a reset HasBeenModified is true for any
		/// question that started non-empty.
		/// </summary>
		public void Reset()
		{
			foreach (var question in Questions)
			{
				question.Value = string.Empty;
			}
			RaisePropertyChanged(() => Questions);
		}

		private void Save()
		{
			if(AssessmentType.QuestionType == QuestionType.VerticalTable)
			{
				foreach (var qu in Questions)
				{
					// InitialValue is updated before the records are persisted, so HasBeenModified
					// reports false once the save completes.
					qu.InitialValue = qu.Value;
					Assessment vta = VerticalTableAnswers.Find(a => a.Guid == qu.AssessmentGuid);
					vta.ResultText = qu.Value;
					// Null or empty gives NotAnswered. Any other text, including whitespace, gives
					// Yes.
					if(qu.Value ==null || qu.Value == string.Empty)
					{
						vta.AssessmentResultCode = AssessmentResultCode.NotAnswered;
					}
					else
					{
						vta.AssessmentResultCode = AssessmentResultCode.Yes;
					}
				}

				Mvx.Resolve<IAssessmentService>().SaveMany(VerticalTableAnswers);
			}
			else if(AssessmentType.QuestionType == QuestionType.StandardTable)
			{
				foreach (var qu in Questions)
				{
					qu.InitialValue = qu.Value;
					// Cells are matched by column header id, and each question came from a
					// distinct column.
					TableRow.Find(atd => atd.ColumnHeaderId == qu.ColumnId).Data = qu.Value;
				}

				Mvx.Resolve<IAssessmentTableDataService>().SaveMany(TableRow);
			}			

			// Published for every question type, including types where nothing was saved.
			_messenger.Publish(new AssessmentSavedMessage(this));
		}
	}
}
