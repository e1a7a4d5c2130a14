/*
 * Builds the list of answerable questions for one survey heading, keeps their counts current from
 * messenger notifications, saves edited answers and moves on to the next heading. Init must run
 * before Start: it stores the ids and heading Guids that Start uses to load the survey and heading
 * for the title. Start then calls RefreshQuestions, which turns each assessment into a question
 * view model chosen by its question type. It subscribes to each message type at most once, and
 * only when a question that needs it is present. Save copies edited answers back into their
 * Assessment models and writes them in one batch, and AutoSave makes this happen on every
 * modification notice. UnsubscribeAllMessages releases whatever subscriptions were taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using ServiceStack.Common;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    /// <summary>
    /// One screen per heading: the heading is identified by the pair of assessment and location
    /// Guids, and each question view model wraps one Assessment from that heading.
    /// </summary>
    public class QuestionsViewModel : MvxViewModel
    {
        private readonly ISurveyService _surveyService;
        private readonly IAssessmentService _assessmentService;
        private readonly IAssessmentTypeService _assessmentTypeService;
        private readonly IAssetService _assetService;
        private readonly IAssessmentTableDataService _assessmentTableService;
        private readonly IAssessmentTableColumnsService _assessmentTableColumnService;
        private readonly IAssetAssessmentAssignService _assetAssessmentService;
        private readonly IFailureService _failureService;
        private readonly IUserService _userService;
        /// <summary>
        /// Loaded in Start; RefreshQuestions reads its Id and AssessmentDate, so the survey must be
        /// loaded before questions are built.
        /// </summary>
        private Survey _survey;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// A null token means no subscription for that message type; the `??` assignments rely on
        /// this to subscribe only once.
        /// </summary>
        private MvxSubscriptionToken _assessmentCountChangedToken;
        private MvxSubscriptionToken _failureCountChangedToken;
        private MvxSubscriptionToken _photoCountChangedToken;
        private MvxSubscriptionToken _onResultTextChangedToken;

        private int _surveyId;
        private int _userId;
        /// <summary>
        /// Both Guids are passed to the assessment service together, so a heading is looked up by
        /// the pair and not by either value alone.
        /// </summary>
        private Guid _headingAssessmentGUID;
        private Guid _headingLocationGuid;

        private string _title;
        private List<QuestionBaseViewModel> _questions;

        public List<QuestionBaseViewModel> Questions
        {
            get { return _questions; }
            set
            {
                _questions = value;
                RaisePropertyChanged(() => Questions);
            }
        }

        /// <summary>
        /// Has no setter and raises no change notice; Init gives a placeholder and Start replaces
        /// it with the full title.
        /// </summary>
        public string Title
        {
            get { return _title; }
        }

        public QuestionsViewModel(ISurveyService surveysService, IAssessmentService assessmentService, IAssessmentTypeService assessmentTypeService, IAssetService assetService, IAssessmentTableDataService assessmentTableService, IAssessmentTableColumnsService assessmentTableColumnService, IAssetAssessmentAssignService assetAssessmentService, IFailureService failureService, IUserService userService, IMvxMessenger messenger)
        {
            _surveyService = surveysService;
            _assessmentService = assessmentService;
            _assessmentTypeService = assessmentTypeService;
            _assetService = assetService;
            _assessmentTableService = assessmentTableService;
            _assessmentTableColumnService = assessmentTableColumnService;
            _assetAssessmentService = assetAssessmentService;
            _failureService = failureService;
            _userService = userService;
            _messenger = messenger;
        }

        /// <summary>
        /// MvvmCross fills these parameters by name from the anonymous objects passed to
        /// ShowViewModel, as in SaveNext and GoBack, so the parameter names must stay in step with
        /// those property names.
        /// </summary>
        public void Init(int userId, int surveyId, Guid headingAssessmentGuid, Guid headingLocationGuid)
        {
            // An already set App.CurrentUser takes priority. userId is only used to load a user
            // when none is set, and _userId always comes from App.CurrentUser, so it can differ
            // from the userId argument.
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }
            _userId = App.CurrentUser.Id;
            _surveyId = surveyId;
            _headingAssessmentGUID = headingAssessmentGuid;
            _headingLocationGuid = headingLocationGuid;
            _title = AppResources.Questions;
        }

        public override void Start()
        {
            base.Start();
            // Fetched only to build the title; it supplies the location name and assessment type
            // name.
            var heading = _assessmentService.GetByGuid(_headingAssessmentGUID, _headingLocationGuid);
            _survey = _surveyService.GetOneById(_surveyId);
            // For example, project code "P1", location "Room A" and type "Pumps" give the title
            // "P1 - Room A - Pumps".
            _title = string.Format("{0} - {1} - {2}", _survey.ProjectCode, heading.LocationName, heading.AssessmentType.Name);
            RefreshQuestions();
        }

        public void RefreshQuestions()
        {
            var questions = _assessmentService.GetAllQuestionsForHeading(_survey.Id, _headingAssessmentGUID, _headingLocationGuid);

            // Replaces the whole list, sized to the number of assessments, so calling this again
            // discards the previous question view models and their unsaved Modified state.
            _questions = new List<QuestionBaseViewModel>(questions.Count);
            _assessmentCountChangedToken = null;

            // The question type on each assessment's AssessmentType decides which view model wraps
            // it. Types with no case fall to the default and get the unknown-question view model.
            foreach (var question in questions)
            {
                switch (question.AssessmentType.QuestionType)
                {

                    case QuestionType.Header:
                        _questions.Add(new QuestionHeaderViewModel(question, _survey.AssessmentDate, _messenger));
                        break;
                    case QuestionType.SubHeading:
                        _questions.Add(new QuestionSubHeadingViewModel(question, _messenger));
                        break;
                    case QuestionType.YesNANo:
                        _questions.Add(new QuestionYesNoNAViewModel(question, _failureService, _assessmentService, _messenger));
                        // Because of the `??`, twenty Yes/No questions still create only one
                        // FailureSavedMessage and one PhotoCountChangedMessage subscription. The
                        // handlers then loop over every question and match on AssessmentGuid.
                        _failureCountChangedToken = _failureCountChangedToken ?? _messenger.Subscribe<FailureSavedMessage>(OnFailureCountChanged);
                        _photoCountChangedToken = _photoCountChangedToken ?? _messenger.Subscribe<PhotoCountChangedMessage>(OnPhotoCountChanged);
                        break;
                    case QuestionType.YesNo:
                        _questions.Add(new QuestionYesNoViewModel(question, _failureService, _assessmentService, _messenger));
                        _failureCountChangedToken = _failureCountChangedToken ?? _messenger.Subscribe<FailureSavedMessage>(OnFailureCountChanged);
                        _photoCountChangedToken = _photoCountChangedToken ?? _messenger.Subscribe<PhotoCountChangedMessage>(OnPhotoCountChanged);
                        break;
                    case QuestionType.Observations:
                        _questions.Add(new QuestionObservationsViewModel(question, _assessmentService, _messenger));
                        _photoCountChangedToken = _photoCountChangedToken ?? _messenger.Subscribe<PhotoCountChangedMessage>(OnPhotoCountChanged);
                        break;
                    case QuestionType.TextBox:
                        _questions.Add(new QuestionTextBoxViewModel(question, _messenger));
                        break;
                    case QuestionType.StandardTable:
                        _questions.Add(new QuestionStandardTableViewModel(question, _assetAssessmentService, _messenger));
                        // Table questions show row counts, so any assessment count change must
                        // refresh them through OnAssessmentCountChanged.
                        _assessmentCountChangedToken = _assessmentCountChangedToken ?? _messenger.Subscribe<AssessmentCountChangedMessage>(OnAssessmentCountChanged);
                        break;
                    case QuestionType.VerticalTable:
                        _questions.Add(new QuestionVerticalTableViewModel(question, _assessmentService, _assetAssessmentService, _messenger));
                        _assessmentCountChangedToken = _assessmentCountChangedToken ?? _messenger.Subscribe<AssessmentCountChangedMessage>(OnAssessmentCountChanged);
                        break;
                    case QuestionType.GeneralAssessmentInformation:
                        Questions.Add(new QuestionGeneralInfoViewModel(question, _messenger));
                        break;
                    case QuestionType.YesNo2:
                        _questions.Add(new QuestionYesNo2ViewModel(question, _failureService, _assessmentService, _messenger));
                        _failureCountChangedToken = _failureCountChangedToken ?? _messenger.Subscribe<FailureSavedMessage>(OnFailureCountChanged);
                        _photoCountChangedToken = _photoCountChangedToken ?? _messenger.Subscribe<PhotoCountChangedMessage>(OnPhotoCountChanged);
                        break;
                    case QuestionType.StandardTableNonAsset:
                        _questions.Add(new QuestionStandardTableNonAssetViewModel(question, _assessmentTableService, _messenger));
                        _assessmentCountChangedToken = _assessmentCountChangedToken ?? _messenger.Subscribe<AssessmentCountChangedMessage>(OnAssessmentCountChanged);
                        break;
                    case QuestionType.VerticalTableNonAsset:
                        _questions.Add(new QuestionVerticalTableNonAssetViewModel(question, _assessmentService, _messenger));
                        _assessmentCountChangedToken = _assessmentCountChangedToken ?? _messenger.Subscribe<AssessmentCountChangedMessage>(OnAssessmentCountChanged);
                        break;
                    case QuestionType.YesNoSeeComments:
                        _questions.Add(new QuestionYesNoSeeCommentsViewModel(question, _failureService, _assessmentService, _messenger));
                        _failureCountChangedToken = _failureCountChangedToken ?? _messenger.Subscribe<FailureSavedMessage>(OnFailureCountChanged);
                        _photoCountChangedToken = _photoCountChangedToken ?? _messenger.Subscribe<PhotoCountChangedMessage>(OnPhotoCountChanged);
                        break;
                    case QuestionType.RiskAssessment3x3:
                        _questions.Add(new QuestionRiskAssessment3x3ViewModel(question, _messenger));
                        break;
                    case QuestionType.YesNoNA2:
                        _questions.Add(new QuestionYesNoNA2ViewModel(question, _failureService, _assessmentService, _messenger));
                        _failureCountChangedToken = _failureCountChangedToken ?? _messenger.Subscribe<FailureSavedMessage>(OnFailureCountChanged);
                        _photoCountChangedToken = _photoCountChangedToken ?? _messenger.Subscribe<PhotoCountChangedMessage>(OnPhotoCountChanged);
                        break;
                    case QuestionType.RiskAssessment5x5:
                        _questions.Add(new QuestionRiskAssessment5x5ViewModel(question, _messenger));
                        break;
                    default:
                        _questions.Add(new QuestionUnknownViewModel(question, _messenger));
                        break;
                }
            }

            // Numbers are given only after the full list exists, because numbering counts through
            // the list in order.
            SetQuestionNumbers();

            // The list was filled through the field, so the binding is told once here.
            // NextAssessment and SaveNextEnabled are re-read because they depend on the current
            // heading.
            RaisePropertyChanged(() => Questions);
            RaisePropertyChanged(() => NextAssessment);
            RaisePropertyChanged(() => SaveNextEnabled);
        }

        private bool _autoSave;
        /// <summary>
        /// Turning this on subscribes to OnModifiedChanged so each change is saved at once, and
        /// hides the manual buttons. Turning it off unsubscribes and clears the token, so toggling
        /// never stacks subscriptions.
        /// </summary>
        public bool AutoSave
        {
            get { return _autoSave; }
            set
            {
                _autoSave = value;
                RaisePropertyChanged(() => AutoSave);
                RaisePropertyChanged(() => ShowButtons);
                RaisePropertyChanged(() => ButtonSaveNextLabel);

                if (AutoSave)
                {
                    _onResultTextChangedToken = _onResultTextChangedToken ?? _messenger.Subscribe<OnModifiedChanged>(OnModifiedChanged);
                }
                else if (_onResultTextChangedToken != null)
                {
                    _messenger.Unsubscribe<OnModifiedChanged>(_onResultTextChangedToken);
                    _onResultTextChangedToken = null;
                }
            }
        }

        public string ButtonSaveNextLabel
        {
            // With auto-save on there is nothing left to save, so the button only moves on.
            get { return AutoSave ? AppResources.next : AppResources.save_next; }
        }

        public bool ShowButtons
        {
            get { return !AutoSave; }
        }

        /// <summary>
        /// Saves without publishing AssessmentSavedMessage, so edits saved this way show no
        /// confirmation.
        /// </summary>
        private void OnModifiedChanged(OnModifiedChanged obj)
        {
            if (AutoSave)
            {
                Save(false);
            }
        }

        private MvxCommand _saveCommand;

        public ICommand SaveCommand
        {
            get
            {
                // Created once and reused on later reads. It calls Save with its default, so a
                // manual save publishes the saved message.
                _saveCommand = _saveCommand ?? new MvxCommand(() => Save());
                return _saveCommand;
            }
        }

        private MvxCommand _resetCommand;

        public ICommand ResetCommand
        {
            get
            {
                _resetCommand = _resetCommand ?? new MvxCommand(ResetRequest);
                return _resetCommand;
            }
        }

        private MvxCommand _saveNextCommand;

        public ICommand SaveNextCommand
        {
            get
            {
                _saveNextCommand = _saveNextCommand ?? new MvxCommand(SaveNext);
                return _saveNextCommand;
            }
        }

        /// <summary>
        /// Each read goes through NextAssessment, so this also queries the assessment service every
        /// time.
        /// </summary>
        public bool SaveNextEnabled
        {
            get { return NextAssessment != null; }
        }

        private Assessment _nextAssessment;

        /// <summary>
        /// On each read, this loads every heading of the survey and keeps those with the current
        /// location Guid, sorted by LocationName. It returns the heading right after the current
        /// one. For example, with sorted headings [A, B, C] and current B at index 1, Count 3 &gt;
        /// 2 gives C. With current C at index 2, 3 &gt; 3 fails and the result is null. If the
        /// current heading is not in the list, the result is also null.
        /// </summary>
        public Assessment NextAssessment
        {
            get
            {
                _nextAssessment = null;

                var all = _assessmentService.GetAllHeadingsBySurveyId(_surveyId);

                all = all.Where(x => x.LocationGuid == _headingLocationGuid).OrderBy(x => x.LocationName).ToList();

                var heading = all.Where(x => x.Guid == _headingAssessmentGUID).FirstOrDefault();

                if (heading != null)
                {
                    var i = all.IndexOf(heading);

                    if (all.Count > i + 1)
                    {
                        _nextAssessment = all[i + 1];
                    }
                }

                return _nextAssessment;
            }
        }

        /// <summary>
        /// Saves quietly, then opens a new questions screen for the next heading with the same user
        /// and survey. It reads NextAssessment, which is only non-null when SaveNextEnabled is
        /// true, so the command depends on that guard.
        /// </summary>
        private void SaveNext()
        {
            Save(false);
            ShowViewModel<QuestionsViewModel>(new { userId = _userId, surveyId = _surveyId, headingAssessmentGuid = NextAssessment.Guid, headingLocationGuid = NextAssessment.LocationGuid });
        }

        /// <summary>
        /// Goes back to the survey menu and does not save pending edits.
        /// </summary>
        public void GoBack()
        {
            ShowViewModel<SurveyMenuViewModel>(new { userId = _userId, surveyId = _surveyId });
        }

        /// <summary>
        /// Only questions flagged Modified are written. Their ResultCode, ResultText and Comments
        /// are copied into the underlying Assessment, and the flag is cleared so the next save
        /// skips them. All of them are sent in a single SaveMany call. NothingToSave tells
        /// listeners whether anything was written, and the message is published only when
        /// showMessage is true.
        /// </summary>
        private void Save(bool showMessage = true)
        {
            var modifiedAssessments = new List<Assessment>();

            foreach (var question in _questions)
            {
                if (question.Modified)
                {
                    question.Assessment.ResultCode = question.ResultCode;
                    question.Assessment.ResultText = question.ResultText;
                    question.Assessment.Comments = question.Comments;
                    question.Modified = false;
                    modifiedAssessments.Add(question.Assessment);
                }
            }

            var message = new AssessmentSavedMessage(this);

            if (modifiedAssessments.Count > 0)
            {
                _assessmentService.SaveMany(modifiedAssessments);
                message.NothingToSave = false;
            }
            else
            {
                message.NothingToSave = true;
            }

            if (showMessage)
            {
                _messenger.Publish(message);
            }
        }

        /// <summary>
        /// Does not reset anything itself. It publishes a request carrying this heading's Guid so
        /// listeners can tell which heading is meant.
        /// </summary>
        private void ResetRequest()
        {
            var message = new AssessmentResetRequestMessage(this);
            message.AssetAssessmentViewModelGuid = _headingAssessmentGUID;
            _messenger.Publish(message);
        }

        /// <summary>
        /// Requests for other headings are ignored. For the matching heading, each question's
        /// edited values are overwritten from its stored Assessment, which drops unsaved edits, and
        /// the Modified flag is cleared.
        /// </summary>
        public void ResetAssessment(Guid headingGuid)
        {
            if (headingGuid == _headingAssessmentGUID)
            {
                foreach (var question in _questions)
                {
                    question.ResultText = question.Assessment.ResultText;
                    question.ResultCode = question.Assessment.ResultCode;
                    question.Comments = question.Assessment.Comments;
                    // Drop-down questions also keep a selected response object, which must be put
                    // back in line with the restored values.
                    if (question is QuestionDropDownBaseViewModel)
                    {
                        ((QuestionDropDownBaseViewModel)question).ResetResponse();
                    }
                    question.Modified = false;
                }
            }
        }

        /// <summary>
        /// The message's content is not read. Every table question refreshes its row count,
        /// whichever table changed.
        /// </summary>
        private void OnAssessmentCountChanged(AssessmentCountChangedMessage message)
        {
            foreach (var question in _questions)
            {
                if (question is QuestionStandardTableViewModel)
                {
                    ((QuestionStandardTableViewModel)question).RefreshRowCount();
                }
                else if (question is QuestionVerticalTableViewModel)
                {
                    ((QuestionVerticalTableViewModel)question).RefreshRowCount();
                }
                else if (question is QuestionStandardTableNonAssetViewModel)
                {
                    ((QuestionStandardTableNonAssetViewModel)question).RefreshRowCount();
                }
                else if (question is QuestionVerticalTableNonAssetViewModel)
                {
                    ((QuestionVerticalTableNonAssetViewModel)question).RefreshRowCount();
                }
            }
        }

        /// <summary>
        /// Only the drop-down question whose AssessmentGuid matches the message is refreshed. Its
        /// Assessment is then saved straight away, apart from the batch Save.
        /// </summary>
        private void OnFailureCountChanged(FailureSavedMessage obj)
        {
            foreach (var question in _questions)
            {
                if (obj.AssessmentGuid == question.AssessmentGuid && question is QuestionDropDownBaseViewModel)
                {
                    ((QuestionDropDownBaseViewModel)question).RefreshFailureCount();
                    _assessmentService.SaveOne(question.Assessment);
                }
            }
        }

        /// <summary>
        /// Only drop-down and observation questions show photo counts; a matching question of any
        /// other type is left unchanged.
        /// </summary>
        private void OnPhotoCountChanged(PhotoCountChangedMessage obj)
        {
            foreach (var question in _questions)
            {
                if (obj.AssessmentGuid == question.AssessmentGuid)
                {
                    if (question is QuestionDropDownBaseViewModel)
                    {
                        ((QuestionDropDownBaseViewModel)question).RefreshPhotoCount();
                    }
                    else if (question is QuestionObservationsViewModel)
                    {
                        ((QuestionObservationsViewModel)question).RefreshPhotoCount();
                    }
                }
            }
        }

        /// <summary>
        /// Releases every subscription that was taken, including the auto-save one. The tokens are
        /// not cleared here.
        /// </summary>
        public void UnsubscribeAllMessages()
        {
            if (_assessmentCountChangedToken != null) _messenger.Unsubscribe<AssessmentCountChangedMessage>(_assessmentCountChangedToken);
            if (_failureCountChangedToken != null) _messenger.Unsubscribe<FailureSavedMessage>(_failureCountChangedToken);
            if (_photoCountChangedToken != null) _messenger.Unsubscribe<PhotoCountChangedMessage>(_photoCountChangedToken);
            if (_onResultTextChangedToken != null) _messenger.Unsubscribe<OnModifiedChanged>(_onResultTextChangedToken);
        }

        /// <summary>
        /// Numbers count only drop-down questions, starting at 1. Headers, tables and other types
        /// are skipped without using a number. For example, if only the second and fourth items are
        /// drop-down questions, they get 1 and 2.
        /// </summary>
        private void SetQuestionNumbers()
        {
            if (_questions == null) return;

            int questionNumber = 1;

            foreach (var dropDownQuestion in _questions)
            {
                if (dropDownQuestion is QuestionDropDownBaseViewModel)
                {
                    ((QuestionDropDownBaseViewModel)dropDownQuestion).QuestionNumber = questionNumber;
                    questionNumber++;
                }
            }
        }
    }
}
