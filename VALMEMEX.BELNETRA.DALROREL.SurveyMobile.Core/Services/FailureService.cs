/*
 * Manages failures together with the corrective tasks that hang off them. AddFailure saves the
 * failure and then creates its tasks from the action types linked to the failure type. Exactly one
 * of those tasks is flagged First and carries the caller's task title. UpdateFailure keeps that
 * First task's name in step with the title. DeleteFailure either soft-deletes a failure that has
 * reached the server, leaving its tasks alone, or hard-deletes a local failure along with all its
 * tasks.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class FailureService : IFailureService
    {
        private readonly IFailureRepository _repo;
        private readonly IFailureTypeRepository _failureTypeRepo;
        private readonly ICorrectiveTaskRepository _correctiveTaskRepo;
        private readonly IActionTypeRepository _actionTypeRepo;
        private readonly IPriorityOffsetRepository _priorityOffsetRepo;

        public FailureService(IFailureRepository repo, IFailureTypeRepository failureTypeRepo, ICorrectiveTaskRepository correctiveTaskRepo, IActionTypeRepository actionTypeRepo, IPriorityOffsetRepository priorityOffsetRepo)
        {
            _repo = repo;
            _failureTypeRepo = failureTypeRepo;
            _correctiveTaskRepo = correctiveTaskRepo;
            _actionTypeRepo = actionTypeRepo;
            _priorityOffsetRepo = priorityOffsetRepo;
        }

        public List<Failure> GetAllBySurveyId(int surveyId)
        {
            return _repo.GetAllBySurveyId(surveyId);
        }

        public List<Failure> GetAll()
        {
            return _repo.GetAll();
        }

        public List<Failure> GetAllByAssessmentGuid(Guid assessmentGuid)
        {
            return _repo.GetAllByAssessmentGuid(assessmentGuid);
        }

        public Failure GetByGuid(Guid failureGuid)
        {
            return _repo.GetByGuid(failureGuid);
        }

        public List<FailureType> GetFailureTypes(int assessmentTypeId, int score)
        {
            return _failureTypeRepo.GetByAssessmentTypeIdAndScore(assessmentTypeId, score);
        }

        public List<ActionType> GetActionTypes(int failureTypeId)
        {
            return _actionTypeRepo.GetAllByFailureTypeId(failureTypeId).ToList();
        }

        public List<PriorityOffset> GetOffsetsByModuleId(int moduleId, int clientId = 0)
        {
            // For this one client id, every offset's Days is overwritten with 7 on the objects
            // that are returned. The default clientId of 0, and any other id, gets the
            // repository's values unchanged.
            if (clientId == 3001705)
            {
                List<PriorityOffset> offsets = _priorityOffsetRepo.GetByModuleId(moduleId);

                foreach (PriorityOffset item in offsets)
                {
                    item.Days = 7;
                }

                return offsets;
            }

            return _priorityOffsetRepo.GetByModuleId(moduleId);
        }

        public int AddFailure(Failure failure, string taskTitle, int failureTypeId)
        {
            CorrectiveTask corrective;
            int result = 0;
            int x = 0;

            // The action types are read before the failure is saved. The number of tasks created
            // depends on how many come back.
            List<ActionType> actions = _actionTypeRepo.GetAllByFailureTypeId(failureTypeId).ToList();
            List<CorrectiveTask> correctives = new List<CorrectiveTask>();
            // The method returns this result from adding the failure. The result of saving the
            // tasks is not returned.
            result = _repo.Add(failure);

            // When the failure type has no action types, a single First task is still created. It
            // uses the caller's title, an empty description and skill type 0.
            if (actions.Count == 0)
            {
                corrective = new CorrectiveTask();
                corrective.AssessmentGuid = failure.AssessmentGuid;
                corrective.CorrectiveId = null;
                corrective.Description = string.Empty;
                corrective.Name = taskTitle;
                corrective.OffsetDays = failure.OffsetDays;
                corrective.FailureGuid = failure.Guid;
                corrective.Guid = Guid.NewGuid();
                corrective.LastUpdatedByUserId = failure.LastUpdatedByUserId;
                corrective.LastUpdated = failure.LastUpdated;
                corrective.RecordState = RecordState.New;
                corrective.SkillTypeId = 0;
                corrective.First = true;
                correctives.Add(corrective);
            }
            else
            {
                foreach (var item in actions)
                {
                    // x counts actions from 1, so only the first action in the repository's order
                    // becomes the First task.
                    x++;
                    corrective = new CorrectiveTask();
                    corrective.AssessmentGuid = failure.AssessmentGuid;
                    corrective.CorrectiveId = null;
                    corrective.Name = item.Name;
                    corrective.Description = item.Description;

                    if (x == 1)
                    {
                        corrective.First = true;
                        corrective.Name = taskTitle;
                        
                        // The comparison ignores case, so the action's description is kept only
                        // when the title is the same as the action's own name. For example, title
                        // "replace seal" with actions "Replace Seal" and "Check pump" gives a
                        // First task "replace seal" with Replace Seal's description, then a task
                        // "Check pump" with its own description. With title "Patch", the First
                        // task's description is empty.
                        if (taskTitle.ToLower() != item.Name.ToLower())
                        {
                            corrective.Description = string.Empty;
                        }
                    }

                    corrective.OffsetDays = failure.OffsetDays;
                    corrective.FailureGuid = failure.Guid;
                    corrective.Guid = Guid.NewGuid();
                    corrective.LastUpdatedByUserId = failure.LastUpdatedByUserId;
                    corrective.LastUpdated = failure.LastUpdated;
                    corrective.RecordState = RecordState.New;
                    corrective.SkillTypeId = item.SkillTypeId;
                    correctives.Add(corrective);
                }
            }

            _correctiveTaskRepo.AddMany(correctives);
            return result;
        }

        public int UpdateFailure(Failure failure, string taskTitle)
        {
            failure.LastUpdated = DateTime.Now;

            // The decision uses the stored copy's RecordState, not the passed object's. A failure
            // stored as New stays New, and any other stored state makes the passed failure Dirty.
            if (_repo.GetByGuid(failure.Guid).RecordState != RecordState.New)
            {
                failure.RecordState = RecordState.Dirty;
            }

            CorrectiveTask corrective = GetFirstCorrectiveForFailure(failure.Guid);

            // Only the First task follows the title. Its timestamp and user are copied from the
            // failure, so both records show the same edit.
            if (corrective != null && corrective.Name != taskTitle)
            {
                corrective.Name = taskTitle;
                if (corrective.RecordState != RecordState.New)
                {
                    corrective.RecordState = RecordState.Dirty;
                }
                corrective.LastUpdated = failure.LastUpdated;
                corrective.LastUpdatedByUserId = failure.LastUpdatedByUserId;
                _correctiveTaskRepo.Update(corrective);
            }

            return _repo.Update(failure);
        }

        public List<CorrectiveTask> GetCorrectivesForFailure(Guid failureGuid)
        {
            return _correctiveTaskRepo.GetAllForFailureGuid(failureGuid);
        }

        private CorrectiveTask GetFirstCorrectiveForFailure(Guid failureGuid)
        {
            CorrectiveTask corrective = null;
            List<CorrectiveTask> correctives = _correctiveTaskRepo.GetAllForFailureGuid(failureGuid);

            foreach (CorrectiveTask item in correctives)
            {                
                // Each item is assigned before its First flag is tested. If no task is flagged
                // First, the last task in the list is returned, and an empty list returns null.
                if ((corrective = item).First)
                {
                    break;
                }
            }

            return corrective;
        }

        public int DeleteFailure(Failure failure)
        {
            // A soft-deleted failure keeps its corrective tasks. Only a purely local failure has
            // its tasks removed, and they are removed before the failure itself.
            if (failure.FailureId != null || failure.Synced)
            {
                failure.RecordState = RecordState.Deleted;
                failure.LastUpdated = DateTime.Now;
                failure.LastUpdatedByUserId = App.CurrentUser.Id;
                return _repo.Update(failure);
            }
            else
            {
                _correctiveTaskRepo.DeleteMany(_correctiveTaskRepo.GetAllForFailureGuid(failure.Guid));
            }

            return _repo.Delete(failure);
        }
    }
}
