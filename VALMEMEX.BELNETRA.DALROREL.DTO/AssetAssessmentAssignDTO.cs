/*
 * Links one asset to one assessment by their two Guids, with no id of its own.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class AssetAssessmentAssignDTO
	{
		public Guid AssetGuid { get; set; }
		public Guid AssessmentGuid { get; set; }
	}
}
