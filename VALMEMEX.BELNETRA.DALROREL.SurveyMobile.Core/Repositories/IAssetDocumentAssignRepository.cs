/*
 * Declares the storage contract for AssetDocumentAssign records. It covers single and batch add,
 * update and delete, a full clear, a full read and a lookup by Guid. Each write member returns an
 * int, and the contract does not say what that int counts.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IAssetDocumentAssignRepository
    {
        int AddAssetDocumentAssign(AssetDocumentAssign AssetDocumentAssign);
        int AddAssetDocumentAssigns(IEnumerable<AssetDocumentAssign> assetDocumentAssigns);
        int DeleteAll();
        int DeleteAssetDocumentAssign(AssetDocumentAssign assetDocumentAssign);
        int DeleteMany(IEnumerable<AssetDocumentAssign> assetDocumentAssigns);
        IList<AssetDocumentAssign> GetAll();
        /// <summary>
        /// Guid is the only key this contract offers for finding a single record.
        /// </summary>
        AssetDocumentAssign GetByGuid(Guid guid);
        int UpdateMany(IEnumerable<AssetDocumentAssign> assetDocumentAssigns);
        int UpdateOne(AssetDocumentAssign AssetDocumentAssign);
    }
}
