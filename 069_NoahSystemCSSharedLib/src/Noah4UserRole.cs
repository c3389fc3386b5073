/*
 * Serializable role entry that pairs a RoleID with a name and UserRights.
 */
using System;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	[Serializable]
	public class Noah4UserRole {
		public RoleID RoleID;
		public string Name;
		public UserRights Rights;
	}
}
