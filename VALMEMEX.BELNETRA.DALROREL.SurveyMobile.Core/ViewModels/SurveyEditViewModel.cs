using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using AutoMapper;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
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
	/// Edit screen for one survey; Init must run before Start, because Start reads _survey for the
	/// assessor list and the survey data.
	/// </summary>
	public class SurveyEditViewModel : MvxViewModel
	{
		private ISurveyService _surveyService;
		private ILocationService _locationService;
		private IUserService _userService;
		private IDocumentService _documentService;
		private ISurveyDataService _surveyDataService;

		private Survey _survey;
		private Document _document;
		private UserListItemViewModel _assessor;
		private MvxSubscriptionToken _LoginToken;
		private bool _modified;
		private int _userId;

		private IMvxMessenger _messenger;

		public IMvxMessenger Messenger
		{
			get { return _messenger; }
		}

		#region Bindable Properties

		protected Survey Survey
		{
			get { return _survey; }
			set { _survey = value; }
		}

		public string SurveyDirectoryName
		{
			get
			{
				if (_survey == null)
					return string.Empty;
				return _survey.SurveyDirectory;
			}
		}

		public SurveyEditViewModel(ISurveyService surveyService, ILocationService locationService, IUserService userService, IDocumentService documentService, ISurveyDataService surveyDataService, IMvxMessenger messenger)
		{
			// set instance variables equal to injected services
			_surveyService = surveyService;
			_locationService = locationService;
			_userService = userService;
			_documentService = documentService;
			_surveyDataService = surveyDataService;
			_messenger = messenger;
		}

		private void GetUserList(bool allowRefreshFromWebService)
		{
			// get user list from sqlite
			var list = _userService.GetAll().ToList();
			// Only the first load may go to the web service; the reload after a successful
			// download passes false, so it cannot loop.
			if (allowRefreshFromWebService)
			{
				// See if we have users from login screen, If not call service else use local list
				if (list.Count <= 1)
				{
					// call outsourced service to download assesors
					GetAllUsersFromWebService(list.FirstOrDefault());
					return;
				}
			}
			PopulateViewModelFromModel(list);
		}

		private void PopulateViewModelFromModel(List<User> userList)
		{
			// create new view model instances of users
			var items = new List<UserListItemViewModel>(userList.Count);
			foreach (var user in userList)
			{
				items.Add(Mapper.Map<UserListItemViewModel>(user));
			}

			// populate assessor list
			Assessors = items;

			// An AssessorId of 0 means none chosen; Find returns null when the id is not in the
			// list, leaving Assessor null.
			if (_survey.AssessorId != 0)
			{
				// populate current assessor
				Assessor = _assessors.Find(u => u.Id == _survey.AssessorId);
			}
			// we have populated the model so reset modified flag
			_modified = false;
		}

		/// <summary>
		/// Shows a single placeholder item so the picker is not empty while waiting; with an empty
		/// local list user is null here and the Id read throws.
		/// </summary>
		private void GetAllUsersFromWebService(User user)
		{
			// show pleasewait message..
			var list = new List<UserListItemViewModel>(1);
			list.Add(new UserListItemViewModel { Id = user.Id, Name = AppResources.PleaseWait });
			Assessors = list;
			// The placeholder is set on the field, so the survey's AssessorId and modified flag
			// stay as they are.
			_assessor = Assessors.First();
			RaisePropertyChanged(() => Assessor);

			// subscribe to "loginCompleted" message to know when we can get list
			_LoginToken = _messenger.SubscribeOnMainThread<LoginMessage>(OnGetUsersComplete);

			// make webservice call to log assessor into system and grab the latest data
			_userService.GetAllUsersFromWebService(user.UserName);
		}

		/// <summary>
		/// On failure the placeholder stays in place and the list is not reloaded; the subscription
		/// is still dropped, so a later message is ignored.
		/// </summary>
		public void OnGetUsersComplete(LoginMessage message)
		{
			if (message.Success)
			{
				// this will be loading from sqlite because we are just downloading and now persisting to sqlite
				GetUserList(allowRefreshFromWebService: false);
			}

			// must unsubscribe
			_messenger.Unsubscribe<LoginMessage>(_LoginToken);
		}

		/// <summary>
		/// Loads the current user, the survey, its site and its cover photo document
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="editSurveyID"></param>
		public void Init(int userId, int editSurveyID)
		{
			// In case we start from a deep link, populate the App.User
			if (App.CurrentUser == null)
			{
				App.CurrentUser = _userService.GetOneById(userId);
			}
			// From here on the current user must be set, so a userId with no match in the store
			// fails here.
			_userId = App.CurrentUser.Id;

			// get the Survey from the database
			_survey = _surveyService.GetOneById(editSurveyID);

			// Any failure to find the site falls back to an "unknown" location that keeps the
			// survey's site guid.
			try
			{
				// get the Location from the database
				Survey.Site = _locationService.GetOneByGuid(_survey.SiteGuid);
			}
			catch
			{
				Survey.Site = new Location
				{
					Name = AppResources.Unknown,
					Guid = _survey.SiteGuid
				};
			}

			// get the Document from the database
			_document = _documentService.FindByGuid(_survey.CoverPhotoGuid);

			// we want to download the thumbnail from the server
			if (CoverPhotoAvailableForDownload)
				DownloadCoverPhoto();
		}

		/// <summary>
		/// Loads assessors and survey data only after Init has loaded the survey.
		/// </summary>
		public override void Start()
		{
			base.Start();

			// get a list of users
			GetUserList(true);

			// Call to populate survey data
			RefreshSurveyData();
		}

		public string SiteName
		{
			get
			{
				// A site with a null Name throws here; only a null site or an empty name fall back
				// to the unknown text.
				if (Survey.Site == null || Survey.Site.Name.Length == 0)
				{
					return AppResources.Unknown;
				}
				return Survey.Site.Name;
			}
		}

		public string Project
		{
			get { return Survey.ProjectCode; }
		}

		public DateTime SurveyAssessmentDate
		{
			get { return Survey.AssessmentDate; }

			set
			{
				// Only a changed value is stored, so the survey is not marked modified when the
				// same value is bound again.
				if (Survey.AssessmentDate != value)
				{
					_modified = true;
					Survey.AssessmentDate = value;

					// make sure the date is set to noon (must be for new surveys)
					if (Survey.AssessmentDate.Hour == 0 && Survey.AssessmentDate.Minute == 0)
						Survey.AssessmentDate = Survey.AssessmentDate.AddHours(12);

					RaisePropertyChanged(() => SurveyAssessmentDate);
				}
			}
		}

		public TimeSpan SurveyAssessmentTime
		{
			get { return Survey.AssessmentDate.TimeOfDay; }

			set
			{
				// only set the property if it is different from the original
				if (Survey.AssessmentDate.TimeOfDay != value)
				{
					_modified = true;
					// Seconds are dropped, for example 14:05:30 becomes 14:05:00 on the same day.
					Survey.AssessmentDate = new DateTime(Survey.AssessmentDate.Year, Survey.AssessmentDate.Month, Survey.AssessmentDate.Day, value.Hours, value.Minutes, 0);
					RaisePropertyChanged(() => SurveyAssessmentTime);
				}
			}
		}

		public string ThermometerRef
		{
			get { return Survey.ThermometerRef; }

			set
			{
				// only set the property if it is different from the original
				if (Survey.ThermometerRef != value)
				{
					_modified = true;
					Survey.ThermometerRef = value;
					RaisePropertyChanged(() => ThermometerRef);
				}
			}
		}

		public string StopwatchRef
		{
			get { return Survey.StopwatchRef; }

			set
			{
				// only set the property if it is different from the original
				if (Survey.StopwatchRef != value)
				{
					_modified = true;
					Survey.StopwatchRef = value;
					RaisePropertyChanged(() => StopwatchRef);
				}
			}
		}

		public string CameraRef
		{
			get { return Survey.CameraRef; }

			set
			{
				// only set the property if it is different from the original
				if (Survey.CameraRef != value)
				{
					_modified = true;
					Survey.CameraRef = value;
					RaisePropertyChanged(() => CameraRef);
				}
			}
		}

		public Guid CoverPhotoGuid
		{
			get { return Survey.CoverPhotoGuid; }

			set
			{
				// only set the property if it is different from the original
				if (Survey.CoverPhotoGuid != value)
				{
					_modified = true;
					Survey.CoverPhotoGuid = value;
					RaisePropertyChanged(() => CoverPhotoGuid);
				}
			}
		}

		public bool CoverPhotoVisible
		{
			get
			{
				if (_document == null)
					return false;

				if (string.IsNullOrEmpty(_document.FilePath))
					return false;

				return true;
			}
		}

		public string CoverPhotoPath
		{
			get
			{
				if (_document != null)
					return _document.FilePath;

				return string.Empty;
			}
		}

		public bool CoverPhotoAvailableForDownload
		{
			get // tells us if the we need to download the photo and load into database
			{
				// if there is a document guid and the file does not exist
				if (CoverPhotoGuid != Guid.Empty)
				{
					// A document record whose file is missing from the device counts as needing a
					// download too.
					if (_document == null || !File.Exists(_document.FilePath))
						return true;

					else
						return false;
				}
				else
					return false;
			}
		}

		public UserListItemViewModel Assessor
		{
			get { return _assessor; }

			// Any assignment marks the survey modified, even the same assessor; a null value
			// leaves AssessorId unchanged.
			set
			{
				_assessor = value;
				_modified = true;

				if (_assessor != null)
					_survey.AssessorId = _assessor.Id;

				RaisePropertyChanged(() => Assessor);
			}
		}

		public bool Modified
		{
			get { return _modified; }
		}

		private List<UserListItemViewModel> _assessors;

		public List<UserListItemViewModel> Assessors
		{
			get { return _assessors; }

			set
			{
				_assessors = value;
				RaisePropertyChanged(() => Assessors);
			}
		}

		private MvxCommand _saveCommand;

		public ICommand SaveCommand
		{
			get
			{
				_saveCommand = _saveCommand ?? new MvxCommand(SaveSurvey);
				return _saveCommand;
			}
		}

		private List<SurveyDataBaseViewModel> _surveyData;

		public List<SurveyDataBaseViewModel> SurveyData
		{
			get { return _surveyData; }

			set
			{
				_surveyData = value;
				RaisePropertyChanged(() => SurveyData);
				RaisePropertyChanged(() => NoSurveyData);
			}
		}

		public bool NoSurveyData
		{
			get
			{
				if (_surveyData == null || _surveyData.Count == 0)
					return true;
				else
					return false;
			}
		}

		#endregion Bindable Properties

		#region Methods

		/// <summary>
		/// Saves all survey data to the db using services and view models
		/// </summary>
		public void SaveSurvey()
		{
			// see if we have an existing document or create a new one
			if (_document != null)
			{
				// A never-stored document (a new photo) is inserted and a Clean one marked Dirty;
				// New and Dirty ones skip this call.
				if (_document.RecordState == RecordState.Clean || _document.RecordState == RecordState.None)
					_documentService.SaveNewOrExisting(_document);

				// we need to save the properties
				if (CoverPhotoGuid == default(Guid) || CoverPhotoGuid != _document.Guid)
				{
					CoverPhotoGuid = _document.Guid;
				}
			}
			// mark the survey as dirty and use the survey service to save
			_survey.RecordState = RecordState.Dirty;
			_surveyService.UpdateOne(_survey);
			SaveSurveyData();
			// Closes the screen after saving, so the view model is not used again.
			Close(this);
		}

		public void SaveSurveyData()
		{
			// Only answers flagged as modified are written, and their flags are cleared so a
			// second save does not write them again.
			var surveyList = new List<SurveyData>();
			// Check each vm for modified flag
			foreach (var vm in _surveyData)
			{
				// Get the model from each modified vm
				if (vm.Modified)
				{
					surveyList.Add(vm.SurveyData);
					vm.Modified = false;
				}
			}
			// Save List of modified model
			if (surveyList.Count > 0)
				_surveyDataService.SaveMany(surveyList);
		}

		/// <summary>
		/// Whenever a new photo is taken using the camera this function will
		/// create a new document for the path using the document service
		/// and set the CoverPhotoGuid property to the guid of that document
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="description"></param>
		/// <param name="name"></param>
		public void NewPhoto(string filePath, string description, string name)
		{
			// use document service to create new document
			_document = _documentService.CreateNewDocument(filePath, description, name, Survey.ClientId);
			// set guid of the photo
			CoverPhotoGuid = _document.Guid;

			RaisePropertyChanged(() => CoverPhotoPath);
		}

		public void DownloadCoverPhoto()
		{
			// download document and simultaneous save to sqlite and to local file system
			// we could do this live for now since it's also "cached" to the device
			_documentService.DownloadDocumentByGuid(CoverPhotoGuid);
		}

		public void UpdateViewModelAfterPhotoDownloaded(string filePath, string description, string name, Guid guid)
		{
			// Builds a new record for the downloaded file, then overwrites its guid with the
			// server's so it matches the survey's cover guid. It is the stored document, so a
			// save updates it rather than inserting it again.
			_document = _documentService.CreateNewDocument(filePath, description, name, Survey.ClientId);
			_document.Guid = guid;
			_document.RecordState = RecordState.Clean;
			_survey.CoverPhotoDownLoaded = true;
			RaisePropertyChanged(() => CoverPhotoPath);

			_modified = true;
		}

		/// <summary>
		/// Builds one view model per answer according to its prompt type; unknown types still get a
		/// view model, so no answer is dropped.
		/// </summary>
		public void RefreshSurveyData()
		{
			// get all survey data items for the survey
			IList<SurveyData> list = _surveyDataService.GetAllBySurveyId(_survey.Id);

			// create new view model instances of survey data items
			_surveyData = new List<SurveyDataBaseViewModel>(list.Count);

			foreach (SurveyData surveyDataItem in list)
			{
				// Using the PromptType we create the matching view model
				switch (surveyDataItem.PromptType)
				{
					case SurveyDataPromptType.TextBox:
						_surveyData.Add(new SurveyDataTextBoxViewModel(surveyDataItem));
						break;
					case SurveyDataPromptType.TextArea:
						_surveyData.Add(new SurveyDataTextAreaViewModel(surveyDataItem));
						break;
					case SurveyDataPromptType.YesNo:
						_surveyData.Add(new SurveyDataYesNoViewModel(surveyDataItem));
						break;
					case SurveyDataPromptType.SubHeading:
						_surveyData.Add(new SurveyDataSubHeadingViewModel(surveyDataItem));
						break;
					case SurveyDataPromptType.DropdownList:
						_surveyData.Add(new SurveyDataDropDownViewModel(surveyDataItem, _surveyDataService));
						break;
					case SurveyDataPromptType.DatePicker:
						_surveyData.Add(new SurveyDataDatePickerViewModel(surveyDataItem));
						break;
					default:
						_surveyData.Add(new SurveyDataUnknownViewModel(surveyDataItem));
						break;
				}
			}
			// The backing field is filled directly, so NoSurveyData is not notified here as it is
			// by the setter.
			RaisePropertyChanged(() => SurveyData);
		}

		#endregion Methods
	}
}
