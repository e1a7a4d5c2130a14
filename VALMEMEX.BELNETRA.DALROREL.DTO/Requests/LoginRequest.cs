/*
 * Carries a user name and a GetAllAssessors flag; the reply holds the user and an Assessors list.
 */
using System;
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
	public class LoginRequest : IReturn<LoginResponse>
    {
		public String UserName { get; set; }
		public Boolean GetAllAssessors { get; set; }
	}
}
