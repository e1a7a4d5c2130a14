/*
 * Lists the headings of one survey, each with its number of questions, number of unanswered
 * questions and a validity flag, and lets the user add or remove headings. Init must run first: it
 * sets the current user and loads the survey that RefreshHeadings and the navigation calls read.
 * The add and remove screens return their choice through a messenger message. Each GoTo call
 * subscribes for that message, and its handler unsubscribes at once, changes headings through the
 * assessment service, then rebuilds the whole list. Picking a heading opens its questions screen
 * with the survey, heading and location keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using System.Windows.Input;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class HeadingsViewModel : MvxViewModel
    {
        private ISurveyService _surveyService;
        private IAssessmentService _assessmentService;
        private IAssetService _assetService;
        private IAssessmentTableDataService _assessmentTableService;
        private ILocationService _locationService;
        private IDocumentService _documentService;
        private ISurveyGalleryDocumentAssignService _documentAssignService;
        private IUserService _userService;
        private IFailureService _failureService;
        private IAssessmentTypeService _assessmentTypeService;
        private MvxSubscriptionToken _addHeadingToken;
        private MvxSubscriptionToken _removeHeadingToken;
        private Survey _survey;
        IMvxMessenger _messenger;
        private int _userId;
        private List<HeadingViewModel> _headings;
        private HeadingViewModel _selectedHeading;
        private MvxCommand<HeadingViewModel> _headingClickedCommand;

        public List<HeadingViewModel> Headings
        {
            get { return _headings; }
            set 
            { 
                _headings = value;
                RaisePropertyChanged(() => Headings);
            }
        }

        /// <summary>
        /// The setter stores the matching instance from Headings, not the value passed in. A match
        /// needs the same AssessmentTypeId and HeadingLocation. If none matches, the selection
        /// becomes null. A null value or a null Headings list throws.
        /// </summary>
        public HeadingViewModel SelectedHeading
        {
            get { return _selectedHeading; }
            set
            {
                if (_selectedHeading != value)
                {
                    _selectedHeading = Headings.Find(s => s.AssessmentTypeId == value.AssessmentTypeId && s.HeadingLocation==value.HeadingLocation);
                    RaisePropertyChanged("SelectedSurvey");
                }

                
            }
        }
        
        
        public HeadingsViewModel(ISurveyService surveysService, 
            IAssessmentService assessmentService, IAssetService assetService, 
            IAssessmentTableDataService assessmentTableService, ILocationService locationService,
            IDocumentService documentService, ISurveyGalleryDocumentAssignService documentAssignService,
            IUserService userService, IFailureService failureService, IAssessmentTypeService assessmentTypeService, IMvxMessenger messenger)
        {
            _surveyService = surveysService;
            _assessmentService = assessmentService;
            _assetService = assetService;
            _assessmentTableService = assessmentTableService;
            _locationService = locationService;
            _documentService = documentService;
            _documentAssignService = documentAssignService;
            _userService = userService;
            _assessmentTypeService = assessmentTypeService;
            _failureService = failureService;
            _messenger = messenger;
        }

        /// <summary>
        /// If a user is already set in App.CurrentUser, the userId argument is ignored and the
        /// existing user's Id is used.
        /// </summary>
        public void Init(int userId, int surveyId)
        {
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }
            _userId = App.CurrentUser.Id;
            
            _survey = _surveyService.GetOneById(surveyId);
            RefreshHeadings();
        }

        /// <summary>
        /// Writes _headings directly rather than through the setter, then raises the change itself.
        /// Each heading makes three helper calls, and each of them fetches the survey's assessments
        /// and the heading's child types again.
        /// </summary>
        public void RefreshHeadings()
        {
            // Sorting by location brings the headings of one location together, which the
            // section-name check below depends on.
            var headings = _assessmentService.GetAllHeadingsBySurveyId(_survey.Id).OrderBy(x=>x.LocationName).ToList();
            _headings = new List<HeadingViewModel>(headings.Count);

            string prevSectionName = "";
            foreach( Assessment h in headings)
            {
                HeadingViewModel vm = new HeadingViewModel(h);
                // Only the first heading of each run of equal location names, compared ignoring
                // case, gets a SectionName. For example, the names "A", "a", "B" give SectionName
                // "A", none, "B".
                if (!String.Equals(prevSectionName, h.LocationName, StringComparison.OrdinalIgnoreCase))
                {
                    prevSectionName = vm.SectionName = h.LocationName;
                }
                vm.TotalQuestions = QuestionsAllCount(h.AssessmentTypeId, _survey.Id, h.LocationGuid);
                vm.UnAnsweredQuestions = QuestionsAllUnAnsweredCount(h.AssessmentTypeId, _survey.Id, h.LocationGuid);
                vm.IsValid = AllAnswersValid(h.AssessmentTypeId, _survey.Id, h.LocationGuid);
                _headings.Add(vm);
            }
            RaisePropertyChanged(() => Headings);
        }

        /// <summary>
        /// Counts the survey's assessments at this location whose type is a child of the heading
        /// type. Observations and SubHeading types are left out, so only answerable questions
        /// count.
        /// </summary>
        private int QuestionsAllCount(int assessmentTypeId, int surveyId, Guid locationGuid)
        {
            var assessments = _assessmentService.GetAllByAssessmentSurveyId(surveyId);
            var allChildAssessments = _assessmentTypeService.GetAllByParentId(assessmentTypeId);

            //Gets the question summary rows
            return assessments.Where(x => allChildAssessments.Any(y => y.Id == x.AssessmentTypeId
                                              && y.QuestionType != QuestionType.Observations && y.QuestionType != QuestionType.SubHeading && x.LocationGuid == locationGuid)).Count();
        }

        /// <summary>
        /// Returns false as soon as one child assessment at this location with ResultCode 1 or -4
        /// has no failure records. Otherwise, including when nothing matches, it returns true.
        /// Unlike the counts, this filter does not leave out Observations or SubHeading types.
        /// </summary>
        private bool AllAnswersValid(int assessmentTypeId, int surveyId,Guid locationGuid)
        {
            var assessments = _assessmentService.GetAllByAssessmentSurveyId(surveyId);
            var allChildAssessments = _assessmentTypeService.GetAllByParentId(assessmentTypeId);

            //Gets the question summary rows
            foreach (Assessment assessment in assessments.Where(x => x.LocationGuid == locationGuid && 
                                              allChildAssessments.Any(y => y.Id == x.AssessmentTypeId
                                              && (x.ResultCode == 1 || x.ResultCode == -4))))
            {

                var failures = _failureService.GetAllByAssessmentGuid(assessment.Guid);
                if (!failures.Any())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same filter as QuestionsAllCount, but counts only assessments whose
        /// AssessmentResultCode is NotAnswered, so it is never larger than that total.
        /// </summary>
        private int QuestionsAllUnAnsweredCount(int assessmentTypeId, int surveyId, Guid locationGuid)
        {
            var assessments = _assessmentService.GetAllByAssessmentSurveyId(surveyId);
            var allChildAssessments = _assessmentTypeService.GetAllByParentId(assessmentTypeId);

            return assessments.Where(x => allChildAssessments.Any(y => y.Id == x.AssessmentTypeId
                                              && y.QuestionType != QuestionType.Observations && y.QuestionType != QuestionType.SubHeading && x.LocationGuid == locationGuid) && 
                                              x.AssessmentResultCode == AssessmentResultCode.NotAnswered).Count();
        }

        /// <summary>
        /// Decides whether a heading may be removed. Only GeneralAssessmentInformation child types
        /// are ignored here. All returns true on an empty sequence, so a heading with no matching
        /// assessments counts as all unanswered.
        /// </summary>
        private bool QuestionsAllUnAnswered(int assessmentTypeId, int surveyId, Guid locationGuid)
        {
            var assessments = _assessmentService.GetAllByAssessmentSurveyId(surveyId);
            var allChildAssessments = _assessmentTypeService.GetAllByParentId(assessmentTypeId);
            return assessments.Where(x => allChildAssessments.Any(y => y.Id == x.AssessmentTypeId
                                              && y.QuestionType != QuestionType.GeneralAssessmentInformation) && x.LocationGuid == locationGuid).All(x => x.AssessmentResultCode
                                                                                                                                              == AssessmentResultCode.NotAnswered);
        }



        public IMvxMessenger Messenger { get { return _messenger; } }

        protected Survey Survey
        {
            get { return _survey; }
            set { _survey = value; }
        }

        /// <summary>
        /// A new subscription is made on each call. It is removed only when a
        /// RemoveHeadingRequestMessage arrives.
        /// </summary>
        public void GoToRemoveHeadingScreen()
        {
            _removeHeadingToken = _messenger.Subscribe<RemoveHeadingRequestMessage>(OnRemoveHeadingRequest);

             ShowViewModel<RemoveHeadingViewModel>(new { userId = _userId, surveyId = _survey.Id });
        }

        void OnRemoveHeadingRequest(RemoveHeadingRequestMessage message)
        {
            // Unsubscribing first makes the handler run once per GoTo call, even if the message
            // was cancelled.
            _messenger.Unsubscribe<RemoveHeadingRequestMessage>(_removeHeadingToken);
            if (!message.Cancelled)
            {
                var types = _assessmentTypeService.GetAllByIds(message.Headings);
                var assessments = _assessmentService.GetAllByAssessmentSurveyId(message.SurveyId);
                foreach(var type in types)
                {
                   // A chosen heading that has any answered question is kept without notice. Only
                   // fully unanswered ones are removed.
                   if( QuestionsAllUnAnswered(type.Id, message.SurveyId, message.LocationGuid))
                   {
                       _assessmentService.RemoveHeading(_survey.Id, type.Id, message.LocationGuid);
                   }
                }
                this.RefreshHeadings();
                this.RaisePropertyChanged(() => Headings);
            }
        }

        public void GoToAddHeadingScreen()
        {
            _addHeadingToken = _messenger.Subscribe<AddHeadingRequestMessage>(OnAddHeadingRequest);

            ShowViewModel<AddHeadingViewModel>(new { userId = _userId, surveyId = _survey.Id });
        }

        void OnAddHeadingRequest(AddHeadingRequestMessage message)
        {
            _messenger.Unsubscribe<AddHeadingRequestMessage>(_addHeadingToken);
            if (!message.Cancelled)
            {
                // Each selected heading type is added at the single location carried by the
                // message.
                foreach(var headingType in message.Headings)
                _assessmentService.AddHeading(_survey.Id, headingType, message.LocationGuid);

               this.RefreshHeadings();
                this.RaisePropertyChanged(() => Headings);
            }
        }
        
        public ICommand HeadingClicked
        {
            get
            {
                // The command is built once and cached. It needs the clicked heading's
                // AssessmentGuid to have a value, because .Value throws on an empty nullable.
                _headingClickedCommand = _headingClickedCommand ?? new MvxCommand<HeadingViewModel>(vm => this.ShowViewModel<QuestionsViewModel>( new { userId = _userId, surveyId = Survey.Id, headingAssessmentGuid = vm.AssessmentGuid.Value, headingLocationGuid = vm.HeadingLocationGuid}));
                return _headingClickedCommand; 
            }
        }
    }
}
