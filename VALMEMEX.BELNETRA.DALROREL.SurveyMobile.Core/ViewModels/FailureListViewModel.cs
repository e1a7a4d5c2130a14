/*
 * Lists the non-deleted failures of one assessment and opens the failure editor for a selected or
 * new failure. Init stores the user and the assessment guid. Start then calls RefreshRows, which
 * reloads the assessment and its failures, rebuilds the rows, raises change notifications and
 * publishes a FailureCountChangedMessage. Opening the editor subscribes to FailureSavedMessage, so
 * a save there refreshes this list; UnsubscribeAllMessages removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using AutoMapper;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class FailureListViewModel : MvxViewModel
    {
        #region Busines Rules
        ISurveyService _surveyService;
        IAssessmentService _assessmentService;
        IFailureService _failureService;
        IUserService _userService;
        /// <summary>
        /// One message instance is created in the constructor and published again on every refresh.
        /// </summary>
        FailureCountChangedMessage msg;
        #endregion

        #region Navigation
        IMvxMessenger _messenger;
        /// <summary>
        /// Token of the most recent FailureSavedMessage subscription; each time the editor is
        /// opened the token is replaced.
        /// </summary>
        MvxSubscriptionToken _failureSavedToken;
        #endregion

        #region View Model Member Variables
        private int _userId;
        private Guid _assessmentGuid;
        Assessment _assessmentQuestion;
        List<FailureListItemViewModel> _rows;
        FailureListItemViewModel _selectedRow;
        #endregion

        #region View Model Exposed Properties

        /// <summary>
        /// All of the rows of questions for the survey
        /// </summary>
        public List<FailureListItemViewModel> Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
            }
        }


        public FailureListItemViewModel SelectedRow
        {
            get { return _selectedRow; }
            set
            {
                _selectedRow = value;
            }
        }

        #endregion

        #region View Model Construction
        /// <summary>
        /// View Model constructor
        /// </summary>
        public FailureListViewModel(  ISurveyService surveysService,
                                        IAssessmentService assessmentService,
                                        IFailureService failureService,
                                        IUserService userService,
                                      IMvxMessenger messenger)
        {
            _surveyService = surveysService;
            _assessmentService = assessmentService;
            _failureService = failureService;
            _userService = userService;

            _messenger = messenger;

            msg = new FailureCountChangedMessage(this);
        }
        #endregion

        #region View Model Initialisation
        /// <summary>
        /// Like the other views, this keeps an already loaded App.CurrentUser and loads one by
        /// userId only when none is set.
        /// </summary>
        public void Init(int userId, Guid assessmentGuid)
        {
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }
            _userId = App.CurrentUser.Id;
            _assessmentGuid = assessmentGuid;
        }

        public override void Start()
        {
            base.Start();
            RefreshRows();
        }

        /// <summary>
        /// Refreshes the current rows of questions, and refresh those on the UI.
        /// </summary>
        public void RefreshRows()
        {
            _assessmentQuestion = _assessmentService.GetByGuid(_assessmentGuid);
            var failures = _failureService.GetAllByAssessmentGuid(_assessmentGuid);
            // Capacity comes from the full failure count, but Deleted failures are skipped, so
            // Rows can be shorter.
            _rows = new List<FailureListItemViewModel>(failures.Count);
            foreach (var failure in failures)
            {
                if (failure.RecordState != RecordState.Deleted)
                {
                    _rows.Add(new FailureListItemViewModel(failure));
                }
            }
            RaisePropertyChanged(() => Rows);
            RaisePropertyChanged(() => PromptLabel);

            // Published on every refresh, whether or not the number of rows actually changed.
            _messenger.Publish(msg);
        }

        public string PromptLabel
        {
            get
            {
                // Reads _rows, so it is only meaningful after RefreshRows has run.
                return _rows.Count == 0 ? Resx.AppResources.PleaseAddNonCompliance : Resx.AppResources.PleaseSelectNonCompliance;
            }
        }

        public string QuestionLabel
        {
            get
            {
                // Reads the assessment loaded by RefreshRows.
                return _assessmentQuestion.AssessmentType.Name;
            }
        }

       

        #endregion


        #region Call back methods for the view model commands
        MvxCommand _rowClicked;
        public ICommand RowClickedCommand
        {
            get
            {
                _rowClicked = _rowClicked ?? new MvxCommand(RowClicked);
                return _rowClicked;
            }
        }

        private void RowClicked()
        {
            //Open Failure Edit AssessmentId
            ShowViewModel<FailureEditViewModel>(new { userId = _userId, assessmentGuid = _assessmentGuid, failureGuid = SelectedRow.FailureGuid });
            // The subscription is made after the editor is shown, and SelectedRow must already be
            // set by the view when the command runs.
            _failureSavedToken = _messenger.Subscribe<FailureSavedMessage>(OnFailureSaved);
        }

        public void AddFailure()
        {
            //Open Failure Edit AssessmentId
            ShowViewModel<FailureEditViewModel>(new { userId = _userId, assessmentGuid = _assessmentGuid, failureGuid = Guid.Empty });
            _failureSavedToken = _messenger.Subscribe<FailureSavedMessage>(OnFailureSaved);
        }
        
        private void OnFailureSaved(FailureSavedMessage obj)
        {
            RefreshRows();
        }
        #endregion

        public void UnsubscribeAllMessages()
        {
            // Nothing is unsubscribed if the editor was never opened.
            if (_failureSavedToken != null)
                _messenger.Unsubscribe<FailureSavedMessage>(_failureSavedToken);
        }
    }
}
