/*
 * Keeps AssetDocumentAssign rows in the SQLite database behind the shared connection manager, with
 * insert, delete, update and read calls that each pass straight to the connection. The constructor
 * must run first because it makes sure the table exists. Beyond that connection, the methods share
 * no state and can be called in any order.
 */
using Microsoft.AppCenter.Crashes;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class AssetDocumentAssignRepository : IAssetDocumentAssignRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        // Constructor
        public AssetDocumentAssignRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // Creates the table if it is absent, so later reads and writes never hit a missing
            // table.
            _waterconnection.Connection.CreateTable<AssetDocumentAssign>();
        }

        public int AddAssetDocumentAssign(AssetDocumentAssign AssetDocumentAssign)
        {
            return _waterconnection.Connection.Insert(AssetDocumentAssign);
        }

        public int AddAssetDocumentAssigns(IEnumerable<AssetDocumentAssign> assetDocumentAssigns)
        {
            return _waterconnection.Connection.InsertAll(assetDocumentAssigns);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<AssetDocumentAssign>();
        }

        public int DeleteMany(IEnumerable<AssetDocumentAssign> assetDocumentAssigns)
        {
            // Deletes each row through DeleteAssetDocumentAssign and adds up the returned counts.
            // Rows that are already gone count as zero, and an empty input yields 0.
            int retVal = 0;
            foreach (AssetDocumentAssign ada in assetDocumentAssigns)
            {
                retVal += DeleteAssetDocumentAssign(ada);
            }
            return retVal;
        }

        public int DeleteAssetDocumentAssign(AssetDocumentAssign assetDocumentAssign)
        {
            return _waterconnection.Connection.Delete(assetDocumentAssign);
        }

        public IList<AssetDocumentAssign> GetAll()
        {
            return _waterconnection.Connection.Table<AssetDocumentAssign>().ToList();
        }

        public AssetDocumentAssign GetByGuid(Guid guid)
        {
            // Primary-key lookup using the Guid's string form; when no row matches, it raises an
            // exception instead of returning null.
            return _waterconnection.Connection.Get<AssetDocumentAssign>(guid.ToString());
        }

        public int UpdateMany(IEnumerable<AssetDocumentAssign> assetDocumentAssigns)
        {
            // Returns the total number of rows updated, each matched by primary key.
            return _waterconnection.Connection.UpdateAll(assetDocumentAssigns);
        }

        public int UpdateOne(AssetDocumentAssign AssetDocumentAssign)
        {
            return _waterconnection.Connection.Update(AssetDocumentAssign);
        }


    }
}
