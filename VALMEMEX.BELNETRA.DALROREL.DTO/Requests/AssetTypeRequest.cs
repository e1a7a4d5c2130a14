/*
 * Requests asset types for the given module ids; ModulesIds starts as an empty array rather than
 * null.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    public class AssetTypeRequest : IReturn<AssetTypeResponse>
    {
		public int[] ModulesIds { get; set; }

		public AssetTypeRequest()
		{
			ModulesIds = new int[] { };
		}
    }
}
