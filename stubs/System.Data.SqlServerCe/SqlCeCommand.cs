// Stand-in for SQL Server Compact's SqlCeCommand, SqlCeParameter and SqlCeParameterCollection
// (System.Data.SqlServerCe, not served): the command runs on SQLite, after rewriting the few pieces of SQL CE
// syntax that this program's statements use and SQLite lacks (see SqlCeSyntax).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private SqlCeConnection _connection;
        private readonly SqlCeParameterCollection _parameters = new SqlCeParameterCollection();

        public SqlCeCommand() { }
        public SqlCeCommand(string commandText) { CommandText = commandText; }
        public SqlCeCommand(string commandText, SqlCeConnection connection) { CommandText = commandText; _connection = connection; }
        public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction) : this(commandText, connection) { Transaction = transaction; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new SqlCeConnection Connection { get { return _connection; } set { _connection = value; } }
        protected override DbConnection DbConnection { get { return _connection; } set { _connection = (SqlCeConnection)value; } }
        public new SqlCeTransaction Transaction { get; set; }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (SqlCeTransaction)value; } }
        public new SqlCeParameterCollection Parameters { get { return _parameters; } }
        protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }

        public override void Cancel() { }
        public override void Prepare() { }

        public new SqlCeParameter CreateParameter() { return new SqlCeParameter(); }
        protected override DbParameter CreateDbParameter() { return CreateParameter(); }

        /// <summary>The SQLite command for this one: translated text, parameters, transaction.</summary>
        private SqliteCommand ToSqlite(string text)
        {
            if (_connection == null || _connection.Inner == null)
                throw new InvalidOperationException("The connection is not open.");
            SqliteCommand cmd = _connection.Inner.CreateCommand();
            cmd.CommandText = text;
            cmd.CommandTimeout = CommandTimeout;
            SqlCeTransaction tr = Transaction ?? _connection.CurrentTransaction;
            if (tr != null)
                cmd.Transaction = tr.Inner;
            foreach (SqlCeParameter p in _parameters)
            {
                string name = p.ParameterName.Length > 0 && "@$:".IndexOf(p.ParameterName[0]) >= 0 ? p.ParameterName : "@" + p.ParameterName;
                cmd.Parameters.AddWithValue(name, p.SqliteValue());
            }
            return cmd;
        }

        public override int ExecuteNonQuery()
        {
            string text = SqlCeSyntax.Translate(CommandText);
            if (text.Length == 0)
                return -1;
            using (SqliteCommand cmd = ToSqlite(text))
            {
                try { return cmd.ExecuteNonQuery(); }
                catch (SqliteException e) { throw new SqlCeException(e); }
            }
        }

        public override object ExecuteScalar()
        {
            using (SqlCeDataReader rdr = ExecuteReader())
                return rdr.Read() ? rdr.GetValue(0) : null;
        }

        public new SqlCeDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new SqlCeDataReader ExecuteReader(CommandBehavior behavior)
        {
            SqliteCommand cmd = ToSqlite(SqlCeSyntax.Translate(CommandText));
            try { return new SqlCeDataReader(cmd, cmd.ExecuteReader(behavior)); }
            catch (SqliteException e) { cmd.Dispose(); throw new SqlCeException(e); }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }
    }

    /// <summary>Rewrites the SQL CE syntax that this program sends and SQLite does not take.</summary>
    internal static class SqlCeSyntax
    {
        const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        static readonly Regex Top = new Regex(@"^(\s*SELECT\s+)TOP\s*(\(\s*(\d+)\s*\)|(\d+))", Opt);
        static readonly Regex Identity = new Regex(@"\[?\bint\b\]?\s+IDENTITY\s*(\(\s*\d+\s*,\s*\d+\s*\))?(\s+NOT\s+NULL)?(\s+PRIMARY\s+KEY)?", Opt);
        static readonly Regex DropIndex = new Regex(@"^(\s*DROP\s+INDEX\s+)\[?\w+\]?\s*\.\s*", Opt);
        static readonly Regex AlterColumn = new Regex(@"^\s*ALTER\s+TABLE\s+\S+\s+ALTER\s+COLUMN\b", Opt);
        static readonly Regex Target = new Regex(@"^\s*(INSERT\s+INTO|UPDATE)\s+(\[?(\w+)\]?)", Opt);

        internal static string Translate(string sql)
        {
            sql = sql ?? "";
            // SQLite takes no column type change, and keeps any type in any column: nothing to do.
            if (AlterColumn.IsMatch(sql))
                return "";
            // SQL CE lists its tables in INFORMATION_SCHEMA.TABLES; SQLite in sqlite_master.
            if (Regex.IsMatch(sql, @"^\s*SELECT\s+TABLE_NAME\s+FROM\s+INFORMATION_SCHEMA\.TABLES\b", Opt))
                return "SELECT name AS TABLE_NAME FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'";
            Match m = Top.Match(sql);
            if (m.Success)
                sql = m.Groups[1].Value + sql.Substring(m.Length).TrimEnd().TrimEnd(';') + " LIMIT " + (m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
            sql = Identity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");
            sql = DropIndex.Replace(sql, "$1");
            // SQLite takes no "Table." before the columns of INSERT and UPDATE.
            m = Target.Match(sql);
            if (m.Success)
                sql = m.Value + Regex.Replace(sql.Substring(m.Length), @"(?<![\w\]])\[?" + m.Groups[3].Value + @"\]?\.(?=[\[\w])", "", Opt);
            return sql.Replace("@@IDENTITY", "last_insert_rowid()");
        }
    }

    public sealed class SqlCeParameter : DbParameter
    {
        private SqlDbType _sqlDbType = SqlDbType.NVarChar;
        private DbType _dbType = DbType.String;
        private bool _typed;

        public SqlCeParameter() { }
        public SqlCeParameter(string name, object value) { ParameterName = name; Value = value; }
        public SqlCeParameter(string name, SqlDbType dataType) { ParameterName = name; SqlDbType = dataType; }
        public SqlCeParameter(string name, SqlDbType dataType, int size) : this(name, dataType) { Size = size; }
        public SqlCeParameter(string name, SqlDbType dataType, int size, string sourceColumn) : this(name, dataType, size) { SourceColumn = sourceColumn; }

        public SqlDbType SqlDbType
        {
            get { return _sqlDbType; }
            set
            {
                _sqlDbType = value;
                _typed = true;
                _dbType = IsText(value) ? DbType.String : value == SqlDbType.DateTime ? DbType.DateTime : value == SqlDbType.Int ? DbType.Int32 : DbType.Object;
            }
        }

        public override DbType DbType { get { return _dbType; } set { _dbType = value; } }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { SqlDbType = SqlDbType.NVarChar; _typed = false; }

        private static bool IsText(SqlDbType t)
        {
            return t == SqlDbType.NVarChar || t == SqlDbType.NText || t == SqlDbType.NChar || t == SqlDbType.VarChar || t == SqlDbType.Text || t == SqlDbType.Char;
        }

        /// <summary>The value as SQLite stores it; a parameter typed as text takes a non-text value as its text.</summary>
        internal object SqliteValue()
        {
            if (Value == null || Value is DBNull)
                return DBNull.Value;
            if (_typed && IsText(_sqlDbType) && !(Value is string))
                return Convert.ToString(Value, CultureInfo.InvariantCulture);
            return Value;
        }
    }

    public sealed class SqlCeParameterCollection : DbParameterCollection
    {
        private readonly List<SqlCeParameter> _items = new List<SqlCeParameter>();

        public SqlCeParameter Add(SqlCeParameter value) { _items.Add(value); return value; }
        public SqlCeParameter Add(string parameterName, SqlDbType type) { return Add(new SqlCeParameter(parameterName, type)); }
        public SqlCeParameter Add(string parameterName, SqlDbType type, int size) { return Add(new SqlCeParameter(parameterName, type, size)); }
        public SqlCeParameter Add(string parameterName, SqlDbType type, int size, string sourceColumn) { return Add(new SqlCeParameter(parameterName, type, size, sourceColumn)); }
        public SqlCeParameter AddWithValue(string parameterName, object value) { return Add(new SqlCeParameter(parameterName, value)); }

        public new SqlCeParameter this[int index] { get { return _items[index]; } set { _items[index] = value; } }
        public new SqlCeParameter this[string parameterName] { get { return _items[IndexOf(parameterName)]; } set { _items[IndexOf(parameterName)] = value; } }

        public override int Add(object value) { _items.Add((SqlCeParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { _items.Clear(); }
        public override bool Contains(object value) { return _items.Contains(value as SqlCeParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)_items).CopyTo(array, index); }
        public override int Count { get { return _items.Count; } }
        public override IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
        public override int IndexOf(object value) { return _items.IndexOf(value as SqlCeParameter); }
        public override int IndexOf(string parameterName) { return _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { _items.Insert(index, (SqlCeParameter)value); }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }
        public override void Remove(object value) { _items.Remove(value as SqlCeParameter); }
        public override void RemoveAt(int index) { _items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { _items.RemoveAt(IndexOf(parameterName)); }
        public override object SyncRoot { get { return _items; } }
        protected override DbParameter GetParameter(int index) { return _items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return this[parameterName]; }
        protected override void SetParameter(int index, DbParameter value) { _items[index] = (SqlCeParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { _items[IndexOf(parameterName)] = (SqlCeParameter)value; }
    }
}
