/*
 * Result of a lock request: only a success flag and a message.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class LockSurveysResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }
	}
}
