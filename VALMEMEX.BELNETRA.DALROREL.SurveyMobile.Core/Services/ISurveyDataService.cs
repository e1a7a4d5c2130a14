/*
 * Declares survey data lookups by survey id or of all records, batch save and update, and the
 * allowed responses for a survey data type id.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface ISurveyDataService
    {
        List<SurveyData> GetAllBySurveyId(int surveyId);
        List<SurveyData> GetAll();

        List<SurveyData> SaveMany(IEnumerable<SurveyData> surveyDataList);
        int UpdateMany(IEnumerable<SurveyData> surveyDataList);
        List<SurveyDataTypeResponse> GetSurveyDataTypeResponses(int surveyDataTypeId);
    }
}
