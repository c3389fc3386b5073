/*
 * Carries one transmit failure record as plain properties with no checks between them. For
 * example, a FirstFailure later than LastFailure, or a negative FailureCounts, is kept as given.
 * Fields that are never set keep their defaults. A DateTime left unset is DateTime.MinValue, which
 * Utility.GetDataForSql writes as NULL because it lies below the SQL datetime range. An unset
 * string is null, which the string overload of GetDataForSql also writes as NULL.
 */
using System;

namespace NoahDatabaseCommon
{
	public class eTonaTransmitFailureMigrate : IeTonaTransmitFailureMigrate
	{
		private int m_ID;

		private int m_TransactionID;

		private int m_RecordID;

		private int m_FailureType;

		private int m_FailureCode;

		private int m_FailureCounts;

		private DateTime m_FirstFailure;

		private DateTime m_LastFailure;

		private bool m_Closed;

		private string m_ManufacturerName;

		private string m_ClientFirstName;

		private string m_ClientLastName;

		/// <summary>
		/// Like the other dates here, this is kept as given; a value outside the SQL datetime range
		/// is clamped only when Utility.ToSqlDateTime writes it.
		/// </summary>
		private DateTime m_ReattempUntil;

		private string m_Details;

		private bool m_Notify;

		public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		public int TransactionID
		{
			get { return m_TransactionID; }
			set { m_TransactionID = value; }
		}

		public int RecordID
		{
			get { return m_RecordID; }
			set { m_RecordID = value; }
		}

		public int FailureType
		{
			get { return m_FailureType; }
			set { m_FailureType = value; }
		}

		public int FailureCode
		{
			get { return m_FailureCode; }
			set { m_FailureCode = value; }
		}

		public int FailureCounts
		{
			get { return m_FailureCounts; }
			set { m_FailureCounts = value; }
		}

		public DateTime FirstFailure
		{
			get { return m_FirstFailure; }
			set { m_FirstFailure = value; }
		}

		public DateTime LastFailure
		{
			get { return m_LastFailure; }
			set { m_LastFailure = value; }
		}

		public bool Closed
		{
			get { return m_Closed; }
			set { m_Closed = value; }
		}

		public string ManufacturerName
		{
			get { return m_ManufacturerName; }
			set { m_ManufacturerName = value; }
		}

		public string ClientFirstName
		{
			get { return m_ClientFirstName; }
			set { m_ClientFirstName = value; }
		}

		public string ClientLastName
		{
			get { return m_ClientLastName; }
			set { m_ClientLastName = value; }
		}

		public DateTime ReattempUntil
		{
			get { return m_ReattempUntil; }
			set { m_ReattempUntil = value; }
		}

		public string Details
		{
			get { return m_Details; }
			set { m_Details = value; }
		}

		public bool Notify
		{
			get { return m_Notify; }
			set { m_Notify = value; }
		}
	}
}
