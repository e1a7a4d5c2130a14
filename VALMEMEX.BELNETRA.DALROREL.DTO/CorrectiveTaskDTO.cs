/*
 * Holds one corrective task tied to both an assessment Guid and a failure Guid. It also carries a
 * name, description, day offset, skill type id, record state and update stamps, and its integer id
 * may be null.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class CorrectiveTaskDTO
	{
		public Guid Guid { get; set; }
		public int? CorrectiveId { get; set; }
		public String Name { get; set; }
		public String Description { get; set; }
		public int OffsetDays { get; set; }
		public int SkillTypeId { get; set; }
		public Guid AssessmentGuid { get; set; }
		public Guid FailureGuid { get; set; }
		public DateTime LastUpdated { get; set; }
		public int LastUpdatedByUserId { get; set; }
		public int RecordStateId { get; set; }
	}
}
