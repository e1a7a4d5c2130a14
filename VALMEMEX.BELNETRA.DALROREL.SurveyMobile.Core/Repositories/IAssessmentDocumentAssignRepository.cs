/*
 * Declares storage for the links between documents and assessments or failures. It has single and
 * batch writes and a delete-all. One link comes back by its own Guid or by its document's Guid,
 * and lists come back by assessment, failure or survey.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    /// <summary>
    /// Repository contract for AssessmentDocumentAssign records (documents linked to assessments and failures), keyed by Guid.
    /// </summary>
    public interface IAssessmentDocumentAssignRepository
    {
        int Add(AssessmentDocumentAssign assign);
        int AddMany(IEnumerable<AssessmentDocumentAssign> assigns);
        int DeleteAll();
        int DeleteMany(IEnumerable<AssessmentDocumentAssign> assigns);
        int Delete(AssessmentDocumentAssign assign);
        AssessmentDocumentAssign GetByGuid(Guid guid);
        List<AssessmentDocumentAssign> GetByAssessmentGuid(Guid assessmentGuid);
        List<AssessmentDocumentAssign> GetByFailureGuid(Guid failureGuid);
        AssessmentDocumentAssign GetByDocumentGuid(Guid docGuid);
        List<AssessmentDocumentAssign> GetBySurveyId(int surveyId);
        IList<AssessmentDocumentAssign> GetAll();
        /// <summary>
        /// Takes a set of states, so one call can fetch rows in any of several RecordState values,
        /// for example New and Dirty together.
        /// </summary>
        List<AssessmentDocumentAssign> GetAllByRecordStates(IEnumerable<RecordState> recordStates);
        int Update(AssessmentDocumentAssign assign);
        int UpdateMany(IEnumerable<AssessmentDocumentAssign> assigns);
    }
}
