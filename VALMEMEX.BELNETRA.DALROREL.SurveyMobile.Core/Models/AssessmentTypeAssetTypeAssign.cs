using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// Assessment type asset type assignment - this defines which assessment types apply to which asset types
    /// </summary>
    public class AssessmentTypeAssetTypeAssign
    {
		/// <summary>
		/// Join table between assessment types and asset types; each side is indexed for lookups in
		/// both directions.
		/// </summary>
		[PrimaryKey]
		public int Id { get; set; }

		[Indexed]
		public int AssessmentTypeId { get; set; }

		[Indexed]
		public int AssetTypeId { get; set; }
    }
}
