/*
 * Lists clients with a success flag and a message; Clients is null unless set.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class GetClientsForAssessorResponse
	{
		public ClientDTO[] Clients { get; set; }
		public Boolean Success { get; set; }
		public String Message { get; set; }
	}
}
