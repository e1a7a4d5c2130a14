/*
 * Keeps the links that say which asset types belong to which assessment type, in a SQLite table
 * reached through the injected connection manager. Most methods are a single connection call.
 * DeleteAndInsertMany replaces the links in one transaction: it clears every existing link for
 * each assessment type that appears in the input, then inserts the new set. It commits only when
 * every step succeeds. On any exception it rolls back and rethrows.
 */
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class AssessmentTypeAssetTypeAssignRepository : IAssessmentTypeAssetTypeAssignRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public AssessmentTypeAssetTypeAssignRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<AssessmentTypeAssetTypeAssign>();
        }

        public int Add(AssessmentTypeAssetTypeAssign assessmentTypeAssetTypeAssign)
        {
            return _waterconnection.Connection.Insert(assessmentTypeAssetTypeAssign);
        }

        public int AddMany(IEnumerable<AssessmentTypeAssetTypeAssign> assessmentTypeAssetTypeAssigns)
        {
            return _waterconnection.Connection.InsertAll(assessmentTypeAssetTypeAssigns);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<AssessmentTypeAssetTypeAssign>();
        }

        public int DeleteByAssessmentTypeId(int assessmentTypeId)
        {
            // The id is passed as a bound parameter, and the method returns the number of link
            // rows removed for that assessment type.
            const string deleteQuery = "DELETE FROM AssessmentTypeAssetTypeAssign WHERE AssessmentTypeId = ?";
            return _waterconnection.Connection.Execute(deleteQuery, assessmentTypeId);
        }

        public int DeleteMany(IEnumerable<AssessmentTypeAssetTypeAssign> assessmentTypeAssetTypeAssigns)
        {
            var result = 0;
            foreach (var assessmentTypeAssetTypeAssign in assessmentTypeAssetTypeAssigns)
            {
                result += Delete(assessmentTypeAssetTypeAssign);
            }

            return result;
        }

        public int Delete(AssessmentTypeAssetTypeAssign assessmentTypeAssetTypeAssign)
        {
            return _waterconnection.Connection.Delete(assessmentTypeAssetTypeAssign);
        }

        public AssessmentTypeAssetTypeAssign GetById(int id)
        {
            return _waterconnection.Connection.Get<AssessmentTypeAssetTypeAssign>(id);
        }

        public IList<AssessmentTypeAssetTypeAssign> GetAll()
        {
            return _waterconnection.Connection.Table<AssessmentTypeAssetTypeAssign>().ToList();
        }

        public IList<AssessmentTypeAssetTypeAssign> GetAllForAssessmentTypes(
            IEnumerable<AssessmentType> assessmentTypes)
        {
            const string query =
                @"SELECT a.* 
                        FROM AssessmentTypeAssetTypeAssign a 
                        WHERE AssessmentTypeId IN ({0});";

            // The ids of the given types are joined into the IN list. Types with ids 2 and 5 give
            // "IN (2,5)".
            return _waterconnection.Connection.Query<AssessmentTypeAssetTypeAssign>(string.Format(query, string.Join(",", assessmentTypes.Select(at => at.Id).ToList())));
        }

        public int Update(AssessmentTypeAssetTypeAssign assessmentTypeAssetTypeAssign)
        {
            return _waterconnection.Connection.Update(assessmentTypeAssetTypeAssign);
        }

        public void DeleteAndInsertMany(IEnumerable<AssessmentTypeAssetTypeAssign> assigns)
        {
            try
            {
                // The deletes and the inserts share one transaction, so a failure part way through
                // leaves the earlier links as they were.
                _waterconnection.Connection.BeginTransaction();

                // Distinct makes the delete run once for each assessment type, however many links
                // in the input carry that type. Types that do not appear in the input keep their
                // links.
                foreach (var assessmentTypeId in assigns.Select(assign => assign.AssessmentTypeId).Distinct())
                {
                    DeleteByAssessmentTypeId(assessmentTypeId);
                }

                // The insert runs after all the deletes, so new links are never removed by a
                // delete for their own type.
                AddMany(assigns);
                _waterconnection.Connection.Commit();
            }
            catch (SQLiteException ex)
            {
                // On an SQLite error the transaction is rolled back and the error is rethrown to
                // the caller.
                Cirrious.CrossCore.Mvx.Trace(ex.Message, null);
                _waterconnection.Connection.Rollback();
                throw;
            }
            catch (System.Exception e)
            {
                // For any other exception the transaction is rolled back first and the message is
                // traced with the input collection. The exception is then rethrown, so the caller
                // still sees the failure.
                _waterconnection.Connection.Rollback();
                Cirrious.CrossCore.Mvx.Trace(e.Message, assigns);
                throw;
            }
        }

        public int UpdateMany(IEnumerable<AssessmentTypeAssetTypeAssign> assessmentTypeAssetTypeAssigns)
        {
            return _waterconnection.Connection.UpdateAll(assessmentTypeAssetTypeAssigns);
        }
    }
}
