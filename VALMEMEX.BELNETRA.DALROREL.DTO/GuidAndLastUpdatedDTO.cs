/*
 * Pairs a record Guid with its last-updated time.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class GuidAndLastUpdatedDTO
	{
		public Guid Guid { get; set; }
		public DateTime LastUpdated { get; set; }
	}
}
