/*
 * Declares the storage contract for SkillType records, keyed by int id. It has batch writes, a
 * full clear, a full read, a lookup by id, and the latest last-update timestamp.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface ISkillTypeRepository
    {
        int AddMany(IEnumerable<SkillType> skillTypes);

        int DeleteMany(IEnumerable<SkillType> skillTypes);

        int DeleteAll();

        IList<SkillType> GetAll();

        SkillType GetById(int id);

        int UpdateMany(IEnumerable<SkillType> skillTypes);

        DateTime GetMaxLastUpdate();
    }
}
