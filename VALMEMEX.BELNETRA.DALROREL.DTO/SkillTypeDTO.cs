/*
 * Names one skill type by id, with its update time.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class SkillTypeDTO
	{
		public int SkillTypeId { get; set; }
		public String Name { get; set; }
		public DateTime LastUpdated { get; set; }
	}
}
