/*
 * Pairs one assessment type id with one asset type id, under its own Id.
 */
namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class AssessmentTypeAssetTypeAssignsDTO
	{
        public int Id { get; set; }
		public int AssessmentTypeId { get; set; }
		public int AssetTypeId { get; set; }
	}
}
