/*
 * Asks for the columns of the listed assessment types and sends the columns already held as pairs
 * of id and last-updated time. IReturn fixes the reply type for typed clients.
 */
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    public class AssessmentTableColumnRequest : IReturn<AssessmentTableColumnResponse> 
    {
		public int[] AssessmentTypeIds { get; set; }
		public IdAndLastUpdatedDTO[] Columns { get; set; }

		/// <summary>
		/// Both arrays start empty, not null, so code building or reading an unfilled request can
		/// loop without null checks.
		/// </summary>
		public AssessmentTableColumnRequest()
		{
			AssessmentTypeIds = new int[] { };
			Columns = new IdAndLastUpdatedDTO[] { };
		}
    }
}
