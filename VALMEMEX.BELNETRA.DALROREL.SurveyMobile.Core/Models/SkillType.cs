using System;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// The skill type needed to complete the task
    /// </summary>
    public class SkillType
    {
		[PrimaryKey]
		public int SkillTypeId { get; set; }

		[MaxLength(100)]
		public string Name { get; set; }

		public DateTime LastUpdated { get; set; }

		/// <summary>
		/// Gives the display text in lists; a null Name shows as empty.
		/// </summary>
		public override string ToString ()
		{
			return this.Name;
		}
    }
}
