/*
 * Holds one assessment: a Guid with an integer id that may be null, the location Guid and survey
 * id it belongs to, the result as code and text, an instance number, comments and update stamps.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class AssessmentDTO
	{
		public Guid Guid { get; set; }
		public int? AssessmentId { get; set; }
		public int AssessmentTypeId { get; set; }
		public Guid LocationGuid { get; set; }
		public int SurveyId { get; set; }
		public int ResultCode { get; set; }
		public string ResultText { get; set; }
		public int Instance { get; set; }
		public DateTime LastUpdated { get; set; }
		public int LastUpdatedByUserId { get; set; }
		public String Comments { get; set; }
	}
}
