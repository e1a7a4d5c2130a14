/*
 * Lets the user attach a new assessment instance either to an existing plant location or to a
 * newly named one under the site's fixture-type location. Init must run first, storing the user,
 * the survey and the assessment guid that Start then uses. Start loads the assessment, finds the
 * parent location whose name matches the assessment type's FixtureType, and fills PlantLocations
 * from that parent's live children. SaveCommand validates into Errors and, when valid, may create
 * the parent and the new plant location, adds the instance, publishes a count-changed message and
 * closes. Cancel publishes a cancelled heading message and closes.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class AddPlantFixtureViewModel : MvxViewModel
    {
        /// <summary>
        /// Only site locations with this type id are considered when looking for the fixture-type
        /// parent in Start.
        /// </summary>
        private const int FixtureLocationTypeId = 9;

        private IAssessmentService _assessmentService;
        private IAssessmentTypeService _assessmentTypeService;
        private ILocationService _locationService;
        private ISurveyService _surveyService;
        private IUserService _userService;
        private int _userId;
        private Models.Survey _survey;
        private Guid _assessmentGuid;
        private bool _addIsChecked;
        private Models.Location _fixtureLocation;
        private string _fixtureType;
        private Models.Assessment _assessment;

        private IMvxMessenger _messenger;

        private MvxCommand _saveCommand;
        private MvxCommand _cancelCommand;
        private MvxCommand _addCommand;
        private MvxCommand _useExisting;
        private List<Models.Location> _plantLocations;
        private Models.Location _selectedLocation;
        private string _newPlant;

        /// <summary>
        /// Keyed by the error names used in Validate, with one message per key; the view binds to
        /// it and DataValid reads its count.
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

        /// <summary>
        /// In add mode, an empty name is an error, and so is a name matching an existing plant
        /// ignoring case, so "Pump" and "pump" clash. In existing mode, an empty list or no
        /// selection is an error. All three keys are set or cleared on every run, so errors left
        /// from the other mode disappear.
        /// </summary>
        private void Validate()
        {
            var locationSelectedInError = false;
            var locationNameInvalid = false;
            var locationDuplicate = false;

            if (_addIsChecked)
            {
                if (String.IsNullOrEmpty(_newPlant))
                {
                    locationNameInvalid = true;
                }
                else
                {
                    foreach (var plant in PlantLocations)
                    {
                        if (plant.Name.ToLower() == _newPlant.ToLower())
                        {
                            locationDuplicate = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (_plantLocations.Count() == 0 || _selectedLocation == null)
                {
                    locationSelectedInError = true;
                }
            }

            // The fixture type fills the format placeholder of the resource message.
            UpdateError(locationSelectedInError, "LocationSelected", String.Format(AppResources.PleaseSelectFromList, _fixtureType));
            UpdateError(locationNameInvalid, "LocationName", AppResources.EnterNamePlantFixture);
            UpdateError(locationDuplicate, "LocationNameExists", AppResources.NameAlreadyExists);

        }

        /// <summary>
        /// Keeps the dictionary holding only current errors: the key is set when in error,
        /// otherwise removed if present.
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
                    Errors.Remove(propertyName);
            }
        }

        /// <summary>
        /// Has no change notification of its own and reflects only the last Validate call.
        /// </summary>
        public bool DataValid
        {
            get { return _errors.Count == 0; }
        }
        private ObservableDictionary<string, string> _errors = new ObservableDictionary<string, string>();

        public AddPlantFixtureViewModel(IAssessmentService assessmentService, IAssessmentTypeService assessmentTypeService, ILocationService locationService, ISurveyService surveyService, IUserService userService, IMvxMessenger messenger)
        {
            this._assessmentService = assessmentService;
            this._assessmentTypeService = assessmentTypeService;
            this._locationService = locationService;
            this._userService = userService;
            this._surveyService = surveyService;
            this._messenger = messenger;
        }

        public ICommand SaveCommand
        {
            get
            {
                _saveCommand = _saveCommand ?? new MvxCommand(AddHeading); // mandatory, else will disable button
                return _saveCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                _cancelCommand = _cancelCommand ?? new MvxCommand(Cancel); // mandatory, else will disable button
                return _cancelCommand;
            }
        }

        public ICommand AddCommand
        {
            get
            {
                _addCommand = _addCommand ?? new MvxCommand(AddNew); // mandatory, else will disable button
                return _addCommand;
            }
        }

        public ICommand UseExistingCommand
        {
            get
            {
                _useExisting = _useExisting ?? new MvxCommand(UseExisting); // mandatory, else will disable button
                return _useExisting;
            }
        }

        /// <summary>
        /// Relies on _assessmentGuid and _survey from Init. _fixtureLocation is reset so a repeated
        /// Start searches afresh.
        /// </summary>
        public override void Start()
        {
            base.Start();
            _fixtureLocation = null;
            _assessment = _assessmentService.GetByGuid(_assessmentGuid);
            _fixtureType = _assessment.AssessmentType.FixtureType;
            var liveLocations = _locationService.GetAllLocationsBySiteGuid(_survey.SiteGuid);

            // The first location with the fixture type id whose name matches the fixture type,
            // ignoring case, becomes the parent. Later matches are ignored.
            foreach (var location in liveLocations)
            {
                if (location.LocationTypeId == FixtureLocationTypeId)
                {
                    if (location.Name.ToLower() == _fixtureType.ToLower())
                    {
                        _fixtureLocation = location;
                        break;
                    }
                }
            }

            if (_fixtureLocation == null)
            {
                _plantLocations = new List<Models.Location>();
            }
            else
            {
                // Only children in App.LiveRecordStates are fetched. Those not of the
                // plant/equipment/fixture type are then dropped.
                _plantLocations = _locationService.GetAllLocationsByParentGuidAndRecordStates(_fixtureLocation.Guid, App.LiveRecordStates);

                // Iterating backwards keeps the remaining indexes valid while RemoveAt shifts
                // later items down.
                for (int i = _plantLocations.Count-1;i >= 0;i--)
                {
                    if (_plantLocations[i].LocationType != LocationType.PlantOrEquipmentOrFixtures)
                    {
                        _plantLocations.RemoveAt(i);
                    }
                }
            }

            // With nothing to choose from, the view starts in add mode. The field is set directly,
            // so no AddIsChecked change is raised here.
            if (_plantLocations.Count == 0)
            {
                _addIsChecked = true;
            }

            RaisePropertyChanged(() => PlantLocations);
        }
                              
        /// <summary>
        /// userId is used only when App.CurrentUser is null; otherwise the already-set user wins.
        /// </summary>
        public void Init(int userId, int surveyId, Guid assessmentGuid)
        {
            if (App.CurrentUser == null)
                App.CurrentUser = _userService.GetOneById(userId);

            _userId = App.CurrentUser.Id;
            _survey = _surveyService.GetOneById(surveyId);
            _assessmentGuid = assessmentGuid;
        }

        public void GoBack()
        {
            Cancel();
        }

        /// <summary>
        /// Headings is null and Cancelled is true, so listeners can tell a cancel from a completed
        /// add.
        /// </summary>
        public void Cancel()
        {
            var msg = new AddHeadingRequestMessage(this);
            msg.Headings = null;
            msg.Cancelled = true;
            _messenger.Publish(msg);
            this.Close(this);
        }

        /// <summary>
        /// Nothing is saved unless Validate leaves Errors empty.
        /// </summary>
        public void AddHeading()
        {
            Validate();
            if (this.DataValid)
            {
                Models.Location location;

                if (_addIsChecked)
                {
                    // The fixture-type parent is created only when Start found none. It is placed
                    // directly under the site and stored in the field, so a later save reuses it
                    // instead of adding another.
                    if (_fixtureLocation == null)
                    {
                        _fixtureLocation = new Models.Location();
                        _fixtureLocation.Guid = Guid.NewGuid();
                        _fixtureLocation.Name = _fixtureType;
                        _fixtureLocation.ParentGuid = _survey.SiteGuid;
                        _fixtureLocation.SiteGuid = _survey.SiteGuid;
                        _fixtureLocation.Order = 1;
                        _fixtureLocation.LastUpdated = DateTime.Now;
                        _fixtureLocation.LastUpdatedById = _userId;
                        _fixtureLocation.RecordState = RecordState.New;
                        _fixtureLocation.LocationType = LocationType.PlantOrEquipmentOrFixtures;
                        _locationService.Add(_fixtureLocation);
                    }

                    // The new plant becomes a child of the fixture-type parent, which matches the
                    // children Start lists.
                    location = new Models.Location();
                    location.Guid = Guid.NewGuid();
                    location.Name = _newPlant;
                    location.ParentGuid = _fixtureLocation.Guid;
                    location.SiteGuid = _survey.SiteGuid;
                    location.Order = 1;
                    location.LastUpdated = DateTime.Now;
                    location.LastUpdatedById = _userId;
                    location.RecordState = RecordState.New;
                    location.LocationType = LocationType.PlantOrEquipmentOrFixtures;
                    _locationService.Add(location);
                }
                else
                {
                    // Validate has already ensured a selection exists in this mode.
                    location = SelectedLocation;
                }

                _assessmentService.AddVerticalTableNonAssetInstance(_survey.Id, _assessment.AssessmentType, location);
                // Deleted is false, telling listeners the assessment count has grown.
                var msg = new AssessmentCountChangedMessage(this);
                msg.Deleted = false;
                _messenger.Publish(msg);
                this.Close(this);
            }
        }

        public bool AddIsChecked
        {
            get
            {
                return _addIsChecked;
            }
            set
            {
                // ExistingIsChecked is derived from the same field, so both change notifications
                // are raised.
                _addIsChecked = value;
                RaisePropertyChanged(() => AddIsChecked);
                RaisePropertyChanged(() => ExistingIsChecked);
            }
        }

        public bool ExistingIsChecked
        {
            get
            {
                return !_addIsChecked;
            }
        }

        private void AddNew()
        {
            this.AddIsChecked = true;
        }
        /// <summary>
        /// Switching to existing mode clears any typed name, so the name checks in Validate start
        /// empty if the user returns to add mode.
        /// </summary>
        private void UseExisting()
        {
            this.AddIsChecked = false;
            this.NewPlant = String.Empty;
        }

        /// <summary>
        /// List of plant locations - child of locations of FixtureType
        /// </summary>
        public List<Models.Location> PlantLocations
        {
            get { return _plantLocations; }
            set { _plantLocations = value; RaisePropertyChanged(() => PlantLocations); }
        }

        public Models.Location SelectedLocation
        {
            get { return _selectedLocation; }
            // No change notification is raised; the value is only read by Validate and AddHeading.
            set { _selectedLocation = value; }
        }

        public string NewPlant
        {
            get { return _newPlant; }
            set { _newPlant = value; RaisePropertyChanged(() => NewPlant); }
        }

        public string FixtureType
        {
            get { return _fixtureType; }
        }
    }
}
