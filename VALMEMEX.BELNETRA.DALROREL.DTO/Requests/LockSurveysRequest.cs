/*
 * Asks to lock the listed survey ids for the calling device; SurveyIds is null unless set.
 */
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using ServiceStack.ServiceHost;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    public class LockSurveysRequest : IReturn<LockSurveysResponse>
    {
		public DeviceDTO Device { get; set; }
		public int[] SurveyIds { get; set;}
	}
}
