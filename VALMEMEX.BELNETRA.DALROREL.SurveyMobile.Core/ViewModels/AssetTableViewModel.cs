using System;
using System.Collections.Generic;
using System.Linq;

using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	/// <summary>
	/// View model for asset table
	/// </summary>
	public class AssetTableViewModel : MvxViewModel
	{
		#region Private fields

		//services
		private IAssessmentService _assessmentService;
		private IAssessmentTypeService _assessmentTypeService;
		private IAssessmentTableDataService _assessmentTableService;
		private IAssessmentTableColumnsService _assessmentTableColumnService;
		private IAssetService _assetService;
		private IAssetAssessmentAssignService _assetAssessmentService;
		private ISurveyService _surveyService;
		private IUserService _userService;

		//navigatation and initialization data
		private int _userId;
		private int _surveyId;
		private Guid _assessmentGuid;
		private Assessment _question;
		private Survey _survey;
		private int _badAssets = 0;

		//in-app messaging
		private IMvxMessenger _messenger;
		private MvxSubscriptionToken _assessmentSavedToken;
		private MvxSubscriptionToken _assessmentCountChangedToken;

		//binding properties
		private List<AssetTableRowViewModel> _assetRows;
		private AssetTableRowViewModel _selectedAssetRow;

		//view commands
		private MvxCommand _assetRowClicked;

		#endregion

		#region Public properties

		/// <summary>
		/// Row data for the asset table
		/// </summary>
		public List<AssetTableRowViewModel> AssetRows
		{
			get { return _assetRows; }
			set { _assetRows = value; }
		}

		/// <summary>
		/// The currently selected row in the asset table
		/// </summary>
		public AssetTableRowViewModel SelectedAssetRow
		{
			get { return _selectedAssetRow; }
			set { _selectedAssetRow = value; }
		}

		/// <summary>
		/// Title label text.
		/// </summary>
		public string Title { 
			get 
			{
				if (_question == null)
					return AppResources.AssetTable;
				else
					return _question.AssessmentType.Name;
			} 
		}

		/// <summary>
		/// Controls if Bad Assets are displayed in their own category
		/// </summary>
		public int BadAssetsCount { get { return _badAssets; } }

		/// <summary>
		/// Controls if Status buttons are shown
		/// </summary>
		public bool PartiallyCheckedOutSurvey { 
			get 
			{
				if(_survey == null)
					return false;
				else
					return _survey.PartialCheckout; 
			} 
		}

		#endregion

		#region Construction

		public AssetTableViewModel(IAssessmentService assessmentService,
								   IAssessmentTypeService assessmentTypeService,
								   IAssessmentTableDataService assessmentTableService,
								   IAssessmentTableColumnsService assessmentTableColumnService,
			                       IAssetService assetService,
								   IAssetAssessmentAssignService assetAssessmentService,
			                       ISurveyService surveyService,
			                       IUserService userService,
		                           IMvxMessenger messenger)
		{
			_assessmentService = assessmentService;
			_assessmentTypeService = assessmentTypeService;
			_assessmentTableService = assessmentTableService;
			_assessmentTableColumnService = assessmentTableColumnService;
			_assetService = assetService;
			_assetAssessmentService = assetAssessmentService;
			_userService = userService;
			_surveyService = surveyService;
			_messenger = messenger;
		}

		public void Init (int userId, int surveyId, Guid assessmentGuid)
		{
			// The current user is loaded only once per app run; later ids passed in are ignored if
			// a user is already set.
			if (App.CurrentUser == null)
				App.CurrentUser = _userService.GetOneById (userId);
			
			_userId = App.CurrentUser.Id;
			_surveyId = surveyId;
			_assessmentGuid = assessmentGuid;
			// Reset so a reused instance does not show a count from an earlier question.
			_badAssets = 0;
		}

		#endregion

		public override void Start()
		{
			base.Start();

			// Covers a restart where the static user was cleared between Init and Start.
			if (App.CurrentUser == null)
				App.CurrentUser = _userService.GetOneById(_userId);
			
			_survey = _surveyService.GetOneById (_surveyId);
			// _question must be found before RefreshAssets, which reads its AssessmentType without
			// a null check.
			_question = _assessmentService.GetByGuid(_assessmentGuid);

			RefreshAssets();
		}

		/// <summary>
		/// Sets up the standard table asset row list view
		/// </summary>
		private void PopulateAssetRowsForStandardTable ()
		{
			// Rows are built by grouping consecutive cells with the same AssetGuid, so this relies
			// on the service returning cells ordered by asset; cells for one asset split apart
			// would produce duplicate rows.
			List<AssessmentTableData> tableData = _assessmentTableService.GetAllForAssessmentWhereAssetExists (_question.Guid);
			_assetRows = new List<AssetTableRowViewModel>();

			if (tableData.Count > 0) {
				List<AssessmentTableColumn> tableColumns = _assessmentTableColumnService.GetAllForAssessmentTypeIds(new int[] { _question.AssessmentTypeId });

				AssetTableRowViewModel tableRow = null;
				AssessmentTableColumn tableColumn;
				// Guid.Empty only works as the "no current row" marker because every cell returned
				// here has an existing asset, so the first cell always starts a new row.
				Guid currentAssetGuid = Guid.Empty; // invalid value we should never encounter;
				string cellData;

				foreach (AssessmentTableData tableCell in tableData) {
					//single cell corresponds to one asset
					if (!tableCell.AssetGuid.Equals (currentAssetGuid)) {

						tableRow = new AssetTableRowViewModel();

						Asset asset = _assetService.GetOneByGuid (tableCell.AssetGuid);

						tableRow.AssetGuid = tableCell.AssetGuid;
						tableRow.AssessmentGuid = _question.Guid;
						tableRow.AssetName = asset.AssetIdentifier;
						tableRow.LocationName = _assetService.GetLocationName(asset, _surveyId);

						_assetRows.Add (tableRow);

						currentAssetGuid = tableRow.AssetGuid;
					}

					// other values are determined by other special column types, so skip them
					tableColumn = tableColumns.Where(col => col.Id == tableCell.ColumnHeaderId).First();
					// Asset and location columns are skipped because the row already shows them as
					// AssetName and LocationName.
					if (tableColumn.IsAsset || tableColumn.IsLocation)
						continue;

					cellData = tableCell.Data;
					// Empty or null answers show as "?", e.g. column "Size" with no data gives
					// "Size: ?".
					if (String.IsNullOrEmpty (cellData))
						cellData = "?";

					tableRow.Data.Add (String.Format ("{0}: {1}", tableColumn.Name, cellData));
				}
			}

			RaisePropertyChanged (() => AssetRows);
		}

		/// <summary>
		/// Sets up the vertical table asset row list view data
		/// </summary>
		private void PopulateAssetRowsForVerticalTable()
		{
			IList<AssessmentType> assessmentTypes = _assessmentTypeService.GetAllByParentId(_question.AssessmentTypeId);
			int[] assessmentTypeIds = assessmentTypes.Select(ast => ast.Id).ToArray();

			List<Assessment> modifiedInstances =
				_assessmentService.GetAllByAssessmentTypedIdsAndSurveyId(new int[] { _question.AssessmentTypeId }, _surveyId).OrderBy(ins => ins.Instance).ToList();

			_assetRows = new List<AssetTableRowViewModel>(modifiedInstances.Count);
			// The count is reset here as well as in RefreshAssets, so calling this method directly
			// never adds to an old total.
			_badAssets = 0;

			List<Assessment> existing;
			foreach (Assessment question in modifiedInstances) {
				
				//in case no 'bad assignment' exist. Should stil produce total 'good' count
				AssetAssessmentAssign assetMatch = _assetAssessmentService.GetAllByAssessmentGuids(new Guid[]{question.Guid} ).FirstOrDefault();

				// An instance with no linked asset gets no row and is counted in BadAssetsCount
				// instead, so rows plus bad assets equals the number of instances.
				if (assetMatch != null) {

					AssetTableRowViewModel assetRow = new AssetTableRowViewModel();

					Asset asset = _assetService.GetOneByGuid(assetMatch.AssetGuid);

					assetRow.AssetGuid = assetMatch.AssetGuid;
					// The row keeps the table question's guid, not the instance's, so the
					// assessments screen opens on the parent question.
					assetRow.AssessmentGuid = _question.Guid;
					assetRow.AssetName = asset.AssetIdentifier;
					assetRow.LocationName = _assetService.GetLocationName(asset, _surveyId);

					//all child questions
					existing = _assessmentService.GetAllByAssessmentTypedIdsInstanceAndSurveyId(assessmentTypeIds, question.Instance,_surveyId);

					foreach (Assessment q in existing) {
						// Child questions are given their types from the parent's child list so
						// that the sort below can use Order; First() throws if a child's type is
						// not a child of this question's type.
						q.AssessmentType = assessmentTypes.Where(ast => ast.Id == q.AssessmentTypeId).First();
					}

					//sort result by order
					existing = existing.OrderBy(ins => ins.Instance).ThenBy(asmt => asmt.AssessmentType.Order).ToList();

					// Labels are numbered by position after sorting, not by a stored question
					// number, e.g. three answers give "Q1", "Q2", "Q3" even if the type orders are
					// 5, 10 and 20.
					int counter = 1;
					string resultText;

					foreach (Assessment result in existing) {
						resultText = result.ResultText;
						if (String.IsNullOrEmpty(resultText))
							resultText = "?";

						assetRow.Data.Add(String.Format("Q{0}: {1}", counter, resultText));

						counter++;
					}

					_assetRows.Add(assetRow);

				} else {
					_badAssets++;
				}
			}

			RaisePropertyChanged(() => AssetRows);
		}

		#region View Commands

		/// <summary>
		/// Command for when an asset row is clicked
		/// </summary>
		public System.Windows.Input.ICommand AssetClickedCommand
		{
			get
			{
				_assetRowClicked = _assetRowClicked ?? new MvxCommand(AssetClicked);
				return _assetRowClicked;
			}
		}

		#endregion

		/// <summary>
		/// When the asset row is clicked, navigate to the asset assessments screen
		/// </summary>
		private void AssetClicked()
		{
			// SelectedAssetRow must be set by the view before the command runs, or this throws.
			ShowViewModel<AssetAssessmentsViewModel>(new {
				userId = _userId,
				assetGuid = SelectedAssetRow.AssetGuid,
				surveyId = _surveyId,
				assessmentGuid = SelectedAssetRow.AssessmentGuid //type assessment might be needed if we can enter into the screen without typeId
			});

			//subscribe for new messages before we navigate away
			_assessmentSavedToken = _messenger.Subscribe<AssessmentSavedMessage> (OnAssessmentSaved);
			_assessmentCountChangedToken = _messenger.Subscribe<AssessmentCountChangedMessage> (OnAssessmentCountChanged);
		}

		/// <summary>
		/// Navigates to the locations screen.  This go to screen is only
		/// shown when the mobile user selects an asset without a valid location
		/// </summary>
		public void GoToLocations ()
		{
			ShowViewModel<SurveyAssessmentViewModel>(new {
				userId = _userId,
				surveyId = _surveyId,
				siteGuid = _survey.SiteGuid
			});

			//subscribe for new messages before we navigate away
			if (_assessmentSavedToken == null)
				_assessmentSavedToken = _messenger.Subscribe<AssessmentSavedMessage> (OnAssessmentSaved);
		}

		/// <summary>
		/// Handler for assessment count change. We must refresh the assets localy and from the messenger manager
		/// </summary>
		/// <param name="message">Message.</param>
		private void OnAssessmentCountChanged (AssessmentCountChangedMessage message)
		{
			RefreshAssets ();
		}

		/// <summary>
		/// Handler for saved messages.  When an assessment is saved we need to call the
		/// service to fetch the asset assessments that relate to the saved assessment.
		/// This repopulates the grid with the latest information.
		/// </summary>
		/// <param name="message">Message.</param>
		private void OnAssessmentSaved(AssessmentSavedMessage message)
		{
			RefreshAssets();
		}

		/// <summary>
		/// Refreshes the asset rows after saving an assessment
		/// </summary>
		private void RefreshAssets()
		{
			// get the assets per
			_badAssets = 0;

			// Any question type other than StandardTable is treated as a vertical table.
			if (_question.AssessmentType.QuestionType == QuestionType.StandardTable) {
				PopulateAssetRowsForStandardTable ();
			} else {
				PopulateAssetRowsForVerticalTable ();
			}
		}

		/// <summary>
		/// Unsubscribes from all messages
		/// </summary>
		public void UnsubscribeAllMessages()
		{
			// Either token may be null if the user never left the screen through one of the
			// navigations that subscribe.
			if (_assessmentSavedToken != null)
				_messenger.Unsubscribe<AssessmentSavedMessage>(_assessmentSavedToken);
			_assessmentSavedToken = null;

			if (_assessmentCountChangedToken != null)
				_messenger.Unsubscribe<AssessmentCountChangedMessage>(_assessmentCountChangedToken);
		}
	}
}
