/*
 * Declares the storage contract for AssetType records, which are keyed by int id. It has single
 * and batch writes, a full clear, a full read and a read filtered by one module id.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IAssetTypeRepository
    {
        int Add(AssetType assetType);
        int AddMany(IEnumerable<AssetType> assetTypes);
        int DeleteAll();
        int Delete(AssetType assetType);
        int DeleteMany(IEnumerable<AssetType> assetTypes);
        IList<AssetType> GetAll();
        IList<AssetType> GetAllByModuleId(int moduleId);
        AssetType GetById(int id);
        int UpdateMany(IEnumerable<AssetType> AssetTypes);
        int Update(AssetType AssetType);
    }
}
