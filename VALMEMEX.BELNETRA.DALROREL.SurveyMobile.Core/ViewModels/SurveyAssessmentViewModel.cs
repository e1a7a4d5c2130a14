/*
 * Drives a survey screen that moves through a location tree (site, building, floor, room), lists
 * the child locations and the assets of the current location, and keeps a breadcrumb of up to four
 * ancestors. Init must run first: it loads the user, the survey, its location tree and assets,
 * then sets CurrentLocationGuid. That setter looks up CurrentLocation and CurrentTreeNode,
 * rebuilds the breadcrumb and reloads the asset list. The GoTo methods subscribe to a reply
 * message type and then show another view model. The matching handler saves, copies or ignores the
 * result, refreshes the tree or assets, and unsubscribes.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

    using Cirrious.MvvmCross.Plugins.Messenger;
    using Cirrious.MvvmCross.ViewModels;

    using Messages;
    using Models;
    using Services;
    using Tree;

    using RC = Constants.Constants;

    using AppResources = Resx.AppResources;

    public class SurveyAssessmentViewModel : MvxViewModel
    {
        #region Fields
        /// <summary>
        /// Handler type for OnAddLocationsError; the event object carries the names that were
        /// entered and an Errors list gathered during one AddLocations call.
        /// </summary>
        public delegate void AddLocationsErrorEventHandler(object sender, AddLocationsErrorEvent e);
        
        public delegate void LocationChangedEventHandler(object sender, EventArgs e);
        
        /// <summary>
        /// A public delegate field, not an event; the AddLocations overloads call it only when it
        /// is non-null and at least one error was collected.
        /// </summary>
        public AddLocationsErrorEventHandler OnAddLocationsError;
        
        /// <summary>
        /// Raised after navigation by breadcrumb, by location selection or by GoBack; Init and the
        /// save, copy and delete paths do not raise it.
        /// </summary>
        public LocationChangedEventHandler OnLocationChanged;

        /// <summary>
        /// Set by GoToAddLocationScreen and GoToEditLocationScreen; OnLocationSaveRequest releases
        /// it after one reply.
        /// </summary>
        private MvxSubscriptionToken m_savedLocationToken;

        /// <summary>
        /// Created on the first asset click and then reused; only UnsubscribeAllMessages releases
        /// it.
        /// </summary>
        private MvxSubscriptionToken m_assessmentCountChangedToken;

        /// <summary>
        /// Replaced on each add or edit asset request, so only one save-asset handler is subscribed
        /// at a time; OnAssetSaveRequest releases it after one reply.
        /// </summary>
        private MvxSubscriptionToken m_savedAssetToken;

        /// <summary>
        /// Replaced on each copy asset request; OnAssetCopyRequest releases it after one reply.
        /// </summary>
        private MvxSubscriptionToken m_copyAssetToken;

        /// <summary>
        /// Replaced on each copy location request; OnLocationCopyRequest releases it after one
        /// reply.
        /// </summary>
        private MvxSubscriptionToken m_copyLocationToken;

        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Init sets this to empty, or to the exception message when the location tree fails to
        /// load; CheckLocationIntegrity appends it as a critical warning.
        /// </summary>
        private string m_criticalError;

        /// <summary>
        /// Taken from App.CurrentUser in Init and passed as userId to every view model this one
        /// opens.
        /// </summary>
        private int m_userId;

        #endregion Fields

        #region Properties

        public Survey Survey { get; private set; }

        /// <summary>
        /// Returns the current list instance; ReloadAssetsForCurrentLocation swaps in a new list,
        /// so a reference held by a caller goes stale and binding relies on the property change
        /// notice.
        /// </summary>
        public List<SurveyAssetViewModel> Assets { get { return m_assets; } }

        private List<SurveyAssetViewModel> m_assets = new List<SurveyAssetViewModel>();

        #endregion Properties

        #region Dependencies

        private readonly ISurveyService m_surveysService;
        private readonly ILocationService m_locationsService;
        private readonly IAssetService m_assetService;
        private readonly IAssetTypeService m_assetTypeService;
        private readonly IDocumentService m_documentService;
        private readonly ISurveyGalleryDocumentAssignService m_surveyGalleryDocumentAssignService;
        private readonly IAssessmentTableDataService m_tableDataService;
        private readonly IAssessmentService m_assessmentService;
        private readonly IUserService m_userService;

        private MvxCommand _breadCrumbCommand1;
        private MvxCommand _breadCrumbCommand2;
        private MvxCommand _breadCrumbCommand3;
        private MvxCommand _breadCrumbCommand4;

        /// <summary>
        /// Slot 0 holds the topmost ancestor and each later slot one level deeper; unused deeper
        /// slots are null.
        /// </summary>
        Location[] _breadcrumb = new Location[4];

        /// <summary>
        /// Fills the slots by counting how many parents the current node has. Example: a floor
        /// under a building under the root site gives [site, building, floor, null]. A node with
        /// four or more ancestors matches no branch, and the slots keep their previous values.
        /// </summary>
        private void SetBreadcrumb()
        {
            if (CurrentTreeNode == null)
            {
                _breadcrumb[0] = null;
                _breadcrumb[1] = null;
                _breadcrumb[2] = null;
                _breadcrumb[3] = null;
            }
            else if (CurrentTreeNode.Parent == null)
            {
                _breadcrumb[0] = CurrentTreeNode.Location;
                _breadcrumb[1] = null;
                _breadcrumb[2] = null;
                _breadcrumb[3] = null;
            }
            else if (CurrentTreeNode.Parent.Parent == null)
            {
                _breadcrumb[0] = CurrentTreeNode.Parent.Location;
                _breadcrumb[1] = CurrentTreeNode.Location;
                _breadcrumb[2] = null;
                _breadcrumb[3] = null;
            }
            else if (CurrentTreeNode.Parent.Parent.Parent == null)
            {
                _breadcrumb[0] = CurrentTreeNode.Parent.Parent.Location;
                _breadcrumb[1] = CurrentTreeNode.Parent.Location;
                _breadcrumb[2] = CurrentTreeNode.Location;
                _breadcrumb[3] = null;
            }
            else if (CurrentTreeNode.Parent.Parent.Parent.Parent == null)
            {
                _breadcrumb[0] = CurrentTreeNode.Parent.Parent.Parent.Location;
                _breadcrumb[1] = CurrentTreeNode.Parent.Parent.Location;
                _breadcrumb[2] = CurrentTreeNode.Parent.Location;
                _breadcrumb[3] = CurrentTreeNode.Location;
            }

            // All four labels are notified on every call, because a move up the tree can empty
            // slots that were filled before.
            RaisePropertyChanged(() => Breadcrumb1);
            RaisePropertyChanged(() => Breadcrumb2);
            RaisePropertyChanged(() => Breadcrumb3);
            RaisePropertyChanged(() => Breadcrumb4);
        }

        /// <summary>
        /// An empty slot shows as an empty string, so a bound label goes blank instead of failing
        /// on null.
        /// </summary>
        public String Breadcrumb1 { get
            {                
                if (_breadcrumb[0] == null)
                    return "";
                return _breadcrumb[0].Name;
            } }

        public ICommand BreadCrumbClicked1 { get {
                // The command is created on first read and cached, so every binding shares one
                // instance.
                _breadCrumbCommand1 = _breadCrumbCommand1 ?? new MvxCommand(() =>
                {
                    BreadCrumbClicked(0);
                });
                return _breadCrumbCommand1;
            } }

        public String Breadcrumb2
        {
            get
            {
                if (_breadcrumb[1] == null)
                    return "";
                return _breadcrumb[1].Name;
            }
        }

        public ICommand BreadCrumbClicked2 {
            get
            {
                _breadCrumbCommand2 = _breadCrumbCommand2 ?? new MvxCommand(() =>
                {
                    BreadCrumbClicked(1);
                });
                return _breadCrumbCommand2;
            }
        }

        public String Breadcrumb3
        {
            get
            {
                if (_breadcrumb[2] == null)
                    return "";
                return _breadcrumb[2].Name;
            }
        }

        public ICommand BreadCrumbClicked3
        {
            get
            {
                _breadCrumbCommand3 = _breadCrumbCommand3 ?? new MvxCommand(() =>
                {
                    BreadCrumbClicked(2);
                });
                return _breadCrumbCommand3;
            }
        }

        public String Breadcrumb4
        {
            get
            {
                if (_breadcrumb[3] == null)
                    return "";
                return _breadcrumb[3].Name;
            }
        }

        public ICommand BreadCrumbClicked4
        {
            get
            {
                _breadCrumbCommand4 = _breadCrumbCommand4 ?? new MvxCommand(() =>
                {
                    BreadCrumbClicked(3);
                });
                return _breadCrumbCommand4;
            }
        }

        /// <summary>
        /// An empty slot is ignored. Otherwise the CurrentLocationGuid setter rebuilds the
        /// breadcrumb and the assets. If the slot is already the current location, the setter does
        /// nothing, but the list notices and OnLocationChanged still fire.
        /// </summary>
        private void BreadCrumbClicked(int index)
        {
            if (_breadcrumb[index] != null)
            {
                CurrentLocationGuid = _breadcrumb[index].Guid;
                RaisePropertyChanged(() => Locations);
                RaisePropertyChanged(() => Assets);
                OnLocationChanged?.Invoke(this, new EventArgs());
            }
        }
        #endregion
        /// <summary>
        /// Changes take effect only when the value differs. The tree callback returns true at the
        /// matching node. If no node matches, the stored Guid changes, but CurrentLocation,
        /// CurrentTreeNode and the breadcrumb keep their old values, and assets are reloaded for
        /// the old location. Survey must be loaded by Init before this is set.
        /// </summary>
        public Guid CurrentLocationGuid
        {
            get { return m_currentLocationGuid; }
            set
            {
                if (value != m_currentLocationGuid)
                {
                    m_currentLocationGuid = value;

                    Survey.LocationsTree.Traverse(node =>
                    {
                        if (node.Location.Guid == m_currentLocationGuid)
                        {
                            CurrentLocation = node.Location;
                            CurrentTreeNode = node;
                            SetBreadcrumb();
                            return true;
                        }

                        return false;
                    });

                    ReloadAssetsForCurrentLocation();
                }
            }
        }

        public Location CurrentLocation { get; private set; }

        public LocationTreeNode CurrentTreeNode { get; private set; }

        /// <summary>
        /// Built anew on each read. It finds the current node, takes its child locations, and loads
        /// live children and assets for each of them, so every read goes back to the store. An
        /// unmatched Guid gives an empty list.
        /// </summary>
        public ReadOnlyCollection<Location> Locations
        {
            get
            {
                List<Location> locations = new List<Location>();

                Survey.LocationsTree.Traverse(node =>
                {
                    if (node.Location.Guid == CurrentLocationGuid)
                    {
                        locations = node.GetChildLocations();
                        return true;
                    }

                    return false;
                });

                foreach (Location location in locations)
                {
                    location.LoadLiveChildren();

                    location.LoadLiveAssets();
                }

                return locations.AsReadOnly();
            }
        }

        Location m_selectedLocation;
        /// <summary>
        /// Set by the view before LocationSelectedCommand runs; it raises no change notice.
        /// </summary>
        public Location SelectedLocation
        {
            get { return m_selectedLocation; }
            set { m_selectedLocation = value; }
        }

        private MvxCommand _locationSelectedCommand;

        public ICommand LocationSelectedCommand
        {
            get
            {
                // Reads SelectedLocation, so that property must be set before execution.
                // Navigation happens only when the Guid differs, yet Locations, Assets and
                // OnLocationChanged are refreshed either way.
                _locationSelectedCommand = _locationSelectedCommand ?? new MvxCommand(() =>
                {
                    if (CurrentLocationGuid != SelectedLocation.Guid)
                    {
                        CurrentLocationGuid = SelectedLocation.Guid;
                    }

                    RaisePropertyChanged(() => Locations);

                    RaisePropertyChanged(() => Assets);

                    OnLocationChanged?.Invoke(this, new EventArgs());
                });

                return _locationSelectedCommand;
            }
        }

        private MvxCommand<SurveyAssetViewModel> _assetClickedCommand;

        public ICommand AssetClicked
        {
            get
            {
                // Opens the assessments screen for the clicked asset with Guid.Empty as the
                // assessment Guid. The ?? keeps a single count-changed subscription across
                // repeated clicks.
                _assetClickedCommand = _assetClickedCommand ?? new MvxCommand<SurveyAssetViewModel>((vm) =>
                {
                    ShowViewModel<AssetAssessmentsViewModel>(new { userId = m_userId, assetGuid = vm.Asset.Guid, surveyId = Survey.Id, assessmentGuid = Guid.Empty });
                    m_assessmentCountChangedToken = m_assessmentCountChangedToken ?? _messenger.SubscribeOnMainThread<AssessmentCountChangedMessage>(OnAssessmentCountChanged);
                });
                return _assetClickedCommand;
            }
        }       

        private List<AssetType> _assetTypes;

        /// <summary>
        /// Writing this field directly skips the property's tree lookup, breadcrumb update and
        /// asset reload.
        /// </summary>
        public Guid m_currentLocationGuid;

        /// <summary>
        /// Subscribed on a thread pool thread in GoToCheckIn, and only once because of the ??.
        /// </summary>
        private MvxSubscriptionToken _surveyCheckInToken;

        /// <summary>
        /// Returns empty until Init has loaded Survey.
        /// </summary>
        public String SurveyDirectoryName
        {
            get
            {
                if (Survey == null)
                {
                    return string.Empty;
                }

                return Survey.SurveyDirectory;
            }
        }

        #region Ctor

        /// <summary>
        /// Only stores the services; nothing is loaded until Init runs.
        /// </summary>
        public SurveyAssessmentViewModel(ISurveyService surveysService, ILocationService locationsService, IAssetService assetService, IAssetTypeService assetTypeService, IDocumentService documentService, ISurveyGalleryDocumentAssignService surveyGalleryDocumentAssignService, IAssessmentTableDataService tableDataService, IAssessmentService assessmentService, IUserService userService,
            IMvxMessenger messenger)
        {
            m_surveysService = surveysService;
            m_locationsService = locationsService;
            m_assetService = assetService;
            m_assetTypeService = assetTypeService;
            m_documentService = documentService;
            m_surveyGalleryDocumentAssignService = surveyGalleryDocumentAssignService;
            m_tableDataService = tableDataService;
            m_assessmentService = assessmentService;
            m_userService = userService;
            _messenger = messenger;
        }

        #endregion Ctor

        #region Methods
        /// <summary>
        /// Set by the first CheckLocationIntegrity call so that later calls can skip repeat
        /// warnings.
        /// </summary>
        bool _integrityChecked = false;

        /// <summary>
        /// Called with the navigation parameters. An empty currentLocationGuid falls back to the
        /// survey's site. If the tree fails to load, the error is recorded, CurrentLocation becomes
        /// a placeholder named "Error", and the method returns before CurrentLocationGuid is set,
        /// so CurrentTreeNode stays null and GoBack closes the screen.
        /// </summary>
        public void Init(int userId, int surveyId, Guid currentLocationGuid)
        {
            // When a user is already set, the userId argument is not used, and m_userId comes from
            // that existing user.
            if (App.CurrentUser == null)
            {
                App.CurrentUser = m_userService.GetOneById(userId);
            }

            m_userId = App.CurrentUser.Id;

            m_criticalError = string.Empty;

            Survey = m_surveysService.GetOneById(surveyId);

            try
            {
                Survey.LoadLocationTree();
            }
            catch (Exception ex)
            {
                m_criticalError = ex.Message;

                CurrentLocation = new Location { Name = "Error", Guid = Guid.Empty };

                return;
            }

            if (currentLocationGuid == Guid.Empty)
            {
                currentLocationGuid = Survey.SiteGuid;
            }

            // Assets are loaded and spread over the locations before CurrentLocationGuid is set,
            // because the setter reads them for the current location and its descendants.
            Survey.LoadLiveAssets();

            Survey.SetSurveyLocationsAssets();

            CurrentLocationGuid = currentLocationGuid;
        }

        /// <summary>
        /// When ignoreIfWarnedAlready is true and a check has already run, an empty list is
        /// returned without asking the service. Otherwise the service checks the survey's site and
        /// the recorded tree-load error is appended. Example: the first call returns the service
        /// warnings, and a second call with true returns an empty list.
        /// </summary>
        public List<string> CheckLocationIntegrity(bool ignoreIfWarnedAlready)
        {
            List<string>warnings = new List<string>();

            if (_integrityChecked && ignoreIfWarnedAlready)
                return warnings;

            _integrityChecked = true;
            warnings = m_locationsService.CheckLocationIntegrity(Survey.SiteGuid);

            if (m_criticalError != string.Empty)
                warnings.Add($"{m_criticalError} (critical)");

            return warnings;
        }

        /// <summary>
        /// True when the survey's module has at least one asset type assign.
        /// </summary>
        public bool CheckCanAddAssets()
        {
            return m_assetTypeService.GetAssetTypeAssignsForModule(Survey.ModuleId).Count > 0;
        }

        /// <summary>
        /// Chooses what to create from the current location type. At a site it needs all three
        /// names; at a building it passes floor and room to the two-name overload and does not use
        /// buildingName. At a floor it needs only a room; any other type adds a wrong-type error.
        /// Every missing name is reported in one event, and any exception message is added to the
        /// same list.
        /// </summary>
        public void AddLocations(string buildingName, string floorName, string roomName)
        {
            AddLocationsErrorEvent err = new AddLocationsErrorEvent
                                             {
                                                 BuildingName = buildingName,
                                                 FloorName = floorName,
                                                 RoomName = roomName
                                             };

            try
            {
                if (CurrentLocation.LocationType == LocationType.Site)
                {
                    if (string.IsNullOrEmpty(buildingName))
                    {
                        err.Errors.Add(AppResources.Error_BuildingEmpty);
                    }

                    if (string.IsNullOrEmpty(floorName))
                    {
                        err.Errors.Add(AppResources.Error_FloorEmpty);
                    }

                    if (string.IsNullOrEmpty(roomName))
                    {
                        err.Errors.Add(AppResources.Error_RoomEmpty);
                    }

                    if (err.Errors.Count == 0)
                    {
                        // Names are trimmed here. All three nodes are attached to the tree before
                        // anything is saved.
                        LocationTreeNode building = CurrentTreeNode.AddChild(buildingName.Trim(), LocationType.Building);
                        LocationTreeNode floor = building.AddChild(floorName.Trim(), LocationType.Floor);
                        LocationTreeNode room = floor.AddChild(roomName.Trim(), LocationType.Room);

                        // Saved parent first: building, then floor, then room.
                        building.Location.Save();

                        floor.Location.Save();

                        room.Location.Save();

                        RaisePropertyChanged(() => Locations);
                    }
                }
                else if (CurrentLocation.LocationType == LocationType.Building)
                {
                    // The nested overload raises its own error event. err here stays empty, so a
                    // second event is not raised for the same input.
                    AddLocations(floorName, roomName);
                }
                else if (CurrentLocation.LocationType == LocationType.Floor)
                {
                    try
                    {
                        // AddLocation throws ArgumentNullException for an empty name, and the
                        // catch below reports it as the room-empty error.
                        AddLocation(roomName, LocationType.Room);
                    }
                    catch (ArgumentNullException)
                    {
                        err.Errors.Add(AppResources.Error_RoomEmpty);
                    }
                }
                else
                {
                    // The message is formatted with the current location's name and its type name.
                    err.Errors.Add(string.Format(AppResources.Error_WrongType, CurrentLocation.Name, CurrentLocation.LocationType.ToString()));
                }
            }
            catch (Exception e)
            {
                err.Errors.Add(e.Message);
            }

            if (err.Errors.Count > 0 && OnAddLocationsError != null)
            {
                OnAddLocationsError(this, err);
            }
        }

        /// <summary>
        /// Creates a floor and a room under the current node when both names are given, then saves
        /// floor before room. Names are used as given, without trimming. Missing names and any
        /// exception are reported through one OnAddLocationsError call.
        /// </summary>
        public void AddLocations(string floorName, string roomName)
        {
            AddLocationsErrorEvent err = new AddLocationsErrorEvent { FloorName = floorName, RoomName = roomName };

            try
            {
                if (string.IsNullOrEmpty(floorName))
                {
                    err.Errors.Add(AppResources.Error_FloorEmpty);
                }

                if (string.IsNullOrEmpty(roomName))
                {
                    err.Errors.Add(AppResources.Error_RoomEmpty);
                }

                if (err.Errors.Count == 0)
                {
                    LocationTreeNode floor = CurrentTreeNode.AddChild(floorName, LocationType.Floor);
                    LocationTreeNode room = floor.AddChild(roomName, LocationType.Room);

                    floor.Location.Save();

                    room.Location.Save();

                    RaisePropertyChanged(() => Locations);
                }
            }
            catch (Exception e)
            {
                err.Errors.Add(e.Message);
            }

            if (err.Errors.Count > 0 && OnAddLocationsError != null)
            {
                OnAddLocationsError(this, err);
            }
        }

        /// <summary>
        /// Unlike the AddLocations overloads, this throws on an empty name instead of raising the
        /// error event, so callers must catch the exception.
        /// </summary>
        public void AddLocation(string name, LocationType type)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(AppResources.Error_NameEmpty);
            }

            LocationTreeNode node = CurrentTreeNode.AddChild(name, type);

            node.Location.Save();

            RaisePropertyChanged(() => Locations);
        }

        /// <summary>
        /// At the root, or when no tree node is set because Init failed, the screen closes;
        /// otherwise it moves to the parent and refreshes the list.
        /// </summary>
        public void GoBack()
        {
            if (CurrentTreeNode == null || CurrentTreeNode.Parent == null)
            {
                Close(this);

                return;
            }

            CurrentLocationGuid = CurrentTreeNode.Parent.Location.Guid;

            RaisePropertyChanged(() => Locations);

            RaisePropertyChanged(() => Assets);

            OnLocationChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The previous save-asset subscription is dropped first, so only one handler receives the
        /// reply. Subscribing before ShowViewModel makes the handler ready for the reply.
        /// Guid.Empty as assetGuid means a new asset, and the location goes as currentLocationGuid,
        /// while the edit screen receives it as thisLocationGuid.
        /// </summary>
        public void GoToAddAssetScreen()
        {
            if (m_savedAssetToken != null)
            {
                _messenger.Unsubscribe<SaveAssetRequestMessage>(m_savedAssetToken);
            }

            m_savedAssetToken = _messenger.SubscribeOnMainThread<SaveAssetRequestMessage>(OnAssetSaveRequest);

            ShowViewModel<AssetViewModel>(new { userId = m_userId, surveyId = Survey.Id, currentLocationGuid = CurrentLocationGuid, assetGuid = Guid.Empty });
        }

        /// <summary>
        /// Uses the same save-asset subscription and handler as adding. OnAssetSaveRequest then
        /// updates rather than adds, based on the message.
        /// </summary>
        public void GoToEditAssetScreen(Guid assetGuid)
        {
            if (m_savedAssetToken != null)
            {
                _messenger.Unsubscribe<SaveAssetRequestMessage>(m_savedAssetToken);
            }

            m_savedAssetToken = _messenger.SubscribeOnMainThread<SaveAssetRequestMessage>(OnAssetSaveRequest);

            ShowViewModel<AssetViewModel>(new { userId = m_userId, surveyId = Survey.Id, thisLocationGuid = CurrentLocationGuid, assetGuid = assetGuid });
        }

        /// <summary>
        /// Resubscribes the copy-asset handler and opens the copy screen for the given asset in the
        /// current location.
        /// </summary>
        public void GoToCopyAssetScreen(Guid assetGuid)
        {
            if (m_copyAssetToken != null)
            {
                _messenger.Unsubscribe<CopyAssetRequestMessage>(m_copyAssetToken);
            }

            m_copyAssetToken = _messenger.SubscribeOnMainThread<CopyAssetRequestMessage>(OnAssetCopyRequest);

            ShowViewModel<AssetCopyViewModel>(new { userId = m_userId, surveyId = Survey.Id, thisLocationGuid = CurrentLocationGuid, assetGuid = assetGuid });
        }

        /// <summary>
        /// Resubscribes the copy-location handler and opens the copy screen for the given location.
        /// </summary>
        public void GoToCopyLocationScreen(Location location)
        {
            if (m_copyLocationToken != null)
            {
                _messenger.Unsubscribe<CopyLocationRequestMessage>(m_copyLocationToken);
            }

            m_copyLocationToken = _messenger.SubscribeOnMainThread<CopyLocationRequestMessage>(OnLocationCopyRequest);

            ShowViewModel<LocationCopyViewModel>(new { userId = m_userId, surveyId = Survey.Id, locationGuid = location.Guid });
        }

        /// <summary>
        /// The new location's parent is the current location; Guid.Empty as locationGuid marks it
        /// as new.
        /// </summary>
        public void GoToAddLocationScreen()
        {
            m_savedLocationToken = _messenger.SubscribeOnMainThread<SaveLocationRequestMessage>(OnLocationSaveRequest);

            ShowViewModel<LocationViewModel>(new { userId = m_userId, parentGuid = CurrentLocation.Guid, locationGuid = Guid.Empty });
        }

        /// <summary>
        /// Passes the location's own parent, which can differ from the current location, together
        /// with its Guid.
        /// </summary>
        public void GoToEditLocationScreen(Location location)
        {
            m_savedLocationToken = _messenger.SubscribeOnMainThread<SaveLocationRequestMessage>(OnLocationSaveRequest);

            ShowViewModel<LocationViewModel>(new { userId = m_userId, parentGuid = location.ParentGuid, locationGuid = location.Guid });
        }

        /// <summary>
        /// Picks the type one level below the current one: a floor gives a room and a building
        /// gives a floor. Any other type, a site or a room, gives a building. The location is a
        /// Draft under the current location with a new Guid and its Order is not set.
        /// </summary>
        public Location GetNewLocation()
        {
            LocationType locationType = LocationType.Building;

            switch (CurrentLocation.LocationType)
            {
                case LocationType.Floor:

                    locationType = LocationType.Room;

                    break;

                case LocationType.Building:

                    locationType = LocationType.Floor;

                    break;
            }

            return new Location { Guid = Guid.NewGuid(), ParentGuid = CurrentLocation.Guid, SiteGuid = CurrentLocation.SiteGuid, RecordState = RecordState.Draft, LocationType = locationType };
        }


        /// <summary>
        /// Inserts at location.Order by raising every sibling at or after that position by one.
        /// Example: siblings 1, 2, 3 and a new location with order 2 make the old 2 and 3 into 3
        /// and 4. Clean siblings become Dirty; other states are kept. The query is deferred, so
        /// UpdateMany and the lookup below run it again, and the raised orders still match its
        /// filter.
        /// </summary>
        public void SaveNewLocation(Location location)
        {
            if (CurrentLocation.LoadLiveChildren() != null)
            {
                IEnumerable<Location> locationsToReorder = CurrentLocation.GetLoadedChildren().Where(l => l.Order >= location.Order && l.Guid != location.Guid);

                foreach (Location l in locationsToReorder)
                {
                    l.RecordState = l.RecordState == RecordState.Clean ? RecordState.Dirty : l.RecordState;

                    l.Order += 1;
                }

                m_locationsService.UpdateMany(locationsToReorder);

                // Copies the new orders onto the Location objects held in the tree nodes, so the
                // tree matches the store without a reload.
                LinkedListNode<LocationTreeNode> llnode = CurrentTreeNode.GetFirstChildLinkedListNode();

                while (llnode != null)
                {
                    Location l = llnode.Value.Location;

                    Location reordered = locationsToReorder.Where(loc => loc.Guid == l.Guid).FirstOrDefault();

                    if (reordered != null)
                    {
                        llnode.Value.Location.Order = reordered.Order;
                    }

                    llnode = llnode.Next;
                }

                if (location.LocationType == LocationType.Building)
                {
                    // The parent is read from the store before the new building is saved below, so
                    // the count covers only children already stored. When it is exactly one,
                    // location names in the survey's table data are refreshed.
                    Location parent = m_locationsService.GetOneByGuid(location.ParentGuid);
                    parent.LoadLiveChildren();
                    if (parent.GetLoadedChildren().Count == 1)
                    {
                        m_tableDataService.UpdateLocationNamesForSurvey(Survey.Id);
                    }
                }
            }

            // Saved and attached to the tree only after siblings are reordered, so the new
            // location takes the freed position.
            location.Save();

            CurrentTreeNode.AddChild(location);

            RaisePropertyChanged(() => Locations);
        }

        /// <summary>
        /// Keeps sibling orders gap-free after an edit. Within one parent, moving from 4 to 2
        /// shifts siblings 2 and 3 to 3 and 4, and moving from 2 to 4 shifts 3 and 4 to 2 and 3. On
        /// a move to another parent, the location goes after that parent's highest order, or takes
        /// 1 if it has no children. Old siblings after the old position then drop by one. Siblings
        /// are taken from the current location's loaded children.
        /// </summary>
        public void SaveExistingLocation(Location location)
        {
            if (CurrentLocation.LoadLiveChildren() != null)
            {
                // The stored version gives the parent and order as they were before this edit.
                Location oldVersion = m_locationsService.GetOneByGuid(location.Guid);

                List<Location> locationsToReorder = new List<Location>();

                int orderMultiplier = 0;


                if (location.ParentGuid == oldVersion.ParentGuid)
                {
                    // Moved up the tree
                    if (oldVersion.Order > location.Order)
                    {
                        locationsToReorder = CurrentLocation.GetLoadedChildren().Where(l => l.Order >= location.Order && l.Order < oldVersion.Order && l.Guid != location.Guid).ToList();

                        orderMultiplier = 1;
                    }
                    // Moved down the tree
                    else if (oldVersion.Order < location.Order)
                    {
                        locationsToReorder = CurrentLocation.GetLoadedChildren().Where(l => l.Order > oldVersion.Order && l.Order <= location.Order && l.Guid != location.Guid).ToList();

                        orderMultiplier = -1;
                    }
                }
                else
                {
                    // The new parent's children come from the loaded tree, so the appended order
                    // is one past its highest child order.
                    LocationTreeNode newParentTreeNode = Survey.GetSurveyLocationNodeByLocationGuid(location.ParentGuid);

                    if (newParentTreeNode.GetChildLocations().Count() > 0)
                    {
                        location.Order = newParentTreeNode.GetChildLocations().Max(l => l.Order) + 1;
                    }
                    else
                    {
                        location.Order = 1;
                    }

                    locationsToReorder = CurrentLocation.GetLoadedChildren().Where(l => l.Order > oldVersion.Order && l.Guid != location.Guid).ToList();

                    orderMultiplier = -1;
                }

                if (locationsToReorder.Count > 0)
                {
                    foreach (var l in locationsToReorder)
                    {
                        l.Order += orderMultiplier;
                    }
                }

                // Called even when no sibling changed; orderMultiplier stays 0 when the order and
                // parent are unchanged.
                m_locationsService.UpdateMany(locationsToReorder);

                location.Save();

                List<Location> locations = new List<Location>();

                // Collects the rooms whose names appear in asset table columns: the location
                // itself if it is a room, otherwise every room below it.
                if (location.LocationType == LocationType.Room)
                {
                    locations.Add(location);
                }
                else
                {
                    // The location's node in the loaded tree is used only to walk its subtree, and
                    // children are read from the store at each level.
                    LocationTreeNode node = Survey.GetSurveyLocationNodeByLocationGuid(location.Guid);

                    node.Traverse(nde =>
                    {
                        foreach (Location child in nde.Location.LoadLiveChildren())
                        {
                            if (child.LocationType == LocationType.Room)
                            {
                                locations.Add(child);
                            }
                        }

                        return false;
                    });
                }

                // Renames the location columns in the standard table for the collected rooms
                // within this survey.
                m_assetService.RenameAllLocationColumnsInStandardTable(locations, Survey.Id);

                // Update the tree with the new locations

                Survey.GetSurveyLocationNodeByLocationGuid(oldVersion.ParentGuid).Traverse(node =>
                {
                    // Each node under the old parent is emptied and refilled from the store, so
                    // the moved location leaves its old place in the tree.
                    node.ClearChildren();

                    foreach (Location child in node.Location.LoadLiveChildren())
                    {
                        node.AddChild(child);
                    }

                    return false;
                });

                Survey.GetSurveyLocationNodeByLocationGuid(location.ParentGuid).Traverse(node =>
                {
                    // Same rebuild under the new parent so the moved location appears there; when
                    // the parent is unchanged, the same subtree is rebuilt twice.
                    node.ClearChildren();

                    foreach (Location child in node.Location.LoadLiveChildren())
                    {
                        node.AddChild(child);
                    }

                    return false;
                });
            }

            // Assets are reloaded and spread over the locations even when children could not be
            // loaded, because a move changes which assets fall under the current location.
            Survey.LoadLiveAssets();

            Survey.SetSurveyLocationsAssets();

            ReloadAssetsForCurrentLocation();

            RaisePropertyChanged(() => Locations);
        }

        /// <summary>
        /// Closes the gap in sibling orders, deletes every location in the removed subtree, then
        /// detaches its node from the current tree node. Example: siblings 1, 2, 3, 4 with 2
        /// deleted make 3 and 4 into 2 and 3. The location must be in the survey tree.
        /// </summary>
        public void DeleteLocation(Location location)
        {
            if (CurrentLocation.LoadLiveChildren() != null)
            {
                // Work out if we need to reorder the siblings
                List<Location> locationsToReorder = CurrentLocation.GetLoadedChildren().Where(l => l.Order > location.Order && l.Guid != location.Guid).ToList();

                foreach (Location l in locationsToReorder)
                {
                    l.Order -= 1;
                }

                m_locationsService.UpdateMany(locationsToReorder);

                // Update the CurrentTreeNode Children
                LinkedListNode<LocationTreeNode> llnode = CurrentTreeNode.GetFirstChildLinkedListNode();

                while (llnode != null)
                {
                    Location l = llnode.Value.Location;

                    Location reordered = locationsToReorder.Where(loc => loc.Guid == l.Guid).FirstOrDefault();

                    if (reordered != null)
                    {
                        llnode.Value.Location.Order = reordered.Order;
                    }

                    llnode = llnode.Next;
                }
            }

            // The callback returns false at every node, so each node in the subtree gets its
            // Delete call.
            Survey.GetSurveyLocationNodeByLocationGuid(location.Guid).Traverse(node =>
            {
                node.Location.Delete();

                return false;
            });

            CurrentTreeNode.RemoveChildNodeByLocation(location);

            RaisePropertyChanged(() => Locations);
        }

        /// <summary>
        /// Null until LoadAssetTypes has run.
        /// </summary>
        public List<AssetType> GetAssetTypes()
        {
            return _assetTypes;
        }

        /// <summary>
        /// Reads the asset types for the survey's module and caches them for GetAssetTypes.
        /// </summary>
        public List<AssetType> LoadAssetTypes()
        {
            _assetTypes = m_assetTypeService.GetAllForModuleId(Survey.ModuleId);
            
            return _assetTypes;
        }

        /// <summary>
        /// Returns the children of the matching tree node, sorted by Order and then by Name. If no
        /// node has that Guid, children stays null and OrderBy throws ArgumentNullException.
        /// </summary>
        public List<Location> GetAllChildLocationsByParentGuid(Guid parentGuid)
        {
            List<Location> children = null;

            Survey.LocationsTree.Traverse(node =>
            {
                if (node.Location.Guid == parentGuid)
                {
                    children = node.GetChildLocations();

                    return true;
                }

                return false;
            });

            return children.OrderBy(l => l.Order).ThenBy(l => l.Name).ToList();
        }

        /// <summary>
        /// Replaces the list with the current location's assets and those of all its descendants.
        /// Each asset's assessments and type are loaded, and the list is sorted by AssetOrder. With
        /// no current location, the list is empty.
        /// </summary>
        public void ReloadAssetsForCurrentLocation()
        {
            m_assets = new List<SurveyAssetViewModel>();

            if (CurrentLocation != null)
            {
                foreach (Asset asset in Survey.GetLoadedAssetsForLocationAndDescendentsByLocationGuid(CurrentLocation.Guid))
                {
                    asset.LoadAssessments();

                    asset.LoadAssetType();

                    SurveyAssetViewModel assetViewModel = new SurveyAssetViewModel
                                                              {
                                                                  Asset = asset,
                                                                  Survey = Survey,
                                                                  CurrentViewLocationGuid = CurrentLocationGuid
                                                              };

                    m_assets.Add(assetViewModel);
                }
            }

            m_assets = m_assets.OrderBy(vm => vm.AssetOrder).ToList();

            RaisePropertyChanged(() => Assets);
        }

        /// <summary>
        /// Subscribes once, then opens the check-in screen; SurveyCheckedIn handles the replies.
        /// </summary>
        public void GoToCheckIn()
        {
            _surveyCheckInToken = _surveyCheckInToken ?? _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>(SurveyCheckedIn);
                   
            ShowViewModel<SurveyCheckinViewModel>(new { userId = m_userId, surveyId = Survey.Id });
        }

        /// <summary>
        /// Other stages and failed check-ins are ignored. Success at the SurveyCheckedIn stage ends
        /// the subscription and closes this screen.
        /// </summary>
        private void SurveyCheckedIn(SurveyCheckInMessage message)
        {
            if (message.Stage == CheckInStage.SurveyCheckedIn && message.Success)
            {
                _messenger.Unsubscribe<SurveyCheckInMessage>(_surveyCheckInToken);
                Close(this);
            }
        }

        public void GoToGallery()
        {
            ShowViewModel<SurveyGalleryViewModel>(new { userId = m_userId, surveyId = Survey.Id });
        }

        /// <summary>
        /// Creates a document under the survey's client and saves it, then saves a gallery record
        /// linking the survey Id to that document's Guid.
        /// </summary>
        public void AddDocument(string filePath, string description, string name)
        {
            Document doc = m_documentService.CreateNewDocument(filePath, description, name, this.Survey.ClientId);

            m_documentService.SaveNewOrExisting(doc);

            SurveyGalleryDocumentAssign assign = new SurveyGalleryDocumentAssign
                                                     {
                                                         SurveyId = Survey.Id,
                                                         DocumentGuid = doc.Guid
                                                     };

            m_surveyGalleryDocumentAssignService.SaveNewOrExisting(assign);
        }

        #endregion Methods

        #region EventHandlers

        /// <summary>
        /// A cancelled reply only ends the subscription. Otherwise AddingLocation chooses between
        /// the insert and the edit path, and the subscription ends after one reply.
        /// </summary>
        private void OnLocationSaveRequest(SaveLocationRequestMessage message)
        {
            if (!message.Cancelled)
            {
                if (message.AddingLocation)
                {
                    SaveNewLocation(message.Location);
                }
                else
                {
                    SaveExistingLocation(message.Location);
                }
            }

            _messenger.Unsubscribe<SaveLocationRequestMessage>(m_savedLocationToken);
        }

        /// <summary>
        /// Adds or updates the asset and reloads the survey's assets. Location-asset links are
        /// cleared before they are set again, so none are left from before the change. The
        /// subscription ends after one reply, even if the reply was cancelled.
        /// </summary>
        private void OnAssetSaveRequest(SaveAssetRequestMessage message)
        {
            if (!message.Cancelled)
            {
                if (message.AddingAsset)
                {
                    m_assetService.Add(message.Asset);
                }
                else
                {
                    m_assetService.Update(message.Asset, Survey.Id);
                }

                Survey.LoadLiveAssets();
                Survey.ClearSurveyLocationAssets().SetSurveyLocationsAssets();

                ReloadAssetsForCurrentLocation();
            }

            _messenger.Unsubscribe<SaveAssetRequestMessage>(m_savedAssetToken);
        }

        /// <summary>
        /// Copies the asset to the target location under the given name, then copies its
        /// assessments in this survey to the new asset.
        /// </summary>
        private void OnAssetCopyRequest(CopyAssetRequestMessage message)
        {
            if (!message.Cancelled)
            {
                Guid newAssetGuid = m_assetService.Copy(message.FromAsset, message.ToLocation, message.ToAssetName);

                m_assessmentService.CopyAssessmentsFromAssetToAnother(message.FromAsset, newAssetGuid, Survey.Id);

                Survey.LoadLiveAssets();

                Survey.ClearSurveyLocationAssets().SetSurveyLocationsAssets();

                ReloadAssetsForCurrentLocation();
            }

            _messenger.Unsubscribe<CopyAssetRequestMessage>(m_copyAssetToken);

        }

        /// <summary>
        /// Copies the location under the target parent. The location read here is the source,
        /// FromLocation, and each of its own assets is copied into the new location with its
        /// AssetIdentifier and its assessments. The whole tree is then reloaded, since the new
        /// location has no node yet.
        /// </summary>
        private void OnLocationCopyRequest(CopyLocationRequestMessage message)
        {
            if (!message.Cancelled)
            {
                Guid newLocationGuid = m_locationsService.Copy(message.FromLocation, message.ToParentLocation, message.ToLocationName);

                Location newLocation = m_locationsService.GetOneByGuid(message.FromLocation);

                newLocation.LoadLiveAssets();

                foreach(Asset asset in newLocation.GetLoadedAssets())
                {
                    Guid newAssetGuid = m_assetService.Copy(asset.Guid, newLocationGuid, asset.AssetIdentifier);

                    m_assessmentService.CopyAssessmentsFromAssetToAnother(asset.Guid, newAssetGuid, Survey.Id);
                }

                this.Survey.LoadLocationTree();

                Survey.LoadLiveAssets();

                Survey.ClearSurveyLocationAssets().SetSurveyLocationsAssets();

                ReloadAssetsForCurrentLocation();

                RaisePropertyChanged(() => Locations);
            }

            _messenger.Unsubscribe<CopyLocationRequestMessage>(m_copyLocationToken);

        }


        /// <summary>
        /// Reloads assets so asset entries reflect the changed assessment count; this subscription
        /// stays active after handling.
        /// </summary>
        private void OnAssessmentCountChanged(AssessmentCountChangedMessage message)
        {                      
            Survey.LoadLiveAssets();

            Survey.ClearSurveyLocationAssets().SetSurveyLocationsAssets();

            ReloadAssetsForCurrentLocation();
        }

        #endregion EventHandlers

        /// <summary>
        /// Only assessments in the Clean, Dirty or New state are deleted, one by one with the
        /// owning asset. The asset is then deleted and the asset list rebuilt. The shown code
        /// returns true on every path that does not throw.
        /// </summary>
        public bool DeleteAsset(Asset asset)
        {
            // First delete all the assessments
            foreach (Assessment assessment in m_assessmentService.GetAllAssessmentsForAssetAndRecordStates(asset.Guid, new RecordState[] { RecordState.Clean, RecordState.Dirty, RecordState.New }))
            {
                m_assessmentService.DeleteAssessment(assessment, asset);
            }

            // Then delete the asset
            m_assetService.DeleteOne(asset);

            Survey.LoadLiveAssets();

            Survey.ClearSurveyLocationAssets().SetSurveyLocationsAssets();

            ReloadAssetsForCurrentLocation();

            return true;
        }

        /// <summary>
        /// Releases the save-asset, save-location and assessment-count subscriptions that exist.
        /// The token fields keep their values afterwards.
        /// </summary>
        public void UnsubscribeAllMessages()
        {
            if (m_savedAssetToken != null)
            {
                _messenger.Unsubscribe<SaveAssetRequestMessage>(m_savedAssetToken);
            }

            if (m_savedLocationToken != null)
            {
                _messenger.Unsubscribe<SaveLocationRequestMessage>(m_savedLocationToken);
            }

            if (m_assessmentCountChangedToken != null)
            {
                _messenger.Unsubscribe<AssessmentCountChangedMessage>(m_assessmentCountChangedToken);
            }
        }
    }
}
