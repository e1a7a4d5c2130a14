/*
 * Lists locations with a success flag and a message; Locations is null unless set.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class LocationListResponse
	{
		public LocationDTO[] Locations { get; set; }
		public Boolean Success { get; set; }
		public String Message { get; set; }
	}
}
