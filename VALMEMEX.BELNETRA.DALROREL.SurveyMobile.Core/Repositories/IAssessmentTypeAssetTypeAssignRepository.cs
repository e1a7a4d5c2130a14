/*
 * Declares the storage contract for AssessmentTypeAssetTypeAssign records keyed by an int id and
 * tied to assessment types. Besides single and bulk add, update and delete, it can clear every
 * record, clear those for one assessment type id, or delete and insert a batch in one call.
 */
using System.Collections.Generic;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    public interface IAssessmentTypeAssetTypeAssignRepository
    {
        int                                     Add(AssessmentTypeAssetTypeAssign                       assessmentTypeAssetTypeAssign);
        int                                     AddMany(IEnumerable<AssessmentTypeAssetTypeAssign> assessmentTypeAssetTypeAssigns);
        int                                     Delete(AssessmentTypeAssetTypeAssign                    assessmentTypeAssetTypeAssign);
        int                                     DeleteAll();
        /// <summary>
        /// The only member here that returns void, so a caller gets no int result back from this
        /// combined delete and insert.
        /// </summary>
        void                                    DeleteAndInsertMany(IEnumerable<AssessmentTypeAssetTypeAssign> assigns);
        int                                     DeleteByAssessmentTypeId(int assessmentTypeId);
        int                                     DeleteMany(IEnumerable<AssessmentTypeAssetTypeAssign> assessmentTypeAssetTypeAssigns);
        IList<AssessmentTypeAssetTypeAssign>    GetAll();
        AssessmentTypeAssetTypeAssign           GetById(int id);
        /// <summary>
        /// Filters by whole AssessmentType objects rather than by their ids, so a caller can pass
        /// the result of an IAssessmentTypeRepository query directly.
        /// </summary>
        IList<AssessmentTypeAssetTypeAssign>    GetAllForAssessmentTypes(IEnumerable<AssessmentType> assessmentTypes);
        int                                     Update(AssessmentTypeAssetTypeAssign                    assessmentTypeAssetTypeAssign);
        int                                     UpdateMany(IEnumerable<AssessmentTypeAssetTypeAssign> assessmentTypeAssetTypeAssigns);
    }
}
