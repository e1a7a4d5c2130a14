/*
 * Links one document Guid to an assessment, a failure or both; either target Guid may be null, and
 * a record state id travels with the link.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class AssessmentDocumentAssignDTO
	{
		public Guid Guid { get; set; }
		public Guid DocumentGuid { get; set; }
		public Guid? AssessmentGuid { get; set; }
		public Guid? FailureGuid { get; set; }
		public int LastUpdatedByUserId { get; set; }
		public DateTime LastUpdated { get; set; }
		public int RecordStateId { get; set; }
	}
}
