/*
 * Keeps LocationData rows in the local SQLite database and reads them by record state, by
 * location, by location plus module, or by LocationDataId. Rows for a location are sorted by Order
 * in memory after the query. The bulk insert checks each item against the table first, so rows
 * already present are left alone, while UpdateMany overwrites existing rows. The class also reads
 * LocationDataTypeResponse rows but does not create that table; the
 * LocationDataTypeResponseRepository constructor does, so it must have run first.
 */
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class LocationDataRepository : ILocationDataRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public LocationDataRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            _waterconnection.Connection.CreateTable<LocationData>();
        }

        public List<LocationData> GetAll()
        {
            return _waterconnection.Connection.Table<LocationData>().ToList();
        }

        public List<LocationData> GetAllByRecordStates(IEnumerable<RecordState> recordStates)
        {
            var query = @"SELECT * 
                        FROM LocationData ld
                        WHERE RecordStateId IN ({0});";

            // Each RecordState is cast to its integer value before being written into the IN list,
            // so the column is compared with the enum's numbers rather than its names.
            query = string.Format(query, string.Join(",", recordStates.Select(rs => ((int)rs).ToString())));

            return _waterconnection.Connection.Query<LocationData>(query);
        }

        public List<LocationData> GetAllByLocationId(int locationId)
        {
            var query = @"SELECT ld.*
                    FROM LocationData ld
                    WHERE ld.LocationId= ?";

            // Sorting happens in memory with LINQ's stable OrderBy, so rows with equal Order keep
            // the order SQLite returned them in.
            return _waterconnection.Connection.Query<LocationData>(query, locationId)
                                              .OrderBy(x => x.Order)
                                              .ToList();
        }

        public List<LocationData> GetAllByLocationIdAndModuleId(int locationId, int moduleId)
        {
            var query = @"SELECT ld.*
                    FROM LocationData ld
                    WHERE ld.LocationId= ? AND ld.ModuleId = ?";

            return _waterconnection.Connection.Query<LocationData>(query, locationId, moduleId)
                                              .OrderBy(x => x.Order)
                                              .ToList();
        }

        public LocationData FindById(int id)
        {
            // Returns null when no row has this LocationDataId; InsertManyExcludingDuplicates
            // relies on that null to decide whether to insert.
            var query = _waterconnection.Connection.Query<LocationData>("SELECT * FROM LocationData WHERE LocationDataId = ?", id);
            return query.FirstOrDefault();
        }


        public int InsertManyExcludingDuplicates(IEnumerable<LocationData> locationData)
        {
            int added = 0;
            // Each item costs one lookup and at most one insert, with no transaction around them.
            // The count returned is the number of items inserted, so items whose LocationDataId
            // already exists are skipped and not counted.
            foreach (LocationData item in locationData)
            {
                var existingEntry = FindById(item.LocationDataId);
                if (existingEntry == null)
                {
                    _waterconnection.Connection.Insert(item);
                    added++;
                }
            }
            return added;
        }

        public int UpdateMany(IEnumerable<LocationData> locationData)
        {
            return _waterconnection.Connection.UpdateAll(locationData, true);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<LocationData>();
        }

        public List<LocationDataTypeResponse> GetLocationDataTypeResponses(int locationDataTypeId)
        {
            var query = @"SELECT sdt.*
                    FROM LocationDataTypeResponse sdt
                    WHERE sdt.LocationDataTypeId= ?";

            return _waterconnection.Connection.Query<LocationDataTypeResponse>(query, locationDataTypeId)
                                              .OrderBy(x => x.Order)
                                              .ToList();
        }
    }
}
