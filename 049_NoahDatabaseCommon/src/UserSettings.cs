using CoreUtil;
using NoahSystemCS_SharedLib;

namespace NoahDatabaseCommon
{
	/// <summary>
	/// Backup reminder settings. NoOfDaysBetweenBackUp is stored without any range check, so zero
	/// or negative values pass through.
	/// </summary>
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
		private Result m_IsClientNumbereringAutomatic;

		private IResultSet[] m_ResultSet;

		private IBackUpReminder m_BackUpSettings;

		/// <summary>
		/// Starts as null until a caller assigns it, the same as LoginSettings and BackUpSettings.
		/// Readers must handle null.
		/// </summary>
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
	}
	/// <summary>
	/// One row of per-user settings. UserID is held as a string here, not as an int.
	/// </summary>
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
