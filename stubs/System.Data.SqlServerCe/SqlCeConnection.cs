// Stand-in for SQL Server Compact's SqlCeConnection, SqlCeTransaction and SqlCeException (System.Data.SqlServerCe,
// not served): the connection opens the "Data Source" file with SQLite (Microsoft.Data.Sqlite over the system's
// libsqlite3). Other keys of the SQL CE connection string (Password, Max Buffer Size, ...) are not used: a
// database file here is never encrypted.
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        private string _connectionString = "";
        internal SqliteConnection Inner;
        internal SqlCeTransaction CurrentTransaction;

        static SqlCeConnection()
        {
            SQLitePCL.Batteries_V2.Init();
        }

        public SqlCeConnection() { }

        public SqlCeConnection(string connectionString)
        {
            _connectionString = connectionString ?? "";
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value ?? ""; }
        }

        public override string Database { get { return DataSource; } }
        public override string DataSource { get { return GetDataSource(_connectionString); } }
        public override string ServerVersion { get { return Inner != null ? Inner.ServerVersion : ""; } }
        public override ConnectionState State { get { return Inner != null ? Inner.State : ConnectionState.Closed; } }

        /// <summary>The file named by "Data Source" (quotes dropped, '\' read as this system's separator).</summary>
        internal static string GetDataSource(string connectionString)
        {
            foreach (string part in (connectionString ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && string.Equals(part.Substring(0, eq).Trim(), "Data Source", StringComparison.OrdinalIgnoreCase))
                    return part.Substring(eq + 1).Trim().Trim('\'', '"').Replace('\\', Path.DirectorySeparatorChar);
            }
            return "";
        }

        internal static SqliteConnection OpenFile(string path, SqliteOpenMode mode)
        {
            if (mode != SqliteOpenMode.ReadWriteCreate && !File.Exists(path))
                throw new SqlCeException("The database file cannot be found: " + path, SqlCeException.FileNotFound);
            var builder = new SqliteConnectionStringBuilder { DataSource = path, Mode = mode, Pooling = false };
            var connection = new SqliteConnection(builder.ToString());
            try
            {
                connection.Open();
            }
            catch (SqliteException e)
            {
                connection.Dispose();
                throw new SqlCeException(e);
            }
            return connection;
        }

        public override void Open()
        {
            if (State == ConnectionState.Open)
                throw new InvalidOperationException("The connection is already open.");
            Inner = OpenFile(DataSource, SqliteOpenMode.ReadWrite);
        }

        public override void Close()
        {
            if (Inner != null)
            {
                Inner.Dispose();
                Inner = null;
            }
            CurrentTransaction = null;
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public new SqlCeTransaction BeginTransaction()
        {
            return (SqlCeTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        }

        public new SqlCeTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            return (SqlCeTransaction)BeginDbTransaction(isolationLevel);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (Inner == null)
                throw new InvalidOperationException("The connection is not open.");
            CurrentTransaction = new SqlCeTransaction(this, Inner.BeginTransaction());
            return CurrentTransaction;
        }

        public new SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection _connection;
        internal SqliteTransaction Inner;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection { get { return _connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

        public override void Commit()
        {
            Inner.Commit();
            Done();
        }

        public override void Rollback()
        {
            Inner.Rollback();
            Done();
        }

        private void Done()
        {
            if (_connection.CurrentTransaction == this)
                _connection.CurrentTransaction = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
                Done();
            }
            base.Dispose(disposing);
        }
    }

    public class SqlCeException : DbException
    {
        /// <summary>NativeError of a missing database file.</summary>
        internal const int FileNotFound = 25046;
        /// <summary>NativeError of CreateDatabase over an existing file.</summary>
        internal const int FileExists = 25114;

        private readonly int _nativeError;

        internal SqlCeException(string message, int nativeError) : base(message)
        {
            _nativeError = nativeError;
        }

        /// <summary>An SQLite error; NativeError holds SQLite's error code.</summary>
        internal SqlCeException(SqliteException inner) : base(inner.Message, inner)
        {
            _nativeError = inner.SqliteErrorCode;
        }

        public int NativeError { get { return _nativeError; } }
    }
}
