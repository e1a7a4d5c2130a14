namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// Kind of question of an assessment type, stored as QuestionTypeId and sent by the service.
    /// Numbers from the repositories' SQL: 0 selects headings, 2 (sub-headings) needs no answer,
    /// 5 (general information) is left out of counts, 10 (observations) is answered by its
    /// comments, 12 and 13 (risk assessments) keep bit flags in ResultCode, 7, 8 and 14 (the
    /// tables) have table columns, and 9 (vertical tables) show their parent's name.
    /// </summary>
    public enum QuestionType
    {
        Header = 0,
        Standard = 1,
        SubHeading = 2,
        YesNo = 3,
        YesNANo = 4,
        GeneralAssessmentInformation = 5,
        TextBox = 6,
        StandardTable = 7,
        StandardTableNonAsset = 8,
        VerticalTable = 9,
        Observations = 10,
        YesNo2 = 11,
        RiskAssessment3x3 = 12,
        RiskAssessment5x5 = 13,
        VerticalTableNonAsset = 14,
        YesNoSeeComments = 15,
        YesNoNA2 = 16,

        // The names the question screen uses for the same kinds.
        YesNoNA = YesNANo,
        GeneralInformation = GeneralAssessmentInformation,
        StandardAssetTable = StandardTable,
        StandardNonAssetTable = StandardTableNonAsset,
        VerticalAssetTable = VerticalTable,
        VerticalNonAssetTable = VerticalTableNonAsset
    }
}
