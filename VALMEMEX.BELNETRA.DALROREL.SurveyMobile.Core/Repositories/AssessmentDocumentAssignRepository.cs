using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    /// <summary>
    /// Class for AssessmentDocumentAssign 
    /// </summary>
    /// <seealso cref="VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories.IAssessmentDocumentAssignRepository" />
    public class AssessmentDocumentAssignRepository : IAssessmentDocumentAssignRepository
    {
        // The connection manager for the sqlite connection
        private IWaterSQLiteConnectionManager _waterconnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssessmentDocumentAssignRepository"/> class.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public AssessmentDocumentAssignRepository(IWaterSQLiteConnectionManager connection)
        {
            //setup the connection
            _waterconnection = connection;
            // if the table does not exist, create it
            _waterconnection.Connection.CreateTable<AssessmentDocumentAssign>();
        }

        /// <summary>
        /// Adds the specified assignment.
        /// </summary>
        /// <param name="assign">The assignment.</param>
        /// <returns></returns>
        public int Add(AssessmentDocumentAssign assign)
        {
            // The return value is the count of inserted rows, not a generated key.
            return _waterconnection.Connection.Insert(assign);
        }

        /// <summary>
        /// Adds the many.
        /// </summary>
        /// <param name="assigns">The assigns.</param>
        /// <returns></returns>
        public int AddMany(IEnumerable<AssessmentDocumentAssign> assigns)
        {
            // The inserts run in one transaction, so a single failure leaves none of the rows
            // added.
            return _waterconnection.Connection.InsertAll(assigns,true);
        }

        /// <summary>
        /// Deletes all.
        /// </summary>
        /// <returns></returns>
        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<AssessmentDocumentAssign>();
        }

        /// <summary>
        /// Deletes many.
        /// </summary>
        /// <param name="assigns">The assigns.</param>
        /// <returns></returns>
        public int DeleteMany(IEnumerable<AssessmentDocumentAssign> assigns)
        {
            // Each delete runs on its own with no shared transaction. A failure partway through
            // leaves the earlier deletes in effect.
            var result = 0;
            foreach (var assign in assigns)
            {
                result += Delete(assign);
            }
            return result;
        }

        /// <summary>
        /// Deletes the specified assign.
        /// </summary>
        /// <param name="assign">The assign.</param>
        /// <returns></returns>
        public int Delete(AssessmentDocumentAssign assign)
        {
            // The row is matched by the primary key of the passed object, and the result is 0 if
            // no row matches.
            return _waterconnection.Connection.Delete(assign);
        }

        /// <summary>
        /// Gets the by unique identifier.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        public AssessmentDocumentAssign GetByGuid(Guid guid)
        {
            // Get throws when no row has this key, unlike the query-based lookups in this class,
            // which return null.
            return _waterconnection.Connection.Get<AssessmentDocumentAssign>(guid);
        }

        /// <summary>
        /// Gets the by assessment unique identifier.
        /// </summary>
        /// <param name="assessmentGuid">The assessment unique identifier.</param>
        /// <returns></returns>
        public List<AssessmentDocumentAssign> GetByAssessmentGuid(Guid assessmentGuid)
        {
            // Rows with RecordStateId 4 are left out; GetByDocumentGuid below does not filter them
            // out.
            string ignoreDeleted =
                    @"SELECT * 
                        FROM AssessmentDocumentAssign
                        WHERE AssessmentGuid = ? AND RecordStateId <> 4;";

            return _waterconnection.Connection.Query<AssessmentDocumentAssign>(ignoreDeleted, assessmentGuid);
        }

        /// <summary>
        /// Gets the by failure unique identifier.
        /// </summary>
        /// <param name="failureGuid">The failure unique identifier.</param>
        /// <returns></returns>
        public List<AssessmentDocumentAssign> GetByFailureGuid(Guid failureGuid)
        {
            // As with the assessment lookup, rows with RecordStateId 4 are skipped.
            string ignoreDeleted =
                    @"SELECT * 
                        FROM AssessmentDocumentAssign
                        WHERE FailureGuid = ? AND RecordStateId <> 4;";

            return _waterconnection.Connection.Query<AssessmentDocumentAssign>(ignoreDeleted, failureGuid);
        }

        /// <summary>
        /// Gets the by document unique identifier.
        /// </summary>
        /// <param name="docGuid">The document unique identifier.</param>
        /// <returns></returns>
        public AssessmentDocumentAssign GetByDocumentGuid(Guid docGuid)
        {
            // This has no record-state filter, so a row in state 4 can still be returned.
            string byDocGuid =
                    @"SELECT * 
                        FROM AssessmentDocumentAssign
                        WHERE DocumentGuid = ?;";

            // Only the first match is returned, and null when nothing matches.
            return _waterconnection.Connection.Query<AssessmentDocumentAssign>(byDocGuid, docGuid).FirstOrDefault();
        }

        /// <summary>
        /// Gets all by survey identifier.
        /// </summary>
        /// <param name="surveyId">The survey identifier.</param>
        /// <returns></returns>
        public List<AssessmentDocumentAssign> GetBySurveyId(int surveyId)
        {
            //All of the assessment documents for the survey
            string assessDocs =
                    @"SELECT ada.* 
                        FROM AssessmentDocumentAssign ada
                        INNER JOIN Assessment ass ON ada.AssessmentGuid = ass.Guid
                        WHERE ass.SurveyId = ?;";

            // First set: links attached directly to assessments of the survey.
            var docs = _waterconnection.Connection.Query<AssessmentDocumentAssign>(assessDocs, surveyId);

            // generate a select to get the ids of the failures for the assessments of the survey
            // we'll then pull the failure documents for the survey 
            //  based on the failure guids that we get from this
            assessDocs =
                    @"SELECT ada.* 
                        FROM AssessmentDocumentAssign ada
                        INNER JOIN Failure fal ON ada.FailureGuid = fal.Guid
                        INNER JOIN Assessment ass ON fal.AssessmentGuid = ass.Guid
                        WHERE ass.SurveyId = ?;";

            // Second set: links attached to failures whose assessment belongs to the survey. A row
            // with both an AssessmentGuid and a FailureGuid that match would appear in both sets,
            // because the two lists are simply joined with no removal of duplicates.
            var failureDocIds = _waterconnection.Connection.Query<AssessmentDocumentAssign>(assessDocs, surveyId);
            // Assessment documents come first in the result, followed by failure documents.
            docs.AddRange(failureDocIds);

            return docs;
        }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns></returns>
        public IList<AssessmentDocumentAssign> GetAll()
        {
            return _waterconnection.Connection.Table<AssessmentDocumentAssign>().ToList();
        }

        /// <summary>
        /// Gets all by record states.
        /// </summary>
        /// <param name="recordStates">The record states.</param>
        /// <returns></returns>
        public List<AssessmentDocumentAssign> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            //create the query to get the records
            string sqlStatement =
                        @"SELECT * 
                        FROM AssessmentDocumentAssign
                        WHERE RecordStateId IN ({0});";

            // The record states are inlined as integers. An empty sequence yields an empty IN list
            // and no rows.
            sqlStatement = string.Format(sqlStatement, string.Join(",", recordStates.Select(rs => ((int)rs).ToString())));

            return _waterconnection.Connection.Query<AssessmentDocumentAssign>(sqlStatement);
        }

        /// <summary>
        /// Updates the specified assign.
        /// </summary>
        /// <param name="assign">The assign.</param>
        /// <returns></returns>
        public int Update(AssessmentDocumentAssign assign)
        {
            // Returns the count of rows updated, and 0 when the primary key is not found.
            return _waterconnection.Connection.Update(assign);
        }

        // Updates many AssessmentDocuemntAssign
        // assigns The assets to be updated.</param>
        // returns>count of records saved</returns>
        public int UpdateMany(IEnumerable<AssessmentDocumentAssign> assigns)
        {
            // All updates are committed as one transaction.
            return _waterconnection.Connection.UpdateAll(assigns, true);
        }

    }
}
