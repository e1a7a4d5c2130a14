/*
 * Holds one text for a given pair of assessment type and table column.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class AutoTextDTO
	{
		public int AssessmentTypeId { get; set; }
		public int AssessmentTableColumnId { get; set; }
		public String Text { get; set; }
	}
}
