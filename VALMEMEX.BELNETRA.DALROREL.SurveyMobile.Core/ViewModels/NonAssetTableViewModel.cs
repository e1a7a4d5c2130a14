/*
 * Lists the rows of one non-asset table question and lets the user open or add rows. Navigation
 * calls Init with the user, survey and question guid, then Start loads the survey and calls
 * RefreshRows. RefreshRows reloads the question and rebuilds Rows in one of two ways, by question
 * type: standard tables from stored cell data, vertical tables from numbered instances and their
 * child answers. Opening or adding a row goes to another screen and subscribes to messenger
 * messages whose handlers call RefreshRows again. UnsubscribeAllMessages releases those
 * subscriptions.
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
    public class NonAssetTableViewModel : MvxViewModel
    {
        private IAssessmentService _assessmentService;
        private IAssessmentTypeService _assessmentTypeService;
        private IAssessmentTableDataService _assessmentTableService;
        private IAssessmentTableColumnsService _assessmentTableColumnService;
        private IAssetService _assetService;
        private IAssetAssessmentAssignService _assetAssessmentService;
        private ILocationService _locationService;
        private ISurveyService _surveyService;
        private IUserService _userService;

        private int _userId;
        private int _surveyId;
        private Guid _assessmentGuid;
        /// <summary>
        /// Reloaded by every RefreshRows, so Title and the row builders see the latest stored
        /// question; it is null until Start runs.
        /// </summary>
        private Assessment _question;
        private Survey _survey;

        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _assessmentSavedToken;
        private MvxSubscriptionToken _assessmentCountChangedToken;

        /// <summary>
        /// Replaced with a new list on each rebuild; the setter raises no change notification, so
        /// the builders call RaisePropertyChanged themselves.
        /// </summary>
        private List<NonAssetTableRowViewModel> _rows;
        public List<NonAssetTableRowViewModel> Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }

        NonAssetTableRowViewModel _selectedRow;
        public NonAssetTableRowViewModel SelectedRow
        {
            get { return _selectedRow; }
            set { _selectedRow = value; }
        }

        /// <summary>
        /// Falls back to a generic resource title until the question is loaded, then shows the
        /// question type's name.
        /// </summary>
        public String Title {
            get {
                if (_question == null) { return Resx.AppResources.NonAssetTable; }
                else { return _question.AssessmentType.Name; }
            }
        }

        public NonAssetTableViewModel(IAssessmentService assessmentService, IAssessmentTypeService assessmentTypeService,
            IAssessmentTableDataService assessmentTableService, IAssessmentTableColumnsService assessmentTableColumnService,
            IAssetService assetService, IAssetAssessmentAssignService assetAssessmentService, ISurveyService surveyService, 
            ILocationService locationService, IUserService userService, IMvxMessenger messenger)

        {
            _assessmentService = assessmentService;
            _assessmentTypeService = assessmentTypeService;
            _assessmentTableService = assessmentTableService;
            _assessmentTableColumnService = assessmentTableColumnService;
            _assetService = assetService;
            _assetAssessmentService = assetAssessmentService;
            _userService = userService;
            _locationService = locationService;
            _surveyService = surveyService;
            _messenger = messenger;
        }

        /// <summary>
        /// Takes the navigation parameters. App.CurrentUser is shared app-wide and only loaded when
        /// absent, so _userId comes from whoever is already current, which may not be the passed
        /// userId.
        /// </summary>
        public void Init(int userId, int surveyId, Guid assessmentGuid)
        {
            if (App.CurrentUser == null) { App.CurrentUser = _userService.GetOneById(userId); }
            _userId = App.CurrentUser.Id;

            _surveyId = surveyId;
            _assessmentGuid = assessmentGuid;
        }

        /// <summary>
        /// Runs after Init, so the ids it reads are already set; the user check repeats Init's in
        /// case the shared user was cleared in between.
        /// </summary>
        public override void Start()
        {
            base.Start();

            if (App.CurrentUser == null) { App.CurrentUser = _userService.GetOneById(_userId); }
            _survey = _surveyService.GetOneById(_surveyId);

            RefreshRows();
        }

        /// <summary>
        /// Builds one row per run of cells sharing a RowNo. A new row starts only when RowNo
        /// differs from the previous cell, so cells must arrive ordered by row. Example: cells (1,
        /// Location, "Hall"), (1, Width, ""), (2, Location, "Yard") give a row "Hall" with Data
        /// ["Width: ?"] and a row "Yard" with empty Data.
        /// </summary>
        private void PopulateNonAssetRowsForStandardTable()
        {
            List<AssessmentTableData> assessmentTableData = _assessmentTableService.GetAllForAssessment(_question.Guid);
            _rows = new List<NonAssetTableRowViewModel>();

            if (assessmentTableData.Count > 0)
            {
                // Column definitions for this question's type; each cell's ColumnHeaderId must
                // match one of them or First throws.
                List<AssessmentTableColumn> assessmentTableColumns = _assessmentTableColumnService.GetAllForAssessmentTypeIds(new int[] { _question.AssessmentTypeId });
                NonAssetTableRowViewModel currentRow = null;
                AssessmentTableColumn currentCol;
                int currentRowNo = 0;

                foreach (AssessmentTableData tableCell in assessmentTableData)
                {
                    currentCol = assessmentTableColumns.Where(col => col.Id == tableCell.ColumnHeaderId).First();

                    if (currentRowNo != tableCell.RowNo)
                    // Need to start a new row
                    {
                        currentRow = new NonAssetTableRowViewModel();
                        currentRow.Row = tableCell.RowNo;
                        currentRow.AssessmentGuid = _question.Guid;
                        currentRow.CanEdit = true;
                        _rows.Add(currentRow);

                        currentRowNo = tableCell.RowNo;
                    }

                    // A location column names the row instead of adding a data entry; if a row has
                    // several location cells, the last one wins.
                    if (currentCol.IsLocation)
                    {
                        currentRow.LocationName = tableCell.Data;
                    }
                    else // Data or DropDown Cell
                    {
                        String cellValue = tableCell.Data;
                        // Empty answers show as "?" so an unanswered column still appears in the
                        // row summary.
                        if (String.IsNullOrEmpty(cellValue)) {
                            cellValue = "?";
                        }

                        currentRow.Data.Add(String.Format("{0}: {1}", currentCol.Name, cellValue));
                    }
                }
            }

            RaisePropertyChanged(() => Rows);
        }

        /// <summary>
        /// Builds one row per instance of the question's type in this survey, ordered by instance
        /// number. Each row lists that instance's answers to the child question types as Q1, Q2 and
        /// so on. A row whose location can't be found shows as unknown and can't be opened.
        /// </summary>
        private void PopulateNonAssetRowsForVerticalTable()
        {
            List<Assessment> listOfOneRow;
            NonAssetTableRowViewModel row;

            // Used below to decide whether instance 1 is listed at all.
            var addPlantFixtureAnswered = _assessmentService.IsFirstInstanceOfVerticalTableNonAssetAnswered(_question);

            var child_types = _assessmentTypeService.GetAllByParentId(_question.AssessmentTypeId);
            var child_type_arr = child_types.Select(ast => ast.Id).ToArray();
            List<Assessment> instances = _assessmentService.GetAllByAssessmentTypedIdsAndSurveyId(new int[] { _question.AssessmentTypeId }, _surveyId)
                .OrderBy(ins => ins.Instance).ToList();

            _rows = new List<NonAssetTableRowViewModel>(instances.Count);

            foreach (Assessment instRow in instances)
            {
                row = new NonAssetTableRowViewModel();
                row.Row = instRow.Instance;
                row.AssessmentGuid = instRow.Guid;

                Location location = _locationService.FindByGuid(instRow.LocationGuid);
                if (location == null)
                {
                    row.LocationName = Resx.AppResources.UnknownLocation;
                    row.CanEdit = false;
                }
                else
                {
                    row.LocationName = location.Name;
                    row.CanEdit = true;
                }

                // Child assessments for this instance. Their AssessmentType is attached from
                // child_types so the sort below can read Order.
                listOfOneRow = _assessmentService.GetAllByAssessmentTypedIdsInstanceAndSurveyId(child_type_arr, instRow.Instance, _surveyId);
                foreach (Assessment question in listOfOneRow)
                {
                    question.AssessmentType = child_types.Where(ast => ast.Id == question.AssessmentTypeId).First();
                }

                // All entries here share one instance, so ThenBy on Order sets the question
                // sequence.
                listOfOneRow = listOfOneRow
                    .OrderBy(ins => ins.Instance).ThenBy(asmt => asmt.AssessmentType.Order)
                    .ToList();

                // Numbering follows sorted position, not a stored number: children with Orders 5,
                // 2, 9 become Q1 (Order 2), Q2 (5), Q3 (9).
                int qno = 1;
                foreach (Assessment question in listOfOneRow)
                {
                    String resultText = question.ResultText;
                    if (String.IsNullOrEmpty(resultText)) { resultText = "?"; }
                    row.Data.Add(String.Format("Q{0}: {1}", qno, resultText));
                    qno++;
                }

                // Instance 1 is listed only once the service reports it answered; instances 2 and
                // above are always listed.
                if (instRow.Instance > 1 | addPlantFixtureAnswered)
                {
                    _rows.Add(row);
                }
            }
            RaisePropertyChanged(() => Rows);
        }

        private ICommand _rowClicked;
        /// <summary>
        /// Created on first read and then reused, so bindings always get the same command object.
        /// </summary>
        public ICommand RowClickedCommand
        {
            get
            {
                _rowClicked = _rowClicked ?? new MvxCommand(RowClicked);
                return _rowClicked;
            }
        }

        /// <summary>
        /// Opens the edit screen only for editable rows, passing the row's guid and Row number. It
        /// then subscribes so that a save or a change in row count rebuilds the table.
        /// </summary>
        private void RowClicked()
        {
            if (SelectedRow.CanEdit)
            {
                ShowViewModel<NonAssetEditViewModel>(new { userId = _userId, surveyId = _surveyId, assessmentGuid = SelectedRow.AssessmentGuid, rowNo = SelectedRow.Row });

                _assessmentSavedToken = _messenger.Subscribe<AssessmentSavedMessage>(this.OnAssessmentSaved);
                _assessmentCountChangedToken = _messenger.Subscribe<AssessmentCountChangedMessage>(this.OnAssessmentCountChanged);
            }
        }

        /// <summary>
        /// For standard tables, the service first creates a new row number, then the edit screen
        /// opens on that row using the table question's guid. The table rebuilds at once so the new
        /// row appears, and listeners are told the count grew. For vertical tables, a separate add
        /// screen creates the instance, and the count-changed subscription rebuilds the table when
        /// that screen reports back. Other question types do nothing.
        /// </summary>
        public void AddRow()
        {
            if (_question.AssessmentType.QuestionType == QuestionType.StandardTableNonAsset)
            {
                int newRow = _assessmentService.AddNonAssetTableRow(_surveyId, _question.AssessmentType);
                ShowViewModel<NonAssetEditViewModel>(new { userId = _userId, surveyId = _surveyId, assessmentGuid = _assessmentGuid, rowNo = newRow });

                RefreshRows();

                _messenger.Publish<AssessmentCountChangedMessage>(new AssessmentCountChangedMessage(this) { Deleted = false });

                _assessmentSavedToken = _messenger.Subscribe<AssessmentSavedMessage>(this.OnAssessmentSaved);
            }
            else if (_question.AssessmentType.QuestionType == QuestionType.VerticalTableNonAsset)
            {
                ShowViewModel<AddPlantFixtureViewModel>(new { userId = _userId, surveyId = _surveyId, assessmentGuid = _assessmentGuid });

                _assessmentCountChangedToken = _messenger.Subscribe<AssessmentCountChangedMessage>(this.OnAssessmentCountChanged);
            }
        }

        /// <summary>
        /// Both message handlers ignore the message contents and rebuild the whole table.
        /// </summary>
        private void OnAssessmentCountChanged(AssessmentCountChangedMessage message)
        {
            this.RefreshRows();
        }

        private void OnAssessmentSaved(AssessmentSavedMessage message)
        {
            this.RefreshRows();
        }

        /// <summary>
        /// Re-reads the question by guid each time; question types other than the two table kinds
        /// leave Rows as they were.
        /// </summary>
        private void RefreshRows()
        {
            _question = _assessmentService.GetByGuid(_assessmentGuid);

            if (_question.AssessmentType.QuestionType == QuestionType.StandardTableNonAsset)
            {
                PopulateNonAssetRowsForStandardTable();
            }
            else if (_question.AssessmentType.QuestionType == QuestionType.VerticalTableNonAsset)
            {
                PopulateNonAssetRowsForVerticalTable();
            }
        }

        /// <summary>
        /// The null checks cover subscriptions never made because no row was opened or added.
        /// </summary>
        public void UnsubscribeAllMessages()
        {
            if (_assessmentSavedToken != null) { _messenger.Unsubscribe<AssessmentSavedMessage>(_assessmentSavedToken); }
            if (_assessmentCountChangedToken != null) { _messenger.Unsubscribe<AssessmentCountChangedMessage>(_assessmentCountChangedToken); }
        }
    }

    /// <summary>
    /// One displayed row: its location name is the title, and its "label: value" entries are joined
    /// with ", " for the summary line.
    /// </summary>
    public class NonAssetTableRowViewModel : MvxViewModel
    {
        public NonAssetTableRowViewModel()
        {
            this.Data = new List<String>();
        }

        public Guid AssessmentGuid { get; set; }
        public String LocationName { get; set; }
        public List<String> Data { get; set; }
        /// <summary>
        /// Row number for standard tables, or instance number for vertical tables; passed to the
        /// edit screen as rowNo.
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// False for vertical rows whose location is missing, and RowClicked then ignores the row.
        /// </summary>
        public bool CanEdit { get; set; }

        public String DisplayName
        {
            get { return this.LocationName; }
        }

        public String DataString
        {
            get { return String.Join(", ", this.Data); }
        }

        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
