/*
 * Declares the storage contract for LocationData records. It provides reads by location id,
 * optionally narrowed by module id, reads by record state, and a lookup by id. Writes are limited
 * to a duplicate-skipping insert, a batch update and a full clear. It also returns response
 * options for a given location data type id.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface ILocationDataRepository
    {
        List<LocationData> GetAllByLocationId(int locationId);

        List<LocationData> GetAllByLocationIdAndModuleId(int locationId, int moduleId);

        List<LocationData> GetAll();

        List<LocationData> GetAllByRecordStates(IEnumerable<RecordState> recordStates);

        /// <summary>
        /// Keyed by int id here, unlike the Guid-keyed FindByGuid members in other contracts.
        /// </summary>
        LocationData FindById(int id);

        /// <summary>
        /// This is the only way to add records through this contract; no plain add member is
        /// offered.
        /// </summary>
        int InsertManyExcludingDuplicates(IEnumerable<LocationData> locationData);

        int UpdateMany(IEnumerable<LocationData> surveyDataList);

        int DeleteAll();

        /// <summary>
        /// Returns LocationDataTypeResponse items rather than LocationData, keyed by a data type id
        /// rather than a location id.
        /// </summary>
        List<LocationDataTypeResponse> GetLocationDataTypeResponses(int locationDataTypeId);
    }
}
