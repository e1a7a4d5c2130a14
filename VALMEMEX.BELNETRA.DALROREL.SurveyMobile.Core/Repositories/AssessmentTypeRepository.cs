/*
 * Reads and writes AssessmentType rows through the connection held by the injected manager, and
 * creates the table when the repository is built so later queries have a table to hit. Insert,
 * update and delete calls go straight to SQLite-net and return its affected-row counts. Queries
 * over id lists are built by formatting the ids into the SQL text, while single ids are passed as
 * bound arguments. Most list queries sort by the quoted "Order" column, grouped first by ModuleId
 * when several modules can appear.
 */
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    /// <summary>
    /// Repository over AssessmentType, including the parent/child and module groupings used to
    /// order them.
    /// </summary>
    public class AssessmentTypeRepository : IAssessmentTypeRepository
    {
        /// <summary>
        /// Every method reads Connection from this manager at call time rather than keeping its own
        /// connection.
        /// </summary>
        private IWaterSQLiteConnectionManager _waterconnection;

        public AssessmentTypeRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // Creating the table here means a fresh database can be queried at once without a
            // separate setup step.
            _waterconnection.Connection.CreateTable<AssessmentType>();
        }

        public int AddAssessmentType(AssessmentType AssessmentType)
        {
            return _waterconnection.Connection.Insert(AssessmentType);
        }

        public int AddAssessmentTypes(IEnumerable<AssessmentType> assessmentTypes)
        {
            return _waterconnection.Connection.InsertAll(assessmentTypes);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<AssessmentType>();
        }

        /// <summary>
        /// Rows are deleted one by one outside a transaction, so a failure part way leaves the
        /// earlier rows already removed; an empty sequence returns 0.
        /// </summary>
        public int DeleteMany(IEnumerable<AssessmentType> assessmentTypes)
        {
            var result = 0;
            foreach (var assessmentType in assessmentTypes)
            {
                result += DeleteAssessmentType(assessmentType);
            }

            return result;
        }

        public int DeleteAssessmentType(AssessmentType assessmentType)
        {
            return _waterconnection.Connection.Delete(assessmentType);
        }

        public IList<AssessmentType> GetAll()
        {
            // Rows with the same Order value come back in no defined order relative to each other.
            return _waterconnection
                .Connection.Table<AssessmentType>().OrderBy(at => at.Order)
                .ToList();
        }

        public IList<AssessmentType> GetAllByIds(IEnumerable<int> ids)
        {
            var result = new List<AssessmentType>(0);
            // An empty id list returns an empty list without querying, since "IN ()" is not valid
            // SQL.
            if (ids.Count() > 0)
            {
                // For ids 4 and 7 this becomes "WHERE Id IN (4,7)"; Order is quoted because it is
                // an SQL keyword.
                var query = string.Format("SELECT * FROM AssessmentType WHERE Id IN ({0}) ORDER BY ModuleId, \"Order\"", string.Join(",", ids));
                result = _waterconnection.Connection.Query<AssessmentType>(query).ToList();
            }

            return result;
        }

        public IList<AssessmentType> GetAllByModuleId(int moduleId)
        {
            return _waterconnection.Connection.Query<AssessmentType>("SELECT * FROM AssessmentType WHERE ModuleId = ? ORDER BY \"Order\"", moduleId);
        }

        public List<AssessmentType> GetAllByModuleIds(IEnumerable<int> moduleIds)
        {
            var result = new List<AssessmentType>(0);
            // The guard matches GetAllByIds; Count() and string.Join each walk the sequence, so a
            // lazily built sequence is enumerated twice.
            if (moduleIds.Count() > 0)
            {
                var query = string.Format("SELECT * FROM AssessmentType WHERE ModuleId IN ({0}) ORDER BY ModuleId, \"Order\"", string.Join(",", moduleIds));
                result = _waterconnection.Connection.Query<AssessmentType>(query).ToList();
            }

            return result;
        }

        public IList<AssessmentType> GetAllForAssetTypeId(int assetTypeId)
        {
            // For question type 9 the parent's name is shown instead of the type's own. The left
            // join on parent keeps types with no matching parent row, and only the listed columns
            // are filled on the returned objects.
            const string query =
                @"SELECT at.Id
                            , at.ModuleId 
                            , at.ParentId
                            , CASE WHEN at.QuestionTypeId = 9 Then parent.Name ELSE at.Name END Name
                            , at.""Order""
                            , at.QuestionTypeId
                            , at.DefaultText
                            , at.LastUpdated
                        FROM AssessmentType at 
                            JOIN AssessmentTypeAssetTypeAssign atata ON atata.AssessmentTypeId = at.Id
                            LEFT JOIN AssessmentType parent ON parent.Id = at.ParentId
                        WHERE atata.AssetTypeId = ?";

            // There is no ORDER BY, and a type linked more than once to the same asset type
            // appears once per link row.
            return _waterconnection.Connection.Query<AssessmentType>(query, assetTypeId).ToList();
        }

        public List<AssessmentType> GetAllByModuleIdsAndQuestionTypeId(IEnumerable<int> moduleIds, IEnumerable<int> questionTypeIds)
        {
            var result = new List<AssessmentType>(0);
            // Only moduleIds is checked for being empty; an empty questionTypeIds still produces
            // "IN ()" and fails.
            if (moduleIds.Count() > 0)
            {
                // For question type ids 9 and module ids 2 and 3, the filter becomes
                // "QuestionTypeId IN (9) AND ModuleId IN (2,3)".
                var query = string.Format("SELECT * FROM AssessmentType WHERE QuestionTypeId IN ({0}) AND ModuleId IN ({1}) ORDER BY ModuleId, \"Order\"", string.Join(",", questionTypeIds), string.Join(",", moduleIds));
                result = _waterconnection.Connection.Query<AssessmentType>(query).ToList();
            }

            return result;
        }
        
        public IList<AssessmentType> GetAllByModuleIdForAssets(int moduleId)
        {
            // A type matches when it or its parent is assigned to an asset type, so one type can
            // come back more than once.
            const string query = @"SELECT at.* 
                        FROM AssessmentType at 
                            JOIN AssessmentTypeAssetTypeAssign atata ON atata.AssessmentTypeId = at.Id OR atata.AssessmentTypeId = at.ParentId     
                        WHERE ModuleId = ?";

            // No ORDER BY is applied, so callers that need the "Order" sequence must sort the
            // result themselves.
            return _waterconnection.Connection.Query<AssessmentType>(query, moduleId);
        }

        public IList<AssessmentType> GetAllByParentId(int parentId)
        {
            // A parent with no children returns an empty list.
            return _waterconnection.Connection
                .Query<AssessmentType>("SELECT * FROM AssessmentType WHERE ParentId = ? ORDER BY \"Order\";", parentId)
                .ToList();
        }

        public AssessmentType GetById(int id)
        {
            // Get throws when no row has this id rather than returning null.
            return _waterconnection.Connection.Get<AssessmentType>(id);
        }

        public int UpdateMany(IEnumerable<AssessmentType> assessmentTypes)
        {
            // Returns the number of rows changed; rows whose primary key matches nothing add 0.
            return _waterconnection.Connection.UpdateAll(assessmentTypes);
        }

        public int UpdateOne(AssessmentType AssessmentType)
        {
            // Matches on the primary key and returns 1 when a row was updated, or 0 when none has
            // that id.
            return _waterconnection.Connection.Update(AssessmentType);
        }
    }
}
