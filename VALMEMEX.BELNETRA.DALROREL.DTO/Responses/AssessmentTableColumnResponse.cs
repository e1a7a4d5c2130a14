/*
 * Returns assessment table columns with a success flag and a message, plus an AssessmentTypeIds
 * array like the request's; both arrays start empty.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class AssessmentTableColumnResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }
		public AssessmentTableColumnDTO[] Columns { get; set; }
		public int[] AssessmentTypeIds { get; set; }

		public AssessmentTableColumnResponse()
		{
			Columns = new AssessmentTableColumnDTO[] { };
			AssessmentTypeIds = new int[] { };
		}
	}
}
