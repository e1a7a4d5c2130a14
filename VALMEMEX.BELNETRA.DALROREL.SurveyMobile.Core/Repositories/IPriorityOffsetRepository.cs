/*
 * Declares the storage contract for PriorityOffset records. It has batch add and update, single
 * and batch delete, a full clear, and reads by one or several module ids; there is no single add
 * or full read.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IPriorityOffsetRepository
    {
        int AddMany(IEnumerable<PriorityOffset> offset);
        int Delete(PriorityOffset offset);
        int DeleteMany(IEnumerable<PriorityOffset> offsets);
        int DeleteAll();
        int UpdateMany(IEnumerable<PriorityOffset> offsets);
        List<PriorityOffset> GetByModuleId(int moduleId);
        List<PriorityOffset> GetAllByModuleIds(IEnumerable<int> moduleIds);
    }
}
