/*
 * Requests auto texts and carries only the calling device's details.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
	public class AutoTextRequest : IReturn<AutoTextResponse>
    {
		public DeviceDTO Device { get; set; }
    }
}
