/*
 * Declares failure operations: listings by survey, by assessment or of all failures, lookup by
 * Guid, failure and action types, priority offsets by module and client, and add, update and
 * delete.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IFailureService
    {
        List<Failure> GetAllBySurveyId(int surveyId);
        List<Failure> GetAll();
        List<Failure> GetAllByAssessmentGuid(Guid assessmentGuid);

        Failure GetByGuid(Guid failureGuid);

        /// <summary>
        /// Failure types are selected by an assessment type id together with a score.
        /// </summary>
        List<FailureType> GetFailureTypes(int assessmentTypeId, int score);
        List<ActionType> GetActionTypes(int failureTypeId);
        List<PriorityOffset> GetOffsetsByModuleId(int moduleId, int clientId);
        
        /// <summary>
        /// AddFailure takes a task title and a failure type id, while UpdateFailure takes only the
        /// title.
        /// </summary>
        int AddFailure(Failure failure, string taskTitle, int failureTypeId);
        int UpdateFailure(Failure failure, string taskTitle);

        List<CorrectiveTask> GetCorrectivesForFailure(Guid failureGuid);

        int DeleteFailure(Failure failure);
    }
}
