/*
 * Lets the user pick a location and one or more headings to add to a survey, then reports the
 * choice through the messenger. Init loads the survey, offers the site's Building, Room and Site
 * locations, and lists the module's headings that the survey does not already have. Choosing a
 * location rebuilds that list so it drops only headings already recorded at that location. Save
 * checks that a heading and a location are chosen, then publishes an AddHeadingRequestMessage with
 * the selected assessment type ids and the location guid and closes. Cancel publishes a cancelled
 * message instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public class AddHeadingViewModel
		: MvxViewModel
	{
		/// <summary>
		/// Keyed by rule name ("NoHeadingSelected", "NoLocationSelected") with the message to show;
		/// DataValid is true only while it is empty.
		/// </summary>
		ObservableDictionary<string, string> _errors = new ObservableDictionary<string, string>();

		IAssessmentService _assessmentService;
		IAssessmentTypeService _assessmentTypeService;
		ISurveyService _surveyService;
		IUserService _userService;
		ILocationService _locationService;
		int _userId;
		Survey _survey;
		IMvxMessenger _messenger;

		/// <summary>
		/// Init and UpdateList replace this list with new HeadingViewModel objects each time, so
		/// Selected flags live only on the current list's objects.
		/// </summary>
		List<HeadingViewModel> _headings;

		public List<HeadingViewModel> Headings
		{
			get
			{
				return _headings;
			}
			set
			{
				_headings = value;
				RaisePropertyChanged(() => Headings);
			}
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

		private void Validate()
		{
			// Selecting no heading or no location are the validation rules; each error is removed
			// again once the choice is made.
			var headingSelectedError = _headings.Where(hdg => hdg.Selected).Count() == 0;
			UpdateError(headingSelectedError, "NoHeadingSelected", AppResources.PleaseSelectOneHeading);
			UpdateError(_response == null, "NoLocationSelected", AppResources.PleaseSelectLocation);
		}

		/// <summary>
		/// When the rule fails, its message is set or overwritten; otherwise the key is removed, so
		/// a fixed rule stops blocking DataValid.
		/// </summary>
		private void UpdateError(bool isInError, string propertyName, string errorMessage)
		{
			if (isInError)
			{
				Errors[propertyName] = errorMessage;
			}
			else if (Errors.ContainsKey(propertyName))
			{
				Errors.Remove(propertyName);
			}
		}

		public bool DataValid
		{
			get
			{
				return _errors.Count == 0;
			}
		}

		/// <summary>
		/// Filled by Init with only Building, Room and Site locations of the survey's site, in
		/// their Order.
		/// </summary>
		protected List<LocationResponseViewModel> _responses;
		protected LocationResponseViewModel _response;

		public List<LocationResponseViewModel> ResponseOptions
		{
			get
			{
				return _responses;
			}
			set
			{
				_responses = value;
				RaisePropertyChanged(() => ResponseOptions);
			}
		}

		public LocationResponseViewModel Response
		{
			get
			{
				return _response;
			}
			set
			{
				_response = value;
				RaisePropertyChanged(() => Response);
				// Choosing a location rebuilds Headings from the heading records, so flags set on
				// the previous HeadingViewModel objects are not copied across.
				UpdateList();
			}
		}

		public AddHeadingViewModel(IAssessmentService assessmentService, 
								   IAssessmentTypeService assessmentTypeService,
								   ISurveyService surveyService,
								   IUserService userService,
								   ILocationService locationService,
								   IMvxMessenger messenger)
		{
			_assessmentService = assessmentService;
			_assessmentTypeService = assessmentTypeService;
			_userService = userService;
			_surveyService = surveyService;
			_messenger = messenger;
			_locationService = locationService;
		}

		MvxCommand _saveCommand;

		public ICommand SaveCommand
		{
			get
			{
				// Each command is created on first read and the same instance is returned
				// afterwards.
				_saveCommand = _saveCommand ?? new MvxCommand(AddHeading);
				return _saveCommand;
			}
		}

		MvxCommand _cancelCommand;

		public ICommand CancelCommand
		{
			get
			{
				_cancelCommand = _cancelCommand ?? new MvxCommand(Cancel);
				return _cancelCommand;
			}
		}

		public override void Start()
		{
			base.Start();
		}

		/// <summary>
		/// Does nothing while no location is chosen, so the call at the end of Init keeps Init's
		/// list unless Response was already set. Otherwise it drops headings already recorded for
		/// this survey at the chosen location only. For example, if heading 7 exists at location A
		/// but not at B, choosing B keeps heading 7, whereas Init's list leaves it out.
		/// </summary>
		void UpdateList()
		{
			if (Response == null)
				return;

			var allHeadings = _assessmentTypeService.GetAllHeadingsForModule(_survey.ModuleId);
			var allADandHeadings = _assessmentService.GetAllHeadingsBySurveyId(_survey.Id);

			// Walks backwards so RemoveAt never shifts an index still to be checked; with three
			// headings, removing index 2 and then 1 leaves index 0 unchanged.
			for (int i = allHeadings.Count - 1; i >= 0; i--)
			{
				if (allADandHeadings.Where(hdg => hdg.AssessmentTypeId == allHeadings[i].Id && hdg.LocationGuid == Response.Guid).Count() > 0)
				{
					allHeadings.RemoveAt(i);
				}
			}

			_headings = new List<HeadingViewModel>(allHeadings.Count);
			foreach (var h in allHeadings)
			{
				_headings.Add(new HeadingViewModel(h));
			}
			RaisePropertyChanged("Headings");
		}

		public void Init(int userId, int surveyId)
		{
			// The user is cached on App and loaded by id only when none is set yet.
			if (App.CurrentUser == null)
			{
				App.CurrentUser = _userService.GetOneById(userId);
			}
			_userId = App.CurrentUser.Id;

			//Get the survey, complete with Locations
			_survey = _surveyService.GetOneById(surveyId);
			var locations = _locationService.GetAllLocationsBySiteGuid(_survey.SiteGuid).OrderBy(l => l.Order).ToList();
			var allHeadings = _assessmentTypeService.GetAllHeadingsForModule(_survey.ModuleId);
			var allADandHeadingsForSurvey = _assessmentService.GetAllHeadingsBySurveyId(surveyId);

			// Unlike UpdateList, this removes a heading if the survey has it at any location.
			for (int i = allHeadings.Count - 1; i >= 0; i--)
			{
				if (allADandHeadingsForSurvey.Where(hdg => hdg.AssessmentTypeId == allHeadings[i].Id).Count() > 0)
				{
					allHeadings.RemoveAt(i);
				}
			}

			_headings = new List<HeadingViewModel>(allHeadings.Count);
			foreach (var h in allHeadings)
			{
				_headings.Add(new HeadingViewModel(h));
			}

			//Convert my viewmodels to match required type
			_responses = new List<LocationResponseViewModel>();
			foreach (var r in locations)
			{
				if (r.LocationType == LocationType.Building || r.LocationType == LocationType.Room || r.LocationType == LocationType.Site)
				{
					_responses.Add(new LocationResponseViewModel() { Guid = r.Guid, Name = r.Name });
				}
			}

			UpdateList();
		}

		public void GoBack()
		{
			Cancel();
		}

		public void Cancel()
		{
			// Null headings, an empty guid and Cancelled = true let subscribers tell a cancel
			// apart from a save.
			var msg = new AddHeadingRequestMessage(this);
			msg.Headings = null;
			msg.LocationGuid = System.Guid.Empty;
			msg.Cancelled = true;
			_messenger.Publish(msg);

			Close(this);
		}

		public void AddHeading()
		{
			Validate();

			if (DataValid)
			{
				var msg = new AddHeadingRequestMessage(this);
				// Sends the assessment type ids of the selected headings, not the HeadingViewModel
				// objects.
				msg.Headings = Headings.Where(hdg => hdg.Selected).Select(h => h.AssessmentTypeId).ToArray();
				// A location must have been chosen; validation checks for one before this point.
				msg.LocationGuid = _response.Guid;
				msg.Cancelled = false;
				_messenger.Publish(msg);

				Close(this);
			}
		}

		HeadingViewModel _selectedHeading;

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
					// Stores the object with the same id from the current Headings, so toggling
					// acts on the list's own instance; Find gives null if the id is not in the
					// list.
					_selectedHeading = Headings.Find(hdg => hdg.AssessmentTypeId == value.AssessmentTypeId);
					RaisePropertyChanged("SelectedHeading");
				}
			}
		}

		MvxCommand _headingSelectedCommand;

		public	ICommand	HeadingSelectedCommand
		{
			get
			{
				// Toggles the heading last set through SelectedHeading, so SelectedHeading must be
				// set before this command runs.
				_headingSelectedCommand = _headingSelectedCommand ?? new MvxCommand(() => { _selectedHeading.Selected = !_selectedHeading.Selected; });
				return _headingSelectedCommand;
			}
		}

		MvxCommand _selectAllCommand;

		public ICommand SelectAllCommand
		{
			get
			{
				_selectAllCommand = _selectAllCommand ?? new MvxCommand(() => { foreach (var hdg in Headings) { hdg.Selected = true; } });
				return _selectAllCommand;
			}
		}

		ICommand _selectNoneCommand;

		public ICommand SelectNoneCommand
		{
			get
			{
				_selectNoneCommand = _selectNoneCommand ?? new MvxCommand(() => { foreach (var hdg in Headings) { hdg.Selected = false; } });
				return _selectNoneCommand;
			}
		}
	}
}
