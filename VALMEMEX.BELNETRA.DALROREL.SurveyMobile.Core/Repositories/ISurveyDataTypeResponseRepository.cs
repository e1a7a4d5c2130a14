/*
 * Declares the storage contract for SurveyDataTypeResponse records. It offers a full read, batch
 * add and update, a full clear, and the latest last-update timestamp among stored responses.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface ISurveyDataTypeResponseRepository
    {
        DateTime GetSurveyDataTypeResponseMaxLastUpdate();

        IList<SurveyDataTypeResponse> GetAll();

        int AddMany(IEnumerable<SurveyDataTypeResponse> surveyDataTypeResponses);

        int UpdateMany(IEnumerable<SurveyDataTypeResponse> surveyDataTypeResponses);

        int DeleteAll();
    }
}
