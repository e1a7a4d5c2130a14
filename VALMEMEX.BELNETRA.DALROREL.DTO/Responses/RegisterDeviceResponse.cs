/*
 * Returns device details after registration, with a success flag and a message.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class RegisterDeviceResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }
		public DeviceDTO Device { get; set; }
	}
}
