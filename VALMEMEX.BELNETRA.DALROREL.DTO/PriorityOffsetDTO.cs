/*
 * For one module, ties a priority string and a severity to a number of days; FailureTypesResponse
 * returns these as TaskOffsets.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class PriorityOffsetDTO
	{
		public int ModuleId { get; set; }
		public String Priority { get; set; }
		public int Severity { get; set; }
		public int Days { get; set; }
		public DateTime LastUpdated { get; set; }
	}
}
