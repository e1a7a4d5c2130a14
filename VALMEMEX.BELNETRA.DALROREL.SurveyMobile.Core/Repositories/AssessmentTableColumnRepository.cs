/*
 * Stores and reads assessment table column definitions in a SQLite table through the connection
 * held by the injected connection manager. The constructor makes sure the table exists, and after
 * that each method is a single call on that same connection. The exception is the multi-row
 * delete, which calls the single-row delete once per item. Both list reads return columns sorted
 * by their Order value.
 */
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class AssessmentTableColumnRepository : IAssessmentTableColumnRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public AssessmentTableColumnRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // Creating the table here means every later insert, query or delete on this repository
            // finds the AssessmentTableColumn table in place.
            _waterconnection.Connection.CreateTable<AssessmentTableColumn>();
        }

        public int AddAssessmentTableColumn(AssessmentTableColumn assessmentTableColumn)
        {
            return _waterconnection.Connection.Insert(assessmentTableColumn);
        }

        public int AddAssessmentTableColumns(IEnumerable<AssessmentTableColumn> assessmentTableColumns)
        {
            return _waterconnection.Connection.InsertAll(assessmentTableColumns);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<AssessmentTableColumn>();
        }

        public int DeleteMany(IEnumerable<AssessmentTableColumn> assessmentTableColumns)
        {
            var result = 0;
            // Each item is deleted as its own statement, with no enclosing transaction, and the
            // result is the sum of the per-row counts; an empty sequence returns 0.
            foreach (var assessmentTableColumn in assessmentTableColumns)
            {
                result += DeleteAssessmentTableColumn(assessmentTableColumn);
            }

            return result;
        }

        public int DeleteAssessmentTableColumn(AssessmentTableColumn assessmentTableColumn)
        {
            return _waterconnection.Connection.Delete(assessmentTableColumn);
        }

        public AssessmentTableColumn GetById(int id)
        {
            return _waterconnection.Connection.Get<AssessmentTableColumn>(id);
        }

        public List<AssessmentTableColumn> GetAll()
        {
            // Sorting on Order lets callers lay out the columns in display sequence without
            // sorting them again.
            return _waterconnection.Connection.Table<AssessmentTableColumn>()
                .OrderBy(at => at.Order)
                .ToList();
        }

        public List<AssessmentTableColumn> GetAllByAssessmentTypeIds(IEnumerable<int> assessmentTypeIds)
        {
            // The ids are joined straight into the IN list, so ids 3 and 7 give "IN (3,7)". Order
            // is quoted because it is an SQL keyword.
            var query = string.Format("SELECT * FROM AssessmentTableColumn WHERE AssessmentTypeId IN ({0}) ORDER BY \"Order\";", string.Join(",", assessmentTypeIds));
            return _waterconnection.Connection.Query<AssessmentTableColumn>(query);
        }

        public int UpdateMany(IEnumerable<AssessmentTableColumn> AssessmentTableColumns)
        {
            return _waterconnection.Connection.UpdateAll(AssessmentTableColumns);
        }

        public int UpdateOne(AssessmentTableColumn AssessmentTableColumn)
        {
            return _waterconnection.Connection.Update(AssessmentTableColumn);
        }
    }
}
