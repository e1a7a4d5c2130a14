/*
 * Edits one corrective task that belongs to a failure. The task is either a new draft or one
 * already stored. Init records the user and both guids, then calls Refresh. Refresh builds or
 * loads the task, picks the matching skill type, and counts the failure's other live tasks to
 * decide whether deletion is offered. Save validates the title, adds or updates the task through
 * the corrective task service, publishes a CorrectiveSavedMessage and refreshes. ResetRequest only
 * publishes a request; the clearing happens when ResetCorrective is called with this view's guid.
 * CheckHasChanged compares the task against a snapshot held in _initialTask.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using AutoMapper;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class CorrectiveTaskViewModel : MvxViewModel
    {
        #region Busines Rules
        ISurveyService _surveyService;
        ICorrectiveTaskService _correctiveTaskService;
        IFailureService _failureService;
        IUserService _userService;
        #endregion

        #region Navigation
        IMvxMessenger _messenger;
        #endregion

        #region View Model Member Variables
        private int _userId;
        private Guid _correctiveGuid;
        private Guid _failureGuid;
        /// <summary>
        /// Set by Refresh: true when no task of the failure other than this one is in a non-deleted
        /// state.
        /// </summary>
        private bool _onlyTaskForFailure = false;

        private ObservableDictionary<string, string> _errors = new ObservableDictionary<string, string>();

        CorrectiveTask _task;
        CorrectiveTask _initialTask;
        private List<SkillType> _skillTypes;
        private SkillType _selectedSkill;
        #endregion

        #region View Model Exposed Properties

        public bool DeleteAvailable
        {
            get 
            { 
                // Delete is offered only for a task that is past Draft and is not the failure's
                // last non-deleted task.
                return ((_task.RecordState != RecordState.Draft) && (!_onlyTaskForFailure)); 
            }
        }

        public CorrectiveTask Task
        {
            get { return _task; }
            set
            {
                _task = value;
            }
        }

        public List<SkillType> SkillTypes
        {
            get { return _skillTypes; }
        }

        public SkillType SelectedSkill
        {
            get { return _selectedSkill; }
            set
            {
                _selectedSkill = value;
                // The chosen skill is written straight into the task's SkillTypeId, so the task
                // changes as soon as the view selects a skill.
                _task.SkillTypeId = _selectedSkill.SkillTypeId;
            }
        }

        public int MaxDays
        {
            // Fixed bounds of 0 to 1000 exposed for binding; nothing in this class applies them to
            // OffsetDays.
            get { return 1000; }
        }
        public int MinDays
        {
            get { return 0; }
        }

        public ObservableDictionary<string, string> Errors
        {
            get
            {
                return _errors;
            }
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        /// <summary>
        /// Only the task name is checked: a null or empty name records the "TaskTitle" error, and
        /// any other name removes it.
        /// </summary>
        private void Validate()
        {
            bool inError = false;
            if (string.IsNullOrEmpty(_task.Name))
                inError = true;            
            UpdateError(inError, "TaskTitle", Resx.AppResources.PleaseEnterTaskTitle);
        }

        /// <summary>
        /// An error overwrites any earlier message under the same key; clearing removes the key, so
        /// DataValid sees only keys still in error.
        /// </summary>
        private void UpdateError(bool isInError, string propertyName, string errorMessage)
        {
            if (isInError)
                Errors[propertyName] = errorMessage;
            else
            {
                if (Errors.ContainsKey(propertyName))
                    Errors.Remove(propertyName);
            }
        }

        public bool DataValid
        {
            get
            {
                // Valid means no error entries at all, so an entry under any key, not only
                // "TaskTitle", blocks Save.
                return _errors.Count == 0;
            }
        }

        #endregion

        #region View Model Construction
        /// <summary>
        /// View Model constructor
        /// </summary>
        public CorrectiveTaskViewModel(ISurveyService surveysService,
                            ICorrectiveTaskService correctiveTaskService,
                            IFailureService failureService,
                            IUserService userService,
                                    IMvxMessenger messenger)
        {
            _surveyService = surveysService;
            _correctiveTaskService = correctiveTaskService;
            _failureService = failureService;
            _userService = userService;

            _messenger = messenger;
        }
        #endregion

        #region View Model Initialisation
        public void Init(int userId, Guid correctiveGuid, Guid failureGuid)
        {
            // The shared App.CurrentUser is reused when already set; the userId argument is used
            // only to load a user when none is loaded yet.
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }
            _userId = App.CurrentUser.Id;
            _correctiveGuid = correctiveGuid;
            _failureGuid = failureGuid;
            // Refresh reads _correctiveGuid, _failureGuid and _userId, so they must be set before
            // it runs.
            Refresh();
        }
        
        public void Refresh()
        {
            // An empty corrective guid means a new task. The failure is read for its assessment
            // guid, and a Draft task is built with 180 offset days and skill 0. _initialTask is
            // left as it was.
            if (_correctiveGuid == Guid.Empty)
            {
                var failure = _failureService.GetByGuid(_failureGuid);
                var assessmentGuid = failure.AssessmentGuid;
                _task = new CorrectiveTask();
                _task.Guid = Guid.Empty; //mark it as a new task in the data layer for adding
                _task.CorrectiveId = null;
                _task.AssessmentGuid = assessmentGuid;
                _task.FailureGuid = _failureGuid;
                _task.Name = string.Empty;
                _task.Description = string.Empty;
                _task.OffsetDays = 180;
                _task.SkillTypeId = 0;
                _task.LastUpdatedByUserId = _userId;
                _task.LastUpdated = DateTime.Now;
                _task.RecordState = RecordState.Draft;
            }
            else
            {
                _task = _correctiveTaskService.GetOneByGuid(_correctiveGuid);
                // Snapshot of the four editable fields for CheckHasChanged; it is retaken on every
                // Refresh of a stored task, including the one after Save.
                _initialTask = new CorrectiveTask();
                _initialTask.Name = _task.Name;
                _initialTask.OffsetDays = _task.OffsetDays;
                _initialTask.SkillTypeId = _task.SkillTypeId;
                _initialTask.Description = _task.Description;
            }

            _skillTypes = _correctiveTaskService.GetSkillTypes();
            // The first skill type whose id matches is selected. If none matches (for example
            // SkillTypeId 0 on a new task), _selectedSkill keeps its earlier value.
            foreach (var k in _skillTypes)
            {
                if (k.SkillTypeId == _task.SkillTypeId)
                {
                    _selectedSkill = k;
                    break;
                }
            }

            int count = 0;
            //find out whether there are any other tasks for this failure and cross delete off thelist
            foreach (CorrectiveTask ct in _failureService.GetCorrectivesForFailure(_failureGuid))
            {
                // Counts the failure's non-deleted tasks other than this one. Example: stored
                // tasks A (Deleted) and B, with this view on B, gives count 0, so B is the only
                // task. A new draft has an empty guid, so every non-deleted stored task counts.
                if ((ct.RecordState != RecordState.Deleted) && (ct.Guid != _task.Guid))
                    count++;
            }
            _onlyTaskForFailure = (count == 0);

            RaisePropertyChanged(() => Task);
            RaisePropertyChanged(() => SkillTypes);
            RaisePropertyChanged(() => SelectedSkill);

        }
        #endregion


        //The command to save the Survey
        private MvxCommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                _saveCommand = _saveCommand ?? new MvxCommand(Save);
                return _saveCommand;
            }
        }

        MvxCommand _resetCommand;
        public ICommand ResetCommand
        {
            get
            {
                _resetCommand = _resetCommand ?? new MvxCommand(ResetRequest);
                return _resetCommand;
            }
        }


        private void Save()
        {
            Validate();
            if (DataValid)
            {

                // An empty guid marks a task never saved. It gets a new guid, also kept in
                // _correctiveGuid, so the Refresh below reloads the stored task instead of
                // building another draft.
                if (_task.Guid == Guid.Empty)
                {
                    _correctiveGuid = Guid.NewGuid();
                    _task.Guid = _correctiveGuid;
                    _task.RecordState = RecordState.New; //mark this task as a new item to add
                    _task.LastUpdated = DateTime.Now;
                    _correctiveTaskService.AddTask(_task);
                }
                else
                {
                    _correctiveTaskService.UpdateTask(_task);
                }
                // The message carries the saved task object, so listeners see its current field
                // values.
                CorrectiveSavedMessage msg = new CorrectiveSavedMessage(this);
                msg.Corrective = _task;
                _messenger.Publish(msg);

                // Reloading retakes the snapshot, so CheckHasChanged reports false until the next
                // edit.
                Refresh();
            }
        }

        /// <summary>
        /// Nothing is cleared here. The request carries the failure and task guids; for a task
        /// never saved, TaskGuid is Guid.Empty.
        /// </summary>
        private void ResetRequest()
        {
            CorrectiveResetRequestMessage msg = new CorrectiveResetRequestMessage(this);
            msg.FailureGuid = _failureGuid;
            msg.TaskGuid = _correctiveGuid;
            _messenger.Publish(msg);
        }

        public void ResetCorrective(Guid correctiveGuid)
        {
            // Acts only for this view's task. It restores the new-task defaults but leaves guid,
            // record state and _selectedSkill as they are, and raises a change only for Task.
            if (_correctiveGuid == correctiveGuid)
            {
                _task.Name = string.Empty;
                _task.Description = String.Empty;
                _task.OffsetDays = 180;
                _task.SkillTypeId = 0; 

                //raise the updates so they get picked up in the view layer
                RaisePropertyChanged(() => Task);
            }
        }

        public void DeleteTask()
        {
            // Order matters: the task is deleted, then the deletion is published with Deleted set,
            // and only then is the view closed.
            _correctiveTaskService.DeleteTask(_task);

            //publish to rest of app that data has bee deleted
            CorrectiveSavedMessage msg = new CorrectiveSavedMessage(this);
            msg.Corrective = _task;
            msg.Deleted = true;
            _messenger.Publish(msg);

            //tell navigation to unload this view
            Close(this);
        }

        /// <summary>
        /// called in the view layer on a key being pressed to facility checking if it has changed evernow
        /// </summary>
        public bool CheckHasChanged()
        {
            //no task in the db for this failure
            if (_task.Guid == Guid.Empty)
                return true;

            // some property changed for the task
            if (_initialTask != null)
            {
                // A task never saved always counts as changed. A stored task is compared field by
                // field with the snapshot; without a snapshot the result is false.
                if ((_initialTask.Description != _task.Description)
                    || (_initialTask.Name != this.Task.Name)
                     || (_initialTask.OffsetDays != this.Task.OffsetDays)
                    || (_initialTask.SkillTypeId != this.Task.SkillTypeId))            
                    return true;


            }

            return false;
        }

    }
}
