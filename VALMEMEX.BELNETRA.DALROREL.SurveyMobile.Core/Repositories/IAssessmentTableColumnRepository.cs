/*
 * Declares storage for assessment table columns: single and batch add, update and delete, a
 * delete-all, and reads of all columns, of one by id, or of those for a set of assessment types.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    /// <summary>
    /// Repository contract for AssessmentTableColumn records, keyed by int.
    /// </summary>
    public interface IAssessmentTableColumnRepository
    {
        int AddAssessmentTableColumn(AssessmentTableColumn assessmentTableColumn);
        int AddAssessmentTableColumns(IEnumerable<AssessmentTableColumn> assessmentTableColumns);
        int DeleteAll();
        int DeleteMany(IEnumerable<AssessmentTableColumn> assessmentTableColumns);
        int DeleteAssessmentTableColumn(AssessmentTableColumn assessmentTableColumn);
        AssessmentTableColumn GetById(int id);
        /// <summary>
        /// GetAll and GetAllByAssessmentTypeIds return List, whereas the action type and assessment
        /// repositories return IList for the same kind of read.
        /// </summary>
        List<AssessmentTableColumn> GetAll();
        List<AssessmentTableColumn> GetAllByAssessmentTypeIds(IEnumerable<int> assessmentTypeIds);
        int UpdateMany(IEnumerable<AssessmentTableColumn> AssessmentTableColumns);
        int UpdateOne(AssessmentTableColumn AssessmentTableColumn);
    }
}
