/*
 * Carries a user account: id, name, user name and display name, client and role ids, a row Guid, a
 * TasksMobileAccess flag, manager and location ids, a path string, update time and the password as
 * a raw byte blob. LoginResponse returns one of these as User and more in Assessors.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	/// <summary>
	/// The DTO used for serializing the User
	/// </summary>
	public class UserDTO
	{
		public int Id { get; set; }
		public String Name { get; set; }
		public String UserName { get; set; }
		public byte[] PasswordBlob { get; set; }
		public DateTime LastUpdated { get; set; }
		public int ClientID { get; set; }
		public int DBRoleID { get; set; }
		public Guid RowGUID { get; set; }
		public bool TasksMobileAccess { get; set; }
		public string DisplayName { get; set; }
		public int ManagerId { get; set; }
		public string Path { get; set; }
		public int LocationId { get; set; }
	}
}
