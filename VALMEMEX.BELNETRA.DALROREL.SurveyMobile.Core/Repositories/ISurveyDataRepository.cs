/*
 * Declares the storage contract for SurveyData records. It offers reads by survey id or record
 * state, a batch update and a full clear, with no add or single delete. It also returns response
 * options for a survey data type id.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface ISurveyDataRepository
    {
        List<SurveyData> GetAllBySurveyId(int surveyId);

        List<SurveyData> GetAll();

        List<SurveyData> GetAllByRecordStates(IEnumerable<RecordState> recordStates);

        int UpdateMany(IEnumerable<SurveyData> surveyDataList);

        int DeleteAll();

        List<SurveyDataTypeResponse> GetSurveyDataTypeResponses(int surveyDataTypeId);
    }
}
