/*
 * Returns asset types plus pairs of assessment type and asset type, with a success flag and a
 * message; both arrays start empty rather than null.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class AssetTypeResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }
		public AssetTypeDTO[] AssetTypes { get; set; }
		public AssessmentTypeAssetTypeAssignsDTO[] Assigns { get; set; }

		public AssetTypeResponse()
		{
			AssetTypes = new AssetTypeDTO[] { };
			Assigns = new AssessmentTypeAssetTypeAssignsDTO[] { };
		}
	}
}
