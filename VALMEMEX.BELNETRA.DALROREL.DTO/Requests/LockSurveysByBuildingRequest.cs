/*
 * Like LockSurveysRequest but adds BuildingIds; both return LockSurveysResponse, which holds only
 * a success flag and a message.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
	public class LockSurveysByBuildingRequest : IReturn<LockSurveysResponse>
	{
		public DeviceDTO Device { get; set; }
		public int[] SurveyIds { get; set; }
		public int[] BuildingIds { get; set; }
	}
}
