/*
 * Reads location data rows through the repository and saves edits back to it. SaveMany does the
 * bookkeeping before saving: it marks changed rows, stamps the time and the current user, and then
 * writes the whole batch through UpdateMany.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class LocationDataService : ILocationDataService
    {
        private readonly ILocationDataRepository _repo;

        public LocationDataService(ILocationDataRepository repo)
        {
            _repo = repo;
        }

        public List<LocationData> GetAll()
        {
            return _repo.GetAll();
        }

        public List<LocationData> GetAllByLocationId(int locationId)
        {
            return _repo.GetAllByLocationId(locationId);
        }

        public List<LocationData> GetAllByLocationIdAndModuleId(int locationId, int moduleId)
        {
            return _repo.GetAllByLocationIdAndModuleId(locationId, moduleId);
        }

        public List<LocationData> SaveMany(IEnumerable<LocationData> locationDataList)
        {
            foreach (LocationData item in locationDataList)
            {
                // Clean rows become Dirty. New and Deleted rows keep their state, so a new row is
                // not turned into an edit of an existing one.
                item.RecordState = item.RecordState == RecordState.Clean ? RecordState.Dirty : item.RecordState;
                item.LastUpdated = System.DateTime.Now;
                item.LastUpdatedByUserId = App.CurrentUser.Id;
            }
            UpdateMany(locationDataList);

            // The returned list holds the same row objects that were stamped and saved.
            return locationDataList.ToList();
        }

        public int UpdateMany(IEnumerable<LocationData> locationDataList)
        {
            return _repo.UpdateMany(locationDataList);
        }

        public List<LocationDataTypeResponse> GetLocationDataTypeResponses(int locationDataTypeId)
        {
            return _repo.GetLocationDataTypeResponses(locationDataTypeId);
        }
    }
}
