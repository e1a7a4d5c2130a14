/*
 * Backs a screen that edits one failure recorded against an assessment. Init stores the user and
 * the assessment and failure guids, and Start calls Refresh, which loads the assessment, its
 * failure-type presets and the survey's priority offsets; for an existing failure it also loads
 * the corrective tasks, the photo count and a snapshot of the editable fields. A failure guid of
 * Guid.Empty means a new failure, which GetNewFailure builds from the default preset. Picking a
 * preset, choosing a priority or resetting all change the same _failure object in place. Save
 * validates it, adds or updates it through the failure service, publishes FailureSavedMessage and
 * closes, while messenger subscriptions let the gallery, preset picker and corrective task screens
 * report back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    /// <summary>
    /// The view binds straight to the Failure object, and most edits change its properties rather
    /// than replace it, so the view only sees those changes through the explicit
    /// RaisePropertyChanged calls.
    /// </summary>
    public class FailureEditViewModel : MvxViewModel
    {
        readonly ISurveyService _surveyService;
        readonly IAssessmentDocumentAssignService _assDocumentService;
        readonly IAssessmentService _assessmentService;
        readonly IFailureService _failureService;
        readonly IUserService _userService;
        readonly IMvxMessenger _messenger;
        /// <summary>
        /// Replaced each time a corrective task screen is opened, so that screen's save message can
        /// be handled here.
        /// </summary>
        MvxSubscriptionToken _taskSavedToken;
        MvxSubscriptionToken _failureTypeSelected;
        /// <summary>
        /// Held in a field so the messenger subscription stays alive for as long as this view model
        /// does.
        /// </summary>
        MvxSubscriptionToken _photoCountChanged;
        private int _userId;
        private Guid _assessmentGuid;
        private Guid _failureGuid;
        private bool _presetsAvailable;
        private int _selectedFailureType;
        private string _taskTitle;
        /// <summary>
        /// Taken from the survey once and kept across refreshes; ClosedOnTourAvailable compares it
        /// to a fixed module id.
        /// </summary>
        private int _moduleId;
        private bool _addTaskAvailable;
        private int _numberOfPhotos;
        private Assessment _assessmentQuestion;
        private Failure _failure;
        /// <summary>
        /// Holds the five editable fields as they were loaded. It is set only for existing
        /// failures, and CheckHasChanged compares against it.
        /// </summary>
        private Failure _initialFailure;
        private List<FailureType> _failureTypes;
        private List<PriorityOffset> _priorityOffSets;
        private PriorityOffset _selectedPriority;
        private List<CorrectiveTaskRowViewModel> _correctiveTasks;
        private CorrectiveTaskRowViewModel _selectedTask;

        public FailureEditViewModel(ISurveyService surveysService, IAssessmentDocumentAssignService assDocumentService, IAssessmentService assessmentService, IFailureService failureService, IUserService userService, IMvxMessenger messenger)
        {
            _surveyService = surveysService;
            _assDocumentService = assDocumentService;
            _assessmentService = assessmentService;
            _failureService = failureService;
            _userService = userService;
            _messenger = messenger;
        }
        /// <summary>
        /// MvvmCross calls this with the navigation parameters before Start. The user is loaded by
        /// id only when App.CurrentUser is empty, and _userId is then always read from
        /// App.CurrentUser, so a passed userId has no effect while another user is current.
        /// </summary>
        public void Init(int userId, Guid assessmentGuid, Guid failureGuid)
        {
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }

            _userId = App.CurrentUser.Id;
            _assessmentGuid = assessmentGuid;
            _failureGuid = failureGuid;
        }

        /// <summary>
        /// The null check means the subscription is made once, even if Start runs again.
        /// </summary>
        public override void Start()
        {
            base.Start();
            Refresh();
            _photoCountChanged = _photoCountChanged ??
                                _messenger.Subscribe<PhotoCountChangedMessage>(OnPhotoCountChanged);
        }

        /// <summary>
        /// Rebuilds the screen state from storage and runs again after saves and corrective task
        /// saves. Failure types and priority offsets must be loaded before GetNewFailure runs,
        /// because it reads both of them.
        /// </summary>
        public void Refresh()
        {
            _correctiveTasks = new List<CorrectiveTaskRowViewModel>();
            _selectedFailureType = 0;
            _assessmentQuestion = _assessmentService.GetByGuid(_assessmentGuid);

            _failureTypes = _failureService.GetFailureTypes(_assessmentQuestion.AssessmentTypeId,
                _assessmentQuestion.ResultCode);
            _presetsAvailable = _failureTypes.Count > 0;

            var survey = _surveyService.GetOneById(_assessmentQuestion.SurveyId);

            // Once _moduleId is set, later refreshes do not read it again.
            if (_moduleId == 0)
            {
                _moduleId = survey.ModuleId;
            }
            // Offsets are fetched once and then kept. If the fetch returns an empty list, each
            // refresh tries again.
            if (_priorityOffSets == null || _priorityOffSets.Count == 0)
            {
                _priorityOffSets =
                    _failureService.GetOffsetsByModuleId(_moduleId, survey.ClientId);
            }

            if (_failureGuid != Guid.Empty)
            {
                _failure = _failureService.GetByGuid(_failureGuid);
                _taskTitle = string.Empty;
                var tasks = _failureService.GetCorrectivesForFailure(_failureGuid);
                foreach (var task in tasks)
                {
                    // Deleted tasks stay in storage but are left out of the list and the title
                    // search.
                    if (task.RecordState != RecordState.Deleted)
                    {
                        var taskRow = new CorrectiveTaskRowViewModel(task);
                        taskRow.ItemClicked += TaskClicked;
                        _correctiveTasks.Add(taskRow);
                        // The title comes from the task flagged First; if several are flagged, the
                        // last one in the list wins. For example, tasks A (First false) and B
                        // (First true) give the title B.
                        if (task.First)
                        {
                            _taskTitle = task.Name;
                        }
                    }
                }
                // If no visible task is flagged First, the title falls back to the first visible
                // task; with no tasks it stays empty.
                if (_taskTitle == string.Empty && _correctiveTasks.Count > 0)
                {
                    _taskTitle = _correctiveTasks[0].Corrective.Name;
                }
                _addTaskAvailable = true;
                _numberOfPhotos = _assDocumentService.GetByFailureGuid(_failureGuid).Count();
                // The snapshot is a separate object, so later edits to _failure do not change it.
                _initialFailure = new Failure();
                _initialFailure.Description = _failure.Description;
                _initialFailure.Recommendation = _failure.Recommendation;
                _initialFailure.OffsetDays = _failure.OffsetDays;
                _initialFailure.Priority = _failure.Priority;
                _initialFailure.Reference = _failure.Reference;
            }
            else
            {
                // Also sets _selectedFailureType and _taskTitle as side effects.
                _failure = GetNewFailure(survey.ClientId);
                _numberOfPhotos = 0;
                _addTaskAvailable = false;
            }

            // Selects the offset whose Severity equals the failure's Priority, or the first offset
            // if none matches. For example, with severities 0, 1 and 2 and Priority 2 the third is
            // chosen, while Priority 5 falls back to the first. With no offsets, the previous
            // selection is kept.
            if (_priorityOffSets.Count > 0)
            {
                _selectedPriority = _priorityOffSets[0];
                foreach (var offset in _priorityOffSets)
                {
                    if (offset.Severity == _failure.Priority)
                    {
                        _selectedPriority = offset;
                        break;
                    }
                }
            }

            RaisePropertyChanged(() => Priorities);
            RaisePropertyChanged(() => Failure);
            RaisePropertyChanged(() => PresetsAvailable);
            RaisePropertyChanged(() => SelectedPriority);
            RaisePropertyChanged(() => TaskTitle);
            RaisePropertyChanged(() => CorrectiveTasks);
            RaisePropertyChanged(() => AddTaskAvailable);
        }

        /// <summary>
        /// Builds a draft with Guid.Empty, which Save and CheckHasChanged treat as not yet stored.
        /// Defaults are set first, then overwritten by the first preset marked IsDefault, if there
        /// is one.
        /// </summary>
        private Failure GetNewFailure(int clientId)
        {
            var failure = new Failure();
            failure.AssessmentGuid = _assessmentGuid;
            failure.FailureId = null;
            failure.Guid = Guid.Empty;
            // One client id gets a 7-day offset and every other client gets 180.
            if (clientId == 3001705)
            {
                failure.OffsetDays = 7;
            }
            else
            {
                failure.OffsetDays = 180;
            }
            failure.Priority = 0;
            failure.Description = string.Empty;
            failure.Recommendation = string.Empty;
            failure.Reference = string.Empty;
            failure.LastUpdatedByUserId = _userId;
            failure.LastUpdated = DateTime.Now;
            failure.RecordState = RecordState.Draft;
            foreach (var failureType in _failureTypes)
            {
                if (failureType.IsDefault)
                {
                    _selectedFailureType = failureType.Id;
                    // A preset priority below zero leaves the priority at 0, which Validate
                    // reports as unselected.
                    if (failureType.Priority > -1)
                    {
                        failure.Priority = failureType.Priority;
                    }
                    failure.Description = failureType.Description;
                    failure.Recommendation = failureType.Recommendation;
                    failure.Reference = failureType.Reference;
                    var actionTypes = _failureService.GetActionTypes(failureType.Id);
                    // With no action types the task title is cleared, and OffsetDays keeps the
                    // client default.
                    if (actionTypes.Count == 0)
                    {
                        _taskTitle = string.Empty;
                        break;
                    }
                    // The first action type supplies the task title and the days. If a priority
                    // offset has the same severity, its days replace the action type's days. For
                    // example, action days 30 with severity 2, and an offset of 14 days for
                    // severity 2, give Priority 2 and OffsetDays 14.
                    _taskTitle = actionTypes[0].Name;
                    failure.OffsetDays = actionTypes[0].Days;
                    foreach (var priorityOffset in _priorityOffSets)
                    {
                        if (priorityOffset.Severity == actionTypes[0].Severity)
                        {
                            failure.Priority = priorityOffset.Severity;
                            failure.OffsetDays = priorityOffset.Days;
                            break;
                        }
                    }
                    break;
                }
            }
            return failure;
        }
        /// <summary>
        /// Recounts the photos from storage instead of counting up, and only for messages whose
        /// guid equals this failure's guid.
        /// </summary>
        private void OnPhotoCountChanged(PhotoCountChangedMessage obj)
        {
            if (obj.FailureGuid.Equals(_failureGuid))
            {
                _numberOfPhotos = _assDocumentService.GetByFailureGuid(_failureGuid).Count();
                RaisePropertyChanged(() => PhotoCount);
            }
        }

        public List<CorrectiveTaskRowViewModel> CorrectiveTasks
        {
            get
            {
                return _correctiveTasks;
            }
            set
            {
                _correctiveTasks = value;
                RaisePropertyChanged(() => CorrectiveTasks);
            }
        }
        /// <summary>
        /// Set by the list binding; RowClicked reads it, so it must be set before RowClickedCommand
        /// runs.
        /// </summary>
        public CorrectiveTaskRowViewModel SelectedTask
        {
            get
            {
                return _selectedTask;
            }
            set
            {
                _selectedTask = value;
            }
        }
        public List<PriorityOffset> Priorities
        {
            get
            {
                return _priorityOffSets;
            }
            set
            {
                _priorityOffSets = value;
                RaisePropertyChanged(() => Priorities);
            }
        }
        /// <summary>
        /// The value must not be null, because its Severity is read at once. Choosing a priority
        /// copies its days into the failure and overrides any days set by a preset.
        /// </summary>
        public PriorityOffset SelectedPriority
        {
            get
            {
                return _selectedPriority;
            }
            set
            {
                _selectedPriority = value;
                _failure.Priority = _selectedPriority.Severity;
                _failure.OffsetDays = _selectedPriority.Days;
                RaisePropertyChanged(() => SelectedPriority);
                RaisePropertyChanged(() => Failure);
            }
        }
        public Failure Failure
        {
            get
            {
                return _failure;
            }
            set
            {
                _failure = value;
                RaisePropertyChanged(() => Failure);
            }
        }
        public string TaskTitle
        {
            get
            {
                return _taskTitle;
            }
            set
            {
                _taskTitle = value;
                RaisePropertyChanged(() => TaskTitle);
            }
        }
        /// <summary>
        /// A count of zero returns an empty string so the label shows nothing; three photos give
        /// "3".
        /// </summary>
        public string PhotoCount
        {
            get
            {
                if (_numberOfPhotos == 0)
                {
                    return string.Empty;
                }
                return _numberOfPhotos.ToString();
            }
        }
        public bool PresetsAvailable
        {
            get
            {
                return _presetsAvailable;
            }
        }

        /// <summary>
        /// The module id is fixed after the first Refresh, and no change notification is raised for
        /// this property.
        /// </summary>
        public bool ClosedOnTourAvailable
        {
            get { return _moduleId == 137; }              
        }

        public bool AddTaskAvailable
        {
            get
            {
                return _addTaskAvailable;
            }
        }
        /// <summary>
        /// Needs Refresh to have loaded the assessment together with its AssessmentType.
        /// </summary>
        public string QuestionLabel
        {
            get
            {
                return _assessmentQuestion.AssessmentType.Name;
            }
        }

        /// <summary>
        /// Keyed by the field name the view shows the message against, such as "Hazard" or
        /// "TaskTitle".
        /// </summary>
        ObservableDictionary<string, string> _errors = new ObservableDictionary<string, string>();

        public ObservableDictionary<string, string> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        /// <summary>
        /// Each field's entry is either set or removed, so after a call Errors holds exactly the
        /// current problems. A priority with Severity 0 counts as unselected, which matches the 0
        /// that new and reset failures start with.
        /// </summary>
        void Validate()
        {
            var taskTitleIsInError = false;
            var descriptionIsInError = false;
            var recommendationIsInError = false;
            var priorityIsInError = false;

            if (string.IsNullOrEmpty(_taskTitle))
            {
                taskTitleIsInError = true;
            }
            if (string.IsNullOrEmpty(_failure.Description))
            {
                descriptionIsInError = true;
            }
            if (string.IsNullOrEmpty(_failure.Recommendation))
            {
                recommendationIsInError = true;
            }
            if (_selectedPriority == null || _selectedPriority.Severity == 0)
            {
                priorityIsInError = true;
            }

            UpdateError(descriptionIsInError, "Hazard", AppResources.PleaseEnterHazard);
            UpdateError(taskTitleIsInError, "TaskTitle", AppResources.PleaseEnterTaskTitle);
            UpdateError(priorityIsInError, "Priority", AppResources.PleaseSelectPriority);
            UpdateError(recommendationIsInError, "Recommendation", AppResources.PleaseSelectRecommendation);
        }
        /// <summary>
        /// Setting the entry again overwrites the previous message for the same key.
        /// </summary>
        private void UpdateError(bool isInError, string propertyName, string errorMessage)
        {
            if (isInError)
            {
                Errors[propertyName] = errorMessage;
            }
            else
            {
                if (Errors.ContainsKey(propertyName))
                    Errors.Remove(propertyName);
            }
        }
        /// <summary>
        /// Only meaningful after Validate. Before the first call Errors is empty, so this returns
        /// true.
        /// </summary>
        public bool DataValid
        {
            get
            {
                return _errors.Count == 0;
            }
        }
        /// <summary>
        /// Each command is created on first access and then reused, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand SelectFailureCommand
        {
            get
            {
                _selectFailureClicked = _selectFailureClicked ?? new MvxCommand(SelectFailure);
                return _selectFailureClicked;
            }
        }
        public ICommand RowClickedCommand
        {
            get
            {
                _rowClicked = _rowClicked ?? new MvxCommand(RowClicked);
                return _rowClicked;
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                _saveCommand = _saveCommand ?? new MvxCommand(Save);
                return _saveCommand;
            }
        }
        public ICommand ResetCommand
        {
            get
            {
                _resetCommand = _resetCommand ?? new MvxCommand(ResetRequest);
                return _resetCommand;
            }
        }
        /// <summary>
        /// The command's parameter is ignored. Navigation passes the current failure guid, which is
        /// Guid.Empty until the failure is first saved.
        /// </summary>
        public ICommand GoToPhotos
        {
            get
            {
                _goToPhotos = _goToPhotos ??
                              new MvxCommand<QuestionBaseViewModel>(vm => ShowViewModel<AssessmentGalleryViewModel>(
                                  new { userId = App.CurrentUser.Id, assessmentGuid = _assessmentGuid, failureGuid = _failureGuid }));
                return _goToPhotos;
            }
        }
        private MvxCommand _selectFailureClicked;
        private MvxCommand _rowClicked;
        private MvxCommand _saveCommand;
        private MvxCommand _resetCommand;
        private MvxCommand<QuestionBaseViewModel> _goToPhotos;
        /// <summary>
        /// Opens the preset picker and subscribes to its FailureTypeSelectedMessage reply.
        /// </summary>
        void SelectFailure()
        {
            ShowViewModel<SelectFailureTypeViewModel>(new
            {
                userId = _userId,
                assessmentTypeId = _assessmentQuestion.AssessmentTypeId,
                resultCode = _assessmentQuestion.ResultCode
            });
            _failureTypeSelected = _messenger.Subscribe<FailureTypeSelectedMessage>(OnFailureTypeSelected);
        }
        /// <summary>
        /// Applies a preset the same way GetNewFailure does, but to the current failure, so it
        /// overwrites any description or recommendation the user typed. Unlike GetNewFailure, a
        /// preset without action types leaves OffsetDays at its previous value.
        /// </summary>
        private void OnFailureTypeSelected(FailureTypeSelectedMessage obj)
        {
            _selectedFailureType = obj.FailureType.Id;
            if (obj.FailureType.Priority > -1)
            {
                _failure.Priority = obj.FailureType.Priority;
            }
            _failure.Description = obj.FailureType.Description;
            _failure.Recommendation = obj.FailureType.Recommendation;
            _failure.Reference = obj.FailureType.Reference;

            var actionTypes = _failureService.GetActionTypes(obj.FailureType.Id);

            if (actionTypes.Count == 0)
            {
                _taskTitle = string.Empty;
            }
            else
            {
                _taskTitle = actionTypes[0].Name;
                _failure.OffsetDays = actionTypes[0].Days;
                foreach (var priorityOffset in _priorityOffSets)
                {
                    if (priorityOffset.Severity == actionTypes[0].Severity)
                    {
                        _failure.Priority = priorityOffset.Severity;
                        _failure.OffsetDays = priorityOffset.Days;
                        break;
                    }
                }
            }
            // The picker and the validation follow the preset's priority.
            _selectedPriority = _priorityOffSets.FirstOrDefault(p => p.Severity == _failure.Priority) ?? _selectedPriority;
            RaisePropertyChanged(() => Failure);
            RaisePropertyChanged(() => SelectedPriority);
            RaisePropertyChanged(() => TaskTitle);
        }
        /// <summary>
        /// Opens the selected corrective task and listens for its save, which runs Refresh again to
        /// reload the task list and title.
        /// </summary>
        void RowClicked()
        {
            ShowViewModel<CorrectiveTaskViewModel>(new { userId = _userId, correctiveGuid = SelectedTask.Corrective.Guid, failureGuid = _failureGuid });
            if (_taskSavedToken != null)
            {
                _taskSavedToken = null;
            }
            _taskSavedToken = _messenger.Subscribe<CorrectiveSavedMessage>(OnTaskSaved);
        }
        /// <summary>
        /// Handles the ItemClicked event that Refresh attaches to each row. It does the same as
        /// RowClicked but takes the task from the event.
        /// </summary>
        void TaskClicked(object sender, CorrectiveTask corrective)
        {
            ShowViewModel<CorrectiveTaskViewModel>(new { userId = _userId, correctiveGuid = corrective.Guid, failureGuid = _failureGuid });
            if (_taskSavedToken != null)
            {
                _taskSavedToken = null;
            }
            _taskSavedToken = _messenger.Subscribe<CorrectiveSavedMessage>(OnTaskSaved);
        }
        /// <summary>
        /// Filters by assessment guid, not failure guid, so a saved task for any failure of this
        /// assessment triggers a refresh.
        /// </summary>
        void OnTaskSaved(CorrectiveSavedMessage obj)
        {
            if (obj.Corrective.AssessmentGuid == _assessmentGuid)
            {
                Refresh();
            }
        }
        /// <summary>
        /// Passing Guid.Empty as the corrective guid asks the task screen to create a task.
        /// AddTaskAvailable is true only once the failure has a stored guid that the task can
        /// attach to.
        /// </summary>
        public void AddTask()
        {
            ShowViewModel<CorrectiveTaskViewModel>(new { userId = _userId, correctiveGuid = Guid.Empty, failureGuid = _failureGuid });
            if (_taskSavedToken != null)
            {
                _taskSavedToken = null;
            }
            _taskSavedToken = _messenger.Subscribe<CorrectiveSavedMessage>(OnTaskSaved);
        }
        /// <summary>
        /// Sets Deleted on the FailureSavedMessage so listeners for this assessment can tell a
        /// deletion from a save, then closes the screen.
        /// </summary>
        public void DeleteFailure()
        {
            _failureService.DeleteFailure(_failure);

            var message = new FailureSavedMessage(this);
            message.AssessmentGuid = _assessmentGuid;
            message.Deleted = true;
            _messenger.Publish(message);
            Close(this);
        }
        /// <summary>
        /// If validation fails nothing is stored, and the Errors entries stay for the view to show.
        /// Refresh runs before the message is published, so the tasks, photo count and snapshot
        /// match what was stored.
        /// </summary>
        void Save()
        {
            Validate();
            var valid = DataValid;
            if (valid)
            {
                // A new failure gets a fresh guid, which is also copied to _failureGuid so the
                // following Refresh loads it as an existing failure.
                if (_failure.Guid == Guid.Empty)
                {
                    _failureGuid = Guid.NewGuid();
                    _failure.Guid = _failureGuid;
                    _failure.RecordState = RecordState.New;
                    _failure.LastUpdated = DateTime.Now;
                    // Uses the same status mapping as the Selected setter.
                    _failure.StatusId = _failure.ClosedOnTour ? 2 : -1;

                    _failureService.AddFailure(_failure, _taskTitle, _selectedFailureType);
                    _addTaskAvailable = true;
                }
                else
                {
                    _failureService.UpdateFailure(_failure, _taskTitle);
                }
                Refresh();
                var message = new FailureSavedMessage(this);
                message.AssessmentGuid = _assessmentGuid;
                _messenger.Publish(message);
                Close(this);
            }
        }

        /// <summary>
        /// Clears nothing itself; it only publishes a request. ResetFailure does the clearing when
        /// it is called with this assessment's guid.
        /// </summary>
        void ResetRequest()
        {
            var message = new FailureResetRequestMessage(this);
            message.AssessmentGuid = _assessmentGuid;
            _messenger.Publish(message);
        }
        /// <summary>
        /// Ignores guids of other assessments. Setting SelectedPriority to the severity-0 offset
        /// also copies that offset's days into the failure. If no such offset exists, Priority
        /// becomes 0 but the picker keeps its old selection and OffsetDays does not change.
        /// </summary>
        public void ResetFailure(Guid assessmentGuid)
        {
            if (_assessmentGuid == assessmentGuid)
            {
                TaskTitle = string.Empty;
                _failure.Description = string.Empty;
                _failure.Priority = 0;
                _failure.Recommendation = string.Empty;
                _failure.Reference = string.Empty;
                _selectedFailureType = 0;
                if (_priorityOffSets != null)
                {
                    foreach (var priority in _priorityOffSets)
                    {
                        if (priority.Severity == 0)
                        {
                            SelectedPriority = priority;
                            break;
                        }
                    }
                }

                RaisePropertyChanged(() => Failure);
            }
        }
        /// <summary>
        /// An unsaved failure always counts as changed. Otherwise only the five snapshot fields are
        /// compared, so a change to ClosedOnTour or the task title alone returns false.
        /// </summary>
        public bool CheckHasChanged()
        {
            if (_failure.Guid == Guid.Empty)
            {
                return true;
            }
            if (_initialFailure != null)
            {
                if (_initialFailure.Description != _failure.Description ||
                    _initialFailure.Recommendation != _failure.Recommendation ||
                    _initialFailure.OffsetDays != _failure.OffsetDays ||
                    _initialFailure.Priority != _failure.Priority ||
                    _initialFailure.Reference != _failure.Reference)
                {
                    return true;
                }
            }

            return false;
        }

        private bool _selected;
        /// <summary>
        /// Reads straight from the failure. Setting it changes StatusId at once, with the same
        /// mapping as Save (true gives 2, false gives -1), and assigning the current value does
        /// nothing.
        /// </summary>
        public bool Selected
        {
            get { return Failure.ClosedOnTour; }
            set
            {
                if (Failure.ClosedOnTour != value)
                {
                    _selected = value;
                    Failure.ClosedOnTour = value;
                    Failure.StatusId = Failure.ClosedOnTour ? 2 : -1;
                    RaisePropertyChanged("Selected");
                }
            }

        }
    }
}
