/*
 * Gives read access to assessment table column definitions by passing the given assessment type
 * ids to the column repository and copying the result into a new list.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class AssessmentTableColumnsService : IAssessmentTableColumnsService
    {
        private IAssessmentTableColumnRepository _repo;

        public AssessmentTableColumnsService(IAssessmentTableColumnRepository repo)
        {
            _repo = repo;
        }

        public List<AssessmentTableColumn> GetAllForAssessmentTypeIds(IEnumerable<int> ids)
        {
            // ToList runs the query now and gives each caller its own list.
            return _repo.GetAllByAssessmentTypeIds(ids).ToList();
        }
    }
}
