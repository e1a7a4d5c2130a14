/*
 * Priority row that pairs a priority label with a day count and severity for a module.
 */
using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// The offset days of a priority
    /// </summary>
    public class PriorityOffset
    {
		public int ModuleId { get; set; }

		public int Days { get; set; }

		public int Severity { get; set; }

		[MaxLength(50)]
		public string Priority { get; set; }

		public DateTime LastUpdated { get; set; }

		/// <summary>
		/// Alias for Priority that is not stored as a column; ToString returns the same text.
		/// </summary>
		[Ignore]
		public string Name { get { return Priority; } }

		public override string ToString ()
		{
			return this.Priority;
		}
    }
}
