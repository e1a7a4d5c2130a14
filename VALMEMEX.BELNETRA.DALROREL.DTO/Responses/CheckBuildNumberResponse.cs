/*
 * Reply to a build number check: just a success flag and a message.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class CheckBuildNumberResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }
	}
}
