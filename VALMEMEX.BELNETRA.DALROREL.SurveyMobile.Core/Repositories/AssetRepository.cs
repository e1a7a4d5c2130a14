/*
 * Manages Asset rows in the SQLite database behind the shared connection manager, covering single
 * and bulk writes and lookups by guid, record state, location and site. Site lookups reach assets
 * through the Location table by joining on the asset's LocationGuid. InsertManyExcludingDuplicates
 * relies on FindByGuid, which returns null instead of throwing, to decide for each item whether to
 * insert it. The constructor must run first so that the table exists.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class AssetRepository : IAssetRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        // Constructor
        public AssetRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // Makes sure the Asset table exists before any query runs.
            _waterconnection.Connection.CreateTable<Asset>();
        }

        public int Add(Asset asset)
        {
            return _waterconnection.Connection.Insert(asset);
        }

        public int AddMany(IEnumerable<Asset> assets)
        {
            return _waterconnection.Connection.InsertAll(assets);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<Asset>();
        }

        public int DeleteMany(IEnumerable<Asset> assets)
        {
            // Sums the per-row delete counts; rows that are not stored add zero.
            int retVal = 0;
            foreach (Asset awt in assets)
            {
                retVal += Delete(awt);
            }
            return retVal;
        }

        public int Delete(Asset asset)
        {
            return _waterconnection.Connection.Delete(asset);
        }

        public Asset GetByGuid(Guid guid)
        {
            // Passes the Guid itself as the key and throws when no row matches; FindByGuid is the
            // lookup that yields null on a miss.
            return _waterconnection.Connection.Get<Asset>(guid);
        }

        public Asset FindByGuid(Guid guid)
        {
            // Binds the Guid's string form and takes the first row, or null when none matches, so
            // a missing asset does not throw.
            return _waterconnection.Connection.Query<Asset>("SELECT * FROM Asset WHERE Guid = ?", guid.ToString()).FirstOrDefault();
        }

        public IList<Asset> GetAll()
        {
            return _waterconnection.Connection.Table<Asset>().ToList();
        }

        public List<Asset> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            string qryCmd = @"SELECT * 
                        FROM Asset 
                        WHERE RecordStateId IN ({0});";

            // RecordState values are cast to int, so two states valued 2 and 4 give IN (2,4).
            qryCmd = string.Format(qryCmd, string.Join(",", (from rs in recordStates
                                                             select string.Format("{0}", (int)rs))));
            return _waterconnection.Connection.Query<Asset>(qryCmd);
        }

        public List<Asset> GetAllForLocationByGuid(Guid siteGuid)
        {
            string qryCmd = @"SELECT ast.* 
                        FROM Asset ast
                        WHERE ast.LocationGuid = ?";
            // siteGuid is compared with each asset's LocationGuid, so the result is the set of
            // assets at a single location.
            return _waterconnection.Connection.Query<Asset>(qryCmd, siteGuid.ToString());
        }

        public List<Asset> GetAllForLocationByGuidAndRecordStates(Guid siteGuid, IEnumerable<int> recordStates)
        {
            // The state ids are joined straight into the SQL text, so {1,2} gives IN (1,2), while
            // the guid is still bound as the ? parameter.
            string qryCmd = @"SELECT ast.* 
                        FROM Asset ast
                        WHERE ast.LocationGuid = ?
                            AND RecordStateId IN (" + string.Join(",", recordStates) + ");";
            return _waterconnection.Connection.Query<Asset>(qryCmd, siteGuid.ToString());
        }

        public List<Asset> GetAllForSiteBySiteGuid(Guid siteGuid)
        {
            // Joining Location lets a site filter apply to assets, which store only a
            // LocationGuid; assets whose Location row is absent are left out.
            string qryCmd = @"SELECT ast.* 
                        FROM Asset ast
                            JOIN Location l ON l.Guid = ast.LocationGuid
                        WHERE l.SiteGuid = ?";
            return _waterconnection.Connection.Query<Asset>(qryCmd, siteGuid.ToString());
        }

        public List<Asset> GetAllForSiteBySiteGuidAndRecordStates(Guid siteGuid, IEnumerable<int> recordStates)
        {
            string qryCmd = @"SELECT ast.* 
                        FROM Asset ast
                            JOIN Location l ON l.Guid = ast.LocationGuid
                        WHERE l.SiteGuid = ?
                            AND ast.RecordStateId IN (" + string.Join(",", recordStates) + ");";
            return _waterconnection.Connection.Query<Asset>(qryCmd, siteGuid.ToString());
        }

        public int Update(Asset asset)
        {
            return _waterconnection.Connection.Update(asset);
        }

        public int UpdateMany(IEnumerable<Asset> assets)
        {
            return _waterconnection.Connection.UpdateAll(assets);
        }

        public int InsertManyExcludingDuplicates(IEnumerable<Asset> assets)
        {
            // Checks each item with FindByGuid before inserting it, and counts only the inserts
            // actually made. Because each insert happens before the next check, an item repeated
            // in the input is added once. For example, with input [A, B, A] and B already stored,
            // A is inserted once and 1 is returned.
            int retVal = 0;
            foreach (var item in assets)
            {
                if (FindByGuid(item.Guid) == null)
                {
                    _waterconnection.Connection.Insert(item);
                    retVal++;
                }
            }
            return retVal;
        }
    }
}
