using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Failures - repairs needing to be made
    /// </summary>
    public class Failure
    {
		/// <summary>
		/// The Guid is the local key and is set on the device, while FailureId stays null until the
		/// record has a server id.
		/// </summary>
		[PrimaryKey, MaxLength(36)]
		public Guid Guid { get; set; }

		public int? FailureId { get; set; }

		[Indexed]
		public Guid AssessmentGuid { get; set; }

		public int Priority { get; set; }

		[MaxLength(3000)]
		public string Description { get; set; }

		[MaxLength(3500)]
		public string Recommendation { get; set; }

		/// <summary>
		/// The amount of days to offset the survey date by that between when this failure should be worked on compared to other failures
		/// </summary>
		public int OffsetDays { get; set; }

		[MaxLength(500)]
		public string Reference { get; set; }

		public DateTime LastUpdated { get; set; }
        
		public int LastUpdatedByUserId { get; set; }

		/// <summary>
		/// Stored as an int so SQLite can persist it; RecordState below is the typed view of the
		/// same column.
		/// </summary>
		public int RecordStateId { get; set; }

		[Ignore]
		public RecordState RecordState
		{
			get { return (RecordState)RecordStateId; }
			set { RecordStateId = (int)value; }
		}

		public bool Synced { get; set; }

		public bool ClosedOnTour { get; set; }

		public int StatusId { get; set; }
    }
}
