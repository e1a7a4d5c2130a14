/*
 * Lets the user choose a location and the headings to remove from it, then publishes a
 * RemoveHeadingRequestMessage with the chosen heading ids; the removal itself happens elsewhere.
 * Init fills ResponseOptions with the site's buildings, rooms and site entries in Order and
 * selects the first one, and the Response setter then runs UpdateList. UpdateList keeps only the
 * module's headings that have a record at that location and whose child questions are all
 * unanswered. Headings are toggled through SelectedHeading and HeadingSelectedCommand or the
 * select-all/none commands, and RemoveHeading publishes only when at least one heading is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class RemoveHeadingViewModel : MvxViewModel
    {
        #region Fields
        private readonly IAssessmentService _assessmentService;
        private readonly IAssessmentTypeService _assessmentTypeService;
        private readonly ISurveyService _surveyService;
        private readonly IUserService _userService;
        private readonly ILocationService _locationService;

		private int _userId;

        private Survey _survey;

		private IMvxMessenger _messenger;

        private List<HeadingViewModel> _headings;
		protected List<LocationResponseViewModel> _responses;
		protected LocationResponseViewModel _response;

		private MvxCommand _saveCommand;
        private MvxCommand _cancelCommand;
        #endregion

        private ObservableDictionary<string, string> _errors = new ObservableDictionary<string, string>();
        public List<HeadingViewModel> Headings
        {
            get { return _headings; }
            set
            {
                _headings = value;
                RaisePropertyChanged(() => Headings);
            }
        }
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
        /// Has a single rule: it reports an error when no heading in the current list is selected.
        /// </summary>
        private void Validate()
        {
            var numSelected = _headings.Count(hdg => hdg.Selected);

            bool noheadingSelected = numSelected == 0;
            UpdateError(noheadingSelected, "NoHeadingSelected", AppResources.PleaseSelectOneHeading);
        }

        private void UpdateError(bool isInError, string propertyName, string errorMessage)
        {
            if (isInError)
            {
                Errors[propertyName] = errorMessage;
            }
            else
            {
                if (Errors.ContainsKey(propertyName))
                {
                    Errors.Remove(propertyName);
                }
            }
        }

        public bool DataValid
        {
            get
            {
                return _errors.Count == 0;
            }
        }

		public List<LocationResponseViewModel> ResponseOptions
		{
			get { return _responses;}
			set
			{
				_responses = value;
				RaisePropertyChanged(()=>ResponseOptions);
			}
		}

		/// <summary>
		/// Changing the location rebuilds the heading list with new HeadingViewModel objects, so
		/// earlier selections are dropped.
		/// </summary>
		public LocationResponseViewModel Response
		{
			get { return _response;}
			set
			{
				_response = value;
				RaisePropertyChanged(()=>Response);
				UpdateList();
			}
		}

        public RemoveHeadingViewModel(IAssessmentService assessmentService, IAssessmentTypeService assessmentTypeService, 
            ISurveyService surveyService, IUserService userService, ILocationService locationService, IMvxMessenger messenger)
        {
            _assessmentService = assessmentService;
            _assessmentTypeService = assessmentTypeService;
            _userService = userService;
            _surveyService = surveyService;
            _messenger = messenger;
			_locationService = locationService;
        }

        #region Bindable Commands
        public ICommand SaveCommand
        {
            get
            {
                _saveCommand = _saveCommand ?? new MvxCommand(RemoveHeading);
                return _saveCommand;
            }

        }
        public ICommand CancelCommand
        {
            get
            {
                _cancelCommand = _cancelCommand ?? new MvxCommand(Cancel);
                return _cancelCommand;
            }

        }
        #endregion

        #region Public Functions

        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Takes this survey's assessments at the location whose type is a child of the heading,
        /// skipping GeneralAssessmentInformation questions, and checks that every one is
        /// NotAnswered. When no such assessment exists, All returns true, so the heading counts as
        /// unanswered.
        /// </summary>
        private bool QuestionsAllUnAnswered(int assessmentTypeId, int surveyId, Guid locationGuid)
        {
            var theseAssessments = _assessmentService.GetAllByAssessmentSurveyId(surveyId);

            List<AssessmentType> allChildAssessments = _assessmentTypeService.GetAllByParentId(assessmentTypeId);

            return theseAssessments
                    .Where(x => allChildAssessments
                    .Any(y => y.Id == x.AssessmentTypeId && y.QuestionType != QuestionType.GeneralAssessmentInformation) && x.LocationGuid == locationGuid)
                    .All(x => x.AssessmentResultCode == AssessmentResultCode.NotAnswered);
        }

		private void UpdateList()
		{
			// Nothing to list until a location is chosen.
			if(Response == null)
				return;
			var allHeadings = _assessmentTypeService.GetAllHeadingsForModule(_survey.ModuleId);
			var assementsInTableData = _assessmentService.GetAllHeadingsBySurveyId(_survey.Id);
			// Walks backwards so RemoveAt never shifts items that are still to be checked;
			// removing index 5 leaves indices 0 to 4 where they were.
			for (int i = (allHeadings.Count - 1); i >= 0; i--)
			{
				// A heading is dropped if it has no record for this location, or if any of its
				// questions has been answered at that location.
				if (assementsInTableData.Count(hdg => hdg.AssessmentTypeId == allHeadings[i].Id && hdg.LocationGuid == Response.Guid) == 0) 
				{
					allHeadings.RemoveAt(i);
				}
                else if (!QuestionsAllUnAnswered(allHeadings[i].Id, _survey.Id, Response.Guid))
                {
                    allHeadings.RemoveAt(i);
                }
            }

			_headings = new List<HeadingViewModel>(allHeadings.Count);

			foreach(var assessmentHeading in allHeadings)
			{
				_headings.Add(new HeadingViewModel(assessmentHeading));
            }
			
            // Raised by name because _headings is assigned directly, which bypasses the Headings
            // setter.
            RaisePropertyChanged("Headings");
		}

        public void Init(int userId, int surveyId)
        {
            if (App.CurrentUser == null)
                App.CurrentUser = _userService.GetOneById(userId);

            _userId = App.CurrentUser.Id;
            _survey = _surveyService.GetOneById(surveyId);

            // Starts with an empty list, so Validate and the selection commands have a list to
            // work on before any location is applied.
            Headings = new List<HeadingViewModel>();
			var locations = _locationService.GetAllLocationsBySiteGuid(_survey.SiteGuid)
				.OrderBy(l=>l.Order)
				.ToList();

			_responses = new List<LocationResponseViewModel>();

			foreach (var location in locations)
			{
				// Only buildings, rooms and the site are offered as locations; floors and any
				// other types are left out.
				if(location.LocationType == LocationType.Building || location.LocationType == LocationType.Room || location.LocationType == LocationType.Site)
				{
					_responses.Add(new LocationResponseViewModel() { Guid = location.Guid, Name = location.Name });
				}
			}

			// The first location becomes the default. If the site has none, Response stays null
			// and Headings stays empty.
			if (_responses != null && _responses.Count > 0)
			{
				Response = _responses.First();
			}
        }

        public void GoBack()
        {
            Cancel();
		}

		/// <summary>
		/// Publishes a cancelled request with null headings and an empty Guid, so the listener
		/// learns the screen closed without a removal.
		/// </summary>
		public void Cancel()
		{
			var reqMessage = new RemoveHeadingRequestMessage(this)
			{
				Headings = null,
                LocationGuid = Guid.Empty,
				Cancelled = true
			};

			_messenger.Publish(reqMessage);
			Close(this);
		}

        /// <summary>
        /// Sends the survey id, the AssessmentTypeId of each selected heading, and the chosen
        /// location's Guid.
        /// </summary>
        public void RemoveHeading()
        {
            Validate(); //this will cause a repaint of Errors
            if (DataValid)
            {
                var reqMessage = new RemoveHeadingRequestMessage(this)
                {
                    SurveyId = _survey.Id,
                    Headings = _headings.Where(hdg => hdg.Selected).Select(h => h.AssessmentTypeId).ToArray(),
					LocationGuid = _response.Guid,
                    Cancelled = false
                };

                _messenger.Publish(reqMessage);
                Close(this);
            }
        }
        #endregion
        private HeadingViewModel _selectedHeading;
        public HeadingViewModel SelectedHeading
        {
            get
            {
                return _selectedHeading;
            }
            set
            {
                if (_selectedHeading != value)
                {
                    // Stores the item in _headings with the same AssessmentTypeId, so later
                    // toggles change the list's own instance; if no item matches, the result is
                    // null.
                    _selectedHeading = _headings.Find(hdg => hdg.AssessmentTypeId == value.AssessmentTypeId);

                    RaisePropertyChanged("SelectedHeading");
                }
            }
        }
        private MvxCommand _headingSelectedCommand;
        public ICommand HeadingSelectedCommand
        {
            get
            {
                // Flips the Selected flag of the heading most recently stored through
                // SelectedHeading.
                _headingSelectedCommand = _headingSelectedCommand ?? new MvxCommand(() => { _selectedHeading.Selected = !_selectedHeading.Selected; });
                return _headingSelectedCommand;
            }
        }
        private MvxCommand _selectAllCommand;
        public ICommand SelectAllCommand
        {
            get
            {
                // Affects only the headings currently listed for the chosen location.
                _selectAllCommand = _selectAllCommand ??
                    new MvxCommand(() => { foreach (var hdg in Headings) hdg.Selected = true; });
                return _selectAllCommand;
            }
        }

        private ICommand _selectNoneCommand;
        public ICommand SelectNoneCommand
        {
            get
            {
                _selectNoneCommand = _selectNoneCommand ??
                    new MvxCommand(() => { foreach (var hdg in Headings) hdg.Selected = false; });
                return _selectNoneCommand;
            }
        }

    }

}
