/*
 * Stores and fetches CorrectiveTask rows through the SQLite connection held by the injected
 * connection manager, and creates the table on construction so every later call can rely on it
 * existing. Reads filter by survey (joined through Assessment), by failure, by key or by record
 * state. Writes come in single and batch forms: batch inserts and updates run in one transaction,
 * while batch deletes run row by row.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CorrectiveTaskRepository : ICorrectiveTaskRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        /// <summary>
        /// The table is created when the repository is constructed, so any method may be called
        /// right after the object exists; its columns follow the CorrectiveTask model's mapping.
        /// </summary>
        public CorrectiveTaskRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<CorrectiveTask>();
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<CorrectiveTask>();
        }

        /// <summary>
        /// Tasks carry no survey id, so they are reached through their Assessment: a task is
        /// returned only when its AssessmentGuid matches an Assessment row whose SurveyId equals
        /// the argument, and tasks with no such assessment are left out.
        /// </summary>
        public List<CorrectiveTask> GetAllBySurveyId(int surveyId)
        {
            string query = @"SELECT ct.*
                FROM CorrectiveTask ct
                INNER JOIN Assessment asm ON ct.AssessmentGuid = asm.Guid
                WHERE asm.SurveyId = ?";

            return _waterconnection.Connection.Query<CorrectiveTask>(query, surveyId);
        }

        /// <summary>
        /// Sorted by Name, so callers get the tasks of one failure in a predictable order.
        /// </summary>
        public List<CorrectiveTask> GetAllForFailureGuid(Guid failureGuid)
        {
            string query = @"SELECT ct.*
                FROM CorrectiveTask ct
                WHERE ct.FailureGuid = ?
                ORDER BY Name";

            return _waterconnection.Connection.Query<CorrectiveTask>(query, failureGuid);
        }

        public CorrectiveTask GetOneByGuid(Guid correctiveGuid)
        {
           return _waterconnection.Connection.Get<CorrectiveTask>(correctiveGuid);
        }

        public List<CorrectiveTask> GetAll()
        {
            return _waterconnection.Connection.Table<CorrectiveTask>().ToList();
        }

        /// <summary>
        /// Returns a list of correctiveTasks by record states
        /// </summary>
        /// <param name="recordStates">recordStates to be returned.</param>
        /// <returns>List of CorrectiveTasks in specified record states</returns>
        public List<CorrectiveTask> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            string query =
            @"SELECT * 
                        FROM CorrectiveTask
                        WHERE RecordStateId IN ({0});";

            // Each state is written into the IN list as its integer value, so states 2 and 3 give
            // IN (2,3); an empty sequence gives IN (), which SQLite accepts and which matches no
            // row.
            query = String.Format(query, String.Join(",", recordStates.Select(rs => ((int)rs).ToString())));
            return _waterconnection.Connection.Query<CorrectiveTask>(query);
        }

        public int UpdateMany(IEnumerable<CorrectiveTask> correctives)
        {
            // runInTransaction makes the batch commit as a whole; the result is the number of rows
            // updated.
            return _waterconnection.Connection.UpdateAll(correctives, runInTransaction: true);
        }

        public int Update(CorrectiveTask corrective)
        {
            return _waterconnection.Connection.Update(corrective);
        }

        public int DeleteMany(IEnumerable<CorrectiveTask> correctives)
        {
            int deleted = 0;
            // Deletes run one by one with no surrounding transaction, and the count each Delete
            // returns is summed, so a failure part way through leaves the earlier rows already
            // removed.
            foreach (var task in correctives)
                deleted += Delete(task);
            return deleted;
        }

        public int Delete(CorrectiveTask corrective)
        {
            return _waterconnection.Connection.Delete(corrective);
        }

        public int AddMany(IEnumerable<CorrectiveTask> correctives)
        {
            // Inserts every task inside one transaction and returns the number of rows added.
            return _waterconnection.Connection.InsertAll(correctives, runInTransaction: true);
        }

        public int Add(CorrectiveTask corrective)
        {
            return _waterconnection.Connection.Insert(corrective);
        }
    }
}
