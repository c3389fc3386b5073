/*
 * Serializable user account record in which ID can also be reached through UserId and LegacyId.
 */
using System;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	[Serializable]
	public class Noah4User {
		public int ID;
		public string Initials;
		public string Password;
		public DateTime CreateDate;

		public string Name;
		public int Rights;
		public string UserName;
		public DateTime LastChangedPswd;
		public bool UserActive;
		public string BusinessSystemSigning;
		public string BusinessSystemUserID;
		public Guid UserGUID;
		public byte[] Image;
		public string PhoneNumber;
		public string Notes;
		public string ImportedInitials;
		public string ImportedUserName;

		/// <summary>
		/// Other names for ID; LegacyId is null while no ID is set.
		/// </summary>
		public int UserId { get { return ID; } set { ID = value; } }
		/// <summary>
		/// LegacyId maps an ID of 0 to null and maps null back to 0. For example, setting LegacyId
		/// = null stores ID 0, while an ID of 7 reads back as 7.
		/// </summary>
		public int? LegacyId { get { return ID == 0 ? (int?)null : ID; } set { ID = value ?? 0; } }
	}
}
