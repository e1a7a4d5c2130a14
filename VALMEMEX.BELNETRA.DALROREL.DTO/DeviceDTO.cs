/*
 * Identifies the calling device: an optional id, app build number, name, raw id bytes, an allowed
 * flag, current user, app id and OS version.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class DeviceDTO
	{
		public int? Id { get; set; }
		public int BuildNumber { get; set; }
		public String DeviceName {get;set;}
		public byte[] UniqueDeviceID { get; set; }
		public bool IsAllowed { get; set; }
		public int CurrentUserId { get; set; }
		public int PDAAppId { get; set; }
		public String OSVersion { get; set; }
	}
}
