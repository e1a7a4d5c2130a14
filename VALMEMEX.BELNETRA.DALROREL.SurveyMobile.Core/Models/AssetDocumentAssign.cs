using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Asset document assignment - which documents belong to which assets
    /// </summary>
    public class AssetDocumentAssign
    {
        /// <summary>
        /// Guid for app referencing
        /// </summary>
		[PrimaryKey, MaxLength(36)]
        public string Guid { get; set; }

        /// <summary>
        /// Id from DALROREL
        /// </summary>
		public int? Id { get; set; }

		/// <summary>
		/// Unlike most models, these keys are 36-character strings rather than Guid values, so they
		/// are compared as text.
		/// </summary>
		[Indexed, MaxLength(36)]
		public string AssetGuid { get; set; }

		[Indexed, MaxLength(36)]
		public string DocumentGuid { get; set; }

		public int LastUpdatedByUserId { get; set; }

		public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Synced through RecordState just like the documents it links.
        /// </summary>
        public int RecordStateId { get; set; }

        [Ignore]
        public RecordState RecordState
        {
            get { return (RecordState)RecordStateId; }
            set { RecordStateId = (int)value; }
        }


    }
}
