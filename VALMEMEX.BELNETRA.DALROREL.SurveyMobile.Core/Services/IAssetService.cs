/*
 * Declares the asset service contract. It covers adding, updating, deleting and copying assets,
 * asset-to-assessment assignments, and lookups by location or site with optional record-state
 * filters. It also covers location naming for standard tables. Update and GetLocationName both
 * need a survey id alongside the asset.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IAssetService
    {
        int Add(Asset asset);
        int DeleteOne(Asset asset);
        int DeleteOneAssetAssignmentAssign(AssetAssessmentAssign assetAssessmentAssign);
        int DeleteAssetAssessmentAssignment(Guid assetGuid, Guid assessmentGuid);
        AssetAssessmentAssign GetOneAssetAssessmentAssignment(Guid assetGuid, Guid assessmentGuid);
        List<Asset> GetAll();
        List<Asset> GetAllForLocationByGuid(Guid siteGuid);
        /// <summary>
        /// Record states are passed as raw ints here, whereas the location service and the gallery
        /// assignment repository take RecordState values.
        /// </summary>
        List<Asset> GetAllForLocationByGuidAndRecordStates(Guid guid, IEnumerable<int> recordStates);
        List<Asset> GetAllForSiteBySiteGuid(Guid siteGuid);
        List<Asset> GetAllForSiteBySiteGuidAndRecordStates(Guid guid, IEnumerable<int> recordStates);
        Asset GetOneByGuid(Guid guid);
        Asset FindByGuid(Guid guid);
        int Update(Asset asset, int surveyId);

        /// <summary>
        /// Takes a source asset Guid, a target location Guid and a name, and returns a Guid rather
        /// than an int.
        /// </summary>
        Guid Copy(Guid fromAsset, Guid toLocation, string assetName);

        string GetLocationName(Asset asset, int surveyId);
        /// <summary>
        /// Two overloads exist: one over a set of locations and one for a single asset, each scoped
        /// to a survey id.
        /// </summary>
        void RenameAllLocationColumnsInStandardTable(
            IEnumerable<Location> locations, int surveyId);
        void RenameAllLocationColumnsInStandardTable(Asset asset, int surveyId);

    }
}
