using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// The high level category for an failure - corresponds to the tbl_Type table
    /// </summary>
    public class ActionType
    {
		[PrimaryKey]
		public int Id { get; set; }

		[MaxLength(200)]
		public string Name { get; set; }

		/// <summary>
		/// Each action type belongs to one failure type, looked up through this indexed column.
		/// </summary>
		[Indexed]
		public int FailureTypeId { get; set; }

		[MaxLength(2000)]
		public string Description { get; set; }

		public int Frequency { get; set; }

		/// <summary>
		/// The number of days until the action is due
		/// </summary>
		public int Days { get; set; }

		public int SkillTypeId { get; set; }

        /// <summary>
        /// Severity is stored as a plain int with no enum view.
        /// </summary>
        public int Severity { get; set; }

		public DateTime LastUpdated { get; set; }
    }
}
