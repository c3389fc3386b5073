// Stand-in for SQL Server Compact's SqlCeEngine and RepairOption (System.Data.SqlServerCe, not served): the
// maintenance of a database file done with SQLite's own means (create, integrity check, VACUUM, REINDEX).
using System.IO;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum RepairOption
    {
        DeleteCorruptedRows,
        RecoverCorruptedRows,
        RecoverAllPossibleRows,
        RecoverAllOrFail
    }

    public sealed class SqlCeEngine : IDisposable
    {
        public SqlCeEngine() { }
        public SqlCeEngine(string connectionString) { LocalConnectionString = connectionString; }

        public string LocalConnectionString { get; set; }

        private string FileName { get { return SqlCeConnection.GetDataSource(LocalConnectionString); } }

        public void CreateDatabase()
        {
            if (File.Exists(FileName))
                throw new SqlCeException("The database file already exists: " + FileName, SqlCeException.FileExists);
            using (SqliteConnection c = SqlCeConnection.OpenFile(FileName, SqliteOpenMode.ReadWriteCreate))
                Run(c, "VACUUM", null); // writes the file's header
        }

        /// <summary>True when SQLite's integrity check finds the file sound.</summary>
        public bool Verify()
        {
            using (SqliteConnection c = SqlCeConnection.OpenFile(FileName, SqliteOpenMode.ReadWrite))
            using (SqliteCommand cmd = c.CreateCommand())
            {
                cmd.CommandText = "PRAGMA integrity_check";
                try { return "ok".Equals(cmd.ExecuteScalar() as string); }
                catch (SqliteException) { return false; }
            }
        }

        /// <summary>Rebuilds the indexes and the file; SQLite has no per-row recovery, so every option does the same.</summary>
        public void Repair(string connectionString, RepairOption options)
        {
            using (SqliteConnection c = SqlCeConnection.OpenFile(FileName, SqliteOpenMode.ReadWrite))
                Run(c, "REINDEX", null);
            Compact(connectionString);
        }

        /// <summary>Rewrites the file in place, or into the file named by connectionString when that is another one.</summary>
        public void Compact(string connectionString)
        {
            string dest = SqlCeConnection.GetDataSource(connectionString);
            bool inPlace = dest.Length == 0 || Path.GetFullPath(dest) == Path.GetFullPath(FileName);
            if (!inPlace && File.Exists(dest))
                throw new SqlCeException("The database file already exists: " + dest, SqlCeException.FileExists);
            using (SqliteConnection c = SqlCeConnection.OpenFile(FileName, SqliteOpenMode.ReadWrite))
                Run(c, inPlace ? "VACUUM" : "VACUUM INTO @dest", dest);
        }

        public void Shrink()
        {
            Compact(null);
        }

        private static void Run(SqliteConnection c, string sql, string dest)
        {
            using (SqliteCommand cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                if (dest != null)
                    cmd.Parameters.AddWithValue("@dest", dest);
                try { cmd.ExecuteNonQuery(); }
                catch (SqliteException e) { throw new SqlCeException(e); }
            }
        }

        public void Dispose() { }
    }
}
