/*
 * Holds PriorityOffset rows in the local SQLite database, and updates identify each row by its
 * ModuleId and Severity pair. Inserts and deletes go through the connection library by primary
 * key, but UpdateMany writes its own SQL keyed on that pair. Reads for one module or several
 * modules return rows ordered by Severity.
 */
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class PriorityOffsetRepository : IPriorityOffsetRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public PriorityOffsetRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<PriorityOffset>();
        }

        public int AddMany(IEnumerable<PriorityOffset> offset)
        {
            return _waterconnection.Connection.InsertAll(offset, true);
        }

        public int Delete(PriorityOffset offset)
        {
            return _waterconnection.Connection.Delete(offset);
        }

        public int DeleteMany(IEnumerable<PriorityOffset> offsets)
        {
            int totalDeleted = 0;
            foreach (var offset in offsets)
            {
                totalDeleted += Delete(offset);
            }
            return totalDeleted;
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<PriorityOffset>();
        }

        public int UpdateMany(IEnumerable<PriorityOffset> offsets)
        {
            // Each record runs its own UPDATE with no shared transaction, changing only Days and
            // LastUpdated on rows whose ModuleId and Severity match; other columns and the primary
            // key are ignored. A record that matches no row adds zero, and nothing is inserted for
            // it.
            int total = 0;
            foreach (var rec in offsets)
            {
                var query = "UPDATE PriorityOffset SET Days = ?, LastUpdated = ? WHERE ModuleId = ? AND Severity = ?";

                total += _waterconnection.Connection.Execute(query, rec.Days, rec.LastUpdated, rec.ModuleId, rec.Severity);
            }

            return total;
        }

        public List<PriorityOffset> GetByModuleId(int moduleId)
        {
            var query = @"SELECT os.*
                FROM PriorityOffset os
                WHERE os.ModuleId = ?
                ORDER BY os.Severity";

            return _waterconnection.Connection.Query<PriorityOffset>(query, moduleId);
        }

        public List<PriorityOffset> GetAllByModuleIds(IEnumerable<int> moduleIds)
        {
            var results = new List<PriorityOffset>(0);

            var query = @"SELECT os.*
                FROM PriorityOffset os
                WHERE os.ModuleId IN ({0})
                ORDER BY os.Severity";

            // An empty id list returns an empty list without running a query; {1, 4} would produce
            // IN (1,4).
            if (moduleIds.Count() > 0)
            {
                query = string.Format(query, string.Join(",", moduleIds));

                results = _waterconnection.Connection.Query<PriorityOffset>(query).ToList();
            }

            return results;
        }
    }
}
