/*
 * Asks for the clients of the given user id and sends the calling device's details.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    public class GetClientsForAssessorRequest : IReturn<GetClientsForAssessorResponse>
    {
		public DeviceDTO Device { get; set; }
		public int UserId { get; set; }
    }
}
