/*
 * Drives the add-or-edit screen for one location under a parent location. Init must run first: it
 * sets ParentLocation, counts the parent's live children, and then either builds a new draft child
 * or loads the existing one. Only after that are the name and order setters usable, since each
 * writes straight into Location and reruns Validate, which reads the parent's children. Validation
 * results live in the shared Errors dictionary, and DataValid is true when it is empty. Save and
 * Cancel both publish a SaveLocationRequestMessage through the messenger and then close the view
 * model.
 */
using System;
using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using System.Windows.Input;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class LocationViewModel : MvxViewModel
    {
        private ILocationService _locationService;
        private IUserService _userService;
        private int _userId;
        private IMvxMessenger _messenger;

        public Location Location { get; set; }
        public Location ParentLocation { get; set; }

        public bool IsNew { get; set; }

        /// <summary>
        /// Number of live children of the parent, set in Init. It starts at 1, so before Init
        /// MaxLocationOrder gives 2 for a new location and 1 for an existing one.
        /// </summary>
        private int _siblingCount = 1;

        /// <summary>
        /// Keyed by error name ("LocationName" or "LocationNameExists"). UpdateError adds and
        /// removes entries in place, so the Errors setter's change notification fires only when the
        /// whole dictionary is replaced.
        /// </summary>
        private ObservableDictionary<string, string> _errors = new ObservableDictionary<string, string>();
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
            // A null or empty name is reported as missing. Only a non-empty name is checked
            // against the 100-character limit, and either way the same "LocationName" key is set
            // or cleared.
            bool missingName = (this.LocationName == null || this.LocationName.Length < 1);
            if (missingName)
            {
                UpdateError(missingName, "LocationName", AppResources.EnterName);
            }
            else
            {
                UpdateError(this.LocationName.Length > 100, "LocationName", AppResources.Error_exceeds100char);
            }

            // The duplicate error is cleared first so that it disappears once the clash is gone.
            // It is set again below only when a match is found.
            UpdateError(false, "LocationNameExists", "");
            if (LocationName != null && LocationName.Length > 0)
            {
                // Loads the parent's live children only when none are loaded, so the scan below
                // has a list to walk.
                if (ParentLocation.GetLoadedChildren() == null)
                {
                    ParentLocation.LoadLiveChildren();
                }
                foreach (Location Loc in ParentLocation.GetLoadedChildren())
                {
                    // Names match ignoring case and surrounding spaces, so "Room 1 " clashes with
                    // "room 1". The Guid test keeps an edited location from clashing with its own
                    // saved copy. The first clash sets the error and ends the scan.
                    if (Loc.Name.ToUpper().Trim() == LocationName.ToUpper().Trim() && Loc.Guid != this.Location.Guid)
                    {
                        UpdateError(true, "LocationNameExists", AppResources.LocationNameAlreadyExists);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// When isInError is true, adds or overwrites the message for propertyName; otherwise
        /// removes the key if it is present. The dictionary therefore holds only current errors.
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

        public bool DataValid
        {
            get
            {
                return _errors.Count == 0;
            }
        }
        public string LocationName
        {
            get
            {
                return this.Location.Name;
            }
            set
            {
                // The change check avoids redundant notification and validation when the view
                // writes back the same value.
                if (Location.Name != value)
                {
                    Location.Name = value;
                    RaisePropertyChanged(() => LocationName);
                    Validate();
                }
            }
        }
        public int LocationOrder
        {
            get
            {
                return this.Location.Order;
            }
            set
            {
                // Order changes also rerun Validate, which refreshes the name errors; no order
                // rule is checked there.
                if (Location.Order != value)
                {
                    Location.Order = value;
                    RaisePropertyChanged(() => LocationOrder);
                    Validate();
                }
            }
        }
        public int MinLocationOrder
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Upper bound for the order picker, because a new location adds one more sibling. With 3
        /// live siblings the range is 1–4 for a new location and 1–3 for an existing one.
        /// </summary>
        public int MaxLocationOrder
        {
            get
            {
                if (this.IsNew)
                {
                    return _siblingCount + 1;
                }
                else
                {
                    return _siblingCount;
                }
            }
        }
        public LocationViewModel(ILocationService locationService, IUserService userService, IMvxMessenger messenger)
            : base()
        {
            _locationService = locationService;
            _userService = userService;
            _messenger = messenger;
        }
        #region Commands
        private MvxCommand _saveCommand;
        private MvxCommand _cancelCommand;
        public ICommand SaveCommand
        {
            get
            {
                // Created once on first read and reused, so bindings always get the same command
                // instance.
                _saveCommand = _saveCommand ?? new MvxCommand(SaveLocation);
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

        public override void Start()
        {
            base.Start();
        }
        #endregion

        /// <summary>
        /// Reuses App.CurrentUser when it is already set; in that case the userId argument is
        /// ignored and _userId comes from that user. An empty locationGuid means add mode, and any
        /// other value loads that location for editing.
        /// </summary>
        public void Init(int userId, Guid parentGuid, Guid locationGuid)
        {
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }
            _userId = App.CurrentUser.Id;

            this.ParentLocation = _locationService.GetOneByGuid(parentGuid);
            // Counted before the new location exists, so for a new location the count excludes it.
            _siblingCount = ParentLocation.LoadLiveChildren().Count;
            if (locationGuid == Guid.Empty)
            {
                this.IsNew = true;

                // The child type is one level below the parent: Building gives Floor, Floor gives
                // Room, and any other parent type gives Building.
                LocationType childtype = LocationType.Building;
                switch (ParentLocation.LocationType)
				{
                    case LocationType.Building:
                        {
                            childtype = LocationType.Floor;
							break;
                        }
                    case LocationType.Floor:
                        {
                            childtype = LocationType.Room;
                            break;
                        }
                }
                // Location must be assigned before LocationOrder below, because that setter writes
                // into Location and runs Validate, which also reads Location.Guid.
                this.Location = new Location
                {
                    Guid = Guid.NewGuid(),
                    ParentGuid = this.ParentLocation.Guid,
                    SiteGuid = this.ParentLocation.SiteGuid,
                    RecordState = RecordState.Draft,
                    LocationType = childtype
                };
                // Places the new location after all siblings; for example, 3 live siblings give
                // order 4.
                LocationOrder = _siblingCount + 1;
            }
            else
            {
                this.IsNew = false;
                this.Location = _locationService.GetOneByGuid(locationGuid);
            }
            // Makes Errors reflect the starting name in both modes; for example, an empty name
            // starts with the missing-name error.
            Validate();
        }
        public void GoBack()
        {
            // Back navigation is handled exactly like Cancel and publishes the cancelled message.
            Cancel();
        }
        public void Cancel()
        {
            // The message carries no Location and has Cancelled set to true. AddingLocation tells
            // subscribers whether this was an add or an edit.
            SaveLocationRequestMessage msg = new SaveLocationRequestMessage(this);
            msg.Location = null;
            msg.AddingLocation = this.IsNew;
            msg.Cancelled = true;
            _messenger.Publish(msg);
            this.Close(this);
        }
        public void SaveLocation()
        {
            if (DataValid)
            {
                // Trimming goes through the setter, which revalidates when the value changes. A
                // name made only of spaces passes the first check, trims to empty, raises the
                // missing-name error, and the save stops here.
                LocationName = LocationName.Trim();
                if (!DataValid)
                {
                    return;
                }
                SaveLocationRequestMessage msg = new SaveLocationRequestMessage(this);
                msg.Location = this.Location;
                msg.AddingLocation = this.IsNew;
                msg.Cancelled = false;
                // Subscribers receive the edited Location, and then the view model closes.
                _messenger.Publish(msg);
                this.Close(this);
            }
        }
    }
}
