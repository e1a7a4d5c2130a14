using SQLite;
using System;
using Cirrious.CrossCore;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.MvvmCross.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// A place in the site hierarchy (building, floor, room and so on), stored as a SQLite row and
    /// bindable in the UI. Children and assets are held only in memory and stay unloaded until one
    /// of the Load or Set methods runs.
    /// </summary>
    public class Location : MvxNotifyPropertyChanged, IComparable<Location>
    {
        /// <summary>
        /// The Guid is the local key and is created on first save, so rows made offline can be
        /// identified before the server assigns LocationId.
        /// </summary>
        [PrimaryKey]
        public Guid Guid { get; set; }
        public int? LocationId { get; set; }

        [Indexed]
        public Guid SiteGuid { get; set; }

        [Indexed]
        public Guid ParentGuid { get; set; }

        [MaxLength(100)]
        public string Name { get; set; }

        [Indexed]
        public int LocationTypeId { get; set; }

        [MaxLength(20)]
        public string UPRN { get; set; }

        public int Order { get; set; }

        public int RecordStateId { get; set; }
        public int LastUpdatedById { get; set; }

        public DateTime LastUpdated { get; set; }
        public bool Locked { get; set; }

        /// <summary>
        /// Not stored in the table; it is set only in memory by callers.
        /// </summary>
        [Ignore]
        public int SurveyId { get; set; }

        [Ignore]
        public LocationType LocationType
        {
            get
            {
                // The enum is stored as its int so SQLite can persist and index it; a value with
                // no matching member is still cast without error.
                return (LocationType)LocationTypeId;
            }
            set
            {
                LocationTypeId = (int)value;
            }
        }

        [Ignore]
        public RecordState RecordState
        {
            get
            {
                return (RecordState)RecordStateId;
            }
            set
            {
                RecordStateId = (int)value;
            }
        }

        /// <summary>
        /// Null means the assets were never loaded, which is not the same as an empty list;
        /// ChildCount and GetLoadedAssets depend on that difference.
        /// </summary>
        List<Asset> _assets; //the assets attached to this location
        List<Location> _children;

        public Location() { }

        /// <summary>
        /// Add a single asset to the loaded assets
        /// </summary>
        public Location AddAsset(Asset asset)
        {
            if (_assets == null)
                _assets = new List<Asset>();

            _assets.Add(asset);
            return this;
        }

        /// <summary>
        /// Clears the loaded assets.Used in validating the hierchary of assets and surveys.
        /// </summary>
        public Location ClearAssets()
        {
            if (_assets != null)
                _assets.Clear();

            return this;
        }

        /// <summary>
        /// Compares the current instance with another location by order, then by name
        /// </summary>
        public int CompareTo(Location other)
        {
            // A null other sorts before this location, as IComparable expects.
            if (other == null)
                return 1;

            // A null Name throws here when the orders are equal.
            if (Order == other.Order)
                return Name.CompareTo(other.Name); //order is equal, return sort by name
            return Order.CompareTo(other.Order);
        }

        /// <summary>
        /// Gets the loaded assets.  Note assets are not loaded by default.  Returns null if
        /// assets have not been loaded
        /// </summary>
        public List<Asset> GetLoadedAssets()
        {
            return _assets;
        }

        /// <summary>
        /// Display text such as "3 floors" or "1 asset". Rooms count their assets and every other
        /// type counts its children. When the list has not been loaded the text reports an unknown
        /// count, not zero.
        /// </summary>
        [Ignore]
        public string ChildCount
        {
            get
            {
                string type = "location";
                int child_count;
                if (LocationType == LocationType.Room) //location is a room, count assets
                {
                    type = "asset";
                    // Unloaded assets count as 0, so a room never shows the unknown-count text.
                    child_count = _assets == null ? 0 : _assets.Count;
                }
                else
                {
                    if (LocationType == LocationType.Building) //building, find floors
                        type = AppResources.Floor;
                    else if (LocationType == LocationType.Floor) //floors, find rooms
                        type = AppResources.Room;
                    // -1 marks children that have not been loaded yet and selects the
                    // unknown-count format below.
                    child_count = _children == null ? -1 : _children.Count;
                }
                if (child_count < 0)
                    return string.Format(AppResources.UnknownCount, type);

                // Only a count of exactly one keeps the singular, so 0 gives "0 floors" and 2
                // gives "2 floors".
                if (child_count != 1)
                    type += "s";

                return string.Format("{0} {1}", child_count, type);
            }
        }

        public List<Location> GetLoadedChildren()
        {
            return _children;
        }

        bool _selected;
        [Ignore]
        public bool Selected
        {

            get
            {
                return _selected;
            }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    // The event is raised only on a real change, so bindings are not notified
                    // again when the same value is set.
                    RaisePropertyChanged("Selected");
                }
            }
        }

        /// <summary>
        /// Loads then gets the live assets for this location
        /// </summary>
        public List<Asset> LoadLiveAssets()
        {
            int[] rs = new int[] { 1, 2, 3 };
            // Replaces any assets already loaded rather than adding to them.
            _assets = Mvx.Resolve<IAssetService>().GetAllForLocationByGuidAndRecordStates(Guid, rs);
            // ChildCount reads the newly loaded list, so the bound text has to be refreshed.
            RaisePropertyChanged(() => ChildCount);
            return _assets;
        }

        /// <summary>
        /// Loads then gets the chidren that are "live" (clean, dirty, or new)
        /// </summary>
        public List<Location> LoadLiveChildren()
        {
            // Items of type plant, equipment or fixtures are passed in as the type list for this
            // query.
            _children = Mvx.Resolve<ILocationService>().GetAllLocationsByParentGuidAndRecordStates(Guid, App.LiveRecordStates, new LocationType[] { LocationType.PlantOrEquipmentOrFixtures });
            RaisePropertyChanged(() => ChildCount);
            return _children;
        }

        [Ignore]
        public string LockImage
        {
            get
            {
                return Locked ? "res:lock_closed" : "res:lock_open";
            }
        }

        [Ignore]
        public bool CanCheckOut
        {
            get { return !Locked; }
        }

        /// <summary>
        /// Stamps the time and the current user, then inserts when the record state is Undefined
        /// or Draft (a location never stored) and updates otherwise. App.CurrentUser must be set
        /// before this is called.
        /// </summary>
        public Location Save()
        {
            var svc = Mvx.Resolve<ILocationService>();
            LastUpdated = DateTime.Now;
            LastUpdatedById = App.CurrentUser.Id;
            if (RecordState == RecordState.Undefined || RecordState == RecordState.Draft)
            {
                //insert: generate a new guid
                if (Guid == Guid.Empty)
                    Guid = Guid.NewGuid();

                // New records stay New through later saves, because only Clean becomes Dirty, so
                // the first sync still sends an insert.
                RecordState = RecordState.New;
                svc.Add(this);
            }
            else
            {
                // Deleted and New are kept as they are; only Clean is changed, to Dirty, so the
                // change is picked up for upload.
                RecordState = this.RecordState == RecordState.Clean ? RecordState.Dirty : this.RecordState;
                svc.Update(this);
            }
            return this;
        }

        /// <summary>
        /// Sets the Assets and adds them to the child location
        /// </summary>
        public Location SetAssets(IEnumerable<Asset> assets)
        {
            // Copies the input into a new list, so later changes to the source sequence do not
            // reach the loaded assets.
            _assets = new List<Asset>(assets);
            return this;
        }

        public void Delete()
        {
            ILocationService svc = Mvx.Resolve<ILocationService>();

            // A New row has never been uploaded, so it is removed outright. Other rows are marked
            // Deleted and kept so the deletion can be synced.
            if (RecordState == RecordState.New)
            {
                svc.Delete(this);
            }
            else
            {
                this.RecordState = RecordState.Deleted;
                Save();
            }
        }

        /// <summary>
        /// prints a string representation of the Location object
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
