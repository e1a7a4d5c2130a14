using System.Collections.Generic;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	/// <summary>
	/// Edit screen for the location data of a survey's site (the answers for the survey's module);
	/// Init must run before Start, because Start reads the survey.
	/// </summary>
	public class LocationDataEditViewModel : MvxViewModel
	{
		private ISurveyService _surveyService;
		private IUserService _userService;
		private ILocationDataService _locationDataService;

		private Survey _survey;
		private int _userId;
		private List<LocationDataBaseViewModel> _locationData;

		public LocationDataEditViewModel(ISurveyService surveyService, IUserService userService, ILocationDataService locationDataService)
		{
			_surveyService = surveyService;
			_userService = userService;
			_locationDataService = locationDataService;
		}

		public void Init(int userId, int surveyId)
		{
			if (App.CurrentUser == null)
			{
				App.CurrentUser = _userService.GetOneById(userId);
			}
			_userId = App.CurrentUser.Id;

			_survey = _surveyService.GetOneById(surveyId);
		}

		public override void Start()
		{
			base.Start();

			RefreshLocationData();
		}

		public List<LocationDataBaseViewModel> LocationData
		{
			get { return _locationData; }

			set
			{
				_locationData = value;
				RaisePropertyChanged(() => LocationData);
				RaisePropertyChanged(() => NoLocationData);
			}
		}

		public bool NoLocationData
		{
			get { return _locationData == null || _locationData.Count == 0; }
		}

		private MvxCommand _saveCommand;

		public ICommand SaveCommand
		{
			get
			{
				_saveCommand = _saveCommand ?? new MvxCommand(SaveLocationData);
				return _saveCommand;
			}
		}

		/// <summary>
		/// Writes the modified answers, clears their flags and closes the screen.
		/// </summary>
		public void SaveLocationData()
		{
			var modified = new List<LocationData>();
			foreach (var vm in _locationData)
			{
				if (vm.Modified)
				{
					modified.Add(vm.LocationData);
					vm.Modified = false;
				}
			}
			if (modified.Count > 0)
				_locationDataService.SaveMany(modified);

			Close(this);
		}

		/// <summary>
		/// Builds one view model per answer of the survey's site and module according to its
		/// prompt type; unknown types still get a view model, so no answer is dropped.
		/// </summary>
		public void RefreshLocationData()
		{
			var list = _locationDataService.GetAllByLocationIdAndModuleId(_survey.LocationId, _survey.ModuleId);

			var items = new List<LocationDataBaseViewModel>(list.Count);
			foreach (var locationDataItem in list)
			{
				switch (locationDataItem.PromptType)
				{
					case LocationDataPromptType.TextBox:
						items.Add(new LocationDataTextBoxViewModel(locationDataItem));
						break;
					case LocationDataPromptType.TextArea:
						items.Add(new LocationDataTextAreaViewModel(locationDataItem));
						break;
					case LocationDataPromptType.SubHeading:
						items.Add(new LocationDataSubHeadingViewModel(locationDataItem));
						break;
					case LocationDataPromptType.Dropdown:
						items.Add(new LocationDataDropDownViewModel(locationDataItem, _locationDataService));
						break;
					case LocationDataPromptType.DatePicker:
						items.Add(new LocationDataDatePickerViewModel(locationDataItem));
						break;
					default:
						items.Add(new LocationDataUnknownViewModel(locationDataItem));
						break;
				}
			}
			LocationData = items;
		}
	}
}
