/*
 * Declares the storage contract for AssetAssessmentAssign records keyed by Guid, queryable by
 * asset Guid, assessment Guid, both together, a set of assessment Guids, or RecordState. Its write
 * members follow the same pattern as the table data repository: single and bulk add, update and
 * delete, plus DeleteAll.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IAssetAssessmentAssignRepository
    {
        int                             Add(AssetAssessmentAssign                   assetAssessmentAssign);
        int                             AddMany(IEnumerable<AssetAssessmentAssign>  assetAssessmentAssign);
        int                             Delete(AssetAssessmentAssign                assetAssessmentAssign);
        int                             DeleteAll();
        int                             DeleteMany(IEnumerable<AssetAssessmentAssign>   assetAssessmentAssign);
        IList<AssetAssessmentAssign>    GetAll();
        IList<AssetAssessmentAssign>    GetAllByAssessmentGuid(Guid assessmentGuid);
        List<AssetAssessmentAssign>     GetAllByAssessmentGuids(IEnumerable<Guid> guids);
        IList<AssetAssessmentAssign>    GetAllByAssetGuid(Guid assetGuid);
        /// <summary>
        /// Returns a list rather than one record, so the contract allows several assignments for
        /// the same asset and assessment pair.
        /// </summary>
        IList<AssetAssessmentAssign>    GetAllByAssetGuidAndAssessmentGuid(Guid assetGuid, Guid assessmentGuid);
        /// <summary>
        /// Accepts any IEnumerable of states, where the table data repository asks for an array.
        /// </summary>
        List<AssetAssessmentAssign>     GetAllByRecordStates(IEnumerable<RecordState> recordStates);
        AssetAssessmentAssign           GetById(Guid guid);
        int                             Update(AssetAssessmentAssign                assetAssessmentAssign);
        int                             UpdateMany(IEnumerable<AssetAssessmentAssign>   assetAssessmentAssign);
    }
}
