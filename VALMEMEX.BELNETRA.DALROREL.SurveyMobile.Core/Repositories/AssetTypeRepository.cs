/*
 * Provides storage and reads for AssetType rows, keyed by an integer id, in the SQLite database
 * behind the shared connection manager. Besides direct writes and key lookups, it finds the asset
 * types used in a module by going through that module's assessment types. The constructor must run
 * first so the table exists.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class AssetTypeRepository : IAssetTypeRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        // Constructor
        public AssetTypeRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // Makes sure the AssetType table exists before the other methods use it.
            _waterconnection.Connection.CreateTable<AssetType>();
        }

        public int Add(AssetType assetType)
        {
            return _waterconnection.Connection.Insert(assetType);
        }

        public int AddMany(IEnumerable<AssetType> assetTypes)
        {
            return _waterconnection.Connection.InsertAll(assetTypes);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<AssetType>();
        }

        public int DeleteMany(IEnumerable<AssetType> assetTypes)
        {
            // Sums the per-row delete counts; rows that are not stored add zero, and an empty
            // input gives 0.
            int retVal = 0;
            foreach (AssetType att in assetTypes)
            {
                retVal += Delete(att);
            }
            return retVal;
        }

        public int Delete(AssetType assetType)
        {
            return _waterconnection.Connection.Delete(assetType);
        }

        public AssetType GetById(int id)
        {
            // Looks up by integer primary key; a missing id throws rather than returning null.
            return _waterconnection.Connection.Get<AssetType>(id);
        }

        public IList<AssetType> GetAll()
        {
            return _waterconnection.Connection.Table<AssetType>().ToList();
        }

        public IList<AssetType> GetAllByModuleId(int moduleId)
        {
            // Walks from AssetType through AssessmentTypeAssetTypeAssign to AssessmentType and
            // keeps the rows whose ModuleId matches. DISTINCT stops an asset type that is linked
            // to two assessment types in the same module from appearing twice, and the results are
            // sorted by Name.
            string qryCmd = @"SELECT DISTINCT astt.*
FROM AssetType astt
JOIN AssessmentTypeAssetTypeAssign atata ON atata.AssetTypeId = astt.Id
JOIN AssessmentType at ON at.ID = atata.AssessmentTypeId
WHERE at.ModuleId = ?
ORDER BY astt.Name";
            return _waterconnection.Connection.Query<AssetType>(qryCmd, moduleId);
        }

        public int UpdateMany(IEnumerable<AssetType> AssetTypes)
        {
            return _waterconnection.Connection.UpdateAll(AssetTypes);
        }

        public int Update(AssetType AssetType)
        {
            return _waterconnection.Connection.Update(AssetType);
        }
    }

}
