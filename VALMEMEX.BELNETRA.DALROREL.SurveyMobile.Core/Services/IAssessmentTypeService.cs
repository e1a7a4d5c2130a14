/*
 * Declares only lookups of assessment types: by ids, by parent id, by module id, for assets in a
 * module, as headings per module, and by asset type id.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IAssessmentTypeService
    {
        List<AssessmentType> GetAllByIds(IEnumerable<int> ids);
        List<AssessmentType> GetAllByParentId(int parentId);
        List<AssessmentType> GetAllByModuleId(int moduleId);
        List<AssessmentType> GetAllByModuleIdForAssets(int moduleId);
        List<AssessmentType> GetAllHeadingsForModule(int moduleId);
        /// <summary>
        /// The parameter name asssetTypeId must be matched exactly by named arguments in calls made
        /// through this interface.
        /// </summary>
        List<AssessmentType> GetAllForAssetTypeId(int asssetTypeId);         
        AssessmentType GetOneById(int id);
    }
}
