/*
 * Stores surveys in a local SQLite database and moves whole downloaded survey packages into it or
 * out of it again. Plain survey reads and writes go straight to the shared connection.
 * SaveDownloadedSurveys and DeleteSurveyData touch many related tables inside one transaction on
 * that connection, and they call the location, location-survey, location-data and asset
 * repositories for the parts those repositories own. CheckForClashingLocations is a read-only
 * check of incoming surveys and locations against what is already stored. The Survey table is
 * created when the repository is built, so the other methods can assume it exists.
 */
using Cirrious.CrossCore;
using SQLite;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public class SurveyRepository : ISurveyRepository
    {
        /// <summary>
        /// Shared connection manager whose Connection runs every query and every transaction opened
        /// in this class.
        /// </summary>
        private IWaterSQLiteConnectionManager _waterconnection;
        private ILocationRepository _locRepo;
        private ILocationSurveyRepository _locSurveyRepo;
        private ILocationDataRepository _locDataRepo;
        private IAssetRepository _assetRepo;

        public SurveyRepository(
            IWaterSQLiteConnectionManager connection,
            ILocationRepository locRepo,
            ILocationSurveyRepository locSurveyRepo,
            ILocationDataRepository locDataRepo,
            IAssetRepository assetRepo)
        {
            _waterconnection = connection;
            // Creating the table here means later reads and inserts never hit a missing Survey
            // table; sqlite-net keeps an existing table and only adds missing columns.
            _waterconnection.Connection.CreateTable<Survey>();
            _locRepo = locRepo;
            _locSurveyRepo = locSurveyRepo;
            _locDataRepo = locDataRepo;
            _assetRepo = assetRepo;
        }

        public void ResetConnection()
        {
            _waterconnection.ResetConnection();
        }

        public Survey GetById(int id)
        {
            // Looks the survey up by primary key through sqlite-net Get, which throws when no row
            // has that key; FindById is the variant that yields null instead.
            return _waterconnection.Connection.Get<Survey>(id);
        }

        public Survey FindById(int id)
        {
            // Returns null rather than throwing when no survey has this Id; DeleteSurveyData
            // relies on that to skip its location-data step.
            return _waterconnection.Connection.Query<Survey>("SELECT * FROM Survey WHERE Id = ?", id).FirstOrDefault();
        }

        public int AddSurvey(Survey survey)
        {
            // Returns the number of rows inserted, not the new key.
            return _waterconnection.Connection.Insert(survey);
        }

        public int AddSurveys(IEnumerable<Survey> surveys)
        {
            return _waterconnection.Connection.InsertAll(surveys);
        }

        public int DeleteAll()
        {
            return _waterconnection.Connection.DeleteAll<Survey>();
        }

        public int DeleteSurvey(Survey survey)
        {
            return _waterconnection.Connection.Delete(survey);
        }

        public IList<Survey> GetAll()
        {
            // Ordered by AssessmentDate, earliest first.
            return _waterconnection.Connection.Table<Survey>().OrderBy(s => s.AssessmentDate).ToList();
        }

        public IList<Survey> GetAllByAssessorId(int assessorId)
        {
            return _waterconnection.Connection.Table<Survey>().Where(id => id.AssessorId == assessorId).OrderBy(s => s.AssessmentDate).ToList();
        }

        /// <summary>
        /// Returns true at the first clash it finds, from three checks: two incoming surveys
        /// sharing a SiteGuid under different Ids; an incoming survey whose site already has a
        /// stored survey; or an incoming location whose Guid already exists among the stored
        /// locations for the incoming sites. Example: incoming surveys 5 and 6, both on site X,
        /// return true at the first check before any locations are read. With no locations given,
        /// only the two survey checks can report a clash.
        /// </summary>
        public bool CheckForClashingLocations(IEnumerable<Survey> surveys, IEnumerable<Location> locations)
        {
            var allSurveys = GetAll().ToList();

            foreach (var survey in surveys)
            {
                if (surveys.Where(s => (s.SiteGuid == survey.SiteGuid) && (s.Id != survey.Id)).Count() > 0)
                {
                    return true;
                }
                // Any stored survey on the same site counts, including one with the same Id as the
                // incoming survey.
                if (allSurveys.Where(s => s.SiteGuid == survey.SiteGuid).Count() > 0)
                {
                    return true;
                }
            }

            // Fetched once for all incoming sites, so each location check is an in-memory Guid
            // match.
            var allLocations = _locRepo.GetAllForSites(surveys.Select(s => s.SiteGuid));

            foreach (var location in locations)
            {
                if (allLocations.Where(l => l.Guid == location.Guid).Count() > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public void SaveDownloadedSurveys(SurveyAllData surveyAllData)
        {
            try
            {
                // New locations are collected here and inserted in one batch after the loop, so a
                // Guid repeated in the download is added only once.
                var locationsToAdd = new List<Location>();

                // Get all the locations for the surveys being downloaded
                IList<Location> allLocations = _locRepo.GetAllForSites(surveyAllData.Surveys.Select(s => s.SiteGuid));
                // Opened after the stored locations are read; the inserts made on this connection
                // up to Commit are undone together by the outer catch if anything fails.
                _waterconnection.Connection.BeginTransaction();
                foreach (var location in surveyAllData.Locations)
                {
                    Location dbLocation = null;

                    // Look for that location
                    dbLocation = allLocations.Where(l => l.Guid == location.Guid).FirstOrDefault();

                    if (dbLocation == null) // Not found, just add it.
                    {
                        if (!locationsToAdd.Exists(l => l.Guid == location.Guid))
                        {
                            // Downloaded rows are marked Clean, as the other downloaded records
                            // are below; an existing stored location keeps its own state.
                            location.RecordState = RecordState.Clean;
                            locationsToAdd.Add(location);
                        }
                    }
                    else
                    {
                        // Only update the location if we have an offline value for the LocationId field. In this workflow we don't care about
                        // location x/y/gps values etc. 
                        if (location.LocationId != null)
                        {
                            // Example: a stored LocationId of 12 and a downloaded 15 updates the
                            // row to 15, saves it, and adds the site's location-survey links under
                            // 15; an equal id changes nothing.
                            if (dbLocation.LocationId != location.LocationId)
                            {
                                dbLocation.LocationId = location.LocationId; // update the dbLocation with offline id.
                                dbLocation.Save();
                                _locSurveyRepo.AddLocationSurveysBySite(location.LocationId.Value, location.SiteGuid, location.Guid);
                            }
                        }
                    }
                    // Runs for new and existing locations alike; a location without an offline
                    // LocationId is linked under 0, as LocationService.Add links a new one.
                    _locSurveyRepo.Add(location.LocationId ?? 0, location.SurveyId, location.Guid);
                }

                // If the batch insert breaks a constraint, the stored locations are reloaded and
                // only those whose Guid is still absent are inserted. This skips a Guid stored
                // after allLocations was read, or stored on a site outside the downloaded surveys,
                // instead of failing the download. Any other SQLite error propagates to the outer
                // rollback.
                try
                {
                    _waterconnection.Connection.InsertAll(locationsToAdd);
                }
                catch (SQLiteException e)
                {
                    if (e.Result == SQLite3.Result.Constraint)
                    {
                        var allClientLocations = _locRepo.GetAll().ToList();
                        var noneMatchingLocations = new List<Location>();
                        foreach (var location in locationsToAdd)
                        {
                            if (allClientLocations.Where(l => l.Guid == location.Guid).Count() == 0)
                            {
                                noneMatchingLocations.Add(location);
                            }
                        }
                        _waterconnection.Connection.InsertAll(noneMatchingLocations);
                    }
                    else
                    {
                        throw;
                    }
                }

                foreach (var assessment in surveyAllData.Assessments)
                {
                    assessment.RecordState = RecordState.Clean;
                }

                foreach (var tableData in surveyAllData.TableData)
                {
                    tableData.RecordState = RecordState.Clean;
                    // Table data is HTML-decoded before storage, so an incoming &amp; is stored as
                    // &.
                    tableData.Data = WebUtility.HtmlDecode(tableData.Data);
                }

                foreach (var asset in surveyAllData.Assets)
                {
                    asset.RecordState = RecordState.Clean;
                }

                foreach (var assignment in surveyAllData.AstAssAssigns)
                {
                    // Each downloaded asset-assessment assignment gets a fresh local Guid before
                    // insert, replacing whatever Guid it carried.
                    assignment.Guid = Guid.NewGuid();
                    assignment.RecordState = RecordState.Clean;
                }

                foreach (var survey in surveyAllData.Surveys)
                {
                    survey.RecordState = RecordState.Clean;
                }

                foreach (var assign in surveyAllData.GalleryAssigns)
                {
                    assign.RecordState = RecordState.Clean;
                }

                foreach (var doc in surveyAllData.Documents)
                {
                    doc.RecordState = RecordState.Clean;
                }

                foreach (var failure in surveyAllData.Failures)
                {
                    failure.RecordState = RecordState.Clean;
                }

                foreach (var corrective in surveyAllData.Correctives)
                {
                    corrective.RecordState = RecordState.Clean;
                }

                foreach (var surveyData in surveyAllData.SurveyData)
                {
                    surveyData.RecordState = RecordState.Clean;
                }

                foreach (var assDocAssign in surveyAllData.AssessmentDocAssigns)
                {
                    assDocAssign.RecordState = RecordState.Clean;
                }

                foreach (var locData in surveyAllData.LocationData)
                {
                    locData.RecordState = RecordState.Clean;
                }

                // Inserts run only after every record is marked. Assets and location data go
                // through their repositories' duplicate-excluding inserts; the rest use plain
                // InsertAll, where a key that already exists throws and rolls back the whole
                // download.
                _waterconnection.Connection.InsertAll(surveyAllData.Assessments);
                _waterconnection.Connection.InsertAll(surveyAllData.TableData);
                _assetRepo.InsertManyExcludingDuplicates(surveyAllData.Assets);
                _waterconnection.Connection.InsertAll(surveyAllData.AstAssAssigns);
                _waterconnection.Connection.InsertAll(surveyAllData.Surveys);
                _waterconnection.Connection.InsertAll(surveyAllData.GalleryAssigns);
                _waterconnection.Connection.InsertAll(surveyAllData.Documents);
                _waterconnection.Connection.InsertAll(surveyAllData.Failures);
                _waterconnection.Connection.InsertAll(surveyAllData.Correctives);
                _waterconnection.Connection.InsertAll(surveyAllData.SurveyData);
                _waterconnection.Connection.InsertAll(surveyAllData.AssessmentDocAssigns);
                _locDataRepo.InsertManyExcludingDuplicates(surveyAllData.LocationData);

                _waterconnection.Connection.Commit();
            }
            catch (Exception)
            {
                // Any failure, including one raised by the other repositories, undoes the
                // transaction and is rethrown to the caller.
                _waterconnection.Connection.Rollback();
                throw;
            }
        }

        public void DeleteSurveyData(int surveyId)
        {
            // Starts the retry counter at zero.
            DeleteSurveyData(surveyId, 0);
        }

        /// <summary>
        /// Deletes one survey and all the data hanging from it in a single transaction, in an order
        /// where each query still finds the rows it joins through. When another transaction is
        /// already open on the connection, it does nothing except call itself again at once with
        /// count raised by one. Starting from 0, the check with count 51 throws, after 52 checks.
        /// </summary>
        private void DeleteSurveyData(int surveyId, int count)
        {
            bool transactionStarted = false;
            try
            {
                if (_waterconnection.Connection.IsInTransaction == false)
                {
                    _waterconnection.Connection.BeginTransaction();
                    transactionStarted = true;

                    var sql = @"DELETE FROM Document WHERE Guid IN (
                        SELECT doc.Guid 
                        FROM Document doc
                        INNER JOIN AssessmentDocumentAssign ada ON doc.Guid = ada.DocumentGuid
                        INNER JOIN Failure fal ON ada.FailureGuid = fal.Guid
                        INNER JOIN Assessment ass ON fal.AssessmentGuid = ass.Guid
                        WHERE ass.SurveyId = ?);";
                    // Documents reached through failures go first, while the
                    // AssessmentDocumentAssign and Failure rows they join through still exist.
                    _waterconnection.Connection.Execute(sql, surveyId);

                    sql = @"DELETE FROM Document WHERE Guid IN (
                        SELECT doc.Guid 
                        FROM Document doc
                        INNER JOIN AssessmentDocumentAssign ada ON doc.Guid = ada.DocumentGuid
                        INNER JOIN Assessment ass ON ada.AssessmentGuid = ass.Guid
                        WHERE ass.SurveyId = ?);";
                    _waterconnection.Connection.Execute(sql, surveyId);

                    // Assignment rows are removed only after both document deletes have used them.
                    sql = @"DELETE FROM AssessmentDocumentAssign WHERE Guid IN (
                        SELECT ada.Guid FROM AssessmentDocumentAssign ada
                        INNER JOIN Assessment ass ON ada.AssessmentGuid = ass.Guid
                        WHERE ass.SurveyId = ?);";
                    _waterconnection.Connection.Execute(sql, surveyId);

                    // This variant joins through Failure, so it must run before the Failure rows
                    // are deleted.
                    sql = @"DELETE FROM AssessmentDocumentAssign WHERE Guid IN (
                        SELECT ada.Guid FROM AssessmentDocumentAssign ada
                        INNER JOIN Failure fal ON ada.FailureGuid = fal.Guid
                        INNER JOIN Assessment ass ON fal.AssessmentGuid = ass.Guid
                        WHERE ass.SurveyId = ?);";
                    _waterconnection.Connection.Execute(sql, surveyId);

                    // Corrective tasks are matched through their assessment, not their failure, so
                    // they only need the Assessment rows, which are still present.
                    sql = @"DELETE FROM CorrectiveTask WHERE Guid IN (SELECT ct.Guid
                            FROM CorrectiveTask ct
                                INNER JOIN Assessment asm ON ct.AssessmentGuid = asm.Guid
                            WHERE asm.SurveyId = ?);";
                    _waterconnection.Connection.Execute(sql, surveyId);

                    sql = @"DELETE FROM Failure WHERE Guid IN (SELECT fa.Guid
                           FROM Failure fa
                                INNER JOIN Assessment asm ON fa.AssessmentGuid = asm.Guid
                            WHERE asm.SurveyId= ?);";
                    _waterconnection.Connection.Execute(sql, surveyId);

                    //Get all the galleries
                    sql = @"SELECT d.*
                            FROM Document d 
                                JOIN SurveyGalleryDocumentAssign sgda ON sgda.DocumentGuid = d.Guid
                            WHERE sgda.SurveyId = ?";
                    // Gallery documents are found through SurveyGalleryDocumentAssign, so this
                    // must run before those assignment rows are deleted below.
                    var galleries = _waterconnection.Connection.Query<Document>(sql, surveyId, surveyId);
                    foreach (var gallery in galleries)
                    {
                        _waterconnection.Connection.Delete(gallery);
                    }

                    sql = @"SELECT d.*
                               FROM Document d
                                    JOIN Survey s ON s.CoverPhotoGuid = d.Guid
                                WHERE
                                    s.Id = ?";
                    // The cover photo is found through the Survey row, so this must run before the
                    // survey itself is deleted.
                    var coverphoto = _waterconnection.Connection.Query<Document>(sql, surveyId, surveyId).FirstOrDefault();
                    if (coverphoto != null)
                    {
                        _waterconnection.Connection.Delete(coverphoto);
                    }

                    sql = @"DELETE 
                        FROM SurveyGalleryDocumentAssign
                        WHERE SurveyID = ?";
                    _waterconnection.Connection.Execute(sql, surveyId);


                    sql = @"DELETE 
                        FROM AssetAssessmentAssign
                        WHERE Guid IN (
                            SELECT aaa.Guid
                            FROM AssetAssessmentAssign aaa
                                JOIN Assessment a ON a.Guid = aaa.AssessmentGuid
                            WHERE a.SurveyId = ?);";
                    _waterconnection.Connection.Execute(sql, surveyId);

                    //TableData
                    sql = @"DELETE 
                        FROM AssessmentTableData 
                        WHERE Guid IN (
                            SELECT atd.Guid
                            FROM AssessmentTableData atd
                                JOIN Assessment a ON a.Guid = atd.AssessmentGuid
                            WHERE a.SurveyId = ?);";
                    _waterconnection.Connection.Execute(sql, surveyId);

                    //Fastracker only
                    //Assets
                    sql = @"DELETE 
                        FROM Asset
                        WHERE Guid IN (
                            SELECT ast.Guid
                            FROM Asset ast
                                JOIN Location l ON l.Guid = ast.LocationGuid
                                JOIN Survey s ON s.SiteGuid = l.SiteGuid
                            WHERE s.ID = ?)
                            AND Guid NOT IN (SELECT AssetGuid FROM AssetAssessmentAssign);";
                    // Removes assets at locations on the survey's site that no
                    // AssetAssessmentAssign row still names. Because this survey's assignments
                    // were deleted just above, assets used only by this survey go, while assets
                    // still assigned elsewhere stay.
                    _waterconnection.Connection.Execute(sql, surveyId);

                    //Assessments
                    sql = @"DELETE 
                        FROM Assessment
                        WHERE SurveyId = ?;";
                    // Assessments are deleted only now, since every earlier subquery reached its
                    // rows through Assessment.
                    _waterconnection.Connection.Execute(sql, surveyId);

                    // LocationSurvey
                    sql = @"DELETE 
                        FROM LocationSurvey 
                        WHERE SurveyId = ?;";
                    _waterconnection.Connection.Execute(sql, surveyId);

                    //Only delete the locations that were added by the DALROREL app
                    sql = @"DELETE 
                        FROM Location 
                        WHERE SiteGuid = (SELECT SiteGuid FROM Survey WHERE Id = ?)
                            AND Guid NOT IN (SELECT Guid FROM LocationSurvey);";
                    // A location on the survey's site survives if any LocationSurvey row still
                    // names it; this survey's rows were just removed, so only other surveys' links
                    // keep a location.
                    _waterconnection.Connection.Execute(sql, surveyId);

                    //Flip back New locations
                    sql = @"UPDATE Location 
                        SET RecordStateId = 1, LocationId = 0
                        WHERE SiteGuid = (SELECT SiteGuid FROM Survey WHERE Id = ?) AND RecordStateId = 2;";
                    // Remaining site locations in state 2 are set to state 1 with LocationId reset
                    // to 0; those in state 3 are set to 1 and keep their LocationId.
                    _waterconnection.Connection.Execute(sql, surveyId);

                    sql = @"UPDATE Location 
                        SET RecordStateId = 1
                        WHERE SiteGuid = (SELECT SiteGuid FROM Survey WHERE Id = ?) AND RecordStateId = 3;";
                    _waterconnection.Connection.Execute(sql, surveyId);

                    // SurveyData
                    sql = @"DELETE 
                        FROM SurveyData 
                        WHERE SurveyId = ?;";
                    _waterconnection.Connection.Execute(sql, surveyId);

                    // LocationData (some data uploaded)
                    var survey = FindById(surveyId);
                    // The survey is read before its row is deleted, to get its LocationId.
                    // Location data for that id is removed only when no remaining LocationSurvey
                    // row uses it, and the step is skipped when the survey is missing.
                    if (survey != null)
                    {
                        sql = @"DELETE 
                        FROM LocationData 
                        WHERE LocationId = ? AND LocationId NOT IN (SELECT LocationId FROM LocationSurvey);";
                        _waterconnection.Connection.Execute(sql, survey.LocationId);
                    }

                    // Survey
                    _waterconnection.Connection.Delete<Survey>(surveyId);

                    // The survey row is deleted last, by primary key, because earlier queries read
                    // its SiteGuid and CoverPhotoGuid; committing makes all the deletes take
                    // effect together.
                    _waterconnection.Connection.Commit();
                }
                else
                {
                    if (count > 50)
                    {
                        throw new ApplicationException("App is locked in transaction.");
                    }
                    else
                    {
                        // A failure in a nested call also passes back through this frame's catch,
                        // which logs the message again at each level without rolling back.
                        DeleteSurveyData(surveyId, count + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rollback only runs when this call opened the transaction.
                if (transactionStarted)
                {
                    _waterconnection.Connection.Rollback();
                }
                // Logged at Error level before rethrowing.
                Mvx.Trace(Cirrious.CrossCore.Platform.MvxTraceLevel.Error, ex.Message);
                throw;
            }
        }


        public int UpdateOne(Survey survey)
        {
            // Matches by primary key and returns the number of rows updated.
            return _waterconnection.Connection.Update(survey);
        }
    }
}
