using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    /// <summary>
    /// Repository for the links between locations and surveys.
    /// </summary>
    public class LocationSurveyRepository : ILocationSurveyRepository
    {
        IWaterSQLiteConnectionManager _waterconnection;

        public LocationSurveyRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<LocationSurvey>();
        }


        /// <summary>
        /// Builds a single LocationSurvey link and inserts it. Returns the number of rows inserted.
        /// </summary>
        public int Add(int locationId, int surveyId, Guid locationGuid)
        {
            return Add(new LocationSurvey() { LocationId = locationId, SurveyId = surveyId, Guid = locationGuid });
        }

        /// <param name="locationSurvey">Locationsurvey object to add</param>
        /// <returns>The number of Locationsurveys affected</returns>
        public int Add(LocationSurvey locationSurvey)
        {
            return _waterconnection.Connection.Insert(locationSurvey);
        }

        /// <summary>
        /// Adds a collection of Locationsurveys
        /// </summary>
        /// <param name="locationSurveys">A collection of Locationsurvey objects to add</param>
        /// <returns>The number of Locationsurveys affected</returns>
        public int AddMany(IEnumerable<LocationSurvey> locationSurveys)
        {
            return _waterconnection.Connection.InsertAll(locationSurveys, true);
        }

        /// <summary>
        /// Deletes the Locationsurvey from the table.
        /// </summary>
        /// <param name="locationSurvey">Locationsurvey object to delete</param>
        /// <returns>The number of Locationsurveys affected</returns>
        public int Delete(LocationSurvey locationSurvey)
        {
            return _waterconnection.Connection.Delete(locationSurvey);
        }

        /// <summary>
        /// Deletes a collection of Locationsurveys from the table
        /// </summary>
        /// <param name="locationSurveys">A collection of Locationsurvey objects to delete</param>
        /// <returns>The number of Locationsurveys affected</returns>
        public int DeleteMany(IEnumerable<LocationSurvey> locationSurveys)
        {
            int totalDeleted = 0;
            foreach (var locationSurvey in locationSurveys)
            {
                totalDeleted += this.Delete(locationSurvey);
            }
            return totalDeleted;
        }

        /// <summary>
        /// Deletes all Locationsurveys
        /// </summary>
        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<LocationSurvey>();
        }

        /// <summary>
        /// Inserts one link for every Survey of the site that has no link yet for this location
        /// Guid, so calling it again adds only surveys that are new. Returns the number of rows
        /// inserted.
        /// </summary>
        public int AddLocationSurveysBySite(int locationId, Guid siteGuid, Guid locationGuid)
        {
            var query = @"INSERT INTO LocationSurvey (LocationId, SurveyId, Guid)
                SELECT ?, Id, ? FROM Survey 
                WHERE SiteGuid = ?
                AND NOT EXISTS (SELECT 1 FROM LocationSurvey WHERE Survey.Id = LocationSurvey.SurveyId AND LocationSurvey.Guid = ?);";

            // The Guids are bound as strings to match the stored text columns. The argument order
            // follows the placeholders: locationId, the Guid to write, the SiteGuid filter, then
            // the Guid for the NOT EXISTS check.
            return _waterconnection.Connection.Execute(query, locationId, locationGuid.ToString(), siteGuid.ToString(), locationGuid.ToString());
        }
    }
}
