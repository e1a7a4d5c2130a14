/*
 * Links one document Guid to a survey by integer SurveyId, with its own Guid, an optional integer
 * id, record state and update stamps.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class SurveyGalleryDocumentAssignDTO
	{
		public Guid Guid { get; set; }
		public int? Id { get; set; }
		public int SurveyId { get; set; }
		public Guid DocumentGuid { get; set; }
		public int LastUpdatedByUserId { get; set; }
		public DateTime LastUpdated { get; set; }
		public int RecordStateId { get; set; }
	}
}
