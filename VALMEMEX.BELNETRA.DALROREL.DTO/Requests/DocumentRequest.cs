/*
 * Requests one document by its Guid, together with the calling device's details.
 */
using System;
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    public class DocumentRequest : IReturn<DocumentResponse>
    {
		public Guid DocumentGuid { get; set; }
		public DeviceDTO Device { get; set; }
    }
}
