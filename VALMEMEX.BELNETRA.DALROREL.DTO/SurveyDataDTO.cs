/*
 * Holds one data value recorded against a survey by integer SurveyId. It matches LocationDataDTO
 * field for field, with survey in place of location and without ModuleId.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class SurveyDataDTO
	{
		public Guid Guid { get; set; }
		public int SurveyDataId { get; set; }
		public int SurveyDataTypeId { get; set; }
		public int SurveyId { get; set; }
		public String Text { get; set; }
		public int? ValueId { get; set; }
		public String Name { get; set; }
		public String Translation { get; set; }
		public int PromptTypeId { get; set; }
		public DateTime LastUpdated { get; set; }
		public int LastUpdatedByUserId { get; set; }
		public int RecordStateId { get; set; }
		public int Order { get; set; }
	}
}
