/*
 * One response entry for the location data type given in LocationDataTypeId, with its name,
 * description, order and update time.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class LocationDataTypeResponseDTO
	{
		public int Id { get; set; }
		public String Name { get; set; }
		public String Description { get; set; }
		public int LocationDataTypeId { get; set; }
		public int Order { get; set; }
		public DateTime LastUpdated { get; set; }
	}
}
