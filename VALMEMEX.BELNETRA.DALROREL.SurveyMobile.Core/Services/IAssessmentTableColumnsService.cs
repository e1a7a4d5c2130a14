/*
 * Declares a single lookup that fetches assessment table column definitions for a set of
 * assessment type ids.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IAssessmentTableColumnsService
    {
        List<AssessmentTableColumn> GetAllForAssessmentTypeIds(IEnumerable<int> ids);
    }
}
