/*
 * Returns assessment types with a success flag, a message and module ids; both arrays start empty
 * rather than null.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class AssessmentTypeResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }
		public AssessmentTypeDTO[] AssessmentTypes { get; set; }
		public int[] ModuleIds { get; set; }

		public AssessmentTypeResponse()
		{
			AssessmentTypes = new AssessmentTypeDTO[] { };
			ModuleIds = new int[] { };
		}
	}
}
