/*
 * Stores and reads Document rows in a SQLite database through the sqlite-net connection held by
 * the injected connection manager. The constructor makes sure the Document table exists, and every
 * later call relies on that. Inserts, updates and deletes pass straight to the connection and
 * return its affected-row counts. Reads either filter by a caller-supplied set of record states,
 * or join Document to the assignment tables to find the documents linked to one survey, assessment
 * or failure, keeping only record states 1, 2 and 3.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class DocumentRepository : IDocumentRepository
    {
        /// <summary>
        /// Each query goes through this manager's Connection, so repositories built on the same
        /// manager read and write the same database.
        /// </summary>
        private IWaterSQLiteConnectionManager _waterconnection;

        public DocumentRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // Runs on construction so that the queries below find the table; sqlite-net skips
            // creation when the table already exists.
            _waterconnection.Connection.CreateTable<Document>();
        }
        public int AddDocument(Document Document)
        {
            return _waterconnection.Connection.Insert(Document);
        }

        public int AddDocuments(IEnumerable<Document> documents)
        {
            // By default sqlite-net runs InsertAll in one transaction, so a failing row rolls back
            // the whole batch; the result is the number of rows inserted.
            return _waterconnection.Connection.InsertAll(documents);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<Document>();
        }

        public int DeleteMany(IEnumerable<Document> documents)
        {
            // Each document is deleted by primary key in its own statement and the counts are
            // summed, so an empty sequence returns 0 and a document with no stored row adds 0.
            int result = 0;
            foreach (var d in documents)
            {
                result += DeleteDocument(d);
            }
            return result;
        }

        public int DeleteDocument(Document document)
        {
            return _waterconnection.Connection.Delete(document);
        }

        public IList<Document> GetAll()
        {
            // The OrderBy is translated into SQL, so the database sorts the rows by Name before
            // they are materialised.
            return _waterconnection.Connection.Table<Document>().OrderBy(d => d.Name).ToList();
        }

        public List<Document> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            string strQ = @"SELECT * 
                        FROM [Document] 
                        WHERE RecordStateId IN ({0});";

            // Record states are written into the SQL text as integers rather than bound as
            // parameters. For example, states with values 1 and 3 give "IN (1,3)". An empty
            // sequence gives "IN ()", which SQLite accepts and which matches no row.
            strQ = string.Format(strQ, string.Join(",", recordStates.Select(rs => ((int)rs).ToString())));

            return _waterconnection.Connection.Query<Document>(strQ);
        }

        public IList<Document> GetOnlyAssessmentDocumentsBySurveyId(int surveyId)
        {
            // The inner joins return a document once for each assignment row that links it to an
            // assessment of the survey, so the same document can appear more than once.
            string strQ = @"SELECT d.*
                        FROM Document d
                            JOIN AssessmentDocumentAssign ada ON ada.DocumentGuid = d.Guid
                            JOIN Assessment a ON a.Guid = ada.AssessmentGuid
                        WHERE ada.AssessmentGuid IS NOT NULL AND
                            d.RecordStateId IN(1,2,3) AND
                            a.SurveyId = ?";


            return _waterconnection.Connection.Query<Document>(strQ, surveyId);
        }

        public IList<Document> GetOnlyFailureDocumentsBySurveyId(int surveyId)
        {
            // Failure documents have no direct survey link, so the query walks from the assignment
            // to its failure, then to that failure's assessment, and compares the assessment's
            // SurveyId.
            string strQ = @"SELECT d.*
                        FROM Document d
                            JOIN AssessmentDocumentAssign ada ON ada.DocumentGuid = d.Guid
                            JOIN Failure f ON f.Guid = ada.FailureGuid
                            JOIN Assessment a ON a.Guid = f.AssessmentGuid
                        WHERE ada.FailureGuid IS NOT NULL AND
	                        d.RecordStateId IN (1,2,3) AND
	                        a.SurveyId = ?";

            return _waterconnection.Connection.Query<Document>(strQ, surveyId);
        }


        public IList<Document> GetAllGalleryDocumentsBySurveyId(int surveyId)
        {
            // Gallery documents are tied to the survey directly through
            // SurveyGalleryDocumentAssign.SurveyId, with no assessment in between.
            string strQ = @"SELECT d.*
                        FROM Document d
                            JOIN SurveyGalleryDocumentAssign sgda ON sgda.DocumentGuid = d.Guid
                        WHERE d.RecordStateId IN (1, 2 ,3)
                            AND sgda.SurveyId = ?";

            return _waterconnection.Connection.Query<Document>(strQ, surveyId);
        }


        /// <summary>
        /// The Guid goes in as a parameter object; FindByGuid below passes guid.ToString()
        /// instead, so the two may not match the same stored form.
        /// </summary>
        public List<Document> GetAllDocumentsByAssessmentId(Guid assessmentGuid)
        {
            // No join to Assessment is needed because the assignment row itself carries the
            // assessment Guid being matched.
            string strQ = @"SELECT d.*
                        FROM Document d
                            JOIN AssessmentDocumentAssign ass ON ass.DocumentGuid = d.Guid
                        WHERE d.RecordStateId IN (1, 2 ,3)
                            AND ass.AssessmentGuid = ?";

            return _waterconnection.Connection.Query<Document>(strQ, assessmentGuid);
        }

        public List<Document> GetAllAssessmentDocumentsBySurveyId(int surveyId)
        {
            // Uses the same joins as GetOnlyAssessmentDocumentsBySurveyId but has no IS NOT NULL
            // test; the inner join on Assessment already drops assignment rows whose
            // AssessmentGuid is null.
            string strQ = @"SELECT d.*
                        FROM Document d
                            JOIN AssessmentDocumentAssign ass ON ass.DocumentGuid = d.Guid
                            JOIN Assessment a ON ass.AssessmentGuid = a.Guid
                        WHERE d.RecordStateId IN (1, 2 ,3)
                            AND a.SurveyId = ?";

            return _waterconnection.Connection.Query<Document>(strQ, surveyId);
        }

        public List<Document> GetAllDocumentsByFailureId(Guid failureGuid)
        {
            string strQ = @"SELECT d.*
                        FROM Document d
                            JOIN AssessmentDocumentAssign ass ON ass.DocumentGuid = d.Guid
                        WHERE d.RecordStateId IN (1, 2 ,3)
                            AND ass.FailureGuid = ?";

            return _waterconnection.Connection.Query<Document>(strQ, failureGuid);
        }

        public List<Document> GetAllFailureDocumentsBySurveyId(int surveyId)
        {
            // Follows the same path as GetOnlyFailureDocumentsBySurveyId, going from the
            // assignment to the failure, then to the assessment and its SurveyId.
            string strQ = @"SELECT d.*
                        FROM Document d
                            JOIN AssessmentDocumentAssign ass ON ass.DocumentGuid = d.Guid
                            JOIN Failure fal ON ass.FailureGuid = fal.Guid
                            JOIN Assessment a ON fal.AssessmentGuid = a.Guid
                        WHERE d.RecordStateId IN (1, 2 ,3)
                            AND a.SurveyId = ?";

            return _waterconnection.Connection.Query<Document>(strQ, surveyId);
        }

        public Document GetByGuid(Guid guid)
        {
            // Get looks the row up by primary key and throws when no row matches, whereas
            // FindByGuid returns null instead.
            return _waterconnection.Connection.Get<Document>(guid.ToString());
        }

        public Document FindByGuid(Guid guid)
        {
            // FirstOrDefault yields null when no row has this Guid string.
            return _waterconnection.Connection.Query<Document>("SELECT * FROM [Document] WHERE Guid = ?", guid.ToString()).FirstOrDefault();
        }

        public int UpdateMany(IEnumerable<Document> documents)
        {
            // UpdateAll matches each document by primary key and runs in one transaction by
            // default; the result counts the rows updated.
            return _waterconnection.Connection.UpdateAll(documents);
        }

        public int UpdateOne(Document Document)
        {
            return _waterconnection.Connection.Update(Document);
        }
    }
}
