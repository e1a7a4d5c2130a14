/*
 * Carries the same fields as DownloadSurveysRequest plus a BuildingIds array and gets the same
 * reply. With no constructor, each array is null unless the sender sets it.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
	public class DownloadSurveysByBuildingsRequest : IReturn<DownloadSurveysResponse>
	{
		public DeviceDTO Device { get; set; }
		public int[] SurveyIds { get; set;}
		public IdAndLastUpdatedDTO[] ExistingLocations { get; set; }
		public int[] BuildingIds { get; set; }
	}
}
