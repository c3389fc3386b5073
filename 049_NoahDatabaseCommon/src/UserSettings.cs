/*
 * Holds settings in Noah 4 form that are filled from Noah 3 values: a backup reminder, user roles,
 * login rules and a client numbering outcome. BackUpReminder and ResultSet only hold properties.
 * UserSettings builds its roles and login rules in its FromNoah3 methods. It keeps a numbering
 * outcome stored through ClientNumbering and SetClientNumberingResultSet until
 * IsClientNumbereringAutomatic reads it back. ClientNumberFromNoah3 only computes a bool and
 * stores nothing.
 */
using CoreUtil;
using NoahSystemCS_SharedLib;

namespace NoahDatabaseCommon
{
	public class BackUpReminder : IBackUpReminder
	{
		private bool m_Enabled;

		private int m_NoOfDaysBetweenBackUp;

		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public int NoOfDaysBetweenBackUp
		{
			get { return m_NoOfDaysBetweenBackUp; }
			set { m_NoOfDaysBetweenBackUp = value; }
		}
	}
	public class UserSettings : IUserSettings
	{
		/// <summary>
		/// This field and m_ResultSet keep their field defaults until ClientNumbering and
		/// SetClientNumberingResultSet are called.
		/// </summary>
		private Result m_IsClientNumbereringAutomatic;

		private IResultSet[] m_ResultSet;

		private IBackUpReminder m_BackUpSettings;

		public Noah4UserRole[] UserRoles
		{
			get;
			set;
		}

		public LoginSystemInf LoginSettings
		{
			get;
			set;
		}

		public IBackUpReminder BackUpSettings
		{
			get { return m_BackUpSettings; }
			set { m_BackUpSettings = value; }
		}

		public Result IsClientNumbereringAutomatic(out IResultSet[] res)
		{
			// Hands out the stored array itself, so the caller and this object share one array.
			res = m_ResultSet;
			return m_IsClientNumbereringAutomatic;
		}

		/// <summary>
		/// Noah 3 names its roles by position: 0 Administrator, 1 Level1, 2 Level2. The role keeps
		/// the default rights of its level and takes the Noah 3 name.
		/// </summary>
		public void UserRoleFromNoah3(int index, string role, bool IsAccessDB)
		{
			// The array is made on the first call only, sized to the default role list, so later
			// calls fill further slots and keep earlier ones. Slots never filled stay null, and
			// index must be below Util.DefaultUserRoles.Length.
			if (UserRoles == null)
			{
				UserRoles = new Noah4UserRole[Util.DefaultUserRoles.Length];
			}
			UserRoles[index] = new Noah4UserRole();
			// ID and rights come from the default role at the same position. A call with index 1
			// and role "Clerk" gets default role 1's ID and rights under the name Clerk.
			UserRoles[index].RoleID = Util.DefaultUserRoles[index].RoleID;
			UserRoles[index].Rights = Util.DefaultUserRoles[index].Rights;
			UserRoles[index].Name = role;
		}

		/// <summary>
		/// A password expiration of 0 days means the password never expires.
		/// </summary>
		public void LoginSystemFromNoah3(int noOfLockoutAccount, int passwordExpirationDays, string data)
		{
			// A new object replaces any earlier one, so its other properties start from their
			// defaults on each call. Example: 90 days gives PasswordExpiresAfter 90 and
			// PasswordNeverExpires false.
			LoginSettings = new LoginSystemInf();
			LoginSettings.LockAccountAfterBadAtempts = noOfLockoutAccount;
			LoginSettings.PasswordExpiresAfter = passwordExpirationDays;
			LoginSettings.PasswordNeverExpires = passwordExpirationDays == 0;
		}

		/// <summary>
		/// Numbering was automatic when every client number is the client's own number.
		/// </summary>
		public bool ClientNumberFromNoah3(int[] num, string[] clientNo)
		{
			// Entries are compared pair by pair and the first mismatch ends the check. clientNo
			// needs at least as many entries as num, and an empty num gives true. Example: num {5,
			// 6} with clientNo {"5", "06"} gives true because "06" parses to 6, while "A6" does
			// not parse and gives false.
			for (int i = 0; i < num.Length; i++)
			{
				int n;
				if (!int.TryParse(clientNo[i], out n) || n != num[i])
				{
					return false;
				}
			}
			return true;
		}

		public void SetClientNumberingResultSet(IResultSet[] res)
		{
			m_ResultSet = res;
		}

		public void ClientNumbering(Result res)
		{
			m_IsClientNumbereringAutomatic = res;
		}
	}
	public class ResultSet : IResultSet
	{
		private string m_Username;

		private string m_UserID;

		private bool m_IsClientNumberingAutomatic;

		private string m_Name;

		public string Username
		{
			get { return m_Username; }
			set { m_Username = value; }
		}

		public string UserID
		{
			get { return m_UserID; }
			set { m_UserID = value; }
		}

		public bool IsClientNumberingAutomatic
		{
			get { return m_IsClientNumberingAutomatic; }
			set { m_IsClientNumberingAutomatic = value; }
		}

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
	}
}
