/*
 * Pairs an integer id with its last-updated time. Several requests send arrays of these, such as
 * ExistingLocations and the column and type lists.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class IdAndLastUpdatedDTO
	{
		public int Id { get; set; }
		public DateTime LastUpdated { get; set; }
	}
}
