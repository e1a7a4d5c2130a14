/*
 * Asks for the surveys that match both a client id and an assessor id, with the calling device's
 * details; the reply lists SurveyDTO items.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    public class GetSurveysForClientAndAssessorRequest : IReturn<GetSurveysForClientAndAssessorResponse>
    {
		public DeviceDTO Device { get; set; }
		public int ClientId { get; set; }
		public int AssessorId { get; set; }
    }
}
