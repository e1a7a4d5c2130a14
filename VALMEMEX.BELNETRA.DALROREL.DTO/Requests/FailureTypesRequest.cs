/*
 * Requests failure types, action types and related lookups for the given modules. It sends pairs
 * of id and last-updated time for failure and action types, one last-update time each for skill
 * types, survey data type responses and location data type responses, and a UseNL flag.
 */
using System;
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    public class FailureTypesRequest : IReturn<FailureTypesResponse>
    {
		public int[] ModuleIds { get; set; }
        public IdAndLastUpdatedDTO[] FailureTypes { get; set; }
        public IdAndLastUpdatedDTO[] ActionTypes { get; set; }
        public DateTime LastSkillTypeUpdate { get; set; }
		public DateTime LastSurveyDataTypeResponseUpdate { get; set; }
		public DateTime LastLocationDataTypeResponseUpdate { get; set; }
        public Boolean UseNL { get; set; }

		/// <summary>
		/// Only ModuleIds gets an empty array here; FailureTypes and ActionTypes stay null unless
		/// assigned.
		/// </summary>
		public FailureTypesRequest()
		{
			ModuleIds = new int[] { };
		}
    }
}
