/*
 * Gathers a new name and a destination floor for copying a location, then publishes a
 * CopyLocationRequestMessage and closes; the copy itself is done by whoever handles that message.
 * Init loads the survey's location tree and sets CurrentLocationGuid, whose setter searches the
 * tree for the source node; a room source pre-fills its name, floor and building from its
 * ancestors. Building and floor are picked in LocationListViewModel, and the choice comes back as
 * a LocationSelectedMessage through a messenger subscription. Validate rebuilds the Errors entries
 * after every name or location change, and the save path publishes only when no entries remain.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Tree;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class LocationCopyViewModel : MvxViewModel
    {
   
        #region Fields

        private ILocationService _locationService;
        private IAssetService _assetService;
        private ISurveyService _surveyService;
        private IAssessmentTableDataService _assTableDataService;
        private IAssessmentService _assessmentService;
        private IUserService _userService;
        private IMvxMessenger _messenger;

		private Survey _survey;
        private Location _buildingLocation;
        private Location _floorLocation;
        private string _locationName;
        private int _userId;

        /// <summary>
        /// Holds the subscription made in SelectLocation; each new selection replaces it with a
        /// fresh subscription.
        /// </summary>
        private MvxSubscriptionToken _locationSelectedToken;

        #endregion

        private Location CurrentLocation { get; set; }

        private LocationTreeNode CurrentTreeNode { get; set; }

        private ObservableDictionary<string, string> _errors = new ObservableDictionary<string, string>();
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
        /// Keeps three error keys: a missing name, a missing floor, and a name that matches a child
        /// of the chosen floor, ignoring case and surrounding spaces. For example, " Room 1"
        /// clashes with "ROOM 1".
        /// </summary>
        private void Validate()
        {
            bool locationNameNotSet = LocationName == null || LocationName.Length < 1;

            UpdateError(locationNameNotSet, "LocationName", AppResources.EnterName);
            UpdateError(_floorLocation == null, "FloorLocation", AppResources.PleaseSelectFloor);

            // Clears the duplicate-name entry before checking, so a name fixed since the last run
            // loses its old error; the entry is added again only when a match is found below.
            UpdateError(false, "LocationNameExists", "");
            if (!string.IsNullOrEmpty(LocationName) && _floorLocation != null)
            {
                // Loads the floor's children on demand, so the duplicate check compares against
                // the floor's current contents.
                if (_floorLocation.GetLoadedChildren() == null)
                {
                    _floorLocation.LoadLiveChildren();
                }
                foreach (var child in _floorLocation.GetLoadedChildren())
                {
                    if (LocationName.ToUpper().Trim() == child.Name.ToUpper().Trim())
                    {
                        UpdateError(true, "LocationNameExists", AppResources.LocationNameAlreadyExists);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds or overwrites the message under the key when in error, otherwise removes the key;
        /// DataValid depends on fixed errors being removed here.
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
                {
                    Errors.Remove(propertyName);
                }
            }
        }

        /// <summary>
        /// True only when Errors has no keys at all, so each rule in Validate can block saving on
        /// its own.
        /// </summary>
        public bool DataValid
        {
            get
            {
                return _errors.Count == 0;
            }
        }


        #region Initialization

        public LocationCopyViewModel(ILocationService locationService, IAssetService assetService, ISurveyService surveyService, IAssessmentTableDataService assTableDataService, IAssessmentService assessmentService,
            IUserService userService, IMvxMessenger messenger)
        {
            _messenger = messenger;
            _locationService = locationService;
            _assetService = assetService;
            _surveyService = surveyService;
            _assTableDataService = assTableDataService;
            _assessmentService = assessmentService;
            _userService = userService;
        }

        /// <summary>
        /// Falls back to loading the user by userId when App.CurrentUser is not already set.
        /// </summary>
        public void Init(int userId, int surveyId, Guid locationGuid)
        {
            if (App.CurrentUser == null)
                App.CurrentUser = _userService.GetOneById(userId);
            _userId = App.CurrentUser.Id;

            _survey = _surveyService.GetOneById(surveyId);
            // The tree must be loaded before CurrentLocationGuid is set, because its setter
            // traverses _survey.LocationsTree.
            _survey.LoadLocationTree();

            CurrentLocationGuid = locationGuid;

            // A room's parent and grandparent nodes give its floor and building, and its own name
            // becomes the default new name. Any other type starts with no floor or building, so
            // Validate reports the floor as missing.
            if (CurrentLocation.LocationType == LocationType.Room) 
            {
                _locationName = (CurrentTreeNode.Location.Name);
                _floorLocation = (CurrentTreeNode.Parent.Location);
                _buildingLocation = (CurrentTreeNode.Parent.Parent.Location);
            }
            else
            { 
                _floorLocation = null;
                _buildingLocation = null;
            }

            // Validates immediately so Errors reflects the starting state; a non-room source
            // starts with both the name error and the floor error.
            Validate();
        }

        #endregion

        public IMvxMessenger Messenger
        {
            get { return _messenger; }
        }

        private Guid m_currentLocationGuid;


        public Guid CurrentLocationGuid
        {
            get
            {
                return m_currentLocationGuid;
            }
            set
            {
                // Searches only when the Guid changes. The callback stores the matching node and
                // its location and loads that location's live assets. If no node matches,
                // CurrentLocation and CurrentTreeNode keep their previous values.
                if (value != m_currentLocationGuid)
                {
                    m_currentLocationGuid = value;
                    _survey.LocationsTree.Traverse((node) =>
                    {
                        if (node.Location.Guid == m_currentLocationGuid)
                        {
                            CurrentLocation = node.Location;
                            CurrentLocation.LoadLiveAssets();
                            CurrentTreeNode = node;
                            return true;
                        }
                        return false;
                    }, true);
                }
            }
        }

        /// <summary>
        /// Shows the "select" prompt text until a floor has been chosen.
        /// </summary>
        public string FloorLocation
        {
            get {
				if (_floorLocation == null)
					return AppResources.Select;
                else
                    return _floorLocation.Name; 
            }
        }

        public bool FloorSelected
        {
            get { return _floorLocation != null; }
        }

        public string BuildingLocation
        {
            get {
				if (_buildingLocation == null)
					return AppResources.Select;
				else
                    return _buildingLocation.Name; 
            }
        }

        public bool BuildingSelected
        {
            get { return _buildingLocation != null; }
        }

        public string LocationName
        {
            get { return _locationName; }
            set
            {
                if (_locationName != value)
                {
                    _locationName = value;
                    RaisePropertyChanged(() => LocationName);
                    Validate();
                }
            }
        }

        #region Commands

        private MvxCommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                _saveCommand = _saveCommand ?? new MvxCommand(CopyAsset);
                return _saveCommand;
            }

        }
        private MvxCommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                _cancelCommand = _cancelCommand ?? new MvxCommand(Cancel);
                return _cancelCommand;
            }

        }

        private MvxCommand m_selectBuilding;
        public ICommand SelectBuildingCommand
        {
            get
            {
                // The building list is limited to the survey's site, the floor list to the chosen
                // building, and the room list to the chosen floor.
                m_selectBuilding = m_selectBuilding ?? new MvxCommand(() => { SelectLocation(_survey.SiteGuid, LocationType.Building); });
                return m_selectBuilding;
            }
        }

        private MvxCommand m_selectFloor;
        public ICommand SelectFloorCommand
        {
            get
            {
                // Reads _buildingLocation when the command runs, so a building must already be
                // chosen; BuildingSelected exposes that state to the view.
                m_selectFloor = m_selectFloor ?? new MvxCommand(() => { SelectLocation(_buildingLocation.Guid, LocationType.Floor); });
                return m_selectFloor;
            }
        }

        private MvxCommand m_selectRoom;
        public ICommand SelectRoomCommand
        {
            get
            {
                m_selectRoom = m_selectRoom ?? new MvxCommand(() => { SelectLocation(_floorLocation.Guid, LocationType.Room); });
                return m_selectRoom;
            }
        }
        #endregion

        /// <summary>
        /// Subscribes before navigating, so the selection published by the list screen is received.
        /// The parent Guid and the wanted location type set the list's scope.
        /// </summary>
        private void SelectLocation(Guid parent, LocationType locationType)
        {
            _locationSelectedToken = _messenger.SubscribeOnMainThread<LocationSelectedMessage>(OnLocationSelected);
            ShowViewModel<LocationListViewModel>(new{ userId = _userId, surveyId = _survey.Id, parentLocationGuid = parent, locationType = locationType }); 
        }
        /// <summary>
        /// A new or different building clears the floor, because the old floor belonged to another
        /// building; picking the same building again keeps the floor. Other destination types
        /// change nothing here.
        /// </summary>
        private void OnLocationSelected(LocationSelectedMessage message)
        {
            if (message.Selected)
            {
                if (message.DestinationType == LocationType.Building)
                {
                    if (_buildingLocation == null || _buildingLocation.Guid != message.Location.Guid)
                    {
                        ClearFloor();
                    }
                    _buildingLocation = message.Location;
                    RaisePropertyChanged(() => BuildingLocation);
                    RaisePropertyChanged(() => BuildingSelected);
                }
                else if (message.DestinationType == LocationType.Floor)
                {
                    _floorLocation = message.Location;
                    RaisePropertyChanged(() => FloorLocation);
                    RaisePropertyChanged(() => FloorSelected);
                }
            }
            // Runs even when the message reports no selection, keeping Errors in step with the
            // current fields.
            Validate();
        }

        private void ClearFloor()
        {
            _floorLocation = null;
            RaisePropertyChanged(() => FloorLocation);
            RaisePropertyChanged(() => FloorSelected);
        }

        #region Public Functions
        public void GoBack()
        {
            Cancel();

        }

		/// <summary>
		/// Publishes a cancelled request with empty values, so the listener learns the screen
		/// closed without a copy.
		/// </summary>
		public void Cancel()
		{
			var reqMessage = new CopyLocationRequestMessage(this)
			{
				FromLocation = Guid.Empty,
				ToLocationName = String.Empty,
                ToParentLocation = Guid.Empty,
				Cancelled = true
			};

			_messenger.Publish(reqMessage);
			Close(this);
		}

        /// <summary>
        /// Validation records a FloorLocation error while no floor is set, so passing DataValid
        /// means _floorLocation is set before its Guid is read below.
        /// </summary>
        public void CopyAsset()
        {
            Validate(); 
            if (DataValid)
            {
                var reqMessage = new CopyLocationRequestMessage(this)
                {
                    FromLocation = m_currentLocationGuid,
                    ToLocationName = _locationName,
                    ToParentLocation = _floorLocation.Guid,
                    Cancelled = false
                };

                _messenger.Publish(reqMessage);
                Close(this);
            }
        }
        #endregion

    }
}
