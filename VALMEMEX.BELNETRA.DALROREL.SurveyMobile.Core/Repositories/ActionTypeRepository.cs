/*
 * Stores ActionType rows in the local SQLite database through the connection held by the injected
 * manager, and reads them back by id, failure type or module. ActionType has no module column, so
 * the module queries reach the module through FailureType and then AssessmentType, and those
 * tables must hold matching rows for any result to appear. The constructor creates the ActionType
 * table, so an instance must exist before any call touches that table.
 */
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class ActionTypeRepository : IActionTypeRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public ActionTypeRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<ActionType>();
        }

        public int Add(ActionType actionType)
        {
            return _waterconnection.Connection.Insert(actionType);
        }

        public int AddMany(IEnumerable<ActionType> actionTypes)
        {
            // The true argument runs every insert in one transaction, so a failure partway through
            // stores none of the batch; the result is the number of rows inserted.
            return _waterconnection.Connection.InsertAll(actionTypes, true);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<ActionType>();
        }

        public int Delete(ActionType actionType)
        {
            return _waterconnection.Connection.Delete(actionType);
        }

        public int DeleteMany(IEnumerable<ActionType> actionTypes)
        {
            int totalDeleted = 0;
            // Rows are deleted one at a time by primary key with no shared transaction, so an
            // exception midway leaves the earlier rows deleted. The sum counts only rows actually
            // removed, so an item that is already gone adds zero.
            foreach (ActionType actionType in actionTypes)
            {
                totalDeleted += Delete(actionType);
            }
            return totalDeleted;
        }

        public IList<ActionType> GetAll()
        {
            return _waterconnection.Connection.Table<ActionType>().ToList();
        }

        public IList<ActionType> GetAllByModuleId(int moduleId)
        {
            var query = @"SELECT DISTINCT act.*
                FROM ActionType act
                INNER JOIN FailureType ft ON act.FailureTypeId = ft.Id
                INNER JOIN AssessmentType at ON at.Id = ft.AssessmentTypeId
                WHERE at.ModuleId = ?
                ORDER BY act.Name";

            return _waterconnection.Connection.Query<ActionType>(query, moduleId);
        }

        public IList<ActionType> GetAllByModuleIds(IEnumerable<int> moduleIds)
        {
            var results = new List<ActionType>(0);

            var query = @"SELECT DISTINCT act.*
                FROM ActionType act
                INNER JOIN FailureType ft ON act.FailureTypeId = ft.Id
                INNER JOIN AssessmentType at ON at.Id = ft.AssessmentTypeId
                WHERE at.ModuleId IN ({0})
                ORDER BY act.Name";

            // An empty sequence returns an empty list without running the query, which would
            // otherwise contain IN (). Otherwise the ids are joined into the SQL text, so {3, 7}
            // gives IN (3,7).
            if (moduleIds.Count() > 0)
            {
                query = string.Format(query, string.Join(",", moduleIds));

                results = _waterconnection.Connection.Query<ActionType>(query).ToList();
            }

            return results;
        }

        public ActionType GetById(int id)
        {
            return _waterconnection.Connection.Get<ActionType>(id);
        }

        public IList<ActionType> GetAllByFailureTypeId(int failureTypeId)
        {
            var query = @"SELECT act.*
                FROM ActionType act
                WHERE act.FailureTypeId = ?
                ORDER BY act.Name";

            return _waterconnection.Connection.Query<ActionType>(query, failureTypeId);
        }

        public int UpdateMany(IEnumerable<ActionType> actionTypes)
        {
            return _waterconnection.Connection.UpdateAll(actionTypes, true);
        }

        public int Update(ActionType actionType)
        {
            return _waterconnection.Connection.Update(actionType);
        }
    }
}
