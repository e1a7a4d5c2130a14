/*
 * Passes assessment-document assignments straight through to the repository given in the
 * constructor and adds no logic of its own. Each add, update and delete hands back the
 * repository's integer result unchanged. Lookups filter by assessment, failure, survey or document
 * identifier, and the document lookup returns a single assignment rather than a list.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class AssessmentDocumentAssignService : IAssessmentDocumentAssignService
    {
        /// <summary>
        /// Every method delegates to this repository, so any validation or state handling for
        /// assignments has to happen in the repository or in the caller.
        /// </summary>
        private IAssessmentDocumentAssignRepository _repo;
        public AssessmentDocumentAssignService(IAssessmentDocumentAssignRepository repo)
        {
            _repo = repo;
        }

        public int AddMany(IEnumerable<AssessmentDocumentAssign> assigns)
        {
            return _repo.AddMany(assigns);
        }

        public int AddOne(AssessmentDocumentAssign assign)
        {
            return _repo.Add(assign);
        }

        public int DeleteMany(IEnumerable<AssessmentDocumentAssign> assigns)
        {
            return _repo.DeleteMany(assigns);
        }

        public int DeleteOne(AssessmentDocumentAssign assign)
        {
            return _repo.Delete(assign);
        }

        public List<AssessmentDocumentAssign> GetAll()
        {
            // ToList copies the repository's sequence into a new list, so callers can change the
            // list they get without touching the repository's own collection.
            return _repo.GetAll().ToList();
        }

        public List<AssessmentDocumentAssign> GetByAssessmentGuid(Guid assessmentGuid)
        {
            return _repo.GetByAssessmentGuid(assessmentGuid);
        }

        public List<AssessmentDocumentAssign> GetByFailureGuid(Guid failureGuid)
        {
            return _repo.GetByFailureGuid(failureGuid);
        }

        public List<AssessmentDocumentAssign> GetBySurveyId(int surveyId)
        {
            return _repo.GetBySurveyId(surveyId);
        }

        public AssessmentDocumentAssign GetByDocumentGuid(Guid documentGuid)
        {
            return _repo.GetByDocumentGuid(documentGuid);
        }

        public int UpdateMany(IEnumerable<AssessmentDocumentAssign> assigns)
        {
            return _repo.UpdateMany(assigns);
        }

        public int UpdateOne(AssessmentDocumentAssign assign)
        {
            return _repo.Update(assign);
        }
    }
}
