/*
 * Returns one document, bytes included, with a success flag and a message.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class DocumentResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }

		public DocumentDTO Document { get; set; }
	}
}
