/*
 * Creates, updates, soft-deletes and copies assets, and keeps the table data that holds an asset's
 * name and location in step with it. Most asset and cell writes stamp LastUpdated and
 * App.CurrentUser.Id and set RecordState. Update is the main path: it saves the asset and
 * refreshes its name in table data. When the location has changed, it also moves the asset's
 * assessments and rewrites its location cells through RenameAllLocationColumnsInStandardTable.
 * Location names come from the private GetLocationName, which walks up the location tree.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    /*
     * 
     * AssetAssessmentAssign is the Go-Between model / table for the Many-Many relationship between assets and assessment types
     * An Asset can have many assessment types (Survey questions)
     * An assessment type (Survey Question) can apply to many assets
     * 
     */
    public class AssetService : IAssetService
    {
        private readonly IAssetRepository _repo;
        private readonly IAssetAssessmentAssignRepository _assetAssignmentRepo;
        private readonly IAssessmentTableDataRepository _assessmentTableDataRepo;
        private readonly IAssessmentTableColumnRepository _colRepo;
        private readonly IAssessmentRepository _assessmentRepo;
        private readonly ILocationRepository _locationRepo;
        private readonly ISurveyRepository _surveyRepo;

        public AssetService(IAssetRepository repo, IAssetAssessmentAssignRepository assetAssignmentRepo, IAssessmentTableDataRepository assessmentTableDataRepo, IAssessmentTableColumnRepository colRepo, IAssessmentRepository assessmentRepo, ILocationRepository locationRepo, ISurveyRepository surveyRepo)
        {
            _repo = repo;
            _assetAssignmentRepo = assetAssignmentRepo;
            _assessmentTableDataRepo = assessmentTableDataRepo;
            _colRepo = colRepo;
            _assessmentRepo = assessmentRepo;
            _locationRepo = locationRepo;
            _surveyRepo = surveyRepo;
        }

        public int Add(Asset asset)
        {
            // A caller-supplied Guid is kept and only an empty one gets a fresh value; the state
            // is set to New whatever it was.
            if (asset.Guid == Guid.Empty)
            {
                asset.Guid = Guid.NewGuid();
            }
            asset.RecordState = RecordState.New;
            asset.LastUpdated = DateTime.Now;
            asset.LastUpdatedByUserId = App.CurrentUser.Id;
            return _repo.Add(asset);
        }

        public int DeleteOne(Asset asset)
        {
            // A New asset is removed outright; any other asset stays stored and is only marked
            // Deleted with a fresh time stamp.
            if (asset.RecordState == RecordState.New)
            {
                return _repo.Delete(asset);
            }
            asset.LastUpdated = DateTime.Now;
            asset.LastUpdatedByUserId = App.CurrentUser.Id;
            asset.RecordState = RecordState.Deleted;
            return _repo.Update(asset);
        }

        public int DeleteOneAssetAssignmentAssign(AssetAssessmentAssign assetAssessmentAssign)
        {
            return _assetAssignmentRepo.Delete(assetAssessmentAssign);
        }

        public int DeleteAssetAssessmentAssignment(Guid assetGuid, Guid assessmentGuid)
        {
            // Deletes every link for the asset and assessment pair, not just the first one.
            return _assetAssignmentRepo.DeleteMany(_assetAssignmentRepo.GetAllByAssetGuidAndAssessmentGuid(assetGuid, assessmentGuid));
        }

        public List<Asset> GetAll()
        {
            return _repo.GetAll().ToList();
        }

        public List<Asset> GetAllForLocationByGuid(Guid siteGuid)
        {
            return _repo.GetAllForLocationByGuid(siteGuid);
        }

        public List<Asset> GetAllForLocationByGuidAndRecordStates(Guid locationGuid, IEnumerable<int> recordStates)
        {
            return _repo.GetAllForLocationByGuidAndRecordStates(locationGuid, recordStates);
        }

        public List<Asset> GetAllForSiteBySiteGuid(Guid siteGuid)
        {
            return _repo.GetAllForSiteBySiteGuid(siteGuid);
        }

        public List<Asset> GetAllForSiteBySiteGuidAndRecordStates(Guid siteGuid, IEnumerable<int> recordStates)
        {
            return _repo.GetAllForSiteBySiteGuidAndRecordStates(siteGuid, recordStates);
        }



        public AssetAssessmentAssign GetOneAssetAssessmentAssignment(Guid assetGuid, Guid assessmentGuid)
        {
            // Returns the first matching link, or null when there is none.
            return _assetAssignmentRepo.GetAllByAssetGuidAndAssessmentGuid(assetGuid, assessmentGuid).FirstOrDefault();
        }

        public Asset GetOneByGuid(Guid guid)
        {
            return _repo.GetByGuid(guid);
        }

        public Asset FindByGuid(Guid guid)
        {
            return _repo.FindByGuid(guid);
        }

        public int Update(Asset asset, int surveyId)
        {
            // The stored copy is read before _repo.Update so that its LocationGuid can be compared
            // with the incoming one below.
            var oldAsset = _repo.GetByGuid(asset.Guid);
            var oldLocation = _locationRepo.GetByGuid(asset.LocationGuid);
            asset.LastUpdated = DateTime.Now;
            asset.LastUpdatedByUserId = App.CurrentUser.Id;
            asset.RecordState = asset.RecordState == RecordState.Clean ? RecordState.Dirty : asset.RecordState;
            var result = _repo.Update(asset);
            // The table data and assessment follow-ups run only when the repository reports at
            // least one updated row.
            if (result > 0)
            {
                //update Assessment_Data where column identifier = asset.Identifier
                _assessmentTableDataRepo.UpdateAssetNameInTableData(asset);
                // A location change also moves the asset's assessments and rewrites its location
                // cells for the given survey.
                if (oldAsset.LocationGuid != asset.LocationGuid)
                {
                    //Update assessment location
                    _assessmentRepo.UpdateLocationGuidWhenAssetMoved(asset, oldLocation);
                    RenameAllLocationColumnsInStandardTable(asset, surveyId);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a comma-separated path of location names, outermost first and ending with the
        /// given location, by climbing parents until it meets the site or the chosen stop type.
        /// </summary>
        private string GetLocationName(Location location, int surveyId)
        {
            var locationName = string.Empty;
            //Choose One Site/Building/Room for location name lookup (one or site or building per survey)
            var returnType = LocationType.Building;

            // When more than one building sits directly under the site, the stop type becomes
            // Site, so building names are included in the path.
            if (_locationRepo.GetAllForSite(location.SiteGuid).Where(l => l.LocationType == LocationType.Building && l.ParentGuid == location.SiteGuid).Count() > 1)
            {
                returnType = LocationType.Site;
            }
            // A partial-checkout survey also stops only at the site.
            if (returnType == LocationType.Building && _surveyRepo.GetById(surveyId).PartialCheckout)
            {
                returnType = LocationType.Site;
            }

            // At most five names are added, because maxDepth counts climbs and the loop ends at 5.
            // For example, with stop type Building, room Kitchen under Level 1 under a building
            // gives "Kitchen, ", then "Level 1, Kitchen, ", and then stops at the building.
            int maxDepth = 0;
            while (maxDepth < 5)
            {
                locationName = string.Format("{0}, {1}", location.Name, locationName);
                var parent = _locationRepo.FindByGuid(location.ParentGuid);
                // A parent of the stop type or of type Site is never added; reaching one, or a
                // missing parent, ends the walk.
                if (parent != null && parent.LocationType != returnType && parent.LocationType != LocationType.Site)
                {
                    location = parent;
                    maxDepth++;
                }
                else break;
            }
            // The trailing ", " left by the first, innermost name is removed here, so the example
            // above yields "Level 1, Kitchen".
            if (locationName.EndsWith(", "))
            {
                locationName = locationName.Substring(0, locationName.Length - 2);
            }
            return locationName;
        }

        public string GetLocationName(Asset asset, int surveyId)
        {
            // Resolves the asset's current location and then builds its name; other services call
            // this overload.
            var location = _locationRepo.GetByGuid(asset.LocationGuid);

            return GetLocationName(location, surveyId);
        }

        /// <summary>
        /// Collects the assets held directly in each given location, then rewrites each asset's
        /// location cells.
        /// </summary>
        public void RenameAllLocationColumnsInStandardTable(IEnumerable<VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models.Location> rooms, int surveyId)
        {
            List<Asset> assets = new List<Asset>();
            foreach (var r in rooms)
            {
                assets.AddRange(_repo.GetAllForLocationByGuid(r.Guid));
            }
            foreach (var a in assets)
            {
                // rename all location columns
                RenameAllLocationColumnsInStandardTable(a, surveyId);
            }

        }

        /// <summary>
        /// Rewrites every location-column cell of the asset even when the text is unchanged, and
        /// recomputes the name for each cell.
        /// </summary>
        public void RenameAllLocationColumnsInStandardTable(Asset asset, int surveyId)
        {
            var data = _assessmentTableDataRepo.GetAllForAsset(asset.Guid).ToList();
            foreach (AssessmentTableData d in data)
            {
                var column = _colRepo.GetById(d.ColumnHeaderId);
                if (column.IsLocation)
                {
                    d.Data = GetLocationName(asset, surveyId);
                    d.LastUpdated = DateTime.Now;
                    d.LastUpdatedByUserId = App.CurrentUser.Id;
                    // Unlike the Clean-only check in Update, every state except New is set to
                    // Dirty here.
                    if (d.RecordState != RecordState.New)
                    {
                        d.RecordState = RecordState.Dirty;
                    }
                    _assessmentTableDataRepo.Update(d);
                }
            }
        }

        /// <summary>
        /// Reuses the loaded asset object as the copy: it clears AssetId, sets a fresh Guid, the
        /// target location and the given name, and adds the result as New. Only the asset row is
        /// added; its table data and assignments are not copied here.
        /// </summary>
        public Guid Copy(Guid fromAsset, Guid toLocation, string assetName)
        {
            var a = _repo.GetByGuid(fromAsset);
            a.AssetId = null;
            a.Guid = Guid.NewGuid();
            a.LocationGuid = toLocation;
            a.AssetIdentifier = assetName;
            a.RecordState = RecordState.New;
            a.LastUpdated = DateTime.Now;
            a.LastUpdatedByUserId = App.CurrentUser.Id;
            _repo.Add(a);
            return (a.Guid);
        }
    }
}
