/*
 * Holds one asset: a Guid with an optional integer id, an identifier string, its asset type, the
 * location Guid it sits under, status, the surveys that created and last updated it, comments and
 * update stamps.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class AssetDTO
	{
		public Guid Guid { get; set; }
		public int? AssetId { get; set; }
		public String AssetIdentifier { get; set; }
		public int AssetTypeId { get; set; }
		public Guid LocationGuid { get; set; }
		public int Status { get; set; }
		public int CreatedBySurveyId { get; set; }
		public int LastUpdatedBySurveyId { get; set; }
		public String Comments { get; set; }
		public DateTime LastUpdated { get; set; }
		public int LastUpdatedByUserId { get; set; }
	}
}
