/*
 * Reads and writes the individual cells of assessment tables, each keyed by a Guid string and
 * tagged with an assessment, an asset, a row number, a column number and a column header id. Most
 * reads are parameterised SQL ordered by row and then column, or by column alone when a single
 * asset's or row's cells are wanted. Some queries join to the Assessment, Asset or
 * AssessmentTableColumn tables, so those tables must exist on the same connection. The asset-name
 * method rewrites the matching cells and marks them Dirty with the current user and time. Record
 * states are compared by their integer value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class AssessmentTableDataRepository : IAssessmentTableDataRepository
    {
        private IWaterSQLiteConnectionManager _waterconnection;

        public AssessmentTableDataRepository(IWaterSQLiteConnectionManager connection)
        {
            _waterconnection = connection;
            // The constructor creates the AssessmentTableData table, so it is ready before any
            // other method on this repository runs.
            _waterconnection.Connection.CreateTable<AssessmentTableData>();
        }

        public int Add(AssessmentTableData assessmentTableData)
        {
            return _waterconnection.Connection.Insert(assessmentTableData);
        }

        public int AddMany(IEnumerable<AssessmentTableData> assessmentTableData)
        {
            return _waterconnection.Connection.InsertAll(assessmentTableData);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<AssessmentTableData>();
        }

        public int DeleteMany(IEnumerable<AssessmentTableData> assessmentTableData)
        {
            var result = 0;
            // Deletes run one row at a time through Delete, and their counts are added up; an
            // empty sequence returns 0.
            foreach (var assessmentTableDataItem in assessmentTableData)
            {
                result += Delete(assessmentTableDataItem);
            }

            return result;
        }

        public int Delete(AssessmentTableData assessmentTableData)
        {
            return _waterconnection.Connection.Delete(assessmentTableData);
        }

        public AssessmentTableData GetById(Guid guid)
        {
            // The primary key is stored as the Guid's string form, so the lookup converts the Guid
            // to a string first.
            return _waterconnection.Connection.Get<AssessmentTableData>(guid.ToString());
        }

        public IList<AssessmentTableData> GetAll()
        {
            return _waterconnection.Connection.Table<AssessmentTableData>().ToList();
        }

        public List<AssessmentTableData> GetAllByRecordStates(RecordState[] recordStates)
        {
            var query = @"SELECT *
                        FROM AssessmentTableData
                        WHERE RecordStateId IN ({0});";

            // Each enum value is cast to its integer and joined into the IN list. If two states
            // have the values 1 and 3, the clause becomes "IN (1,3)".
            query = string.Format(query, string.Join(",", recordStates.Select(rs => ((int)rs).ToString())));

            return _waterconnection.Connection.Query<AssessmentTableData>(query).ToList();
        }

        public List<AssessmentTableData> GetAllBySurveyId(int surveyId)
        {
            // Cells have no survey id of their own, so the survey is reached through the owning
            // Assessment row, matched by AssessmentGuid.
            var query = @"SELECT atd.*
                        FROM AssessmentTableData atd
                            JOIN Assessment ass ON ass.Guid = atd.AssessmentGuid
                        WHERE ass.SurveyId = ?
                        ORDER BY RowNo, ColumnNo";

            return _waterconnection.Connection.Query<AssessmentTableData>(query, surveyId);
        }

        public IList<AssessmentTableData> GetAllForAssessment(Guid assessmentGuid)
        {
            var query = @"SELECT atd.*
                        FROM AssessmentTableData atd
                        WHERE AssessmentGuid = ?
                        ORDER BY RowNo, ColumnNo";

            return _waterconnection.Connection.Query<AssessmentTableData>(query, assessmentGuid.ToString());
        }

        public IList<AssessmentTableData> GetAllForAssessmentWhereAssetExists(Guid assessmentGuid)
        {
            // The inner join drops every cell whose AssetGuid has no matching row in the Asset
            // table.
            var query = @"SELECT atd.*
                        FROM AssessmentTableData atd
                        INNER JOIN Asset ass ON atd.AssetGuid = ass.Guid
                        WHERE atd.AssessmentGuid = ?
                        ORDER BY atd.RowNo, atd.ColumnNo";

            return _waterconnection.Connection.Query<AssessmentTableData>(query, assessmentGuid.ToString());
        }

        public IList<AssessmentTableData> GetAllForAssessmentAndAsset(Guid assessmentGuid, Guid assetGuid)
        {
            var query = @"SELECT atd.*
                        FROM AssessmentTableData atd
                        WHERE AssessmentGuid = ?
                            AND AssetGuid = ?
                        ORDER BY ColumnNo";

            return _waterconnection.Connection.Query<AssessmentTableData>(query, assessmentGuid.ToString(), assetGuid.ToString());
        }

        public IList<AssessmentTableData> GetAllForAsset(Guid assetGuid)
        {
            var query = @"SELECT atd.*
                        FROM AssessmentTableData atd
                        WHERE AssetGuid = ?
                        ORDER BY ColumnNo";

            return _waterconnection.Connection.Query<AssessmentTableData>(query, assetGuid.ToString());
        }

        public IList<AssessmentTableData> GetAllForAssessmentAndRow(Guid assessmentGuid, int row)
        {
            var query = @"SELECT atd.*
                        FROM AssessmentTableData atd
                        WHERE AssessmentGuid = ?
                            AND RowNo = ?
                        ORDER BY ColumnNo";

            // The row number is bound as text, just as the Guid is bound as its string.
            return _waterconnection.Connection.Query<AssessmentTableData>(query, assessmentGuid.ToString(), row.ToString());
        }

        public int Update(AssessmentTableData assessmentTableData)
        {
            return _waterconnection.Connection.Update(assessmentTableData);
        }

        public int UpdateMany(IEnumerable<AssessmentTableData> assessmentTableData)
        {
            return _waterconnection.Connection.UpdateAll(assessmentTableData);
        }

        public int UpdateAssetNameInTableData(Asset asset)
        {
            var count = 0;
            // Only cells whose column is flagged IsAsset = 1 are picked, so other cells that
            // belong to the same asset keep their data.
            var query = @"SELECT atd.*
                        FROM AssessmentTableData atd
                        JOIN AssessmentTableColumn atc ON atc.Id = atd.ColumnHeaderId
                        WHERE
                             atd.AssetGuid = ?
                             AND atc.IsAsset = 1";

            var matchingAssessmentTableData = _waterconnection.Connection.Query<AssessmentTableData>(query, asset.Guid.ToString());
            foreach (var matchingAssessmentTableDataItem in matchingAssessmentTableData)
            {
                // Each matched cell takes the asset's current identifier and is marked Dirty, with
                // the time and App.CurrentUser's id, which must be set before this runs. It is
                // then saved on its own, and the returned count is the sum of the rows updated.
                matchingAssessmentTableDataItem.Data = asset.AssetIdentifier;
                matchingAssessmentTableDataItem.RecordState = RecordState.Dirty;
                matchingAssessmentTableDataItem.LastUpdated = DateTime.Now;
                matchingAssessmentTableDataItem.LastUpdatedByUserId = App.CurrentUser.Id;

                count += Update(matchingAssessmentTableDataItem);
            }

            return count;
        }

        public string GetDataForAssetByColumnName(Guid assetGuid, string columnName)
        {
            AssessmentTableData result = null;
            // Only the newest cell counts: the query sorts by LastUpdated descending with LIMIT 1,
            // and selecting just Data means the mapped object has only that property filled in.
            var query = @"select atd.Data
                          from AssessmentTableData atd
                          join AssessmentTableColumn col on atd.ColumnHeaderId = col.ID
                          Where col.Name = ? and atd.AssetGuid = ?
                          order by atd.Lastupdated DESC LIMIT 1;";
            result = _waterconnection
                .Connection
                .Query<AssessmentTableData>(query, columnName, assetGuid.ToString()).FirstOrDefault();

            // When the asset has no cell under the named column, the method returns an empty
            // string and never null.
            if (result == null)
                return string.Empty;

            return result.Data;
        }
    }
}
