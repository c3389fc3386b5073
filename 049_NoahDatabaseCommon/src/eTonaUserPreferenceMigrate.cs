/*
 * Carries one user preference record as plain properties. Data is kept as the given array, and
 * null stays null.
 */
using System;

namespace NoahDatabaseCommon
{
	public class eTonaUserPreferenceMigrate : IeTonaUserPreferenceMigrate
	{
		private int m_ID;

		private Guid m_DBGuid;

		private int m_UserID;

		private int m_KeyExt;

		private byte[] m_Data;

		public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		public Guid DBGuid
		{
			get { return m_DBGuid; }
			set { m_DBGuid = value; }
		}

		public int UserID
		{
			get { return m_UserID; }
			set { m_UserID = value; }
		}

		public int KeyExt
		{
			get { return m_KeyExt; }
			set { m_KeyExt = value; }
		}

		public byte[] Data
		{
			get { return m_Data; }
			set { m_Data = value; }
		}
	}
}
