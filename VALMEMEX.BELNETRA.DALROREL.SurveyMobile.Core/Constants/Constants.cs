namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Constants
{
    /// <summary>
    /// App-wide constants for the view models (SurveyAssessmentViewModel names it RC); the
    /// service address and database name live on App.
    /// </summary>
    public static class Constants
    {
    }
}
