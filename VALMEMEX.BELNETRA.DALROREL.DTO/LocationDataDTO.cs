/*
 * Holds one data value recorded against a location by its integer LocationId. It has Text and a
 * nullable ValueId, the prompt's name, translation and prompt type, order, module, record state
 * and update stamps.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class LocationDataDTO
	{
		public Guid Guid { get; set; }
		public int LocationDataId { get; set; }
		public int LocationDataTypeId { get; set; }
		public int LocationId { get; set; }
		public String Text { get; set; }
		public int? ValueId { get; set; }
		public String Name { get; set; }
		public String Translation { get; set; }
		public int PromptTypeId { get; set; }
		public DateTime LastUpdated { get; set; }
		public int LastUpdatedByUserId { get; set; }
		public int RecordStateId { get; set; }
		public int Order { get; set; }
		public int ModuleId { get; set; }
	}
}
