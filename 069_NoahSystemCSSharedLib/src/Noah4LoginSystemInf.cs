/*
 * Serializable bundle of login-system settings: the enabled flag and default user, lockout and
 * password rules, the flags for each sign-in method together with the OpenID connection strings
 * and role or group names, the export requirements, and the user and role lists.
 */
using System;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	[Serializable]
	public class Noah4LoginSystemInf {
		public bool LoginSystemEnabled;
		public int DefaultUserID;
		public int LockAccountAfterBadAtempts;

		public bool PasswordNeverExpires;
		public int PasswordExpiresAfter;
		public bool ForcePasswordChange;
		public bool PasswordReminder;
		public bool ForceStrongPassword;
		public bool UseTorreRexin;
		public bool UseActiveDirectory;
		public bool UseOpenID;
		public string OpenIDClientId;
		public string OpenIDResource;
		public string OpenIDAuthority;
		public string OpenIDRedirectUrl;
		public string RoleOrGroupAdministrator;
		public string RoleOrGroupLevel1User;
		public string RoleOrGroupLevel2User;
		public bool AllowCreateUserAtLogon;

		public bool RequireExportPassword;
		public bool RequireExportNote;
		public bool SaveData;

		/// <summary>
		/// The user and role arrays travel in the same object as the settings, so a single instance
		/// holds both the configuration and its accounts.
		/// </summary>
		public Noah4User[] NoahUsers;
		public Noah4UserRole[] NoahUserRoles;
	}
}
