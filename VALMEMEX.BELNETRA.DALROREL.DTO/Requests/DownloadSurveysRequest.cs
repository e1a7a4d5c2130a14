/*
 * Requests data for the given survey ids and sends the device plus the locations it already has as
 * ExistingLocations pairs; both arrays stay null unless set.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
	public class DownloadSurveysRequest : IReturn<DownloadSurveysResponse>
    {
		public DeviceDTO Device { get; set; }
		public int[] SurveyIds { get; set;}
		public IdAndLastUpdatedDTO[] ExistingLocations { get; set; }
	}
}
