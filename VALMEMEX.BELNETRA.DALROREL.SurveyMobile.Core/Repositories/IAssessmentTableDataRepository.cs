/*
 * Declares the storage contract for AssessmentTableData records, which are keyed by Guid and can
 * be filtered by assessment, asset, row, survey id or RecordState. Callers depend only on this
 * interface, so an implementation can be swapped without changing them.
 */
using System;
using System.Collections.Generic;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IAssessmentTableDataRepository
    {
        int                                 Add(AssessmentTableData                     assessmentTableData);
        int                                 AddMany(IEnumerable<AssessmentTableData> assessmentTableData);
        int                                 Delete(AssessmentTableData                  assessmentTableData);
        int                                 DeleteAll();
        int                                 DeleteMany(IEnumerable<AssessmentTableData> assessmentTableData);
        IList<AssessmentTableData>          GetAll();
        /// <summary>
        /// Takes the states as an array and returns a concrete List, while most lookups here return
        /// IList.
        /// </summary>
        List<AssessmentTableData>           GetAllByRecordStates(RecordState[] recordStates);
        List<AssessmentTableData>           GetAllBySurveyId(int surveyId);
        IList<AssessmentTableData>          GetAllForAssessment(Guid assessmentGuid);
        IList<AssessmentTableData>          GetAllForAssessmentWhereAssetExists(Guid assessmentGuid);
        IList<AssessmentTableData>          GetAllForAssessmentAndAsset(Guid assessmentGuid, Guid assetGuid);
        IList<AssessmentTableData>          GetAllForAsset(Guid assetGuid);
        IList<AssessmentTableData>          GetAllForAssessmentAndRow(Guid assessmentGuid, int row);
        AssessmentTableData                 GetById(Guid guid);
        int                                 Update(AssessmentTableData                  assessmentTableData);
        int                                 UpdateMany(IEnumerable<AssessmentTableData> assessmentTableData);
        /// <summary>
        /// Receives the whole Asset rather than a Guid, unlike the other asset-based members of
        /// this interface.
        /// </summary>
        int                                 UpdateAssetNameInTableData(Asset asset);
        /// <summary>
        /// Returns one string for a single asset and column name, not a list of records as the
        /// other queries do.
        /// </summary>
        string                              GetDataForAssetByColumnName(Guid assetGuid, string columnName);
    }
}
