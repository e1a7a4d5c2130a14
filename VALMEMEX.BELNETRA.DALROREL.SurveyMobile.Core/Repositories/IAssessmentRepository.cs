/*
 * Declares storage for assessments: single and batch writes, a delete-all, and reads filtered by
 * assessment type, survey, location, asset, instance or record state. It also declares two counts
 * taken per heading and an update that moves an asset's assessments to a new location.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories
{
    /// <summary>
    /// Repository contract for Assessment records, keyed by Guid.
    /// </summary>
    public interface IAssessmentRepository
    {
        int AddAssessment(Assessment Assessment);
        int AddAssessments(IEnumerable<Assessment> Assessments);
        int DeleteAll();
        int DeleteAssessment(Assessment Assessment);
        int DeleteMany(IEnumerable<Assessment> Assessments);
        IList<Assessment> GetAll();
        IList<Assessment> GetAllByAssessmentTypedId(int assessmentTypeId);
        IList<Assessment> GetAllByAssessmentSurveyId(int surveyID);
        IList<Assessment> GetAllByAssessmentTypedIdsAndSurveyId(IEnumerable<int> assessmentTypeIds, int surveyId);
        /// <summary>
        /// This overload takes the same type ids and survey as the one above and also narrows the
        /// result by location Guid.
        /// </summary>
        IList<Assessment> GetAllByAssessmentTypedIdsAndSurveyId(IEnumerable<int> assessmentTypeIds, int surveyId, Guid locationGuid);
        IList<Assessment> GetAllHeadingsBySurveyId(int surveyId);
        IList<Assessment> GetAllByAssessmentTypedIdsInstanceAndSurveyId(IEnumerable<int> assessmentTypeIds, int instance, int surveyId);
        /// <summary>
        /// Both counts take a heading Assessment rather than ids. The QuestionType rules for which
        /// kinds are counted and which need no answer apply to them.
        /// </summary>
        int GetAllAssessmentCountByLocationAndSurvey(Assessment heading);
        int GetUnAnsweredAssessmentCountByLocationAndSurvey(Assessment heading);
        /// <summary>
        /// Combines an asset Guid with a set of record states, so a single call can return, for
        /// instance, only that asset's New and Dirty assessments.
        /// </summary>
        IList<Assessment> GetAllByAssetGuidAndRecordStates(Guid assetGuid, IEnumerable<RecordState> recordStates);
        List<Assessment> GetAllByRecordStates(IEnumerable<RecordState> recordStates);
        /// <summary>
        /// Overloaded: one form takes a location Guid as well as the assessment's own Guid.
        /// </summary>
        Assessment GetByGuid(Guid guid, Guid locationGuid);
        Assessment GetByGuid(Guid guid);
        int UpdateMany(IEnumerable<Assessment> assessments);
        int UpdateOne(Assessment assessment);
        int UpdateLocationGuidWhenAssetMoved(Asset asset, Location location);
    }
}
