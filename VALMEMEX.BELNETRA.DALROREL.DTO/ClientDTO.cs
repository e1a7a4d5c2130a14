/*
 * Minimal client record, an integer id and a name, as listed for an assessor.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class ClientDTO
	{
		public int Id { get; set; }
		public String Name { get; set; }
	}
}
