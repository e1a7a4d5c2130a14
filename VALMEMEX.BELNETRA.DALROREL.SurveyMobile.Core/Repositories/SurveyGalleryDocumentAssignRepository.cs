/*
 * Stores and reads SurveyGalleryDocumentAssign rows, which are the links that DocumentRepository's
 * gallery query joins on to tie documents to a survey. The constructor creates the table if it is
 * absent. Writes forward to the connection and return affected-row counts, and reads fetch all
 * rows, the rows of one survey, the rows in given record states or a single row by Guid.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class SurveyGalleryDocumentAssignRepository : ISurveyGalleryDocumentAssignRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public SurveyGalleryDocumentAssignRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // Ensures the table exists before any insert or query runs against it.
            _waterconnection.Connection.CreateTable<SurveyGalleryDocumentAssign>();
        }

        public int Add(SurveyGalleryDocumentAssign assign)
        {
            return _waterconnection.Connection.Insert(assign);
        }

        public int AddMany(IEnumerable<SurveyGalleryDocumentAssign> assigns)
        {
            // Inserts the whole batch in one transaction by default; a failure rolls back every
            // row in it.
            return _waterconnection.Connection.InsertAll(assigns);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<SurveyGalleryDocumentAssign>();
        }

        public int DeleteMany(IEnumerable<SurveyGalleryDocumentAssign> assigns)
        {
            int result = 0;
            // Each link is deleted separately by primary key and the counts are summed, so an
            // empty sequence returns 0.
            foreach (var d in assigns)
            {
                result += Delete(d);
            }
            return result;
        }

        public int Delete(SurveyGalleryDocumentAssign assign)
        {
            return _waterconnection.Connection.Delete(assign);
        }

        public SurveyGalleryDocumentAssign GetByGuid(Guid guid)
        {
            // Throws when no link has this primary key.
            return _waterconnection.Connection.Get<SurveyGalleryDocumentAssign>(guid);
        }

        public IList<SurveyGalleryDocumentAssign> GetAll()
        {
            return _waterconnection.Connection.Table<SurveyGalleryDocumentAssign>().ToList();
        }

        public List<SurveyGalleryDocumentAssign> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            string strQ = @"SELECT * 
                        FROM [SurveyGalleryDocumentAssign]
                        WHERE RecordStateId IN ({0});";

            // Record states are written as integers, for example "IN (2,3)"; an empty sequence
            // matches no rows.
            strQ = string.Format(strQ, string.Join(",", recordStates.Select(rs => ((int)rs).ToString())));

            return _waterconnection.Connection.Query<SurveyGalleryDocumentAssign>(strQ);
        }

        public IList<SurveyGalleryDocumentAssign> GetAllBySurveyId(int surveyId)
        {
            // Unlike the gallery query in DocumentRepository, this applies no record-state filter,
            // so it returns links in every state.
            return _waterconnection.Connection.Query<SurveyGalleryDocumentAssign>("SELECT * FROM [SurveyGalleryDocumentAssign] WHERE SurveyId = ?", surveyId);
        }

        public int Update(SurveyGalleryDocumentAssign assign)
        {
            return _waterconnection.Connection.Update(assign);

        }

        public int UpdateMany(IEnumerable<SurveyGalleryDocumentAssign> assigns)
        {
            // Updates each link by primary key, by default in one transaction, and returns the
            // number of rows updated.
            return _waterconnection.Connection.UpdateAll(assigns);
        }
    }
}
