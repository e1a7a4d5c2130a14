/*
 * Failure type row linked to an assessment type, holding a default priority, description,
 * recommendation, reference text and score.
 */
using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// The type of failure - the category of failure (eg Roof, Windows)
    /// </summary>
    public class FailureType
    {
		[PrimaryKey]
		public int Id { get; set; }

		[MaxLength(250)]
		public string Name { get; set; }

		public int Priority { get; set; }

		[MaxLength(2000)]
		public string Description { get; set; }

		[MaxLength(2000)]
		public string Recommendation { get; set; }

		[MaxLength(505)]
		public string Reference { get; set; }

		public bool IsDefault { get; set; }

		public DateTime LastUpdated { get; set; }

		[Indexed]
		public int AssessmentTypeId { get; set; }

		public int Score { get; set; }

		/// <summary>
		/// Returns Name, so the object displays as its name when converted to text, and this
		/// returns null when Name is unset.
		/// </summary>
		public override string ToString ()
		{
			return this.Name;
		}
    }
}
