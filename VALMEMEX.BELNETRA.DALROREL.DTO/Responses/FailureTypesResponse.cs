/*
 * Returns the lookups asked for by FailureTypesRequest: failure and action types, skill types,
 * task offsets, survey and location data type responses, and module ids. It has no constructor, so
 * each array is null unless set.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class FailureTypesResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }
		public FailureTypeDTO[] FailureTypes { get; set; }
		public ActionTypeDTO[] ActionTypes { get; set; }
		public SkillTypeDTO[] SkillTypes { get; set; }
		public PriorityOffsetDTO[] TaskOffsets { get; set; }
		public SurveyDataTypeResponseDTO[] SurveyDataTypeResponses { get; set; }
		public LocationDataTypeResponseDTO[] LocationDataTypeResponses { get; set; }
		public int[] ModuleIds { get; set; }
	}
}
