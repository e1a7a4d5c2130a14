/*
 * Holds one survey: its site, client, module, discipline, project code, assessment date, assessor
 * and reviewer ids, notes, cover photo Guid, three equipment reference strings, a Locked flag and
 * update stamps.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class SurveyDTO
	{
		public int Id { get; set; }
		public Guid SiteGuid { get; set; }
		/// <summary>
		/// Site nests a full LocationDTO next to SiteGuid and LocationId; these are separate
		/// fields, and nothing here keeps them in step.
		/// </summary>
		public LocationDTO Site { get; set; }
		public int LocationId { get; set; }
		public int ClientId { get; set; }
		public int ModuleId { get; set; }
        public String ModuleShortCode { get; set; }
		public int DisciplineId { get; set; }
		public String ProjectCode { get; set; }
		public DateTime AssessmentDate { get; set; }
		public int AssessorId { get; set; }
		public int ReviewerId { get; set; }
		public String ConsultantNotes { get; set; }
		public Guid CoverPhotoGuid { get; set; }
		public int LastUpdatedUserId { get; set; }
        public DateTime LastUpdated { get; set; }
		public String ThermometerRef { get; set; }
		public String StopwatchRef { get; set; }
		public String CameraRef { get; set; }
		public int NullAssetsExist { get; set; }
        public Boolean Locked { get; set; }
	}
}
