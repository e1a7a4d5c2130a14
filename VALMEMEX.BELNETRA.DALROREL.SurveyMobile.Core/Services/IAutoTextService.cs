/*
 * Declares auto text lookups by assessment table column ids or by assessment type ids, plus a
 * parameterless refresh that returns nothing.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IAutoTextService
    {
        List<AutoText> GetAllByAssessmentTableColumnIds(IEnumerable<int> ids);
        List<AutoText> GetAllByAssessmentTypeIds(IEnumerable<int> ids);
        void RefreshAutoText();
    }
}
