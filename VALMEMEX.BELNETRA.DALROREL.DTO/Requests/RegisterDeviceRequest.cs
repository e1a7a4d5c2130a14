/*
 * Sends device details for registration; the reply carries a DeviceDTO as well.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
	public class RegisterDeviceRequest : IReturn<RegisterDeviceResponse>
    {
		public DeviceDTO Device { get; set; }
	}
}
