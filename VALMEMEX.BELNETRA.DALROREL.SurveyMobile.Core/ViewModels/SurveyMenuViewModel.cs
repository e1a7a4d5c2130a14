/*
 * Main menu for one survey. Init loads the survey and its site, and lazily created commands open
 * the edit, location data, location, heading, gallery, photo and check-in screens. Each of those
 * screens receives the current user id and survey id. CanEditLocationData and CanEditLocations
 * turn menu entries on or off based on the survey's DisciplineId. After check-in has been opened,
 * GoToSurveysIfNotExists re-reads the survey and goes back to the survey list if it can no longer
 * be loaded.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Windows.Input;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public class SurveyMenuViewModel : MvxViewModel
	{
		private ISurveyService _surveyService;
		private ILocationService _locationService;
		private IUserService _userService;
		private int _userId;
		private Survey _survey;
		/// <summary>
		/// Set only by GoToCheckIn. Until then GoToSurveysIfNotExists returns at once.
		/// </summary>
		private bool _checkIfExists;

		private IMvxMessenger _messenger;
		private MvxCommand _editSurveyCommand;
		private MvxCommand _editLocationDataCommand;
		private MvxCommand _checkInSurveyCommand;
		private MvxCommand _editLocationsCommand;
		private MvxCommand _editHeadingsCommand;
		private MvxCommand _viewGalleryCommand;
		private MvxCommand _editPhotoCommand;

		public IMvxMessenger Messenger
		{
			get { return _messenger; }
		}

		public bool IsRonald
		{
			get {
				if (this._userId == 6512)
				{
					return true;
				}
				return false;
			}
		}

		protected Survey Survey
		{
			get { return _survey; }
			set {
				_survey = value;
			}
		}

		public SurveyMenuViewModel(ISurveyService surveyService, ILocationService locationService, IUserService userService, IMvxMessenger messenger)
		{
			this._surveyService = surveyService;
			this._locationService = locationService;
			this._userService = userService;
			this._messenger = messenger;
			this._checkIfExists = false;
		}

		/// <summary>
		/// As in the other screens, userId is only used when App.CurrentUser is not yet set. The
		/// survey must load here, because every other member reads Survey.
		/// </summary>
		public void Init(int userId, int surveyId)
		{
			if (App.CurrentUser == null)
			{
				App.CurrentUser = _userService.GetOneById(userId);
			}
			_userId = App.CurrentUser.Id;
			Survey = this._surveyService.GetOneById(surveyId);

			// Any exception from the site lookup is replaced by a placeholder Location. It keeps
			// the survey's SiteGuid and is named Unknown, so SiteName still has text to show.
			try
			{
				Survey.Site = _locationService.GetOneByGuid(_survey.SiteGuid);
			}
			catch
			{
				Survey.Site = new Location() { Guid = Survey.SiteGuid, Name = AppResources.Unknown };
			}
		}

		public string SiteName
		{
			get
			{
				// A missing site or an empty site name both show the Unknown resource text.
				if (Survey.Site == null || Survey.Site.Name.Length == 0)
				{
					return AppResources.Unknown;
				}
				return Survey.Site.Name;

			}
		}

		public string Project
		{
			get { return _survey.ProjectCode; }
		}

		public int SurveyId
		{
			get { return _survey.Id; }
		}

		/// <summary>
		/// Returns false only when DisciplineId is 1.
		/// </summary>
		public bool CanEditLocationData
		{
			get {
				if (Survey.DisciplineId == 1)
				{
					return false; 
				}
				return true; 
			}
		}

		public bool CanEditLocations
		{
			get
			{
				// Returns false when DisciplineId is 1 or 2. Any survey that can edit locations
				// can therefore also edit location data.
				if (Survey.DisciplineId == 1 || Survey.DisciplineId == 2)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Each command is created on first read and then reused, so bindings always get the same
		/// instance.
		/// </summary>
		public ICommand EditSurveyCommand
		{
			get
			{
				this._editSurveyCommand = this._editSurveyCommand ?? new MvxCommand(GoToEditSurvey);
				return this._editSurveyCommand;
			}
		}

		public ICommand EditLocationDataCommand
		{
			get
			{
				this._editLocationDataCommand = this._editLocationDataCommand ?? new MvxCommand(GoToEditLocationData);
				return this._editLocationDataCommand;
			}
		}

		public ICommand CheckInSurveyCommand
		{
			get
			{
				this._checkInSurveyCommand = this._checkInSurveyCommand ?? new MvxCommand(GoToCheckIn);
				return this._checkInSurveyCommand;
			}
		}

		public ICommand EditLocationsCommand
		{
			get
			{
				this._editLocationsCommand = this._editLocationsCommand ?? new MvxCommand(GoToLocations);
				return this._editLocationsCommand;
			}
		}

		public ICommand EditHeadingsCommand
		{
			get
			{
				this._editHeadingsCommand = this._editHeadingsCommand ?? new MvxCommand(GoToHeadings);
				return this._editHeadingsCommand;	
			}
		}

		public ICommand ViewGalleryCommand
		{
			get
			{
				this._viewGalleryCommand = this._viewGalleryCommand ?? new MvxCommand(GoToGallery);
				return this._viewGalleryCommand;
			}
		}

		public ICommand EditPhotoCommand
		{
			get
			{
				this._editPhotoCommand = this._editPhotoCommand ?? new MvxCommand(EditPhoto);
				return this._editPhotoCommand;
			}
		}

		private void EditPhoto()
		{
			ShowViewModel<EditPhotoViewModel>(new
			{
				userId = _userId,
				surveyId = Survey.Id
			});
		}

		public void GoToGallery()
		{
			ShowViewModel<SurveyGalleryViewModel>(new { userId = _userId, surveyId = Survey.Id });
		}

		public void GoToEditSurvey()
		{
			// MvvmCross matches these property names to the target's Init parameter names, so this
			// screen receives the id as editSurveyID.
			ShowViewModel<SurveyEditViewModel>(new { userId = _userId, editSurveyID = this.SurveyId });
		}

		public void GoToEditLocationData()
		{
			ShowViewModel<LocationDataEditViewModel>(new { userId = _userId, surveyId = this.SurveyId });
		}

		public void GoToCheckIn()
		{
			_checkIfExists = true;
			ShowViewModel<SurveyCheckinViewModel>(new { userId = _userId, surveyId = this.SurveyId });
		}

		public void GoToLocations()
		{
			// Also passes the survey's SiteGuid as locationGuid, so the assessment screen opens on
			// this survey's site.
			ShowViewModel<SurveyAssessmentViewModel>(new { userId = _userId, surveyId = this.SurveyId, locationGuid = Survey.SiteGuid });
		}

		public void GoToHeadings()
		{
			ShowViewModel<HeadingsViewModel>(new { userId = _userId, surveyId = this.SurveyId });
		}

		public void OnBack()
		{
			ShowViewModel<SurveysViewModel>(_userId);
		}

		/// <summary>
		/// Meant to run after returning from check-in. The result is true if Survey is null, if the
		/// reload throws, or if the reload returns null. In any of those cases the survey list is
		/// shown. When the reload throws, Survey keeps its old value.
		/// </summary>
		public void GoToSurveysIfNotExists()
		{
			if (_checkIfExists == false)
			{
				return;
			}
			var result = false;
			if (Survey == null)
			{
				result = true;
			}
			else
			{			
				try
				{
					// A successful reload replaces Survey, so Project and SurveyId then reflect
					// the stored record.
					Survey = _surveyService.GetOneById(_survey.Id);
				}
				catch
				{
					result = true;
				}
				if (Survey == null)
				{
					result = true;
				}
			}
			if (result)
			{
				ShowViewModel<SurveysViewModel>(_userId);
			}

		}
	}
}
