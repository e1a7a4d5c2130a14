/*
 * Declares the storage contract for CorrectiveTask records. Reads can be filtered by an int survey
 * id, a failure Guid or a set of record states, or can look up one task by Guid. Writes come in
 * single and batch forms, plus a full clear.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface ICorrectiveTaskRepository
    {
        int DeleteAll();

        /// <summary>
        /// Surveys are addressed by int id, while failures and the tasks themselves are addressed
        /// by Guid.
        /// </summary>
        List<CorrectiveTask> GetAllBySurveyId(int surveyId);

        List<CorrectiveTask> GetAllForFailureGuid(Guid failureGuid);

        List<CorrectiveTask> GetAll();

        List<CorrectiveTask> GetAllByRecordStates(IEnumerable<RecordState> recordStates);

        CorrectiveTask GetOneByGuid(Guid correctiveGuid);
        int Add(CorrectiveTask corrective);

        int AddMany(IEnumerable<CorrectiveTask> correctives);

        int UpdateMany(IEnumerable<CorrectiveTask> correctives);

        int Update(CorrectiveTask corrective);

        int DeleteMany(IEnumerable<CorrectiveTask> correctives);

        int Delete(CorrectiveTask corrective);
    }
}
