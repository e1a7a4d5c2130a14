/*
 * Stores and reads Location rows in the SQLite database behind the injected connection manager,
 * and creates the table when the repository is constructed. Writes go straight to the connection
 * and return affected-row counts. Reads select locations by parent, by one or more sites, or by a
 * set of record states, and some overloads also leave out chosen location types. Enum filters are
 * written into the SQL text as integers, while Guids are bound as string parameters.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class LocationRepository : ILocationRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public LocationRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // Must run before any query so that the Location table exists.
            _waterconnection.Connection.CreateTable<Location>();
        }

        public int Add(Location location)
        {
            return _waterconnection.Connection.Insert(location);
        }

        public int AddMany(IEnumerable<Location> locations)
        {
            return _waterconnection.Connection.InsertAll(locations);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<Location>();
        }

        public int DeleteMany(IEnumerable<Location> locations)
        {
            int result = 0;
            foreach (var d in locations)
            {
                // Deletes one location at a time by primary key and sums the counts; an empty
                // sequence returns 0.
                result += Delete(d);
            }
            return result;
        }

        public int Delete(Location location)
        {
            return _waterconnection.Connection.Delete(location);
        }

        public IList<Location> GetAll()
        {
            return _waterconnection.Connection.Table<Location>().ToList();
        }

        public IList<Location> GetAllByParentGuidAndRecordStates(Guid parentGuid, IEnumerable<RecordState> recordStates)
        {
            string strQ = @"SELECT * 
                        FROM [Location]
                        WHERE ParentGuid = ?
                            AND RecordStateId IN ({0})";

            // Record states with values 1 and 2, for example, give "IN (1,2)", and parentGuid
            // fills the single remaining "?".
            strQ = string.Format(strQ, string.Join(",", recordStates.Select(rs => ((int)rs))));

            return _waterconnection.Connection.Query<Location>(strQ, parentGuid.ToString());

        }
        public IList<Location> GetAllByParentGuidAndRecordStates(Guid parentGuid, IEnumerable<RecordState> recordStates, IEnumerable<LocationType> locationTypesToExclude)
        {
            string strQ = @"SELECT * 
                        FROM [Location]
                        WHERE ParentGuid = ?
                            AND RecordStateId IN ({0})
                            AND LocationTypeId NOT IN ({1})";

            // {0} receives the record states and {1} the excluded types. An empty exclusion list
            // gives "NOT IN ()", which SQLite treats as excluding nothing, while an empty
            // record-state list returns no rows.
            strQ = string.Format(strQ,
                string.Join(",", recordStates.Select(rs => ((int)rs))),
                string.Join(",", locationTypesToExclude.Select(rs => ((int)rs)))
                );

            return _waterconnection.Connection.Query<Location>(strQ, parentGuid.ToString());

        }

        public List<Location> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            string strQ = @"SELECT * 
                        FROM [Location] 
                        WHERE RecordStateId IN ({0});";

            // Formats the record states into the IN list as integers; an empty sequence matches
            // nothing.
            strQ = string.Format(strQ, string.Join(",", recordStates.Select(rs => ((int)rs).ToString())));

            return _waterconnection.Connection.Query<Location>(strQ);
        }

        public IList<Location> GetAllForSite(Guid siteGuid)
        {
            return _waterconnection.Connection.Query<Location>("SELECT * FROM [Location] WHERE SiteGuid = ?", siteGuid.ToString());
        }
        public IList<Location> GetAllForSite(Guid siteGuid, IEnumerable<LocationType> locationTypesToExclude)
        {
            string strQ = @"SELECT * FROM [Location] WHERE SiteGuid = ? AND LocationTypeId NOT IN ({0})";

            // Excluded location types become an integer list; an empty list leaves the site's
            // locations unfiltered.
            strQ = string.Format(strQ, string.Join(",", locationTypesToExclude.Select(lt => ((int)lt))));

            return _waterconnection.Connection.Query<Location>(strQ, siteGuid.ToString());

        }
        /// <summary>
        /// Returns the Location rows whose SiteGuid is one of the given siteGuids.
        /// </summary>
        public IList<Location> GetAllForSites(IEnumerable<Guid> siteGuids)
        {
            // Each Guid is converted to its string form and boxed, so the array can be passed in
            // order as the query's parameter values.
            object[] guids = siteGuids.Select(g => (object)g.ToString()).ToArray();
            // Adds one "?" per Guid, so three site Guids give "IN (?,?,?)" and no Guids give "IN
            // ()", which returns an empty list.
            string strQ = string.Format(@"SELECT * FROM [Location] WHERE SiteGuid IN ({0})", string.Join(",", guids.Select(g => "?")));
            return _waterconnection.Connection.Query<Location>(strQ, guids);
        }

        public Location GetByGuid(Guid guid)
        {
            // Passes the Guid itself as the primary key value and throws when no row matches,
            // whereas FindByGuid passes guid.ToString() and returns null.
            return _waterconnection.Connection.Get<Location>(guid);
        }

        public Location FindByGuid(Guid guid)
        {
            return _waterconnection.Connection.Query<Location>("SELECT * FROM [Location] WHERE Guid = ?", guid.ToString()).FirstOrDefault();
        }

        public int Update(Location location)
        {
            return _waterconnection.Connection.Update(location);
        }

        public int UpdateMany(IEnumerable<Location> locations)
        {
            // Updates each location by primary key, by default inside one transaction, and returns
            // the number of rows updated.
            return _waterconnection.Connection.UpdateAll(locations);
        }
    }
}
