/*
 * Names one asset type and carries its lower and upper threshold integers.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class AssetTypeDTO
	{
		public int Id { get; set; }
		public String Name { get; set; }
		public int LowerThreshold { get; set; }
		public int UpperThreshod { get; set; }
	}
}
