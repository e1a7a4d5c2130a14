/*
 * Stores and reads AssetAssessmentAssign rows in the SQLite database reached through the shared
 * connection manager, using the sqlite-net calls Insert, Delete, Update, Get, Table and Query. The
 * constructor must run first because it makes sure the table exists. After that, every method
 * issues either one call per row or one query on that same connection. The lookups filter on
 * AssessmentGuid, AssetGuid or RecordStateId and hand back lists built from the query results.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class AssetAssessmentAssignRepository : IAssetAssessmentAssignRepository
    {
        /// <summary>
        /// Every method reaches the database through this manager's Connection property rather than
        /// keeping a connection of its own.
        /// </summary>
        private IWaterSQLiteConnectionManager _waterconnection;

        // Constructor
        public AssetAssessmentAssignRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // Creates the table only if it is missing, so every query below can assume it exists;
            // this runs each time a repository is constructed.
            _waterconnection.Connection.CreateTable<AssetAssessmentAssign>();
        }

        public int Add(AssetAssessmentAssign assetAssessmentAssign)
        {
            return _waterconnection.Connection.Insert(assetAssessmentAssign);
        }

        public int AddMany(IEnumerable<AssetAssessmentAssign> assetAssessmentAssign)
        {
            return _waterconnection.Connection.InsertAll(assetAssessmentAssign);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<AssetAssessmentAssign>();
        }

        public int DeleteMany(IEnumerable<AssetAssessmentAssign> assetAssessmentAssign)
        {
            // Deletes one row at a time and sums the counts that Delete returns. A row whose key
            // is not stored adds zero, so the total can be lower than the number passed in, and an
            // empty sequence returns 0.
            int retVal = 0;
            foreach (AssetAssessmentAssign att in assetAssessmentAssign)
            {
                retVal += Delete(att);
            }
            return retVal;
        }

        public int Delete(AssetAssessmentAssign assetAssessmentAssign)
        {
            return _waterconnection.Connection.Delete(assetAssessmentAssign);
        }

        public AssetAssessmentAssign GetById(Guid guid)
        {
            // Looks up by primary key using the Guid's string form; Get throws rather than
            // returning null when no row matches.
            return _waterconnection.Connection.Get<AssetAssessmentAssign>(guid.ToString());
        }

        public IList<AssetAssessmentAssign> GetAll()
        {
            return _waterconnection.Connection.Table<AssetAssessmentAssign>().ToList();
        }

        public IList<AssetAssessmentAssign> GetAllByAssessmentGuid(Guid assessmentGuid)
        {
            string qryCmd = @"SELECT *
                        FROM AssetAssessmentAssign
                        WHERE AssessmentGuid = ?;";

            // The Guid is bound as the ? parameter, so no quoting is built by hand here, unlike in
            // GetAllByAssessmentGuids.
            return _waterconnection.Connection.Query<AssetAssessmentAssign>(qryCmd, assessmentGuid).ToList();
        }

        public List<AssetAssessmentAssign> GetAllByAssessmentGuids(IEnumerable<Guid> guids)
        {
            string qryCmd = @"SELECT *
                        FROM AssetAssessmentAssign
                        WHERE AssessmentGuid IN ({0});";

            // Builds the IN list by wrapping each Guid's string form in single quotes, so two ids
            // give IN ('…','…'). An empty sequence gives IN (), which SQLite accepts and which
            // matches no rows.
            qryCmd = string.Format(qryCmd, string.Join(",", (from g in guids
                                                             select string.Format("'{0}'", g.ToString()))));

            return _waterconnection.Connection.Query<AssetAssessmentAssign>(qryCmd).ToList();
        }

        public IList<AssetAssessmentAssign> GetAllByAssetGuid(Guid assetGuid)
        {
            string qryCmd = @"SELECT *
                        FROM AssetAssessmentAssign
                        WHERE AssetGuid = ?;";

            return _waterconnection.Connection.Query<AssetAssessmentAssign>(qryCmd, assetGuid).ToList();

        }

        public IList<AssetAssessmentAssign> GetAllByAssetGuidAndAssessmentGuid(Guid assetGuid, Guid assessmentGuid)
        {
            string qryCmd = @"SELECT *
                        FROM AssetAssessmentAssign
                        WHERE AssetGuid = ?
                            AND AssessmentGuid = ?;";

            // Parameters bind in order: assetGuid fills the first ? and assessmentGuid the second.
            // A pair that is linked more than once comes back as every matching row.
            return _waterconnection.Connection.Query<AssetAssessmentAssign>(qryCmd, assetGuid, assessmentGuid).ToList();
        }

        public List<AssetAssessmentAssign> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            string qryCmd = @"SELECT * 
                        FROM AssetAssessmentAssign
                        WHERE RecordStateId IN ({0});";

            // Each RecordState is cast to its int value, so states numbered 1 and 3 give IN (1,3),
            // which is compared with RecordStateId.
            qryCmd = string.Format(qryCmd, string.Join(",", (from rs in recordStates
                                                             select string.Format("{0}", (int)rs))));
            // Query already returns a List, so no ToList is needed here.
            return _waterconnection.Connection.Query<AssetAssessmentAssign>(qryCmd);
        }

        public int Update(AssetAssessmentAssign assetAssessmentAssign)
        {
            return _waterconnection.Connection.Update(assetAssessmentAssign);
        }

        public int UpdateMany(IEnumerable<AssetAssessmentAssign> assetAssessmentAssign)
        {
            // Matches each object to its row by primary key and returns the total number of rows
            // changed; an object with no stored row adds nothing.
            return _waterconnection.Connection.UpdateAll(assetAssessmentAssign);
        }
    }

}
