/*
 * Returns the logged-in user and a list of assessors, with a success flag and a message.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class LoginResponse
	{
		public UserDTO User { get; set; }
		public UserDTO[] Assessors { get; set; }
		public Boolean Success { get; set; }
		public String Message { get; set; }

		/// <summary>
		/// Assessors starts empty, not null; User stays null until set.
		/// </summary>
		public LoginResponse()
		{
			Assessors = new UserDTO[] { };
		}
	}
}
