/*
 * Declares location data lookups by location id, optionally together with a module id, batch save
 * and update, and the allowed responses for a location data type id.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface ILocationDataService
    {
        List<LocationData> GetAllByLocationId(int locationId);
        List<LocationData> GetAllByLocationIdAndModuleId(int locationId, int moduleId);
        List<LocationData> GetAll();

        /// <summary>
        /// SaveMany returns a list of LocationData, while UpdateMany returns only an int.
        /// </summary>
        List<LocationData> SaveMany(IEnumerable<LocationData> locationDataList);
        int UpdateMany(IEnumerable<LocationData> locationDataList);
        List<LocationDataTypeResponse> GetLocationDataTypeResponses(int locationDataTypeId);
    }
}
