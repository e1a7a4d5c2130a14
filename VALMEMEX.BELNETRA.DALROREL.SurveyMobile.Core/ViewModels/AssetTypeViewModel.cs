using System;
using System.Collections.Generic;
using System.Linq;

using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	/// <summary>
	/// View model for asset type
	/// </summary>
	public class AssetTypeViewModel : MvxViewModel
	{
		#region Private fields

		// services
		private IAssetTypeService _assetTypeService;
		private ISurveyService _surveyService;
		private IAssessmentService _assessmentService;
		private IUserService _userService;

		//data
		private List<AssetType> _assetTypes;
		private AssetType _selectedAssetType;

		//data context
		private IMvxMessenger _messenger;
		private int _userId =0;
		private List<Assessment> _existingAssessments;

		//view commands
		private MvxCommand _assetTypeSelectedCommand;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor for dependencies
		/// </summary>
		public AssetTypeViewModel (IAssetTypeService assetTypeService,
								   ISurveyService surveyService,
								   IAssessmentService assessmentService,
								   IUserService userService,
			                       IMvxMessenger messenger)
		{
			_assetTypeService = assetTypeService;
			_surveyService = surveyService;
			_assessmentService = assessmentService;
			_userService = userService;
			_messenger = messenger;
		}

		/// <summary>
		/// Initializes the asset types for the given survey
		/// </summary>
		/// <param name="userId">User identifier.</param>
		/// <param name="surveyId">Survey identifier.</param>
		/// <param name="assetGuid">Asset identifier.</param>
		public void Init (int userId, int surveyId, Guid assetGuid)
		{
			// The static current user is only loaded when missing, so userId is used just on a
			// cold start.
			if (App.CurrentUser == null)
				App.CurrentUser = _userService.GetOneById (userId);
			
			_userId = App.CurrentUser.Id;

			Survey survey = _surveyService.GetOneById (surveyId);

			_assetTypes = _assetTypeService.GetAllForModuleId(survey.ModuleId);
			_existingAssessments = null;

			// A new asset has no guid yet, so there are no existing assessments to check and none
			// are reported as invalid.
			if (assetGuid != Guid.Empty)
				_existingAssessments = _assessmentService.GetAllAssessmentsForAssetAndRecordStates(assetGuid, new RecordState[]{ RecordState.Clean, RecordState.Dirty, RecordState.New});
				
		}

		#endregion

		#region Public properties

		/// <summary>
		/// The list of asset types
		/// </summary>
		public List<AssetType> AssetTypes
		{
			get { return _assetTypes; }
			set { _assetTypes = value; RaisePropertyChanged (() => AssetTypes); }
		}

		/// <summary>
		/// The selected asset type
		/// </summary>
		public AssetType SelectedAssetType
		{
			get { return _selectedAssetType; }
			set { _selectedAssetType = value; }
		}

		#endregion

		#region View Commands

		/// <summary>
		/// Command when the asset type is selected
		/// </summary>
		public System.Windows.Input.ICommand AssetTypeSelectedCommand
		{
			get
			{
				_assetTypeSelectedCommand = _assetTypeSelectedCommand ?? new MvxCommand(AssetTypeSelected);
				return _assetTypeSelectedCommand;
			}
		}

		#endregion

		/// <summary>
		/// When the asset type is selected this method will fire and set the asset
		/// type for the newly created asset
		/// </summary>
		private void AssetTypeSelected()
		{
			AssetTypeSelectedMessage message = new AssetTypeSelectedMessage (this);

			message.AssetType = SelectedAssetType;
			message.Selected = true;
			// The invalid list is worked out before publishing, so subscribers get the assessments
			// the new type would orphan; this view model does not delete them.
			message.InvalidAssessments = GetInvalidAssessments ();

			_messenger.Publish(message);
			// The screen closes right after publishing, so receivers must handle the message
			// without needing this view model again.
			Close(this);
		}

		private List<Assessment> GetInvalidAssessments()
		{
			List<Assessment> invalid = new List<Assessment>();

			// SelectedAssetType must be set when assessments exist, or LoadAssessmentTypes throws;
			// with no existing assessments an empty list comes back.
			if (_existingAssessments != null && _existingAssessments.Count > 0) {

				SelectedAssetType.LoadAssessmentTypes ();

				foreach (Assessment assessment in _existingAssessments) {
					// if the new type doesn't contain the assessment then mark it for delete
					// since it's no longer valid
					if (SelectedAssetType.AssessmentTypes.Where (at => at.Id == assessment.AssessmentTypeId).Count () == 0) {
						// The type is loaded so receivers can show which assessment is being
						// removed.
						assessment.LoadAssessmentType ();
						invalid.Add (assessment);
					}
				}
			}

			return invalid;
		}
	}
}
