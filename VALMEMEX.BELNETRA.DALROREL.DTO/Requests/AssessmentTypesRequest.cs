using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    /// <summary>
    /// The request to update all of the assessment types
    /// </summary>
    public class AssessmentTypesRequest : IReturn<AssessmentTypeResponse>
    {
		/// <summary>
		/// The module ids to update the assessment types for
		/// </summary>
		public int[] ModuleIds { get; set; }
        /// <summary>
        /// The type ID's and Last Updated dates for Assessment Types
        /// </summary>
        public IdAndLastUpdatedDTO[] Types { get; set; }

        /// <summary>
        /// Only ModuleIds is initialized. Types stays null unless set.
        /// </summary>
        public AssessmentTypesRequest()
        {
			ModuleIds = new int[] { };
        }
    }
}
