using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    //  <seealso cref="VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories.ISurveyDataTypeResponseRepository" />
    public class SurveyDataTypeResponseRepository : ISurveyDataTypeResponseRepository
    {
        // Private member variable reference for sql connection
        private IWaterSQLiteConnectionManager _waterconnection;

        // Construct 
        // Creates a repository.
        // param name="connection">The connection.</param>
        public SurveyDataTypeResponseRepository(IWaterSQLiteConnectionManager connection)
        {
            //instaniate the database connection manager
            _waterconnection = connection;


            //creates the tables is they do not exist yet
            _waterconnection.Connection.CreateTable<SurveyDataTypeResponse>();
        }

        public DateTime GetSurveyDataTypeResponseMaxLastUpdate()
        {
            //create the query to get the records
            string sqlStatement =
                        @"SELECT * 
                        FROM SurveyDataTypeResponse
                        ORDER BY LastUpdated DESC LIMIT 1;";

            // The query sorts newest first and limits to one row, so at most one record comes
            // back. An empty table gives null here.
            SurveyDataTypeResponse sdtr = _waterconnection.Connection.Query<SurveyDataTypeResponse>(sqlStatement).FirstOrDefault();

            // An empty table has no latest update, so a fixed early date stands in. Any real
            // LastUpdated value will then compare as later than it.
            if (sdtr == null)
            {
                return new DateTime(2000, 1, 1);
            }
            else
            {
                return sdtr.LastUpdated;
            }
        }

        // Gets all SurveyDataTypeResponse.
        // returns>Returned List</returns>
        public IList<SurveyDataTypeResponse> GetAll()
        {
            //create the query to get the records
            return _waterconnection.Connection.Table<SurveyDataTypeResponse>().ToList();
        }

        // Adds many SurveyDataTypeResponse.
        // returns>count of records saved</returns>
        public int AddMany(IEnumerable<SurveyDataTypeResponse> surveyDataTypeResponses)
        {
            // The second argument runs all the inserts in one transaction. A failing row, such as
            // a duplicate key, rolls back the whole batch.
            return _waterconnection.Connection.InsertAll(surveyDataTypeResponses,true);
        }

        // Updates many SurveyDataTypeResponse</summary>
        // surveyDataTypeResponses SurveyDataTypeResponse to be updated.</param>
        // returns>count of records saved</returns>
        public int UpdateMany(IEnumerable<SurveyDataTypeResponse> surveyDataTypeResponses)
        {
            // The updates run in one transaction and are matched by primary key.
            return _waterconnection.Connection.UpdateAll(surveyDataTypeResponses, true);
        }

        // Deletes all SurveyDataTypeResponse.
        // returns>count of records deleted</returns>
        public int DeleteAll()
        {
            // This clears the table but keeps its schema.
            return _waterconnection.Connection.DeleteAll<SurveyDataTypeResponse>();
        }
    }
}
