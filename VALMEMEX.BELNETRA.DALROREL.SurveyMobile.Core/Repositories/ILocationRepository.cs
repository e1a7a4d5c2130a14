/*
 * Declares the storage contract for Location records. It has single and batch writes, a full
 * clear, and a full read. Other reads filter by parent Guid with record states, by record states
 * alone, or by one or more site Guids, and some of these can exclude location types. Two single
 * lookups by Guid are also provided.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface ILocationRepository
    {
        int Add(Location location);

        int AddMany(IEnumerable<Location> locations);

        int Delete(Location location);

        int DeleteAll();

        int DeleteMany(IEnumerable<Location> locations);

        IList<Location> GetAll();

        IList<Location> GetAllByParentGuidAndRecordStates(Guid parentGuid, IEnumerable<RecordState> recordStates);
        /// <summary>
        /// Same as the previous overload, but also drops locations whose type appears in the
        /// exclusion list.
        /// </summary>
        IList<Location> GetAllByParentGuidAndRecordStates(Guid parentGuid, IEnumerable<RecordState> recordStates, IEnumerable<LocationType> locationTypesToExclude);

        List<Location> GetAllByRecordStates(IEnumerable<RecordState> recordStates);

        IList<Location> GetAllForSite(Guid siteGuid);
        IList<Location> GetAllForSite(Guid siteGuid, IEnumerable<LocationType> locationTypesToExclude);
        /// <summary>
        /// Takes several site Guids at once, but unlike the single-site overloads it has no
        /// location-type exclusion.
        /// </summary>
        IList<Location> GetAllForSites(IEnumerable<Guid> siteGuids);

        Location GetByGuid(Guid guid);

        /// <summary>
        /// Has the same signature as GetByGuid, and the contract does not say how the two differ.
        /// </summary>
        Location FindByGuid(Guid guid);

        int Update(Location location);

        int UpdateMany(IEnumerable<Location> locations);
    }
}
