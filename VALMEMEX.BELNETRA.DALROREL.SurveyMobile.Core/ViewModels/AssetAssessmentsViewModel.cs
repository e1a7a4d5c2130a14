/*
 * Loads one asset and shows the assessments that belong to the current survey as a collection of
 * child view models, tracking which assessment is current and which tab opens first. Init resolves
 * the user, asset, location, module and assessment types, then builds Assessments, skipping
 * assessments from other surveys but flagging that they exist. Most members read Asset and so
 * depend on Init having run. AddAssessment and DeleteAssessment change stored assessments through
 * the assessment service, reload the asset's assessments, rebuild or trim the collection, choose a
 * new current assessment and publish an AssessmentCountChangedMessage.
 */
using Android.Content.Res;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Views;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows.Input;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class AssetAssessmentsViewModel : Cirrious.MvvmCross.ViewModels.MvxViewModel
    {
    
        /// <summary>
        /// Set by Init; it decides which of the asset's assessments appear and is passed to every
        /// child view model and service call.
        /// </summary>
        public int SurveyId { get; set; }
        /// <summary>
        /// Taken from the survey in Init and used when the asset type's assessment types are
        /// loaded, so Init sets it before calling LoadAssessmentTypes.
        /// </summary>
        public int ModuleId { get; set; }

        public Asset Asset
        {
            get
            {
                return m_asset;
            }

            private set
            {
                m_asset = value;
            }
        }

        public ObservableCollection<AssetAssessmentViewModel> Assessments
        {
            get
            {
                return m_assessments;
            }
            set
            {
                m_assessments = value;
                this.RaisePropertyChanged(() => Assessments);
            }
        }

        /// <summary>
        /// True when the collection is null or empty. The Assessments setter does not raise this
        /// property, so AddAssessment and DeleteAssessment raise it themselves.
        /// </summary>
        public bool NoAssessments {
            get
            {
                if (m_assessments == null || m_assessments.Count == 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Set by Init when at least one of the asset's assessments has a different SurveyId; those
        /// assessments are left out of Assessments.
        /// </summary>
        public bool AssessmentsForOtherSurveys
        {
            get
            {
                return _otherSurveys;
            }
        }

        /// <summary>
        /// The assessment that DeleteAssessment acts on; changed by Init, the item page command,
        /// AddAssessment and DeleteAssessment.
        /// </summary>
        public AssetAssessmentViewModel CurrentAssessment
        {
            get
            {
                return _currentAssessment;
            }
        }

        /// <summary>
        /// Zero-based index in Assessments of the assessment whose guid was passed to Init; stays 0
        /// when no guid is given or none matches.
        /// </summary>
        public int InitialTab
        {
            get
            {
                return _initialTabPos;
            }
        }


        public List<AssessmentType> AssessmentTypes { get; set; }

        public Location Location { get; private set; }

		public delegate void AssessmentAddedEventHandler(object sender, AssetAssessmentAddedEvent e);
		/// <summary>
		/// Public delegate field; AddAssessment invokes it, when set, with the new assessment and
		/// its type.
		/// </summary>
		public AssessmentAddedEventHandler OnAssessmentAdded;

        private Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger _messenger;

        private AssetAssessmentViewModel _currentAssessment;
        private int _initialTabPos;

        private IAssetService _assetService;
        private ILocationService _locationService;
        private IAssessmentService _assessmentService;
        private IAssessmentTypeService _assessmentTypeService;
        private IAssessmentTableColumnsService _assessmentTableColumnsService;
        private ISurveyService _surveyService;
        private IAssessmentTableDataService _assetTableDataService;
        private IUserService _userService;
        private int _userId;
        private bool _otherSurveys;

        /// <summary>
        /// Run by ItemPageChangedCommand so that the page the user moved to becomes the current
        /// assessment.
        /// </summary>
        private void ShowItemPageChanged(AssetAssessmentViewModel assetAssessment)
        {
            _currentAssessment = assetAssessment;
            MvxTrace.TaggedTrace(MvxTraceLevel.Diagnostic, "DALROREL", AppResources.PageChangedTo, assetAssessment.Assessment.Guid);
        }

        /// <summary>
        /// Each read builds a new command instance bound to ShowItemPageChanged.
        /// </summary>
        public ICommand ItemPageChangedCommand
        {
            get
            {
                return new Cirrious.MvvmCross.ViewModels.MvxCommand<AssetAssessmentViewModel>(ShowItemPageChanged);
            }
        }

        /// <summary>
        /// Only writes a diagnostic trace; no state changes.
        /// </summary>
        private static void ShowPageChanged(int toPage)
        {
            MvxTrace.TaggedTrace(MvxTraceLevel.Diagnostic, "DALROREL", AppResources.PageChangedTo, toPage);
        }

        public ICommand PageChangedCommand
        {
            get
            {
                return new Cirrious.MvvmCross.ViewModels.MvxCommand<int>(ShowPageChanged);
            }
        }

        public AssetAssessmentsViewModel(IAssetService assetService,
                                          ILocationService locationService,
                                          IAssessmentService assessmentService,
                                          IAssessmentTypeService assessmentTypeService,
                                          IAssessmentTableColumnsService assessmentTableColumnsService,
                                          ISurveyService surveyService,
                                          IAssessmentTableDataService assetTableDataService,
                                          IUserService userService,
                                          Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger
                                          )
        {
            this._assetService = assetService;
            this._locationService = locationService;
            this._assessmentService = assessmentService;
            this._assessmentTypeService = assessmentTypeService;
            this._assessmentTableColumnsService = assessmentTableColumnsService;
            this._surveyService = surveyService;
            this._assetTableDataService = assetTableDataService;
            this._userService = userService;

            this._messenger = messenger;
        }

        public override void Start()
        {
            base.Start();
        }


        private Asset m_asset;
        private ObservableCollection<AssetAssessmentViewModel> m_assessments;

        /// <summary>
        /// Loads the user only when App.CurrentUser is null; otherwise the userId argument is not
        /// used and the existing user's Id is kept.
        /// </summary>
        public void Init(int userId, Guid assetGuid, int surveyId, Guid assessmentGuid)
        {
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }

            _userId = App.CurrentUser.Id;
            // The tab position and other-survey flag are reset here before the loop sets them.
            _initialTabPos = 0;
            _otherSurveys = false;
            SurveyId = surveyId;
            Asset = _assetService.GetOneByGuid(assetGuid);
            Location = _locationService.GetOneByGuid(Asset.LocationGuid);
            // Fills Asset.Assessments, which the loop below reads.
            Asset.LoadAssessments();
            ModuleId = _surveyService.GetOneById(surveyId).ModuleId;
            LoadAssessmentTypes();

            Assessments = new ObservableCollection<AssetAssessmentViewModel>();

            AssetAssessmentViewModel newAssessment;

            // pos counts only kept assessments, so it equals each one's index in Assessments.
            // Example: A (other survey), B, C (matching guid) gives B at 0, C at 1, _initialTabPos
            // 1, current C and _otherSurveys true.
            int pos = 0;
            foreach (var assessment in Asset.Assessments)
            {
                if(assessment.SurveyId != SurveyId)
                {
                    _otherSurveys = true;
                    continue;
                }
                // Attaches the type by id; it stays null if the asset type has no type with that
                // id.
                assessment.AssessmentType = GetAssessmentTypesForAsset().Where(at => at.Id == assessment.AssessmentTypeId).FirstOrDefault();

                newAssessment = new AssetAssessmentViewModel(_userId, SurveyId, _userService, assessment, Asset, _messenger);

				Assessments.Add(newAssessment);

                // The first kept assessment is current by default, and a guid match later in the
                // loop replaces it.
                if (_currentAssessment == null)
                {
                    _currentAssessment = newAssessment;
                }

                // Guid.Empty means no assessment was requested, so the default current assessment
                // and tab 0 stay.
                if (!assessmentGuid.Equals(Guid.Empty))
                {
                    if (newAssessment.Assessment.Guid.Equals(assessmentGuid))
                    {
                        _currentAssessment = newAssessment;
                        _initialTabPos = pos;
                    }
                }
                pos++;
            }

        }

        /// <summary>
        /// Makes sure the asset type and its assessment types are loaded, then loads every type's
        /// children and columns.
        /// </summary>
        protected void LoadAssessmentTypes()
        {
            LoadAssessmentTypesForAsset();
            foreach (var at in Asset.AssetType.AssessmentTypes)
            {
                at.LoadChildren();
                at.LoadColumns();
            }
        }

        /// <summary>
        /// Returns a name-sorted list, or null when the asset type or its types are not loaded;
        /// callers here filter the result directly and rely on LoadAssessmentTypes having run.
        /// </summary>
        protected List<AssessmentType> GetAssessmentTypesForAsset()
        {
            if (this.Asset.AssetType == null)
            {
                return null;
            }

            if (this.Asset.AssetType.AssessmentTypes == null)
            {
                return null;
            }

            return this.Asset.AssetType.AssessmentTypes.OrderBy(at => at.Name).ToList();
        }

        /// <summary>
        /// Types no assessment of the asset uses, across all surveys, since Asset.Assessments is
        /// not filtered by survey. Example: types 1 "B", 2 "A", 3 "C" with used id 2 give B, C.
        /// </summary>
        public List<AssessmentType> GetUnUsedAssessmentTypesForAsset()
        {
            if (this.Asset.AssetType == null)
            {
                return null;
            }

            if (this.Asset.AssetType.AssessmentTypes == null)
            {
                return null;
            }

            if (this.Asset.Assessments == null)
            {
                return GetAssessmentTypesForAsset();
            }

            int[] usedAssessmentTypeIds = this.Asset.Assessments.Select(ass => ass.AssessmentTypeId).ToArray();

            return this.Asset.AssetType.AssessmentTypes.Where(at => !usedAssessmentTypeIds.Contains(at.Id)).ToArray().OrderBy(at => at.Name).ToList();
        }

        /// <summary>
        /// Loads the asset type and, for ModuleId, its assessment types only when they are missing,
        /// then returns them sorted by name.
        /// </summary>
        protected List<AssessmentType> LoadAssessmentTypesForAsset()
        {
            if (this.Asset.AssetType == null)
            {
                this.Asset.LoadAssetType();
            }

            if (this.Asset.AssetType.AssessmentTypes == null)
            {
                this.Asset.AssetType.LoadAssessmentTypes(ModuleId);
            }

            return this.Asset.AssetType.AssessmentTypes.OrderBy(at => at.Name).ToList();
        }

        /// <summary>
        /// assessmentTypeId is looked up among the asset type's assessment types, and the found
        /// type's ParentId and QuestionType are read.
        /// </summary>
        public void AddAssessment(int assessmentTypeId)
        {
            AssessmentType assessmentType = GetAssessmentTypesForAsset().Where(at => at.Id == assessmentTypeId).FirstOrDefault();

            // If this is the first assessment for this asset for this survey then 
            // add the parent heading if required
            int assessmentCount = _assessmentService.GetAllByAssessmentTypedIdsAndSurveyId(new int[] { assessmentType.ParentId }, SurveyId).Count();
            // Zero assessments of the parent type in this survey means no heading exists yet, so
            // one is added before the new entry.
            if (assessmentCount == 0)
            {
                // Create heading for new entry
                _assessmentService.AddHeading(SurveyId, assessmentType.ParentId, null);
            }

            // Stays null for question types other than the two table kinds; the handler and
            // message then still run with a null assessment, and the current assessment becomes
            // null.
            Models.Assessment assessment = null;

            switch (assessmentType.QuestionType)
            {
                case QuestionType.VerticalTable:

                    assessment = _assessmentService.AddVerticalTableInstance(SurveyId, assessmentType, Asset);

                    break;
                case QuestionType.StandardTable:

                    assessment = _assessmentService.AddTableRow(SurveyId, assessmentType, Asset, Location);

                    break;
            }
      
			/* For all asset assessments -> load types */
            Asset.LoadAssessments();
			foreach (var ass in Asset.Assessments)
				ass.AssessmentType = GetAssessmentTypesForAsset().Where(at => at.Id == ass.AssessmentTypeId).FirstOrDefault();

            // Reload and refresh views
            Assessments = new ObservableCollection<AssetAssessmentViewModel>(Asset.Assessments.Where(ass => ass.SurveyId == SurveyId).Select(ass => new AssetAssessmentViewModel(_userId, SurveyId, _userService, ass, Asset, _messenger)));
            // The collection is rebuilt from the asset's assessments in this survey, and the setter
            // raises Assessments changed. The newly added assessment becomes current, or null if no
            // entry has its guid.
            _currentAssessment = Assessments.Where(ass => assessment != null && ass.Assessment.Guid == assessment.Guid).FirstOrDefault();

			// Invoked only when a handler is assigned.
			if(this.OnAssessmentAdded != null)
				this.OnAssessmentAdded(this, new AssetAssessmentAddedEvent(assessment, assessmentType));

            // Deleted false tells subscribers the count grew.
            AssessmentCountChangedMessage msg = new AssessmentCountChangedMessage(this);
            msg.Deleted = false;
            _messenger.Publish<AssessmentCountChangedMessage>(msg);
            this.RaisePropertyChanged(() => NoAssessments);
        }

        /// <summary>
        /// Matches on the child view model's own Guid, not the stored assessment's guid, and resets
        /// that entry.
        /// </summary>
        public void ResetAssessment(Guid assetAssessmentViewModelGuid)
        {
            var assessment = Assessments.Where(g => g.Guid == assetAssessmentViewModelGuid).FirstOrDefault();
            assessment.Reset();
        }

        /// <summary>
        /// One type name per modified assessment, in collection order, so a name can repeat; empty
        /// when nothing changed.
        /// </summary>
        public List<string> CheckForModifiedAssessments()
        {
            List<string> modifiedAssessments = new List<string>();

            foreach (var assessment in Assessments)
            {
                if (assessment.HasBeenModified)
                {
                    modifiedAssessments.Add(assessment.AssessmentType.Name);
                }
            }

            return modifiedAssessments;
        }

        /// <summary>
        /// Throws when no current assessment, asset or asset assignment is found. Only assessments
        /// whose assignment has RecordState.New are deleted; otherwise nothing changes and false is
        /// returned.
        /// </summary>
        public bool DeleteAssessment()
        {
            bool deleted = false;
            bool isLocalOnly = false;

            if (_currentAssessment == null || _currentAssessment.Assessment == null)
                throw new System.NullReferenceException(AppResources.Error_AssessmentNotSet);

            if (_currentAssessment.Asset == null)
                throw new System.NullReferenceException(AppResources.Error_AssetNotSet);

            var ass = _assetService.GetOneAssetAssessmentAssignment(_currentAssessment.Asset.Guid, _currentAssessment.Assessment.Guid);

            if (ass == null)
                throw new System.NullReferenceException(AppResources.Error_AssetAssignmentNotFound);

            isLocalOnly = ass.RecordState == RecordState.New;
            /* Only permitted if this was added locally - if record comes from server the asset record will be deleted which is not permitted from the app here */
            if (isLocalOnly)
            {
                _assessmentService.DeleteAssessment(_currentAssessment.Assessment, _currentAssessment.Asset);
                /* Reload and refresh views */
                Asset.LoadAssessments();
                // Removing from the observable collection notifies bindings; current then falls
                // back to the first remaining entry, or null when none remain.
                Assessments.Remove(_currentAssessment);
                if (Assessments.Count == 0)
                {
                    _currentAssessment = null;
                }
                else
                {
                    _currentAssessment = Assessments[0];
                }

                // Raised explicitly because the collection instance is unchanged, so the setter
                // never ran.
                this.RaisePropertyChanged(() => Assessments);
                this.RaisePropertyChanged(() => NoAssessments);

                // Deleted true tells subscribers the count dropped.
                AssessmentCountChangedMessage msg = new AssessmentCountChangedMessage(this);
                msg.Deleted = true;
                _messenger.Publish<AssessmentCountChangedMessage>(msg);
                deleted = true;
            }

            return deleted;
        }
    }
}
