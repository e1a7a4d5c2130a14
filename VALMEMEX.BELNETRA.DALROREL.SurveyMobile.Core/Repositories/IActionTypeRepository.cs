/*
 * Declares the storage operations for action types: single and batch add, update and delete, a
 * delete-all, and reads of all records, of one by id, or of those filtered by a module id, by
 * several module ids at once, or by a failure type id.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    /// <summary>
    /// Repository contract for ActionType records, keyed by int.
    /// </summary>
    public interface IActionTypeRepository
    {
        int Add(ActionType actionType);
        int AddMany(IEnumerable<ActionType> actionTypes);
        int DeleteAll();
        int Delete(ActionType actionType);
        int DeleteMany(IEnumerable<ActionType> actionTypes);
        IList<ActionType> GetAll();
        IList<ActionType> GetAllByModuleId(int moduleId);
        IList<ActionType> GetAllByModuleIds(IEnumerable<int> moduleIds);
        ActionType GetById(int id);
        IList<ActionType> GetAllByFailureTypeId(int failureTypeId);
        int UpdateMany(IEnumerable<ActionType> actionTypes);
        int Update(ActionType actionType);
    }
}
