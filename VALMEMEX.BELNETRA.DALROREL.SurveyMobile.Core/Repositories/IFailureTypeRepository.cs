/*
 * Declares the storage contract for FailureType records, which are keyed by int id. It has single
 * and batch writes, a full clear, and reads filtered by one module, several modules, or an
 * assessment type id combined with a score.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IFailureTypeRepository
    {
        int Add(FailureType failureType);
        int AddMany(IEnumerable<FailureType> failureTypes);
        int DeleteAll();
        int Delete(FailureType failureType);
        int DeleteMany(IEnumerable<FailureType> failureTypes);
        IList<FailureType> GetAll();
        IList<FailureType> GetAllByModuleId(int moduleId);
        IList<FailureType> GetAllByModuleIds(IEnumerable<int> moduleIds);
        FailureType GetById(int id);
        /// <summary>
        /// Both arguments must match for a type to be returned, and the result is a list, so more
        /// than one failure type may fit one assessment type and score.
        /// </summary>
        List<FailureType> GetByAssessmentTypeIdAndScore(int assessmentTypeId, int score);
        int UpdateMany(IEnumerable<FailureType> failureTypes);
        int Update(FailureType failureType);
    }
}
