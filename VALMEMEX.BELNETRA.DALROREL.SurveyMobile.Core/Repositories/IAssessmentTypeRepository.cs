/*
 * Declares the storage contract for AssessmentType records keyed by an int id, with lookups by id
 * set, module, parent, asset type and question type. Its write members carry longer names such as
 * AddAssessmentType and UpdateOne, where the sibling repositories use Add and Update.
 */
using System.Collections.Generic;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IAssessmentTypeRepository
    {
        int                             AddAssessmentType(AssessmentType                assessmentType);
        int                             AddAssessmentTypes(IEnumerable<AssessmentType>  assessmentTypes);
        int                             DeleteAll();
        int                             DeleteAssessmentType(AssessmentType             assessmentType);
        int                             DeleteMany(IEnumerable<AssessmentType>          assessmentTypes);
        IList<AssessmentType>           GetAll();
        IList<AssessmentType>           GetAllByIds(IEnumerable<int>    ids);
        IList<AssessmentType>           GetAllByModuleId(int            moduleID);
        List<AssessmentType>            GetAllByModuleIds(IEnumerable<int>  moduleIDs);
        /// <summary>
        /// Takes two separate id sequences, one for modules and one for question types, and returns
        /// a concrete List like GetAllByModuleIds.
        /// </summary>
        List<AssessmentType>            GetAllByModuleIdsAndQuestionTypeId(IEnumerable<int>  moduleIds, IEnumerable<int> questionTypeIds);
        IList<AssessmentType>           GetAllByModuleIdForAssets(int moduleId);
        IList<AssessmentType>           GetAllByParentId(int parentId);
        IList<AssessmentType>           GetAllForAssetTypeId(int asssetTypeId);
        AssessmentType                  GetById(int id);
        int                             UpdateMany(IEnumerable<AssessmentType>  assessmentTypes);
        int                             UpdateOne(AssessmentType                assessmentType);
    }
}
