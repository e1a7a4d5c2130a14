/*
 * Declares the survey service contract: reading, updating and deleting local surveys, check-out
 * and check-in, downloading and saving survey data, refreshing per-module assessment types, table
 * columns and failure types, locking surveys, and syncing. Sync state is set and queried for a
 * given SyncType.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface ISurveyService
    {
        void CheckIn(DTO.Requests.SurveyCheckInRequest request);
        void CheckoutSurveys(IEnumerable<int> surveyIds, IEnumerable<int> moduleIds);
        int DeleteOne(Survey survey);
        Survey GetOneById(int id);
        /// <summary>
        /// The overload below takes building ids in addition to the survey ids and the locations
        /// already held.
        /// </summary>
        void DownLoadSurveys(IEnumerable<int> surveyIds, IEnumerable<Location> existingLocations);
        void DownLoadSurveys(IEnumerable<int> surveyIds, IEnumerable<Location> existingLocations, IEnumerable<int> buildingIds);
        IList<Survey> GetAll();
        IList<SurveyAndSiteViewModel> GetAllSureyAndSiteViewModels();
        void GetSurveysForClientAndAssessor(int clientId, int userId);
        /// <summary>
        /// Callbacks come in success and failure pairs for assessment types, surveys for a client
        /// and assessor, and table columns. The failure side gets the exception along with the
        /// response.
        /// </summary>
        void OnGotAssessmentTypesFailure(AssessmentTypeResponse response, Exception ex);
        void OnGotAssessmentTypesSuccess(AssessmentTypeResponse response);
        void OnGotSurveysForClientAndAssessorFailure(GetSurveysForClientAndAssessorResponse response, Exception ex);
        void OnGotSurveysForClientAndAssessorSuccess(GetSurveysForClientAndAssessorResponse response);
        void OnGotTableColumnsFailure(AssessmentTableColumnResponse response, Exception ex);
        void OnGotTableColumnsSuccess(AssessmentTableColumnResponse response);
        void RefreshAssessmentTables(IEnumerable<int> moduleIds);
        void RefreshAssessmnetTypesForModules(IEnumerable<int> moduleIds);
        void RefreshFailureTypesForModules(IEnumerable<int> moduleIds, bool useNL);
        void SaveDownloadedSurveys(SurveyAllData surveyData);
        void SetUpSyncComplete(SurveyAllData surveyData);
        void SyncAll(SyncType syncType);
        /// <summary>
        /// This and CheckIfSyncInProgress both take a SyncType, so the in-progress state is set and
        /// checked for one kind of sync at a time.
        /// </summary>
        void SetSyncInProgress(SyncType syncType);
        bool CheckIfSyncInProgress(SyncType syncType);
        int UpdateOne(Survey survey);
        void LockSurveys(System.Collections.Generic.IEnumerable<int> surveyIds);
        void LockSurveys(System.Collections.Generic.IEnumerable<int> surveyIds, System.Collections.Generic.IEnumerable<int> buildingIds);
        void DeleteSurveyData(int surveyId);
        List<SurveyAndSiteViewModel> CheckForClashingSites(IEnumerable<SurveyAndSiteViewModel> surveys);
        void AddLinkedAssessmentsForFailures(List<Failure> failures, List<Assessment> assessments);
    }
}
