/*
 * Stores and fetches Failure rows through the SQLite connection held by the injected connection
 * manager, and makes sure the table exists when the repository is built. Lookups go by survey
 * (through the Assessment join), by assessment, by key or by record state. Writes follow the same
 * shape as the corrective task repository: single calls, transactional batch updates, and batch
 * deletes made row by row whose counts are summed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class FailureRepository : IFailureRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public FailureRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<Failure>();
        }

        public int Add(Failure failure)
        {
            return _waterconnection.Connection.Insert(failure);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<Failure>();
        }

        /// <summary>
        /// A failure belongs to a survey only through its Assessment; rows whose AssessmentGuid
        /// matches no Assessment are not returned.
        /// </summary>
        public List<Failure> GetAllBySurveyId(int surveyId)
        {
            string query = @"SELECT fa.*
                    FROM Failure fa
                    INNER JOIN Assessment asm ON fa.AssessmentGuid = asm.Guid
                    WHERE asm.SurveyId= ?";
            return _waterconnection.Connection.Query<Failure>(query, surveyId);
        }

        public List<Failure> GetAllByAssessmentGuid(Guid assessmentGuid)
        {
            // No join is needed here because the assessment key sits on the failure row itself;
            // there is no ORDER BY, so rows come back in whatever order SQLite yields.
            string query = @"SELECT fa.*
                    FROM Failure fa
                    WHERE fa.AssessmentGuid = ?";

            return _waterconnection.Connection.Query<Failure>(query, assessmentGuid);
        }

        public List<Failure> GetAll()
        {
            return _waterconnection.Connection.Table<Failure>().ToList();
        }

        /// <summary>
        /// Returns a list of failures by record states
        /// </summary>
        /// <param name="recordStates">recordStates to be returned.</param>
        /// <returns>List of Failures in specified record states</returns>
        public List<Failure> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            string query = 
            @"SELECT * 
                        FROM Failure
                        WHERE RecordStateId IN ({0});";

            // The enum values become a comma list of integers placed in the IN clause, so states 1
            // and 4 give IN (1,4).
            query = String.Format(query, String.Join(",", recordStates.Select(rs => ((int)rs).ToString())));
            return _waterconnection.Connection.Query<Failure>(query);
        }

        public int UpdateMany(IEnumerable<Failure> failures)
        {
            return _waterconnection.Connection.UpdateAll(failures, runInTransaction: true);
        }

        public int DeleteMany(IEnumerable<Failure> failures)
        {
            int deleted = 0;
            // Each Delete is its own statement with no transaction; the total counts only the rows
            // actually removed.
            foreach (var failure in failures)
                deleted += Delete(failure);
            return deleted;
        }

        public int Delete(Failure failure)
        {
            return _waterconnection.Connection.Delete(failure);
        }

        public Failure GetByGuid(Guid guid)
        {
            // Looks the row up by primary key, so guid must be the key that the Failure model
            // maps.
            return _waterconnection.Connection.Get<Failure>(guid);
        }

        public int Update(Failure failure)
        {
            return _waterconnection.Connection.Update(failure);
        }
    }
}
