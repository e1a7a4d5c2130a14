using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{

    // The repository for the Assessment entity.
    public class AssessmentRepository : IAssessmentRepository
    {
        //<seealso cref="VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories.IAssessmentRepository" />
        // Private member variable reference for sql connection
        private IWaterSQLiteConnectionManager _waterconnection;

        /// <summary>
        /// Used to look up each assessment's type when an asset moves.
        /// </summary>
        private IAssessmentTypeRepository _assessmentTypeRep;


        // Construct 
        // Creates a repository.
        // param name="connection">The connection.</param>
        public AssessmentRepository(IWaterSQLiteConnectionManager connection, IAssessmentTypeRepository assessmentTypeRep)
        {
            _waterconnection = connection;

            //creates the table is one does not exist yet
            _waterconnection.Connection.CreateTable<Assessment>();

            // The Assessment table is created before the type repository is stored. Only the
            // connection is needed for that step.
            _assessmentTypeRep = assessmentTypeRep;
        }

        // Adds the assesment.
        // Assessment The assessment.</param>
        // returns>count inserted</returns>
        public int AddAssessment(Assessment Assessment)
        {
            //insert the record
            return _waterconnection.Connection.Insert(Assessment);
        }

        // Adds a list of assessments
        // assessments The assessments to add.</param>
        // returns>count of records saved</returns>
        public int AddAssessments(IEnumerable<Assessment> Assessments)
        {
            //insert the records
            return _waterconnection.Connection.InsertAll(Assessments, true);
        }

        // Deletes all the Assessments.
        // returns>count of records deleted</returns>
        public int DeleteAll()
        {
            // This clears every assessment for all surveys.
            return _waterconnection.Connection.DeleteAll<Assessment>();
        }

        // Deletes the Assessment.
        // Assessment The assessment.</param>
        // returns>count of records deleted</returns>
        public int DeleteAssessment(Assessment Assessment)
        {
            return _waterconnection.Connection.Delete(Assessment);
        }

        // Deletes a collection of Assessments.
        // returns>count of records deleted</returns>
        public int DeleteMany(IEnumerable<Assessment> Assessments)
        {
            var countDeleted = 0;
            foreach (var a in Assessments)
            {
                // Each delete commits on its own. A failure partway through keeps the rows already
                // removed.
                countDeleted += _waterconnection.Connection.Delete(a);
            }

            return countDeleted;
        }

        // Gets all the Assessments.
        // returns>Returned List</returns>
        public IList<Assessment> GetAll()
        {
            // Rows are ordered by Guid, so the order is stable but not meaningful.
            return _waterconnection.Connection.Table<Assessment>().OrderBy(a => a.Guid).ToList();
        }

        /// <summary>
        /// Gets all assessments by Assessment Type identifier.
        /// </summary>
        /// <param name="assessmentTypeId">The Assessment Type identifier.</param>
        /// <returns></returns>
        public IList<Assessment> GetAllByAssessmentTypedId(int assessmentTypeId)
        {
            return _waterconnection.Connection.Query<Assessment>(@"SELECT * FROM Assessment WHERE AssessmentTypeId = ?",
                assessmentTypeId);
        }

        /// <summary>
        /// Gets all assessments by survey identifier.
        /// </summary>
        /// <param name="surveyID">The survey identifier.</param>
        /// <returns></returns>
        public IList<Assessment> GetAllByAssessmentSurveyId(int surveyID)
        {
            return _waterconnection.Connection.Query<Assessment>(@"SELECT * FROM Assessment WHERE SurveyId = ?",
                surveyID);
        }

        // Gets all assessments by Assessment Type Id and Survey Id</summary>
        // assessment Type Id</param>
        // survey Id</param>
        public IList<Assessment> GetAllByAssessmentTypedIdsAndSurveyId(IEnumerable<int> assessmentTypeIds, int surveyId)
        {
            /*I'd like to pass an int list but got the following error when trying.'Cannot iterate over a generic System.Collections.Generic.List`1'*/
            string sqlStatement =
                    @"SELECT a.* 
                        FROM Assessment a 
                        WHERE AssessmentTypeId IN ({0})
                            AND SurveyId = ?;";
            // The type ids are formatted into the statement text. An empty sequence produces "IN
            // ()" and matches nothing. Only SurveyId is bound as a parameter.
            sqlStatement = String.Format(sqlStatement, string.Join<int>(",", assessmentTypeIds));
            return _waterconnection.Connection.Query<Assessment>(sqlStatement, surveyId);
        }

        // Gets all assessments by Assessment Type Ids, Survey Id and location.
        /// <param name="locationGuid">The location unique identifier.</param>
        /// <returns></returns>
        public IList<Assessment> GetAllByAssessmentTypedIdsAndSurveyId(IEnumerable<int> assessmentTypeIds, int surveyId, Guid locationGuid)
        {
            /*I'd like to pass an int list but got the following error when trying.'Cannot iterate over a generic System.Collections.Generic.List`1'*/
            string sqlStatement =
                    @"SELECT a.* 
                        FROM Assessment a 
                        WHERE AssessmentTypeId IN ({0})
                            AND SurveyId = ? AND LocationGuid = '{1}';";
            // The location Guid is written in quotes as its default string form. It only matches
            // rows stored in that same text form.
            sqlStatement = String.Format(sqlStatement, string.Join<int>(",", assessmentTypeIds), locationGuid.ToString());
            return _waterconnection.Connection.Query<Assessment>(sqlStatement, surveyId);
        }

        // Gets all heading assessments by Survey Id
        // survey Id</param>
        public IList<Assessment> GetAllHeadingsBySurveyId(int surveyId)
        {
            // LEFT JOIN keeps headings that have no matching location, leaving LocationName null
            // for them. QuestionTypeId 0 selects headings, and they come back in the order of
            // their assessment type.
            string sqlStatement = 
                @"SELECT a.*, l.Name as LocationName
                        FROM Assessment a 
                        LEFT JOIN Location l ON l.Guid = a.LocationGuid
                        INNER JOIN AssessmentType at ON a.AssessmentTypeId = at.Id
                        WHERE 
                            a.SurveyId = ?
                            AND at.QuestionTypeId = 0
                        ORDER BY at.[Order];";

            // LocationName has to map to a property of Assessment for the joined name to be filled
            // in.
            return _waterconnection.Connection.Query<Assessment>(sqlStatement, surveyId);
        }

        // Gets all assessments by Assessment Type Ids, Instance and Survey Id
        /// <returns></returns>
        public IList<Assessment> GetAllByAssessmentTypedIdsInstanceAndSurveyId(IEnumerable<int> assessmentTypeIds, int instance, int surveyId)
        {
            /*I'd like to pass an int list but got the following error when trying.'Cannot iterate over a generic System.Collections.Generic.List`1'*/
            string sqlStatement =
                    @"SELECT a.* 
                        FROM Assessment a 
                        WHERE AssessmentTypeId IN ({0})
                            AND Instance = ?
                            AND SurveyId = ?;";
            // The placeholders are filled in order: instance first, then surveyId.
            sqlStatement = String.Format(sqlStatement, string.Join<int>(",", assessmentTypeIds));
            return _waterconnection.Connection.Query<Assessment>(sqlStatement, instance, surveyId);
        }

        // Gets the count of assessments under the heading for its location and survey.
        /// <returns></returns>
        public int GetAllAssessmentCountByLocationAndSurvey(Assessment heading)
        {
            //create the query to get the records
            string sqlStatement =
                            $@"SELECT * FROM Assessment A JOIN AssessmentType AT ON AT.ID = A.AssessmentTypeId WHERE A.SurveyId = {heading.SurveyId} AND A.LocationGuid = '{heading.LocationGuid.ToString()}' AND AT.ParentId = {heading.AssessmentTypeId} AND AT.QuestionTypeId <> 5;";
            // The count is taken in memory after every matching row is loaded. Children with
            // QuestionTypeId 5 are not counted.
            return _waterconnection.Connection.Query<Assessment>(sqlStatement).ToList().Count;
        }

        // Gets the count of unanswered assessments under the heading for its location and survey.
        /// <returns></returns>
        public int GetUnAnsweredAssessmentCountByLocationAndSurvey(Assessment heading)
        {
            // Create the query to get the Assessments that have not been answered when the survey was closed.
            // Question types with defauls, documents, multi-choices, headings, instructions, geo-mark and multi-text are not required.
            // Question type security check is required.
            string sqlStatement = $@"SELECT * FROM Assessment A JOIN AssessmentType AT ON AT.ID = A.AssessmentTypeId WHERE A.SurveyId = {heading.SurveyId} AND A.LocationGuid = '{heading.LocationGuid.ToString()}' AND AT.ParentId = {heading.AssessmentTypeId}"
                 + " AND ( ( AT.QuestionTypeId > 2 AND AT.QuestionTypeId <> 5 AND AT.QuestionTypeId <> 10 AND AT.QuestionTypeId <> 12 AND AT.QuestionTypeId <> 13 AND A.ResultCode = -2 ) OR ( A.RecordStateId = -3 AND AT.QuestionTypeId > 0 AND AT.QuestionTypeId <> 2) OR ( (AT.QuestionTypeId = 12 OR AT.QuestionTypeId = 13) AND A.ResultCode IN(0, 1, 2, 4, 8, 16, 32, 64, 128, 256, 512) ) OR ( (AT.QuestionTypeId = 10) AND (AT.DefaultText = a.Comments OR A.Comments = '')) )";
            // A child counts as unanswered when any one of four tests matches. The first is an
            // ordinary question type with ResultCode -2. The second is RecordStateId -3 on a type
            // other than 0 or 2. The third is type 12 or 13 whose ResultCode is 0 or a single
            // power of two up to 512. The fourth is type 10 whose comment is empty or still equals
            // the default text.
            return _waterconnection.Connection.Query<Assessment>(sqlStatement).ToList().Count;
        }

        // Gets all assessments assigned to the asset by record states.
        /// <returns></returns>
        public IList<Assessment> GetAllByAssetGuidAndRecordStates(Guid assetGuid, IEnumerable<RecordState> recordStates)
        {
            // Only assessments linked through AssetAssessmentAssign are returned.
            string sqlStatement =
                    @"SELECT a.* 
                        FROM Assessment a 
                            JOIN AssetAssessmentAssign aaa ON aaa.AssessmentGuid = a.Guid
                        WHERE aaa.AssetGuid = ? 
                            AND a.RecordStateId IN ({0});";

            // The asset Guid is bound as text, so it must match the string form stored in
            // AssetGuid.
            sqlStatement = String.Format(sqlStatement, string.Join(",", recordStates.Select(rs => ((int)rs).ToString())));
            // Passing the Guid as a string rather than a Guid object decides how it is compared in
            // SQL.
            return _waterconnection.Connection.Query<Assessment>(sqlStatement, assetGuid.ToString());
        }

        // Gets a list of all assessments by record states.
        // recordStates The record states.</param>
        // returns>List of Assessments.</returns>
        public List<Assessment> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            // Record states are inlined as integers, so an empty list returns no rows.
            string sqlStatement =
                    @"SELECT * 
                        FROM Assessment 
                        WHERE RecordStateId IN ({0});";

            sqlStatement = String.Format(sqlStatement, string.Join(",", recordStates.Select(rs => ((int)rs).ToString())));


            return _waterconnection.Connection.Query<Assessment>(sqlStatement);
        }

        // Gets the by unique identifier.
        // returns>Returns Assessment</returns>
        public Assessment GetByGuid(Guid guid, Guid locationGuid)
        {
            //create the query to get the records
            string sqlStatement =
                      @"SELECT * 
                          FROM Assessment
                          WHERE Guid = '{0}' AND LocationGuid = '{1}'";

            // Both Guids are inlined in quotes. A row matches only if its Guid and its
            // LocationGuid both match.
            sqlStatement = String.Format(sqlStatement, guid.ToString(), locationGuid.ToString());

            // Returns null when nothing matches, while the overload below throws in that case.
            return _waterconnection.Connection.Query<Assessment>(sqlStatement).FirstOrDefault();
        }

        // Gets the by unique identifier.
        // returns>Returns Assessment</returns>
        public Assessment GetByGuid(Guid guid)
        {
            // Get throws when no assessment has this Guid.
            return _waterconnection.Connection.Get<Assessment>(guid);
        }

        // Updates many Assessments
        // assessments The assessments to be updated.</param>
        // returns>count of records saved</returns>
        public int UpdateMany(IEnumerable<Assessment> assessments)
        {
            // All updates are committed in a single transaction.
            return _waterconnection.Connection.UpdateAll(assessments, true);
        }

        // Updates the Assessment
        // assessment The assessment to be updated.</param>
        // returns>count of records saved</returns>
        public int UpdateOne(Assessment assessment)
        {
            return _waterconnection.Connection.Update(assessment);
        }

        /// <summary>
        /// Moves the vertical-table assessments of an asset to the asset's current LocationGuid and
        /// returns the number of rows updated. The location is used only for its name.
        /// </summary>
        public int UpdateLocationGuidWhenAssetMoved(Asset asset, Location location)
        {
            // Each assessment is saved separately, so a failure partway through leaves the earlier
            // ones updated.
            var countOfUpdates = 0;

            //get the assessments assigned to the asset that is being moved
            IList<Assessment> assets = GetAllByAssetGuidAndRecordStates(asset.Guid, new List<RecordState>() { RecordState.Draft, RecordState.Clean, RecordState.Dirty, RecordState.New, RecordState.Deleted });
            //foreach asset update the location guid
            foreach (Assessment at in assets)
            {
                // This makes one type lookup per assessment. A missing type would leave
                // assessmentType null and fail the check below.
                AssessmentType assessmentType = _assessmentTypeRep.GetById(at.AssessmentTypeId);

                //only change the vertical tables as these are the only ones tied to asset location
                if (at.LocationGuid != asset.LocationGuid && assessmentType.QuestionType == QuestionType.VerticalTable)
                {
                    //mark the assessment record as dirty if the record has been surveyed should already be dirty.
                    if (at.RecordState != RecordState.New && at.RecordState != RecordState.Deleted)
                    {
                        // New records stay New, so that they are still inserted rather than
                        // updated when data is sent.
                        at.RecordState = RecordState.Dirty;
                    }

                    at.LastUpdated = DateTime.Now;
                    // App.CurrentUser must be set before this runs.
                    at.LastUpdatedByUserId = App.CurrentUser.Id;
                    // The target location comes from asset.LocationGuid, not from the location
                    // parameter.
                    at.LocationGuid = asset.LocationGuid;
                    // ResultText shows the location name, so it follows the move.
                    at.ResultText = location.Name;

                    countOfUpdates += UpdateOne(at);
                }
            }

            return countOfUpdates;
        }
    }
}
