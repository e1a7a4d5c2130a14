using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Auto text - commonly used text that gets autocompleted
    /// </summary>
    public class AutoText
    {
		/// <summary>
		/// The id is assigned by SQLite on insert, so leave it as 0 on new rows.
		/// </summary>
		[PrimaryKey, AutoIncrement, Unique]
		public int Id { get; set; }

		[Indexed]
		public int AssessmentTypeId { get; set; }

		[Indexed]
		public int AssessmentTableColumnId { get; set; }

		[MaxLength(200)]
		public string Text { get; set; }
    }
}
