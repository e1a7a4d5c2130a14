/*
 * Declares the location service contract. It covers add, update, copy, single and batch delete,
 * and lookups by Guid, by one or many site Guids, and by parent Guid with record-state and
 * optional location-type exclusion filters. It also covers a tree built per site, an integrity
 * check per site, and a central database fetch by parent id with success and failure handlers.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Tree;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface ILocationService
    {
        int Add(Location location);
        int Delete(Location location);
        int DeleteMany(IEnumerable<Location> locations);
        List<Location> GetAll();
        List<Location> GetAllLocationsByParentGuidAndRecordStates(Guid guid, IEnumerable<RecordState> recordStates);

        /// <summary>
        /// This overload adds a set of location types to exclude from the parent lookup.
        /// </summary>
        List<Location> GetAllLocationsByParentGuidAndRecordStates(Guid parentGuid, IEnumerable<RecordState> recordStates,
            IEnumerable<LocationType> locationTypesToExclude);

        List<Location> GetAllLocationsBySiteGuid(Guid guid);

        List<Location> GetAllLocationsBySiteGuid(Guid guid, IEnumerable<LocationType> locationTypesToExclude);
        List<Location> GetAllLocationsBySiteGuids(IEnumerable<Guid> guids);
        Location GetOneByGuid(Guid guid);
        Location FindByGuid(Guid guid);
        LocationTreeNode LoadLocationsTreeBySiteGuid(Guid siteGuid);
        int Update(Location location);
        int UpdateMany(IEnumerable<Location> locations);
        /// <summary>
        /// Returns a list of strings for the given site Guid.
        /// </summary>
        List<string> CheckLocationIntegrity(Guid siteGuid);

        void GetLocationsByParentFromCentralDb(int parentId);
        void OnGotLocationsFailure(LocationListResponse response, Exception ex);
        void OnGotLocationsSuccess(LocationListResponse response);
        /// <summary>
        /// Takes a source location, a new parent location and a name, and returns a Guid.
        /// </summary>
        Guid Copy(Guid fromLocation, Guid toParentLocation, string locationName);
    }
}
