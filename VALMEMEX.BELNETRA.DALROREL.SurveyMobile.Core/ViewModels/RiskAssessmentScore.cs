/*
 * Score scales where -2, 0 and 1 mark missing answers and graded levels start at 2. Shared names
 * differ by scale: for example, Low is 3 on the 3x3 scale but 2 on the 5x5 scale.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public enum RiskAssessmentScore3x3
    {
        Unanswered = -2,
        SeverityUnanswered = 0,
        LikelihoodUnanswered = 1,

        Negligible = 2,
        Low = 3,
        Medium = 4,
        High = 5,
        VeryHigh = 6,
    }

    public enum RiskAssessmentScore5x5
    {
        Unanswered = -2,
        SeverityUnanswered = 0,
        LikelihoodUnanswered = 1,

        Low = 2,
        Medium = 3,
        High = 4,
        VeryHigh = 5,
    }
}
