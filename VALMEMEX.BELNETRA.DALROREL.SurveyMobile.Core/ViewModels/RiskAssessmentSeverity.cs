/*
 * Severity values are even powers of two (1, 4, 16 …). Adding a likelihood's odd power gives a
 * distinct value for every pair, e.g. Moderate 16 + Low 8 = 24.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public enum RiskAssessmentSeverity3x3
    {
        NotChosen = 0,
        LowSeverity = 1,
        MediumSeverity = 4,
        HighSeverity = 16,
    }

    public enum RiskAssessmentSeverity5x5
    {
        NotChosen = 0,
        PropertyDamage = 1,
        Minor = 4,
        Moderate = 16,
        Serious = 64,
        Fatality = 256,
    }
}
