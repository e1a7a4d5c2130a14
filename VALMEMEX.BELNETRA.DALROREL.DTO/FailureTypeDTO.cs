/*
 * Template for a failure under one assessment type. It has a priority, name, description,
 * recommendation and reference text, a score, an IsDefault flag and update time, and shares its
 * text fields with FailureDTO.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class FailureTypeDTO
	{
		public int FailureTypeId { get; set; }
		public int Priority { get; set; }
		public String Name { get; set; }
		public String Description { get; set; }
		public String Recommendation { get; set; }
		public String Reference { get; set; }
		public bool IsDefault { get; set; }
		public DateTime LastUpdated { get; set; }
		public int AssessmentTypeId { get; set; }
		public int Score { get; set; }
	}
}
