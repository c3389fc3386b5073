// Stand-in for SQL Server Compact's SqlCeDataReader, SqlCeDataAdapter and SqlCeRowUpdatedEventArgs
// (System.Data.SqlServerCe, not served), over SQLite: values come back in the .NET type of the column's declared
// SQL CE type (int, datetime, bit, image, ...), as SQL CE gives them, not in SQLite's storage classes.
using System.Collections;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataReader : DbDataReader
    {
        private readonly SqliteCommand _command;
        private readonly SqliteDataReader _r;

        internal SqlCeDataReader(SqliteCommand command, SqliteDataReader reader)
        {
            _command = command;
            _r = reader;
        }

        /// <summary>The .NET type of a declared column type; an expression's type is SQLite's storage class.</summary>
        private static Type TypeOf(string declared)
        {
            string t = (declared ?? "").ToLowerInvariant().Replace("[", "").Replace("]", "");
            int p = t.IndexOf('(');
            switch ((p >= 0 ? t.Substring(0, p) : t).Trim())
            {
                case "int": case "integer": return typeof(int);
                case "bigint": return typeof(long);
                case "smallint": return typeof(short);
                case "tinyint": return typeof(byte);
                case "bit": return typeof(bool);
                case "datetime": return typeof(DateTime);
                case "float": case "real": return typeof(double);
                case "numeric": case "decimal": case "money": return typeof(decimal);
                case "uniqueidentifier": return typeof(Guid);
                case "image": case "varbinary": case "binary": case "rowversion": case "blob": return typeof(byte[]);
                default: return typeof(string);
            }
        }

        public override Type GetFieldType(int ordinal) { return TypeOf(_r.GetDataTypeName(ordinal)); }

        public override object GetValue(int ordinal)
        {
            if (_r.IsDBNull(ordinal))
                return DBNull.Value;
            Type t = GetFieldType(ordinal);
            if (t == typeof(int))
            {
                long v = _r.GetInt64(ordinal);
                return v >= int.MinValue && v <= int.MaxValue ? (object)(int)v : v;
            }
            if (t == typeof(long)) return _r.GetInt64(ordinal);
            if (t == typeof(short)) return _r.GetInt16(ordinal);
            if (t == typeof(byte)) return _r.GetByte(ordinal);
            if (t == typeof(bool)) return _r.GetBoolean(ordinal);
            if (t == typeof(DateTime)) return _r.GetDateTime(ordinal);
            if (t == typeof(double)) return _r.GetDouble(ordinal);
            if (t == typeof(decimal)) return _r.GetDecimal(ordinal);
            if (t == typeof(Guid)) return _r.GetGuid(ordinal);
            if (t == typeof(byte[])) return _r.GetFieldValue<byte[]>(ordinal);
            return _r.GetString(ordinal);
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++)
                values[i] = GetValue(i);
            return n;
        }

        public override DataTable GetSchemaTable()
        {
            DataTable schema = _r.GetSchemaTable();
            foreach (DataRow row in schema.Rows)
                row["DataType"] = GetFieldType((int)row["ColumnOrdinal"]);
            return schema;
        }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return _r.FieldCount; } }
        public override bool HasRows { get { return _r.HasRows; } }
        public override bool IsClosed { get { return _r.IsClosed; } }
        public override int RecordsAffected { get { return _r.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return _r.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return _r.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return _r.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return _r.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return _r.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return _r.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return _r.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return _r.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return _r.GetDouble(ordinal); }
        public override float GetFloat(int ordinal) { return _r.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return _r.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return _r.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return _r.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return _r.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return _r.GetName(ordinal); }
        public override int GetOrdinal(string name) { return _r.GetOrdinal(name); }
        public override string GetString(int ordinal) { return _r.GetString(ordinal); }
        public override bool IsDBNull(int ordinal) { return _r.IsDBNull(ordinal); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        public override bool NextResult()
        {
            try { return _r.NextResult(); }
            catch (SqliteException e) { throw new SqlCeException(e); }
        }

        public override bool Read()
        {
            try { return _r.Read(); }
            catch (SqliteException e) { throw new SqlCeException(e); }
        }

        public override void Close()
        {
            _r.Dispose();
            _command.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }

    public delegate void SqlCeRowUpdatedEventHandler(object sender, SqlCeRowUpdatedEventArgs e);

    public sealed class SqlCeRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        public SqlCeRowUpdatedEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(dataRow, command, statementType, tableMapping) { }

        public new SqlCeCommand Command { get { return (SqlCeCommand)base.Command; } }
    }

    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter() { }
        public SqlCeDataAdapter(SqlCeCommand selectCommand) { SelectCommand = selectCommand; }
        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection) : this(new SqlCeCommand(selectCommandText, selectConnection)) { }
        public SqlCeDataAdapter(string selectCommandText, string selectConnectionString) : this(selectCommandText, new SqlCeConnection(selectConnectionString)) { }

        public new SqlCeCommand SelectCommand { get { return (SqlCeCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
        public new SqlCeCommand InsertCommand { get { return (SqlCeCommand)base.InsertCommand; } set { base.InsertCommand = value; } }
        public new SqlCeCommand UpdateCommand { get { return (SqlCeCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }
        public new SqlCeCommand DeleteCommand { get { return (SqlCeCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }

        public event SqlCeRowUpdatedEventHandler RowUpdated;

        protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new SqlCeRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
        }

        protected override void OnRowUpdated(RowUpdatedEventArgs value)
        {
            RowUpdated?.Invoke(this, (SqlCeRowUpdatedEventArgs)value);
        }
    }
}
