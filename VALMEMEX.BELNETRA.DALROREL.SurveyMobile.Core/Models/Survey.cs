/*
 * Survey row stored with SQLite that also holds in-memory state: a location tree for its site and
 * a list of live assets, each filled only on request through services resolved from MvvmCross.
 * LoadLocationTree must run before any lookup, and LoadLiveAssets before SetSurveyLocationsAssets,
 * which attaches each asset to the tree location whose guid matches its LocationGuid. The subtree
 * gather then collects those attached assets, and ClearSurveyLocationAssets empties them again.
 * Save stamps the audit fields and always updates the stored row.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Tree;
using SQLite;
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    public class Survey
    {
        [PrimaryKey]
        public int Id { get; set; }
        [Indexed]
        public int ClientId { get; set; }
        [Indexed]
        public int LocationId { get; set; }
        [Indexed]
        public Guid SiteGuid { get; set; }
        [Indexed]
        public int ModuleId { get; set; }
        public string ModuleShortCode { get; set; }
        public int DisciplineId { get; set; }
        [MaxLength(100)]
        public string ProjectCode { get; set; }
        public DateTime AssessmentDate { get; set; }
        [Indexed]
        public int AssessorId { get; set; }
        [MaxLength(1000)]
        public string ConsultantNotes { get; set; }
        public int RecordStateId { get; set; }
        public bool AwaitingUpload { get; set; }
        public int LastUpdatedBy { get; set; }
        public DateTime LastUpdated { get; set; }
        [Indexed]
        public Guid CoverPhotoGuid { get; set; }
        public bool CoverPhotoDownLoaded { get; set; }
        [MaxLength(8000)]
        public string ThermometerRef { get; set; }
        [MaxLength(8000)]
        public string StopwatchRef { get; set; }
        [MaxLength(8000)]
        public string CameraRef { get; set; }
        public bool PartialCheckout { get; set; }

        [Ignore]
        public int NullAssetsExist { get; set; }
        [Ignore]
        public bool Locked { get; set; }
        [Ignore]
        public Location Site { get; set; }

        [Ignore]
        public LocationTreeNode LocationsTree { get { return m_locationsTree; } }

        /// <summary>
        /// Null until LoadLocationTree runs; the lookup methods and SetSurveyLocationsAssets throw
        /// while it is null.
        /// </summary>
        LocationTreeNode m_locationsTree;
        /// <summary>
        /// Null until LoadLiveAssets runs; SetSurveyLocationsAssets throws while it is null.
        /// </summary>
        List<Asset> _assets;
        ILocationService _locationsService;
        IAssetService _assetService;

        /// <summary>
        /// Both services are resolved at construction, so their MvvmCross registrations must exist
        /// before any Survey is created, including when SQLite builds one from a stored row.
        /// </summary>
        public Survey()
        {
            _locationsService = Mvx.Resolve<ILocationService>();
            _assetService = Mvx.Resolve<IAssetService>();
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
        /// Gets the directory name for this survey, made of the project code and the survey id.
        /// </summary>
        [Ignore]
        public string SurveyDirectory
        {
            get
            {
                // For example ProjectCode "ABC" and Id 42 give "ABC_42"; a null ProjectCode gives
                // "_42", since string concatenation treats null as empty.
                return ProjectCode + "_" + Id.ToString();
            }
        }

        /// <summary>
        /// Gets the loaded assets for location and all descended locations by location guid.
        /// </summary>
        public List<Asset> GetLoadedAssetsForLocationAndDescendentsByLocationGuid(Guid locationGuid)
        {
            if (LocationsTree == null)
                throw new NullReferenceException("Location Tree must be loaded before calling GetLoadedAssetsForLocationByLocaitonGuid!");

            // If no location matches, this is null and the Traverse call below throws a
            // NullReferenceException.
            LocationTreeNode locationTreeNode = GetSurveyLocationNodeByLocationGuid(locationGuid);

            var assets = new List<Asset>();
            // The callback returns false for every node and appends each node's attached assets,
            // skipping locations whose asset list was never created.
            locationTreeNode.Traverse((node) =>
            {
                if (node.Location.GetLoadedAssets() != null)
                    assets.AddRange(node.Location.GetLoadedAssets());
                return false;
            }, true);

            return assets;
        }

        /// <summary>
        /// Gets the survey location by locaiton guid. returns null if not found 
        /// </summary>
        public Location GetSurveyLocationByGuid(Guid locationGuid)
        {
            if (LocationsTree == null)
                throw new NullReferenceException("Location Tree must be loaded before calling GetSurveyLocationByGuid!");

            Location location = null;
            // The callback stores the matching location and returns true for it; with no match the
            // variable stays null and null is returned.
            LocationsTree.Traverse((node) =>
            {
                if (node.Location.Guid == locationGuid)
                {
                    location = node.Location;
                    return true;
                }
                return false;
            }, true);
            return location;
        }

        /// <summary>
        /// Gets the survey location node by locaiton guid. returns null if not found 
        /// </summary>
        public LocationTreeNode GetSurveyLocationNodeByLocationGuid(Guid locationGuid)
        {
            if (LocationsTree == null)
                throw new NullReferenceException("Location Tree must be loaded before calling GetSurveyLocationNodeByLocationGuid!");

            LocationTreeNode locationTreeNode = null;
            // Same search as GetSurveyLocationByGuid but keeps the node, so callers can walk its
            // subtree.
            LocationsTree.Traverse((node) =>
                {
                    if (node.Location.Guid == locationGuid)
                    {
                        locationTreeNode = node;
                        return true;
                    }
                    return false;
                }, true);
            return locationTreeNode;
        }

        /// <summary>
        /// Loads the location tree for the survey's site.
        /// </summary>
        public LocationTreeNode LoadLocationTree()
        {
            // Replaces the whole tree from the service on each call.
            m_locationsTree = _locationsService.LoadLocationsTreeBySiteGuid(SiteGuid);
            return LocationsTree;
        }

        /// <summary>
        /// Gets the loaded assets. Note assets are not ready by default.
        /// </summary>
        public List<Asset> GetLoadedAssets()
        {
            return _assets;
        }

        /// <summary>
        /// Loads and gets the live assets for this survey
        /// </summary>
        public List<Asset> LoadLiveAssets()
        {
            // Fetches the site's assets whose record state id is 1, 2 or 3, replacing any list
            // loaded before.
            int[] rs = new int[] { 1, 2, 3 };
            _assets = _assetService.GetAllForSiteBySiteGuidAndRecordStates(SiteGuid, rs);
            return _assets;
        }
        /// <summary>
        /// Clears all assets belonging to the survey.
        /// </summary>
        public Survey ClearSurveyLocationAssets()
        {
            // There is no tree check here, so this throws if LoadLocationTree has not run. Each
            // visited location's list is emptied in place; lists that were never created stay
            // null.
            LocationsTree.Traverse((node) =>
            {
                node.Location.ClearAssets();
                return false;
            }, false);
            return this;
        }

        /// <summary>
        /// Saves the survey.
        /// </summary>
        public Survey Save()
        {
            // Always updates, never inserts, and forces Dirty whatever the earlier state, so the
            // row must already exist; App.CurrentUser must be set or reading its Id throws.
            LastUpdated = DateTime.Now;
            LastUpdatedBy = App.CurrentUser.Id;
            RecordState = RecordState.Dirty;
            Mvx.Resolve<ISurveyService>().UpdateOne(this);
            return this;
        }

        /// <summary>
        /// Sets the survey location's assets to the loaded assets
        /// </summary>
        public Survey SetSurveyLocationsAssets()
        {
            if (_assets == null)
                throw new NullReferenceException("Assets must be loaded before calling SetSurveyLocationsAsset!");

            if (LocationsTree == null)
                throw new NullReferenceException("Location Tree must be loaded before calling SetSurveyLocationsAsset!");

            // The tree is walked once per asset, so the work grows with assets times nodes; an
            // asset whose LocationGuid matches no location is left off the tree. AddAsset appends
            // without checking, so running this twice attaches each asset twice unless
            // ClearSurveyLocationAssets runs in between.
            foreach (var asset in _assets)
            {
                LocationsTree.Traverse((node) =>
                {
                    if (node.Location.Guid == asset.LocationGuid)
                    {
                        node.Location.AddAsset(asset);
                        return true;
                    }
                    return false;
                }, false);
            }
            return this;
        }

    }
}
