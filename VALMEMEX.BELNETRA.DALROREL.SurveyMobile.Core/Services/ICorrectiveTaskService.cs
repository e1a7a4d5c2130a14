/*
 * Declares corrective task operations: listings of all tasks or of one survey's tasks, lookup by
 * Guid, the skill type list, and add, update and delete of single tasks, each write returning an
 * int.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface ICorrectiveTaskService
    {
        List<CorrectiveTask> GetAllBySurveyId(int surveyId);
        List<CorrectiveTask> GetAll();
        CorrectiveTask GetOneByGuid(Guid correctiveGuid);
       
        List<SkillType> GetSkillTypes();

        int AddTask(CorrectiveTask corrective);
        int UpdateTask(CorrectiveTask corrective);
        int DeleteTask(CorrectiveTask corrective);
    }
}
