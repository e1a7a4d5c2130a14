/*
 * Asks for the locations under a parent id, with device details. SurveyId is nullable, so a survey
 * filter can be left out.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    public class LocationListRequest : IReturn<LocationListResponse>
    {
		public int ParentId { get; set; }

        public int? SurveyId { get; set;}

		public DeviceDTO Device { get; set; }
    }
}
