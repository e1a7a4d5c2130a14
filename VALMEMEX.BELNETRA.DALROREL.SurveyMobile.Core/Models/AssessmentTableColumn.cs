using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Assessment table columns. Defines the columns of a table that applies to the given assessment type
    /// </summary>
    public class AssessmentTableColumn
    {
		/// <summary>
		/// Columns for one assessment type are found by AssessmentTypeId and shown in ascending
		/// Order.
		/// </summary>
		[PrimaryKey]
		public int Id { get; set; }

		[Indexed]
		public int AssessmentTypeId { get; set; }

        [MaxLength(200)]
        public string Name { get; set; }

        public bool IsLocation { get; set; }

        public bool IsAsset { get; set; }

        public int Order { get; set; }

        public DateTime LastUpdated { get; set; }
    }
}
