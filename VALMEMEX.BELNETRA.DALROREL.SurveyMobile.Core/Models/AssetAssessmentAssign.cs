using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Asset assessment assignment - which assessments belong to which assets
    /// </summary>
    public class AssetAssessmentAssign
    {
        /// <summary>
        /// Guid for app referencing
        /// </summary>
		[PrimaryKey]
		public Guid Guid { get; set; }

        /// <summary>
        /// Id from DALROREL
        /// </summary>
		[Indexed]
		public int? Id { get; set; }

		/// <summary>
		/// Links one asset to one assessment, with each side indexed. The Guid is the local key and
		/// Id is null until the record has a server id.
		/// </summary>
		[Indexed]
		public Guid AssetGuid { get; set; }

		[Indexed]
		public Guid AssessmentGuid { get; set; }

        public int RecordStateId { get; set; }

        [Ignore]
        public RecordState RecordState
        {
            get { return (RecordState)RecordStateId; }
            set { RecordStateId = (int)value; }
        }
    }
}
