/*
 * Returns auto texts with a success flag and a message; AutoTexts is null unless set.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class AutoTextResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }
		public AutoTextDTO[] AutoTexts { get; set; }
	}
}
