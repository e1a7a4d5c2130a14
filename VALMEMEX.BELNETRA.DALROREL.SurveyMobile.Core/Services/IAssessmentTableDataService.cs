/*
 * Declares the contract for assessment table cell data. It offers listings by survey or by
 * assessment, narrowed by asset, by row or to cells whose asset exists, plus batch save and
 * update, single or per-asset deletion, and a per-survey location name update.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IAssessmentTableDataService
    {
        List<AssessmentTableData> GetAll();
        List<AssessmentTableData> GetAllBySurveyId(int surveyId);
        List<AssessmentTableData> GetAllForAssessmentAndAsset(Guid assessmentGuid, Guid assetGuid);
        /// <summary>
        /// Rows are addressed by an int row number here, while cells tied to an asset are addressed
        /// by the asset's Guid.
        /// </summary>
        List<AssessmentTableData> GetAllForAssessmentAndRow(Guid assessmentGuid, int row);
        List<AssessmentTableData> GetAllForAssessment(Guid assessmentGuid);
        List<AssessmentTableData> GetAllForAssessmentWhereAssetExists(Guid assessmentGuid);
        List<AssessmentTableData> SaveMany(IEnumerable<AssessmentTableData> cells);
        int UpdateMany(IEnumerable<AssessmentTableData> cells);
        int DeleteOne(AssessmentTableData assessmentTableData);
        int DeleteAllForAssessmentAndAsset(Guid assessmentGuid, Guid assetGuid);
        int UpdateLocationNamesForSurvey(int surveyId);
    }
}
