/*
 * Drives the screen for adding or editing one asset in a survey. Init loads the user, the survey
 * and its location tree, then either loads an existing asset (edit) or builds a draft one (add),
 * and fills in the building, floor and room from where the starting location sits in the tree.
 * Picking a location or an asset type opens another view model and waits for its reply over the
 * messenger: it subscribes just before navigating and applies the result in a handler. Each change
 * reruns Validate, which keeps the Errors dictionary in step, and DataValid (no errors) gates
 * SaveAsset. Save and Cancel both publish a SaveAssetRequestMessage and close; the asset itself is
 * not stored here.
 */
using System;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Tree;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class AssetViewModel : MvxViewModel
    {
        #region ' Fields '
        private ILocationService _locationService;
        private IAssetService _assetService;
        private ISurveyService _surveyService;
        private IAssessmentTableDataService _assTableDataService;
        private IAssessmentService _assessmentService;
        private IUserService _userService;
        private IMvxMessenger _messenger;

        /// <summary>
        /// Keyed by property name, with one entry per failing check; any entry at all makes
        /// DataValid false.
        /// </summary>
        ObservableDictionary<string, string> _errors = new ObservableDictionary<string, string>();
        private Asset _asset;
        private Survey _survey;
        /// <summary>
        /// The current building, floor and room choices; null means nothing is chosen, and the
        /// matching display property then shows AppResources.Select.
        /// </summary>
        private Location _buildingLocation;
        private Location _floorLocation;
        private Location _roomLocation;
        private int _userId;
        /// <summary>
        /// Holds the subscription made in SelectLocation; each new location pick replaces it.
        /// </summary>
        private MvxSubscriptionToken _locationSelectedToken;
        /// <summary>
        /// Holds the subscription made in SelectAssetType; OnAssetTypeSelected disposes it, so each
        /// pick receives one reply.
        /// </summary>
        private MvxSubscriptionToken _assetTypeSelectedToken;
        private ViewModelMode _mode;
        /// <summary>
        /// An asset type choice that would invalidate existing assessments, held back until
        /// CommitAssetTypeChange applies it; null when nothing is pending.
        /// </summary>
        private AssetTypeSelectedMessage _assetTypeSelectedMessage;
        #endregion

        #region ' Construction '
        public AssetViewModel(
            ILocationService locationService,
            IAssetService assetService,
            ISurveyService surveyService,
            IAssessmentTableDataService assTableDataService,
            IAssessmentService assessmentService,
            IUserService userService,
            IMvxMessenger messenger)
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
        /// A non-empty assetGuid selects edit mode, and Guid.Empty selects add mode.
        /// currentLocationGuid is where the location pickers start, and in edit mode it is replaced
        /// by the asset's own location.
        /// </summary>
        public void Init(int userId, int surveyId, Guid currentLocationGuid, Guid assetGuid)
        {
            // An already cached App.CurrentUser is reused, so the userId argument is only used
            // when no user is cached.
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }

            _userId = App.CurrentUser.Id;
            _survey = _surveyService.GetOneById(surveyId);
            // The tree must be loaded before CurrentLocationGuid is set below, because that setter
            // searches it.
            _survey.LoadLocationTree();

            if (assetGuid != Guid.Empty)
            {
                _mode = ViewModelMode.Edit;
                _asset = _assetService.GetOneByGuid(assetGuid);
                _asset.LoadAssetType();
                // In edit mode the asset's stored location wins over the location passed in.
                currentLocationGuid = _asset.LocationGuid;
                _roomLocation = _locationService.GetOneByGuid(_asset.LocationGuid);
            }
            else
            {
                _mode = ViewModelMode.Add;
                _asset = new Asset();
                _asset.CreatedBySurveyId = _survey.Id;
                _asset.LocationGuid = Guid.Empty;
                _asset.LastUpdatedBySurveyId = _survey.Id;
                _asset.Status = 1;
                _asset.RecordState = RecordState.Draft;
                _asset.AssetIdentifier = string.Empty;
                _roomLocation = null;

                // With no start location given, the search starts at the survey's site, which fits
                // none of the building, floor or room branches below, so all three stay unset.
                if (currentLocationGuid == Guid.Empty)
                {
                    currentLocationGuid = _survey.SiteGuid;
                }
            }

            // The setter finds the matching tree node and sets CurrentLocation and
            // CurrentTreeNode, which the branches below read.
            CurrentLocationGuid = currentLocationGuid;
            // Fills the outer levels from tree ancestry, taking the tree as building > floor >
            // room. For example, starting at a room node, its parent is used as the floor and its
            // grandparent as the building, and the asset is placed in that room.
            if (CurrentLocation.LocationType == LocationType.Room)
            {
                _roomLocation = CurrentTreeNode.Location;
                _asset.LocationGuid = _roomLocation.Guid;

                _floorLocation = CurrentTreeNode.Parent.Location;
                _buildingLocation = CurrentTreeNode.Parent.Parent.Location;
            }
            else if (CurrentLocation.LocationType == LocationType.Floor)
            {
                _floorLocation = CurrentTreeNode.Location;
                _buildingLocation = CurrentTreeNode.Parent.Location;
            }
            else if (CurrentLocation.LocationType == LocationType.Building)
            {
                _floorLocation = null;
                _buildingLocation = CurrentTreeNode.Location;
            }
            else
            {
                _floorLocation = null;
                _buildingLocation = null;
            }

            // Runs once so Errors matches the starting state; a new asset with no room starts with
            // name, type and room errors.
            Validate();
        }
        #endregion

        #region ' Properties '
        public IMvxMessenger Messenger
        {
            get { return _messenger; }
        }

        public ViewModelMode ViewMode
        {
            get { return _mode; }
        }

        Location CurrentLocation { get; set; }
        LocationTreeNode CurrentTreeNode { get; set; }
        /// <summary>
        /// Starts equal to Guid.Empty, and the setter searches only when the value changes, so
        /// assigning Guid.Empty first does no search.
        /// </summary>
        Guid m_currentLocationGuid = new Guid();
        public Guid CurrentLocationGuid 
        { 
            get
            {
                return m_currentLocationGuid;
            }
            set
            {
                if (value != m_currentLocationGuid)
                {
                    m_currentLocationGuid = value;
                    // The callback returns true on the node whose Guid matches, and loads that
                    // location's live assets when it finds it.
                    _survey.LocationsTree.Traverse(
                        (LocationTreeNode node) =>
                        {
                            if (node.Location.Guid == m_currentLocationGuid)
                            {
                                CurrentLocation = node.Location;
                                CurrentLocation.LoadLiveAssets();
                                CurrentTreeNode = node;
                                return true;
                            }

                            return false;
                        },
                        true);
                }
            }
        }

        /// <summary>
        /// The setter replaces the whole dictionary and notifies; Validate and UpdateError change
        /// _errors in place instead.
        /// </summary>
        public ObservableDictionary<string, string> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        public string RoomLocation
        {
            get {
                if (_roomLocation == null)
                {
                    return AppResources.Select;
                }
                return _roomLocation.Name; }
        }

        public bool RoomSelected
        {
            get { return _roomLocation != null; }
        }

        public string FloorLocation
        {
            get {
                if (_floorLocation == null)
                {
                    return AppResources.Select;
                }
                return _floorLocation.Name; }

        }

        public bool FloorSelected
        {
            get { return _floorLocation != null; }
        }

        public string BuildingLocation
        {
            get {
                if (_buildingLocation == null)
                {
                    return AppResources.Select;
                }
                return _buildingLocation.Name; }
        }

        public bool BuildingSelected
        {
            get { return _buildingLocation != null; }
        }

        /// <summary>
        /// Falls back to the placeholder text until an asset type has been loaded onto the asset.
        /// </summary>
        public string AssetTypeName
        {
            get {
                if (_asset.AssetType == null)
                {
                    return AppResources.Select;
                }
                return _asset.AssetType.Name; }
        }

        public string AssetName
        {
            get
            {
                return _asset.AssetIdentifier;
            }

            // Only a real change notifies and revalidates, so an empty or duplicate name is
            // reported as the user types.
            set
            {
                if (_asset.AssetIdentifier != value)
                {
                    _asset.AssetIdentifier = value;
                    RaisePropertyChanged(() => AssetName);
                    Validate();
                }
            }
        }

        /// <summary>
        /// An asset type can be chosen only after a room is chosen and while the record is New or
        /// Draft.
        /// </summary>
        public bool AssetTypeEnabled
        {
            get
            {
                return
                    RoomSelected && 
                    (
                    _asset.RecordState == RecordState.New ||
                    _asset.RecordState == RecordState.Draft);
            }
        }


        public ICommand SaveCommand
        {
            get
            {
                // Commands are created on first access and then cached, so each later read returns
                // the same instance.
                _saveCommand = _saveCommand ?? new MvxCommand(SaveAsset);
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

        public ICommand SelectBuildingCommand
        {
            get
            {
                m_selectBuilding = m_selectBuilding ??
                    new MvxCommand(() =>
                    {
                        // Buildings are listed under the survey's site.
                        SelectLocation(_survey.SiteGuid, LocationType.Building);
                    });

                return m_selectBuilding;
            }
        }

        public ICommand SelectFloorCommand
        {
            get
            {
                m_selectFloor = m_selectFloor ??
                    new MvxCommand(() =>
                    {
                        // Uses the chosen building as the parent, so it reads _buildingLocation,
                        // which is null until a building is picked; BuildingSelected reports
                        // whether one has been.
                        SelectLocation(_buildingLocation.Guid, LocationType.Floor);
                    });
                return m_selectFloor;
            }
        }

        public ICommand SelectRoomCommand
        {
            get
            {
                m_selectRoom = m_selectRoom ??
                    new MvxCommand(() =>
                    {
                        // Uses the chosen floor as the parent in the same way, so a floor must be
                        // chosen first.
                        SelectLocation(_floorLocation.Guid, LocationType.Room);
                    });
                return m_selectRoom;
            }
        }

        public ICommand SelectAssetTypeCommand
        {
            get
            {
                m_selectAssetType = m_selectAssetType ??
                    new MvxCommand(SelectAssetType);
                return m_selectAssetType;
            }
        }
        #endregion

        #region ' SelectAssetType '

        void SelectAssetType()
        {
            // Clears any earlier pending choice, then subscribes before navigating so the reply
            // from AssetTypeViewModel has a handler waiting.
            _assetTypeSelectedMessage = null;
            _assetTypeSelectedToken = _messenger.SubscribeOnMainThread<AssetTypeSelectedMessage>(OnAssetTypeSelected);
            ShowViewModel<AssetTypeViewModel>(new { userId = _userId, surveyId = _survey.Id, assetGuid = _asset.Guid });
        }

        void OnAssetTypeSelected(AssetTypeSelectedMessage message)
        {
            // Unsubscribes first, whatever the reply, so a later pick needs a new subscription.
            _assetTypeSelectedToken.Dispose();
            if (message.Selected)
            {
                // With no invalid assessments (null or empty), the type is applied at once;
                // otherwise the message is held and AssetTypeName keeps showing the old type.
                if (message.InvalidAssessments == null || 
                    (message.InvalidAssessments != null && message.InvalidAssessments.Count() == 0))
                {
                    _asset.AssetTypeId = message.AssetType.Id;
                    _asset.LoadAssetType();
                    RaisePropertyChanged(()=>AssetTypeName);
                }
                else
                {
                    _assetTypeSelectedMessage = message;
                }
            }
            // Runs on cancel as well, keeping the AssetType error in step.
            Validate();
        }

        /// <summary>
        /// Deletes each assessment listed as invalid for this asset, then applies the held type and
        /// revalidates. It does nothing when no choice is pending.
        /// </summary>
        public void CommitAssetTypeChange()
        {
            if (_assetTypeSelectedMessage != null)
            {
                foreach (var assessment in _assetTypeSelectedMessage.InvalidAssessments)
                {
                    _assessmentService.DeleteAssessment(assessment, _asset);
                }

                _asset.AssetTypeId = _assetTypeSelectedMessage.AssetType.Id;
                _asset.LoadAssetType();
                RaisePropertyChanged(() => AssetTypeName);
                Validate();
            }
        }


        #endregion

        #region ' SelectLocation '

        /// <summary>
        /// Subscribes before navigating, then lists the locations of the given type under the
        /// parent location.
        /// </summary>
        void SelectLocation(Guid parent, LocationType locationType)
        {
            _locationSelectedToken = _messenger.SubscribeOnMainThread<LocationSelectedMessage>(OnLocationSelected);
            ShowViewModel<LocationListViewModel>(new 
                { 
                    userId = _userId,
                    surveyId = _survey.Id,
                    parentLocationGuid = parent, 
                    locationType = locationType
                });
        }

        void OnLocationSelected(LocationSelectedMessage message)
        {
            // A reply with Selected false changes no choice, but validation still runs below.
            if (message.Selected)
            {
                if (message.DestinationType == LocationType.Building)
                {
                    // A different building clears the floor and room, which belonged to the old
                    // one; picking the same building again keeps them.
                    if (_buildingLocation == null || 
                        (_buildingLocation != null && _buildingLocation.Guid != message.Location.Guid))
                    {
                        ClearFloor();
                        ClearRoom();
                    }

                    _buildingLocation = message.Location;
                    RaisePropertyChanged(() => BuildingLocation);
                    RaisePropertyChanged(() => BuildingSelected);
                }
                else if (message.DestinationType == LocationType.Floor)
                {
                    // A different floor clears only the room.
                    if (_floorLocation == null || 
                        (_floorLocation != null && _floorLocation.Guid != message.Location.Guid))
                    {
                        ClearRoom();
                    }

                    _floorLocation = message.Location;
                    RaisePropertyChanged(() => FloorLocation);
                    RaisePropertyChanged(() => FloorSelected);
                }
                else if (message.DestinationType == LocationType.Room)
                {
                    _roomLocation = message.Location;
                    // Loads the room's assets for the duplicate name check in Validate, and moves
                    // the asset into that room.
                    _roomLocation.LoadLiveAssets();
                    _asset.LocationGuid = _roomLocation.Guid;
                    RaisePropertyChanged(() => RoomLocation);
                    RaisePropertyChanged(() => RoomSelected);
                    RaisePropertyChanged(() => AssetTypeEnabled);
                }
            }

            Validate();
        }

        void ClearFloor()
        {
            _floorLocation = null;
            RaisePropertyChanged(() => FloorLocation);
            RaisePropertyChanged(() => FloorSelected);
        }

        /// <summary>
        /// Also resets the asset's LocationGuid, so the asset stops pointing at a room that is no
        /// longer shown.
        /// </summary>
        void ClearRoom()
        {
            _roomLocation = null;
            _asset.LocationGuid = Guid.Empty;
            RaisePropertyChanged(() => RoomLocation);
            RaisePropertyChanged(() => RoomSelected);
        }
        #endregion

        #region ' Commands '

        public void GoBack()
        {
            Cancel();
        }

        /// <summary>
        /// Publishes with no asset and Cancelled set, so the receiver can tell a cancelled add from
        /// a cancelled edit through AddingAsset.
        /// </summary>
        public void Cancel()
        {
            var message = new SaveAssetRequestMessage(this);
            message.Asset = null;
            message.AddingAsset = (_mode == ViewModelMode.Add);
            message.Cancelled = true;
            _messenger.Publish(message);
            Close(this);
        }

        public void SaveAsset()
        {
            // When any error remains, the call does nothing and the view stays open.
            if(DataValid)
            {
                // Trims the identifier before handing it on, so " A1 " is sent as "A1"; the
                // duplicate check also compares trimmed names.
                _asset.AssetIdentifier = _asset.AssetIdentifier.Trim();
                var message = new SaveAssetRequestMessage(this);
                message.Asset = _asset;
                message.AddingAsset = (_mode == ViewModelMode.Add);
                message.Cancelled = false;
                _messenger.Publish(message);
                Close(this);
            }
        }
        #endregion

        #region ' Validation '

        /// <summary>
        /// Runs four checks: empty name, no asset type, no room, and a name already used in the
        /// room. Each check adds or removes its own key, so Errors always shows the latest result
        /// of each.
        /// </summary>
        private void Validate()
        {
            bool isInError;
            isInError = (AssetName == null || AssetName.Length < 1);
            UpdateError(isInError, "AssetName", AppResources.EnterName);

            isInError = (_asset.AssetType == null);
            UpdateError(isInError, "AssetType", AppResources.PleaseSelectAssetType);

            isInError = (_roomLocation == null);
            UpdateError(isInError, "RoomLocation", AppResources.PleaseSelectRoom);

            // The duplicate key is cleared first and added again only if a match is found below.
            UpdateError(false, "AssetNameExists", string.Empty);
            if (_asset != null && AssetName != null && AssetName.Length > 0 && _roomLocation != null)
            {
                // Loads the room's assets if they have not been loaded yet.
                if (_roomLocation.GetLoadedAssets() == null)
                {
                    _roomLocation.LoadLiveAssets();
                }

                foreach (var asset in _roomLocation.GetLoadedAssets())
                {
                    // Compares names without regard to case or outer spaces, so "pump 1 " matches
                    // "PUMP 1". The asset itself is skipped by Guid, so saving an edit without a
                    // name change is not flagged, and the loop stops at the first duplicate.
                    if (asset.AssetIdentifier.ToUpper().Trim() == AssetName.ToUpper().Trim()
                        && asset.Guid != _asset.Guid)
                    {
                        //duplicate asset name for this room
                        UpdateError(true, "AssetNameExists", AppResources.AssetNameAlreadyExists);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The indexer overwrites any earlier message for the key, so each property has at most one
        /// entry; clearing a key that is absent does nothing.
        /// </summary>
        private void UpdateError(bool isInError, string propertyName, string errorMessage)
        {
            if (isInError)
            {
                _errors[propertyName] = errorMessage;
            }
            else
            {
                if (_errors.ContainsKey(propertyName))
                {
                    _errors.Remove(propertyName);
                }
            }
        }

        public bool DataValid { get { return _errors.Count == 0; } }

        private Cirrious.MvvmCross.ViewModels.MvxCommand _saveCommand;
        private Cirrious.MvvmCross.ViewModels.MvxCommand _cancelCommand;
        private MvxCommand m_selectBuilding;
        private MvxCommand m_selectFloor;
        private MvxCommand m_selectRoom;
        private MvxCommand m_selectAssetType;
        #endregion
    }
}
