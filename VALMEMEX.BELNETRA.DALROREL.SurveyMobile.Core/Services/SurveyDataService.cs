/*
 * Reads survey data rows through the repository and saves edits back to it. SaveMany marks changed
 * rows, stamps the time and the current user on each one, and then writes the whole batch through
 * UpdateMany.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class SurveyDataService : ISurveyDataService
    {
        private readonly ISurveyDataRepository _repo;

        public SurveyDataService(ISurveyDataRepository repo)
        {
            _repo = repo;
        }

        public List<SurveyData> GetAll()
        {
            return _repo.GetAll();
        }

        public List<SurveyData> GetAllBySurveyId(int surveyId)
        {
            return _repo.GetAllBySurveyId(surveyId);
        }

        public List<SurveyData> SaveMany(IEnumerable<SurveyData> surveyDataList)
        {
            foreach (SurveyData item in surveyDataList)
            {
                // Only Clean rows are promoted to Dirty. New and Deleted rows keep their state,
                // and every row gets the new timestamp and user.
                item.RecordState = item.RecordState == RecordState.Clean ? RecordState.Dirty : item.RecordState;
                item.LastUpdated = System.DateTime.Now;
                item.LastUpdatedByUserId = App.CurrentUser.Id;
            }
            UpdateMany(surveyDataList);

            // The list returned holds the same objects that were stamped and passed to UpdateMany.
            return surveyDataList.ToList();
        }

        public int UpdateMany(IEnumerable<SurveyData> surveyDataList)
        {
            return _repo.UpdateMany(surveyDataList);
        }

        public List<SurveyDataTypeResponse> GetSurveyDataTypeResponses(int surveyDataTypeId)
        {
            return _repo.GetSurveyDataTypeResponses(surveyDataTypeId);
        }
    }
}
