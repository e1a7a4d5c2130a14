namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// Result of an assessment, stored as ResultCode: the answer scores the question view
    /// models use (0 = Yes, -2 = the unanswered placeholder).
    /// </summary>
    public enum AssessmentResultCode
    {
        NotAnswered = -2,
        Yes = 0
    }
}
