using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    //  <seealso cref="VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories.ISurveyDataRepository" />
    public class SurveyDataRepository : ISurveyDataRepository
    {
        // Private member variable reference for sql connection
        private IWaterSQLiteConnectionManager _waterconnection;

        // Construct 
        // Creates a repository.
        // param name="connection">The connection.</param>
        public SurveyDataRepository(IWaterSQLiteConnectionManager connection)
        {
            //instaniate the database connection manager
            _waterconnection = connection;

            //creates the table is one does not exist yet
            _waterconnection.Connection.CreateTable<SurveyData>();
        }

        // Gets all SurveyData.
        // returns>Returned List</returns>
        public List<SurveyData> GetAll()
        {
            //create the query to get the records
            return _waterconnection.Connection.Table<SurveyData>().ToList();
        }

        // Gets all SurveyData By RecordStates.
        // recordStates RecordState</param>
        /// <returns>Returned List</returns>
        public List<SurveyData> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            //create the query to get the records
            string sqlStatement =
                        @"SELECT * 
                        FROM SurveyData sd
                        WHERE RecordStateId IN ({0});";

            // Each record state is written into the IN list as its integer value. An empty
            // sequence leaves "IN ()", which the SQLite parser accepts as an empty list, so no
            // rows come back.
            sqlStatement = string.Format(sqlStatement, string.Join(",", recordStates.Select(rs => ((int)rs).ToString())));

            // No parameters are bound because the state values are already part of the statement
            // text.
            return _waterconnection.Connection.Query<SurveyData>(sqlStatement);
        }

        // Gets all SurveyData By SurveyId.
        // surveyId Survey Id</param>
        /// <returns>Returned List</returns>
        public List<SurveyData > GetAllBySurveyId(int surveyId)
        {
            //create the query to get the records
            string sqlStatement =
                        @"SELECT sd.*
                    FROM SurveyData sd
                    INNER JOIN Survey suv ON suv.Id = sd.SurveyId
                    WHERE sd.SurveyId= ?";

            //return the records
            return _waterconnection.Connection.Query<SurveyData>(sqlStatement, surveyId).OrderBy(x => x.Order).ToList();
        }

        // Updates many SurveyData</summary>
        // surveyData SurveyData to be updated.</param>
        // returns>count of records saved</returns>
        public int UpdateMany(IEnumerable<SurveyData> surveyData)
        {
            // The second argument wraps every update in one transaction, so either all rows are
            // written or none are. The count covers only rows whose primary key matched.
            return _waterconnection.Connection.UpdateAll(surveyData, true);
        }

        // Deletes all SurveyData.
        // returns>count of records deleted</returns>
        public int DeleteAll()
        {
            // This removes every SurveyData row but leaves the table in place, so it does not need
            // to be created again.
            return _waterconnection.Connection.DeleteAll<SurveyData>();
        }

        /// <summary>
        /// Gets a list of Survey Data Type Responses
        /// </summary>
        /// <param name="surveyDataTypeId">Survey Data Type Id</param>
        /// <returns>List of survey Data</returns>
        public List<SurveyDataTypeResponse> GetSurveyDataTypeResponses(int surveyDataTypeId)
        {
            //create the query to get the records
            string sqlStatement =
                        @"SELECT sdt.*
                    FROM SurveyDataTypeResponse sdt
                    WHERE sdt.SurveyDataTypeId= ?";

            //return the records
            return _waterconnection.Connection.Query<SurveyDataTypeResponse>(sqlStatement, surveyDataTypeId).OrderBy(x=>x.Order).ToList();
        }
    }
}
