/*
 * Declares the assessment service contract. It covers headings, standard and vertical table rows
 * for asset and non-asset assessments, question and count queries per heading, batch saves and
 * updates, deletions per table kind, photo counts, and copying assessments between assets within a
 * survey. Headings are addressed by survey id, heading id and a location Guid that may be null.
 */
using System;
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IAssessmentService
    {
        /// <summary>
        /// locationGuid defaults to null. A C# default on an interface member comes from the
        /// declaration the call is compiled against, so calls made through this interface get null
        /// whatever default an implementation declares.
        /// </summary>
        void AddHeading(int surveyId, int headingId, Guid? locationGuid = null);
        /// <summary>
        /// Here locationGuid has no default, so unlike AddHeading every caller must pass it
        /// explicitly, even when the value is null.
        /// </summary>
        void RemoveHeading(int surveyId, int headingId, Guid? locationGuid);
        int AddMany(IEnumerable<Assessment> assessments);
        Assessment AddTableRow(int surveyId, AssessmentType assessmentType, Asset asset, Location location);
        /// <summary>
        /// The asset row variant returns the new Assessment, while this non-asset variant returns
        /// only an int.
        /// </summary>
        int AddNonAssetTableRow(int surveyId, AssessmentType assessmentType);
        Assessment AddVerticalTableInstance(int surveyId, AssessmentType assessmentType, Asset asset);
        Assessment AddVerticalTableNonAssetInstance(int surveyId, AssessmentType assessmentType, Location location);
        List<Assessment> GetAll();
        IList<AssetAssessmentAssign> GetAllAssetAssignmentsForAssessment(Guid assessmentGuid);
        IList<AssetAssessmentAssign> GetAllAssetAssignmentsForAsset(Guid assetGuid);

        /// <summary>
        /// Both count methods receive only a heading Assessment, with no separate survey or
        /// location argument.
        /// </summary>
        int GetAllAssessmentCountByLocationAndSurvey(Assessment heading);
        int GetUnAnsweredAssessmentCountByLocationAndSurvey(Assessment heading);
        List<Assessment> GetAllByAssessmentSurveyId(int surveyID);
        IList<Assessment> GetAllHeadingsBySurveyId(int surveyId);

        List<Assessment> GetAllAssessmentsForAssetAndRecordStates(Guid assetGuid, IEnumerable<RecordState> recordStates);
        List<Assessment> GetAllByAssessmentTypedIdsAndSurveyId(IEnumerable<int> assessmentTypeIds, int surveyId);
        List<Assessment> GetAllByParentAssessmentTypedIdAndSurveyId(int parentAssessmentTypeId, int surveyId);
        List<Assessment> GetAllByAssessmentTypedIdsInstanceAndSurveyId(IEnumerable<int> assessmentTypeIds, int instance, int surveyId);       
        IList<Assessment> GetAllQuestionsForHeading(int surveyId, Guid assessmentHeadingGUID, Guid headingLocationGuid);

        Assessment GetByGuid(Guid assessmentGUID);
        /// <summary>
        /// This overload takes a location Guid alongside the assessment Guid.
        /// </summary>
        Assessment GetByGuid(Guid assessmentGUID, Guid locationGuid);
        bool IsFirstInstanceOfVerticalTableNonAssetAnswered(Assessment verticalTableNonAsset);
        /// <summary>
        /// SaveMany and SaveOne hand back Assessment objects, whereas AddMany and UpdateMany return
        /// only an int.
        /// </summary>
        List<Assessment> SaveMany(IEnumerable<Assessment> assessments);
        Assessment SaveOne(Assessment assessment);
        int UpdateMany(IEnumerable<Assessment> assessments);
        int DeleteOne(Assessment assessment);
        int DeleteMany(IEnumerable<Assessment> assessments);
        void DeleteAssessment(Assessment assessment, Asset asset);
        /// <summary>
        /// Non-asset standard table rows are removed by row number, while the vertical non-asset
        /// variant takes only the assessment.
        /// </summary>
        void DeleteStandardTableNonAsset(Assessment assessment, int row);
        void DeleteVerticalTableNonAsset(Assessment assessment);

        int GetPhotoCount(Guid assessmentGuid);
        /// <summary>
        /// Takes the source and destination asset Guids plus a survey id, and returns an int.
        /// </summary>
        int CopyAssessmentsFromAssetToAnother(Guid sourceAsset, Guid destAsset, int surveyId);
    }
}
