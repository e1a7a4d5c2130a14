/*
 * Edits one row of a non-asset table assessment. In a vertical table each question is a child
 * assessment type; in a standard table each question is a column. Init stores the parameters and a
 * default title. Start loads the assessment, loads children or columns on demand, and
 * MakeQuestions builds one AssetQuestionViewModel per child or column. Each question is paired
 * with an existing record or a new Draft record added to VerticalTableAnswers or TableRow. Save
 * copies question values back into those records, saves them in one batch and publishes
 * AssessmentSavedMessage. HasBeenModified and CheckForModifiedQuestions compare each question's
 * Value with its InitialValue, and Save resets InitialValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using System.Collections.ObjectModel;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Windows.Input;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class NonAssetEditViewModel : MvxViewModel
    {
        #region Navigation
        IMvxMessenger _messenger;
        #endregion

        #region Model
        private IUserService _userService;
        private int _userId;
        private IAssessmentService _assessmentService;
        private IAssessmentTableDataService _assessmentTableService;
        private IAutoTextService _autoTextService;
        private ILocationService _locationService;
        /// <summary>
        /// Rebuilt from scratch by MakeQuestions on each Start.
        /// </summary>
        private ObservableCollection<AssetQuestionViewModel> m_questions;
        #endregion

        /// <summary>
        /// Create an Assessment View
        /// </summary>
        /// <param name="assessmentService"></param>
        /// <param name="messenger"></param>
        public NonAssetEditViewModel(
                            IUserService userService,
                            IAssessmentService assessmentService, 
                            IAssessmentTableDataService assessmentTableService,
                            IAutoTextService autoTextService,
                            ILocationService locationService,
                            IMvxMessenger messenger)
        {
            _userService = userService;
            _assessmentService = assessmentService;
            _assessmentTableService = assessmentTableService;
            _autoTextService = autoTextService;
            _locationService = locationService;
            _messenger = messenger;
        }

        private int _rowNo;
        private Guid _assessmentGuid;
        /// <summary>
        /// A fresh identifier made on each Start, separate from the assessment's guid; reset
        /// requests use it to name this view.
        /// </summary>
        public Guid Guid
        {
            get; private set;
        }
        public int SurveyId
        {
            get;set;
        }
        public Assessment Assessment
        {
            get; private set;
        }

        public void Init(int userId, int surveyId, Guid assessmentGuid, int rowNo)
        {
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }
            _userId = App.CurrentUser.Id;
            SurveyId = surveyId;
            _assessmentGuid = assessmentGuid;
            _rowNo = rowNo;

            // Default title; both table builders replace it, so it remains only for other question
            // types.
            _title = Resx.AppResources.NonAssetAssesmentView;
        }

        public override void Start()
        {
            base.Start();
            Assessment = _assessmentService.GetByGuid(_assessmentGuid);
            // A new value on every Start, so a view started twice gets a different identity.
            Guid = Guid.NewGuid();

            // Children or columns are loaded only for the matching question type, and only when
            // they are not loaded yet.
            if ((Assessment.AssessmentType.QuestionType == QuestionType.VerticalTableNonAsset) 
                    && (Assessment.AssessmentType.Children == null) )
            {
                Assessment.AssessmentType.LoadChildren();
            }

            if ((Assessment.AssessmentType.QuestionType == QuestionType.StandardTableNonAsset)
                    && (Assessment.AssessmentType.Columns == null) )
            {
                Assessment.AssessmentType.LoadColumns();
            }
            MakeQuestions();
        }

        /// <summary>
        /// Make a list of AssetQuestionViewModels for the assessment
        /// </summary>
        protected void MakeQuestions()
        {
            m_questions = new ObservableCollection<AssetQuestionViewModel>();

            // For any other question type, no questions are added and the collection stays empty.
            if (Assessment.AssessmentType.QuestionType == QuestionType.VerticalTableNonAsset)
            {
                MakeVerticalTableQuestions();
            }
            else if (Assessment.AssessmentType.QuestionType == QuestionType.StandardTableNonAsset)
            {
                MakeTableRowQuestions();
            }                
        }

        /// <summary>
        /// Fetches the answers already recorded for all child types of this table, limited to this
        /// row instance and survey.
        /// </summary>
        protected void MakeVerticalTableQuestions()
        {
            //find all of the assessments already recorded for the row
            VerticalTableAnswers = _assessmentService.GetAllByAssessmentTypedIdsInstanceAndSurveyId(
                                        Assessment.AssessmentType.Children.Select(at => at.Id), _rowNo, SurveyId);

            //loop through the child questions and create a row / question for each one
            foreach (AssessmentType child in Assessment.AssessmentType.Children)
            {
                //find out whether there's an answer matched to the child question
                Assessment a = VerticalTableAnswers.Where(ans => ans.AssessmentTypeId == child.Id).FirstOrDefault();
                if (a == null)
                {
                    // A child question without an answer gets a draft NotAnswered assessment of
                    // the row (its own guid, instance and location), added to the list so that
                    // Save finds it by guid.
                    a = new Assessment()
                    {
                        Guid = Guid.NewGuid(),
                        AssessmentTypeId = child.Id,
                        LocationGuid = Assessment.LocationGuid,
                        SurveyId = SurveyId,
                        Instance = _rowNo,
                        RecordState = RecordState.Draft,
                        AssessmentResultCode = AssessmentResultCode.NotAnswered
                    };
                    VerticalTableAnswers.Add(a);
                }
                
                // Vertical questions use ColumnId -1 and are matched back by AssessmentGuid. Value
                // and InitialValue start equal, so a freshly built question counts as unmodified.
                m_questions.Add(new AssetQuestionViewModel(_autoTextService, _messenger)
                {
                    AssessmentGuid = a.Guid,
                    AssessmentTypeId = a.AssessmentTypeId,
                    ColumnId = -1,
                    ParentAssessmentTypeId = Assessment.AssessmentType.Id,
                    QuestionText = child.Name,
                    Value = a.ResultText,
                    InitialValue = a.ResultText
                });
                
            }

            // The title names the location the assessment belongs to, looked up by its location
            // guid.
            _title = string.Format(Resx.AppResources.EditVerticalTable, _locationService.GetOneByGuid(Assessment.LocationGuid).Name);
        }

        /// <summary>
        /// Fetches the cells already stored for this assessment and row; a column with no cell gets
        /// a Draft cell whose ColumnNo is the column's Order.
        /// </summary>
        protected void MakeTableRowQuestions()
        {
            //find the table data that is already recorded
            TableRow = _assessmentTableService.GetAllForAssessmentAndRow(Assessment.Guid, _rowNo);

            //list the questions
            foreach (AssessmentTableColumn column in Assessment.AssessmentType.Columns)
            {
                //find out whether there's an answer matched to the child question
                AssessmentTableData atd = TableRow.Where(cell => cell.ColumnHeaderId == column.Id).FirstOrDefault();
                if (atd == null)
                {
                    atd = new AssessmentTableData()
                    {
                        AssessmentGuid = Assessment.Guid,
                        AssessmentTypeId = Assessment.AssessmentType.Id,
                        ColumnHeaderId = column.Id,
                        ColumnNo = column.Order,
                        RowNo = _rowNo,
                        RecordState = RecordState.Draft
                    };
                    TableRow.Add(atd);
                }

                // No AssessmentGuid is set; Save finds each cell by ColumnId, so each column id
                // must appear once in the row for values to land in the right cell.
                m_questions.Add(new AssetQuestionViewModel(_autoTextService, _messenger)
                {
                    ColumnId = column.Id,
                    ParentAssessmentTypeId = Assessment.AssessmentType.Id,
                    QuestionText = column.Name,
                    Value = atd.Data,
                    InitialValue = atd.Data,
                    IsLocation  = false
                });

            }

            // The title uses Name, so an assessment without a type shows the Unknown text.
            _title = string.Format(Resx.AppResources.EditRow, this.Name);
        }

        public ObservableCollection<AssetQuestionViewModel> Questions
        {
            get { return m_questions; }
            set
            {
                m_questions = value;
                RaisePropertyChanged(() => Questions);
            }
        }

        /// <summary>
        /// Has any data been modified?
        /// </summary>
        public bool HasBeenModified
        {
            get
            {
                // Stops at the first question whose Value differs from InitialValue. String
                // comparison means null and an empty string differ, so clearing a question that
                // started as null counts as a change.
                foreach (AssetQuestionViewModel qvm in Questions)
                {
                    if (qvm.Value != qvm.InitialValue)
                        return true;
                }
                return false;
            }
        }

        #region Call back methods for the view model commands
        /// <summary>
        /// Vertical Table Rows
        /// </summary>
        public List<Assessment> VerticalTableAnswers { get; set; }

        /// <summary>
        /// Standard table columns
        /// </summary>
        public List<AssessmentTableData> TableRow { get; set; }

        /// <summary>
        /// Name of the Assessment Type
        /// </summary>
        public string Name
        {
            get
            {
                // Falls back to the Unknown text followed by "!" when the assessment or its type
                // is missing.
                if ((Assessment==null) || (Assessment.AssessmentType==null))
                    return Resx.AppResources.Unknown + "!";
                else
                    return Assessment.AssessmentType.Name;
            }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
        }

        MvxCommand m_resetCommand;
        public ICommand ResetCommand
        {
            get
            {
                m_resetCommand = m_resetCommand ?? new MvxCommand(ResetRequest);
                return m_resetCommand;
            }
        }
        /// <summary>
        /// Nothing is cleared here; the request carries this view's Guid, and clearing happens in
        /// Reset when it is called.
        /// </summary>
        private void ResetRequest()
        {
            AssessmentResetRequestMessage msg = new AssessmentResetRequestMessage(this);
            msg.AssetAssessmentViewModelGuid = Guid;
            _messenger.Publish<AssessmentResetRequestMessage>(msg);
        }

        /// <summary>
        /// Clear the values of all of the questions
        /// </summary>
        public void Reset()
        {
            // Every question is set to an empty string; InitialValue is left alone, so the cleared
            // questions count as modified until Save.
            foreach (AssetQuestionViewModel qvm in Questions)
            {
                qvm.Value = string.Empty;
            }
            RaisePropertyChanged(() => Questions);
        }
             
        /// <summary>
        /// Save the assessment
        /// </summary>
        private void Save()
        {
            // Each value goes into ResultText. Null or empty gives NotAnswered and any other text
            // gives Yes; for example "12" is saved as Yes with ResultText "12".
            if (Assessment.AssessmentType.QuestionType == QuestionType.VerticalTableNonAsset)
            {
                //update fields on the assessment objects
                foreach (AssetQuestionViewModel qu in Questions)
                {
                    qu.InitialValue = qu.Value;      //permit multiple times to save during edit!
                    // Found by guid. Drafts added during MakeVerticalTableQuestions are in the
                    // list, so each question has a record.
                    Assessment ass = this.VerticalTableAnswers.Find(a => a.Guid == qu.AssessmentGuid);
                    ass.ResultText = qu.Value;
                    if ((qu.Value == null) || (qu.Value == string.Empty))
                        ass.AssessmentResultCode = AssessmentResultCode.NotAnswered;
                    else
                        ass.AssessmentResultCode = AssessmentResultCode.Yes;
                }
                // The whole list is saved, including answers whose values did not change.
                _assessmentService.SaveMany(VerticalTableAnswers);
            }
            else if (Assessment.AssessmentType.QuestionType == QuestionType.StandardTableNonAsset)
            {
                foreach (AssetQuestionViewModel qu in Questions)
                {
                    qu.InitialValue = qu.Value;      //permit multiple times to save during edit!
                    // The cell is found by column id and takes the question's value as its Data.
                    AssessmentTableData atd = this.TableRow.Find(a => a.ColumnHeaderId == qu.ColumnId);
                    atd.Data = qu.Value;
                }
                // Saves every cell of the row, including unchanged and draft cells.
                _assessmentTableService.SaveMany(TableRow);
            }

            // Published after either branch, and also for other question types where nothing was
            // saved.
            _messenger.Publish(new AssessmentSavedMessage(this));
        }

        MvxCommand m_saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                m_saveCommand = m_saveCommand ?? new MvxCommand(Save);
                return m_saveCommand;
            }
        }

        /// <summary>
        /// Acts only when the assessment is New; otherwise nothing is deleted and false is
        /// returned. Standard tables pass the row number to the service, while vertical tables pass
        /// only the assessment. The count change is published and the view closed even for another
        /// question type.
        /// </summary>
        public bool DeleteAssessment()
        {
            bool deleted = false;
            if (Assessment.RecordState == RecordState.New)
            {
                if (Assessment.AssessmentType.QuestionType == QuestionType.StandardTableNonAsset)
                {
                    _assessmentService.DeleteStandardTableNonAsset(Assessment, _rowNo);
                } 
                else if (Assessment.AssessmentType.QuestionType == QuestionType.VerticalTableNonAsset)
                {
                    _assessmentService.DeleteVerticalTableNonAsset(Assessment);
                }

                //publish the count change to the failure view
                AssessmentCountChangedMessage msg = new AssessmentCountChangedMessage(this);
                msg.Deleted = true;
                _messenger.Publish<AssessmentCountChangedMessage>(msg);
                
                //close the view
                deleted = true;
                Close(this);
            }
            return deleted;
        }

        /// <summary>
        /// Check on exit whether there are unsaved changes!
        /// </summary>
        public int CheckForModifiedQuestions()
        {
            //do we need to ask the user about saving any changes on the about view?
            int changesCount = 0;
            // Counts every changed question instead of stopping at the first; for example, three
            // questions with two edited returns 2.
            foreach (AssetQuestionViewModel qvm in this.m_questions)
            {
                if (qvm.InitialValue != qvm.Value)
                    changesCount++;
            }
            return changesCount;
        }

        #endregion
    }
}
