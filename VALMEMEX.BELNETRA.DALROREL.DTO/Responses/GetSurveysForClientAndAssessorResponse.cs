/*
 * Lists surveys with a success flag and a message; Surveys is null unless set.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class GetSurveysForClientAndAssessorResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }
		public SurveyDTO[] Surveys { get; set; }
	}
}
