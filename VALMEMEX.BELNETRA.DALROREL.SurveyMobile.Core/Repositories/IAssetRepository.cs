/*
 * Declares the storage contract for Asset records. Besides the usual single and batch writes, it
 * offers reads filtered by record state, location Guid or site Guid, two single-record lookups by
 * Guid, and an insert that skips duplicates.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IAssetRepository
    {
        int Add(Asset asset);
        int AddMany(IEnumerable<Asset> asset);
        int Delete(Asset asset);
        int DeleteAll();
        int DeleteMany(IEnumerable<Asset> assets);
        IList<Asset> GetAll();
        /// <summary>
        /// Record states are passed as RecordState values here, but the location and site overloads
        /// below take them as plain ints, so callers must convert when switching between the two.
        /// </summary>
        List<Asset> GetAllByRecordStates(IEnumerable<RecordState> recordStates);
        List<Asset> GetAllForLocationByGuid(Guid guid);
        List<Asset> GetAllForLocationByGuidAndRecordStates(Guid guid, IEnumerable<int> recordStates);
        List<Asset> GetAllForSiteBySiteGuid(Guid siteGuid);
        List<Asset> GetAllForSiteBySiteGuidAndRecordStates(Guid siteGuid, IEnumerable<int> recordStates);
        Asset GetByGuid(Guid guid);
        /// <summary>
        /// Has the same signature as GetByGuid, and the contract does not say how the two differ.
        /// </summary>
        Asset FindByGuid(Guid guid);
        int Update(Asset asset);
        int UpdateMany(IEnumerable<Asset> assets);
        int InsertManyExcludingDuplicates(IEnumerable<Asset> assets);
    }
}
