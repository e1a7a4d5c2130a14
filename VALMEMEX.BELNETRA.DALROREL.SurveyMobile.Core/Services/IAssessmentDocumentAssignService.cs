/*
 * Declares the service contract for assessment document assignments: single and batch add, update
 * and delete, a full listing, and lookups by assessment Guid, failure Guid, document Guid or
 * survey id.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IAssessmentDocumentAssignService
    {
        int AddMany(IEnumerable<AssessmentDocumentAssign> assigns);
        int AddOne(AssessmentDocumentAssign assign);
        int DeleteMany(IEnumerable<AssessmentDocumentAssign> assigns);
        int DeleteOne(AssessmentDocumentAssign assign);
        List<AssessmentDocumentAssign> GetAll();
        List<AssessmentDocumentAssign> GetByAssessmentGuid(Guid assessmentGuid);
        List<AssessmentDocumentAssign> GetByFailureGuid(Guid failureGuid);
        /// <summary>
        /// Unlike the other lookups here, a document Guid yields a single assignment rather than a
        /// list.
        /// </summary>
        AssessmentDocumentAssign GetByDocumentGuid(Guid documentGuid);
        List<AssessmentDocumentAssign> GetBySurveyId(int surveyId);
        int UpdateMany(IEnumerable<AssessmentDocumentAssign> assigns);
        int UpdateOne(AssessmentDocumentAssign assign);
    }
}
