/*
 * Shows the surveys held on the device and sends the user to the survey menu, edit, check-out and
 * check-in screens. After a check-in screen is opened, a thread-pool subscription waits for one
 * SurveyCheckInMessage and reloads the list if that survey was checked in. Deleting a survey runs
 * on a background task, one at a time, behind a lock-guarded flag. The task removes the survey's
 * dependent records in a fixed order, and completion is posted back through an AsyncOperation as
 * the DeleteSurveyCompleted event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class SurveysViewModel : MvxViewModel
    {
        private ISurveyService _surveysService;
        private IAssessmentService _assessmentService;
        private IAssetService _assetService;
        private IAssessmentTableDataService _assessmentTableService;
        private ILocationService _locationService;
        private IDocumentService _documentService;
        private ISurveyGalleryDocumentAssignService _documentAssignService;
        private IUserService _userService;
        private int _userId;
        MvxSubscriptionToken _surveyCheckInToken;
        IMvxMessenger _messenger;
        
        private List<SurveyAndSiteViewModel> m_Surveys;
        private SurveyAndSiteViewModel _selectedSurvey;
        private bool _deleteInProgress;

        /// <summary>
        /// NoSurveys is derived from this list, so the setter raises a change for both.
        /// </summary>
        public List<SurveyAndSiteViewModel> Surveys
        {
            get { return m_Surveys; }    
            set
            {
                m_Surveys = value;
                RaisePropertyChanged(() => Surveys);
                RaisePropertyChanged(() => NoSurveys);
            }        
        }

        /// <summary>
        /// Navigation to the survey menu happens on every set, even when the same survey is picked
        /// again. The stored value is the list entry with the same Id. If no entry matches,
        /// _selectedSurvey is null and the navigation line throws.
        /// </summary>
        public SurveyAndSiteViewModel SelectedSurvey
        {
            get { return _selectedSurvey; }
            set 
            { 
                if (_selectedSurvey != value)
                {
                    _selectedSurvey = Surveys.Find(s => s.Id == value.Id);
                    RaisePropertyChanged("SelectedSurvey");
                }
                ShowViewModel<SurveyMenuViewModel>(new { userId = _userId, surveyId = _selectedSurvey.Id });
            }
        }
        public bool NoSurveys
        {
            get
            {
                if (m_Surveys == null || m_Surveys.Count == 0) { return true; }
                return false;
            }
        }

        public bool TestVersion
        {
            get
            {
                if ("https://dit.survey-service.example/MobileNLWebService".ToLower().Contains("test"))
                {
                    return true;
                }
                return false;
            }
        }

        private readonly object _sync = new object();

        public SurveysViewModel(ISurveyService surveysService, 
            IAssessmentService assessmentService, IAssetService assetService, 
            IAssessmentTableDataService assessmentTableService, ILocationService locationService,
            IDocumentService documentService, ISurveyGalleryDocumentAssignService documentAssignService,
            IUserService userService, IMvxMessenger messenger)
        {
            _surveysService = surveysService;
            _assessmentService = assessmentService;
            _assetService = assetService;
            _assessmentTableService = assessmentTableService;
            _locationService = locationService;
            _documentService = documentService;
            _documentAssignService = documentAssignService;
            _userService = userService;
            _messenger = messenger;
        }

        /// <summary>
        /// Like the other screens, it keeps an existing App.CurrentUser and ignores userId in that
        /// case. It does not load surveys; GetSurveys does that.
        /// </summary>
        public void Init(int userId)
        {
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }
            _userId = App.CurrentUser.Id;
            
        }

        public override void Start()
        {

            base.Start();
        }

        public void GoToCheckOutSurveys()
        {
            ShowViewModel<CheckoutSurveysViewModel>(new { userId = _userId });
        }

        public void GetSurveys()
        {
            Surveys = _surveysService.GetAllSureyAndSiteViewModels().ToList();
        }

        public void GoToEditSurvey(int surveyID)
        {
            ShowViewModel<SurveyEditViewModel>(new { userId = _userId, id = surveyID });
        }

        /// <summary>
        /// The ?? keeps a single subscription while a check-in is pending, so opening the screen
        /// twice does not double-handle the message.
        /// </summary>
        public void GoToCheckIn(int surveyID)
        {
            _surveyCheckInToken = _surveyCheckInToken ?? _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>(SurveyCheckedIn);
            ShowViewModel<SurveyCheckinViewModel>(new { userId = _userId, id = surveyID });
        }

        /// <summary>
        /// Runs on a thread-pool thread, so GetSurveys and its property-change events happen off
        /// the UI thread. The first message of any stage or result ends the subscription. Clearing
        /// the token lets the next GoTo call subscribe again.
        /// </summary>
        void SurveyCheckedIn(SurveyCheckInMessage message)
        {
            if (message.Stage == CheckInStage.SurveyCheckedIn && message.Success)
            {
                GetSurveys();
            }
            _messenger.Unsubscribe<SurveyCheckInMessage>(_surveyCheckInToken);
            _surveyCheckInToken = null;
        }

        public event System.ComponentModel.AsyncCompletedEventHandler DeleteSurveyCompleted;

        private delegate int DeleteSurveyDelegate(int surveyID);

        /// <summary>
        /// Throws InvalidOperationException if a delete is already running. The flag is set inside
        /// the same lock that starts the task. DeleteSurveyCallBack takes that lock to clear the
        /// flag, so it cannot clear it before it has been set.
        /// </summary>
        public void DeleteSurveyAync(int surveyID)
        {
            DeleteSurveyDelegate workerMethod = DeleteSurveyWorker;
            AsyncCallback completeCallback = DeleteSurveyCallBack;

            lock (_sync)
            {
                if (_deleteInProgress)
                {
                    throw new InvalidOperationException("SurveyDelete operation already in progress");
                }

                // The operation captures the caller's synchronization context, so the completion
                // event is raised there rather than on the worker thread.
                AsyncOperation async =
                AsyncOperationManager.CreateOperation(null);

                // The AsyncOperation is passed as the task's state. Task implements IAsyncResult,
                // so the continuation hands the finished task to the callback, which reads the
                // operation back from AsyncState.
                System.Threading.Tasks.Task.Factory.StartNew(state => workerMethod(surveyID), async).ContinueWith(task => completeCallback(task));
                _deleteInProgress = true;
            }
        }

        private void DeleteSurveyCallBack(IAsyncResult ar)
        {
            var worker = (System.Threading.Tasks.Task<int>)ar;
            AsyncOperation async = (AsyncOperation)ar.AsyncState;
            // GetResult rethrows any exception from the worker; the in-progress flag is then not
            // cleared and the completion event is not raised, so later deletes keep throwing.
            worker.GetAwaiter().GetResult();
            lock (_sync)
            {
                _deleteInProgress = false;
            }
            // The worker's deleted-record count is not passed on; the event always reports no
            // error and no cancellation.
            AsyncCompletedEventArgs completeArgs = new AsyncCompletedEventArgs(null, false, null);
            async.PostOperationCompleted(e => OnDeleteSurveyCompleted((AsyncCompletedEventArgs)e), completeArgs);
        }

        protected virtual void OnDeleteSurveyCompleted(AsyncCompletedEventArgs e)
        {
            if (DeleteSurveyCompleted != null)
            {
                DeleteSurveyCompleted(this, e);
            }
        }

        /// <summary>
        /// Returns the sum of the counts returned by every delete call, or 0 when no survey has
        /// that id. If each call returned 1 per record, a survey with one asset holding two
        /// assignments would add 3 for that asset.
        /// </summary>
        private int DeleteSurveyWorker(int surveyID)
        {
            int totalDeleted = 0;
            // Assets in any of these five record states are fetched so that they all get deleted.
            int[] states = new int[] { 0, 1, 2, 3, 4 };
            var survey = _surveysService.GetOneById(surveyID);
            if (survey != null)
            {
                //first we need to delete the assets
                var assets = _assetService.GetAllForSiteBySiteGuidAndRecordStates(survey.SiteGuid, states);   
                foreach (var asset in assets)
                {
                    var assignments = _assessmentService.GetAllAssetAssignmentsForAsset(asset.Guid).ToList();
                    foreach (var assignment in assignments)
                    {
                        //delete the asset assignment object
                        totalDeleted += _assetService.DeleteOneAssetAssignmentAssign(assignment);
                    }
                    //delete the asset object
                    totalDeleted += _assetService.DeleteOne(asset);
                }

                //now we need to delete all the images for all the pages associated to the survey
                var galleryDocs = _documentService.GetAllForSurveyGallery(survey.Id);
                totalDeleted += _documentService.DeleteMany(galleryDocs);

                //then we need to delete the survey gallery assignment objects associated to the survey
                var documentAssigns = _documentAssignService.GetAllBySurveyId(survey.Id);
                totalDeleted += _documentAssignService.DeleteMany(documentAssigns);

                //next we need to delete the assessments
                var assessments = _assessmentService.GetAllByAssessmentSurveyId(survey.Id);
                foreach (var assessment in assessments)
                {
                    //delete the assessment table data objects
                    var assessmentTableData = _assessmentTableService.GetAllForAssessment(assessment.Guid);
                    foreach (var atd in assessmentTableData)
                    {
                        totalDeleted += _assessmentTableService.DeleteOne(atd);
                    }

                    //delete the assessment object
                    totalDeleted += _assessmentService.DeleteOne(assessment);
                }

                //next we need to delete the locations associated with the survey site
                var locationObjs = _locationService.GetAllLocationsBySiteGuid(survey.SiteGuid);
                totalDeleted += _locationService.DeleteMany(locationObjs);

                //finally we can delete the survey
                totalDeleted += _surveysService.DeleteOne(survey);
            }
            return totalDeleted;
        }

        /// <summary>
        /// Opens the same check-in screen with id 0 instead of a survey id. It shares the one
        /// check-in token, so it cannot add a second subscription.
        /// </summary>
        public void GoToCheckInAllSurveys()
        {
            _surveyCheckInToken = _surveyCheckInToken ?? _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>(SurveyCheckedIn);
            ShowViewModel<SurveyCheckinViewModel>(new { userId = _userId, id = 0 });
        }
    }
}
