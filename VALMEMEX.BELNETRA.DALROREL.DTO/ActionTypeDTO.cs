/*
 * Carries one action type: its own id, the failure type id it belongs under, name and description,
 * frequency, days, skill type, severity, an active flag and update time.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class ActionTypeDTO
	{
		public int ActionTypeId { get; set; }
		public int FailureTypeId { get; set; }
		public String Name { get; set; }
		public String Description { get; set; }
		public int Frequency { get; set; }
		public int Days { get; set; }
		public int SkillTypeId { get; set; }
		public int Severity { get; set; }
		public Boolean IsActive { get; set; }
		public DateTime LastUpdated { get; set; }
	}
}
