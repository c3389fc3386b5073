using System;
using System.Data.SqlServerCe;

namespace NoahCfgDatabaseInterface
{
	/// <summary>
	/// Smart data reader is just a wrapper around the data reader that will populate
	/// defaults instead of DBNull.  This is mostly useful for strings which the nullable
	/// syntax of C# do not work with.
	/// </summary>
	class SmartDataReader : IDisposable
	{
		// If the DateTime column is NULL, what value should we pass in?
		private DateTime defaultDate;
		private SqlCeDataReader reader;
		
		// Constructor
		public SmartDataReader(SqlCeDataReader reader)
		{
			this.defaultDate = DateTime.MinValue;
			this.reader = reader;
		}

		public int GetInt32(string column)
		{
			// The null test goes by ordinal, and the read goes by name; a missing column name
			// throws rather than yielding the default.
			if (!reader.IsDBNull(reader.GetOrdinal(column)))
				return (int)reader[column];
			else
				return 0;
		}

		public short GetInt16(string column)
		{
			if (!reader.IsDBNull(reader.GetOrdinal(column)))
				return (short)reader[column];
			else
				return 0;
		}

		public float GetFloat(string column)
		{
			if (!reader.IsDBNull(reader.GetOrdinal(column)))
				return float.Parse(reader[column].ToString());
			else
				return 0.0f;
		}

		public bool GetBoolean(string column)
		{
			if (!reader.IsDBNull(reader.GetOrdinal(column)))
				return (bool)reader[column];
			else
				return false;
		}

		public String GetString(string column)
		{
			// Unlike the value-type getters, a null string or image comes back as null, not an
			// empty value.
			if (!reader.IsDBNull(reader.GetOrdinal(column)))
				return reader[column].ToString();
			else
				return null;
		}

		public DateTime GetDateTime(string column)
		{
			if (!reader.IsDBNull(reader.GetOrdinal(column)))
				return (DateTime)reader[column];
			else
				return this.defaultDate;
		}
        public byte[] GetImage(string column)
        {
			if (!reader.IsDBNull(reader.GetOrdinal(column)))
				return (byte[])reader[column];
			else
				return null;
        }
		public bool Read()
		{
			return reader.Read();
		}
		
		public void Dispose()
		{ 
			// Closing first leaves the underlying reader unusable; later calls on this wrapper
			// fail because the field is set to null.
			if (!reader.IsClosed)
				reader.Close();
			reader = null;
			GC.SuppressFinalize(this);
		}
	}
}
