/*
 * Describes one table column for an assessment type: its name, position via Order, flags marking
 * it as a location or asset column, an active flag and update time.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class AssessmentTableColumnDTO
	{
		public int Id { get; set; }
		public int AssessmentTypeId { get; set; }
		public String Name { get; set; }
        public Boolean IsLocation { get; set; }
        public Boolean IsAsset { get; set; }
		public int Order { get; set; }
		public DateTime LastUpdated { get; set; }
        public Boolean IsActive { get; set; }
	}
}
