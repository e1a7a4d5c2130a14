/*
 * Likelihood values are odd powers of two (2, 8, 32 …). Severity values are even powers, so the
 * two combine without overlap, e.g. 4 | 32 = 36.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public enum RiskAssessmentLikelihood3x3
    {
        NotChosen = 0,
        LowLikelihood = 2,
        MediumLikelihood = 8,
        HighLikelihood = 32,
    }

    public enum RiskAssessmentLikelihood5x5
    {
        NotChosen = 0,
        Unlikely = 2,
        Low = 8,
        Medium = 32,
        High = 128,
        Certain = 512,
    }
}
