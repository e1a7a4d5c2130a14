/*
 * Reads and writes corrective tasks through the task repository and reads skill types through a
 * second repository. Add, update and delete stamp LastUpdated with local time before saving.
 * Update and delete also set RecordState: an edit marks the row Dirty, and a delete either
 * soft-deletes the row or removes it completely, depending on whether it has ever reached the
 * server.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class CorrectiveTaskService : ICorrectiveTaskService
    {
        private readonly ICorrectiveTaskRepository _repo;
        private ISkillTypeRepository _skillRepo;

        public CorrectiveTaskService(ICorrectiveTaskRepository repo, ISkillTypeRepository skillRepo)
        {
            _repo = repo;
            _skillRepo = skillRepo;
        }

        public List<CorrectiveTask> GetAllBySurveyId(int surveyId)
        {
            return _repo.GetAllBySurveyId(surveyId);
        }

        public List<CorrectiveTask> GetAll()
        {
            return _repo.GetAll();
        }

        public CorrectiveTask GetOneByGuid(Guid correctiveGuid)
        {
            return _repo.GetOneByGuid(correctiveGuid);
        }

        public List<SkillType> GetSkillTypes()
        {
            return _skillRepo.GetAll().ToList();
        }

        public int AddTask(CorrectiveTask corrective)
        {
            corrective.LastUpdated = DateTime.Now;
            return _repo.Add(corrective);
        }

        public int UpdateTask(CorrectiveTask corrective)
        {
            corrective.LastUpdated = DateTime.Now;
            // A task still marked New keeps that state. Every other state, including Clean and
            // Deleted, becomes Dirty.
            if (corrective.RecordState != RecordState.New)
            {
                corrective.RecordState = RecordState.Dirty;
            }
            return _repo.Update(corrective);
        }

        public int DeleteTask(CorrectiveTask corrective)
        {   
            // A task that has a server id or is flagged Synced is only marked Deleted and saved
            // through Update, which also records the current user. A task that exists only locally
            // is removed from the store.
            if (corrective.CorrectiveId.HasValue || corrective.Synced)
            {
                corrective.RecordState = RecordState.Deleted;
                corrective.LastUpdated = DateTime.Now;
                corrective.LastUpdatedByUserId = App.CurrentUser.Id;
                return _repo.Update(corrective);
            }

            return _repo.Delete(corrective);            
        }
    }
}
