/*
 * Reply to a check-in: a success flag, a message and a CheckIn flag like the request's.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class SurveyCheckInResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }
		public Boolean CheckIn { get; set; }
	}
}
