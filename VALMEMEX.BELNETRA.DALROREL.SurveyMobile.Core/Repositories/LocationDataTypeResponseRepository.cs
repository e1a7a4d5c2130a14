/*
 * Stores LocationDataTypeResponse rows in the local SQLite database and creates their table in the
 * constructor, which the response query in LocationDataRepository also depends on. Besides bulk
 * insert, update, delete and read-all, it reports the newest LastUpdated value held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class LocationDataTypeResponseRepository : ILocationDataTypeResponseRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;
        #region constructors

        public LocationDataTypeResponseRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<LocationDataTypeResponse>();
        }
        #endregion constructors

        public DateTime GetLocationDataTypeResponseMaxLastUpdate()
        {
            // Sorting in descending order and taking one row gives the row with the latest
            // LastUpdated. An empty table returns a fixed early date instead of null.
            var query = @"SELECT * 
                        FROM LocationDataTypeResponse
                        ORDER BY LastUpdated DESC LIMIT 1;";


            var maxLuDate = _waterconnection.Connection.Query<LocationDataTypeResponse>(query).FirstOrDefault();

            if (maxLuDate == null)
            {
                return new DateTime(2000, 1, 1);
            }
            else
            {
                return maxLuDate.LastUpdated;
            }
        }

        public IList<LocationDataTypeResponse> GetAll()
        {
            return this._waterconnection.Connection.Table<LocationDataTypeResponse>().ToList();
        }

        public int AddMany(IEnumerable<LocationDataTypeResponse> locationDataTypeResponses)
        {
            // The true argument wraps the batch in one transaction, and the result is the count of
            // rows inserted.
            return this._waterconnection.Connection.InsertAll(locationDataTypeResponses, true);
        }

        public int UpdateMany(IEnumerable<LocationDataTypeResponse> locationDataTypeResponses)
        {
            return this._waterconnection.Connection.UpdateAll(locationDataTypeResponses, true);
        }

        public int DeleteAll()
        {
            return this._waterconnection.Connection.DeleteAll<LocationDataTypeResponse>();
        }
    }
}
