/*
 * Declares the storage contract for AutoText records. It provides single and batch writes, a full
 * clear, a full read, batch reads filtered by sets of int ids, and a single lookup.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IAutoTextRepository
    {
        int Add(AutoText autoText);

        int AddMany(IEnumerable<AutoText> autoTexts);

        int Delete(AutoText autoText);

        int DeleteAll();

        int DeleteMany(IEnumerable<AutoText> autoTexts);

        IList<AutoText> GetAll();

        /// <summary>
        /// Takes a set of ids, so one call can cover several assessment table columns.
        /// </summary>
        IList<AutoText> GetAllByAssessmentTableColumnIds(IEnumerable<int> ids);

        IList<AutoText> GetAllByAssessmentTypeIds(IEnumerable<int> ids);

        /// <summary>
        /// Although it is named GetById, this member is keyed by Guid rather than by an int id.
        /// </summary>
        AutoText GetById(Guid guid);

        int Update(AutoText autoText);

        int UpdateMany(IEnumerable<AutoText> autoTexts);
    }
}
