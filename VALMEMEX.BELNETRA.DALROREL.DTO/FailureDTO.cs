/*
 * Holds one failure recorded under an assessment, linked by AssessmentGuid. It carries priority,
 * description, recommendation, a day offset, reference text, record state, status id, a
 * ClosedOnTour flag and update stamps, and FailureId may be null.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class FailureDTO
	{
		public Guid Guid { get; set; }
		public int? FailureId { get; set; }
		public Guid AssessmentGuid { get; set; }
		public int Priority { get; set; }
        public String Description { get; set; }
		public String Recommendation { get; set; }
		public int OffsetDays { get; set; }
		public String Reference { get; set; }
		public DateTime LastUpdated { get; set; }
		public int LastUpdatedByUserId { get; set; }
		public int RecordStateId { get; set; }
        public Boolean ClosedOnTour { get; set; }
        public int StatusId { get; set; }
	}
}
