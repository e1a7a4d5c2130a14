/*
 * Persists FailureType rows in the local SQLite database through the connection held by the
 * injected manager, with lookups by id, by module, and by assessment type plus score. FailureType
 * carries only an AssessmentTypeId, so the module filters join AssessmentType and read its
 * ModuleId. The constructor creates the FailureType table, so it must run before the other calls.
 */
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class FailureTypeRepository : IFailureTypeRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public FailureTypeRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<FailureType>();
        }

        public int Add(FailureType failureType)
        {
            return _waterconnection.Connection.Insert(failureType);
        }

        public int AddMany(IEnumerable<FailureType> failureType)
        {
            // The true argument inserts the whole batch in one transaction; the return value is
            // the number of rows added.
            return _waterconnection.Connection.InsertAll(failureType, true);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<FailureType>();
        }

        public int Delete(FailureType failureType)
        {
            return _waterconnection.Connection.Delete(failureType);
        }

        public int DeleteMany(IEnumerable<FailureType> failureTypes)
        {
            int totalDeleted = 0;
            // Each item is deleted on its own by primary key, outside any shared transaction, and
            // the total counts only rows that existed.
            foreach (var failureType in failureTypes)
            {
                totalDeleted += Delete(failureType);
            }
            return totalDeleted;
        }

        public IList<FailureType> GetAll()
        {
            return _waterconnection.Connection.Table<FailureType>().ToList();
        }

        public IList<FailureType> GetAllByModuleId(int moduleId)
        {
            var query = @"SELECT DISTINCT ft.*
                FROM FailureType ft
                INNER JOIN AssessmentType at ON at.Id = ft.AssessmentTypeId
                WHERE at.ModuleId = ?
                ORDER BY ft.Name";

            return _waterconnection.Connection.Query<FailureType>(query, moduleId);
        }

        public IList<FailureType> GetAllByModuleIds(IEnumerable<int> moduleIds)
        {
            var results = new List<FailureType>(0);

            var query = @"SELECT DISTINCT ft.*
                FROM FailureType ft
                INNER JOIN AssessmentType at ON at.Id = ft.AssessmentTypeId
                WHERE at.ModuleId IN ({0})
                ORDER BY ft.Name";

            // With no ids the method returns an empty list without querying. Otherwise the ids are
            // formatted into the IN list, so {2, 5} becomes IN (2,5).
            if (moduleIds.Count() > 0)
            {
                query = string.Format(query, string.Join(",", moduleIds));

                results = _waterconnection.Connection.Query<FailureType>(query).ToList();
            }

            return results;
        }

        public FailureType GetById(int id)
        {
            return _waterconnection.Connection.Get<FailureType>(id);
        }

        public List<FailureType> GetByAssessmentTypeIdAndScore(int assessmentTypeId, int score)
        {
            // Both conditions must hold, so only failure types of that assessment type whose Score
            // equals the given value are returned, sorted by Name.
            var query = @"SELECT DISTINCT ft.*
                FROM FailureType ft
                WHERE ft.AssessmentTypeId = ? AND ft.Score = ?
                ORDER BY ft.Name";

            return _waterconnection.Connection.Query<FailureType>(query, assessmentTypeId, score);
        }

        public int UpdateMany(IEnumerable<FailureType> failureTypes)
        {
            // Rows are matched by primary key inside one transaction, and the return value is the
            // number of rows changed.
            return _waterconnection.Connection.UpdateAll(failureTypes, true);
        }

        public int Update(FailureType failureType)
        {
            return _waterconnection.Connection.Update(failureType);
        }
    }
}
