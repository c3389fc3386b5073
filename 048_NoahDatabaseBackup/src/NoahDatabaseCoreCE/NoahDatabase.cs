using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.IO;
using CommonUtil;
using log4net;
using NoahSystemCS_SharedLib;
using NoahAppSettings = NoahServerLib.Properties.Settings;

namespace NoahDatabaseCoreCE
{
    /// <summary>
    /// The Noah database as the backup sees it: its size against its limit, the backup files, and
    /// the messages these raise. ConnStr names a SQL Server database, or a SQL Server Compact file
    /// ("Data Source=...sdf").
    /// </summary>
    public class NoahDatabase
    {
        // SQL Server Express holds up to 10 GB of data; the other editions have no such limit.
        private const long ExpressMaxSize = 10L * 1024 * 1024 * 1024;
        private const int ExpressEngineEdition = 4;
        // A SQL Server Compact file holds "Max Database Size" MB, 256 when the connection names none.
        private const int CompactDefaultMaxSizeMB = 256;
        // The share of the limit reported when the host's config has no ProcentageSettings section.
        private const int DefaultProcentage = 80;

        private static readonly ILog log = LogManager.GetLogger(typeof(NoahDatabase));
        private readonly List<Noah4Message> messages = new List<Noah4Message>();

        public string ConnStr { get; set; }

        /// <summary>
        /// The connection to SQL Server is encrypted.
        /// </summary>
        public bool isHIPAADBEncryptionEnabled { get; set; }

        private bool IsCompact
        {
            get { return (ConnStr ?? "").IndexOf(".sdf", StringComparison.OrdinalIgnoreCase) >= 0; }
        }

        /// <summary>
        /// Bytes of data the database holds.
        /// </summary>
        public long GetUsedSpace()
        {
            if (IsCompact)
            {
                return new FileInfo(new SqlCeConnection(ConnStr).DataSource).Length;
            }
            return Convert.ToInt64(Execute("SELECT SUM(CAST(FILEPROPERTY(name, 'SpaceUsed') AS bigint)) * 8192 FROM sys.database_files WHERE type = 0", "", "", null));
        }

        /// <summary>
        /// True when the database has reached the share of its limit that the host's config sets
        /// (section ProcentageSettings, value in percent); the size is then a message, kept also in
        /// the settings' SystemMsgList.
        /// </summary>
        public bool CheckDBCapacity()
        {
            long maxSize = GetMaxSize();
            long usedSpace = GetUsedSpace();
            if (maxSize == 0 || usedSpace * 100 < maxSize * GetProcentage())
            {
                return false;
            }
            Noah4Message message = AddMessage(NoahMessageGroupEnum.DatabaseSize,
                usedSpace >= maxSize ? NoahMessageSeverityEnum.Critical : NoahMessageSeverityEnum.Severe,
                string.Format("Database size {0} MB is {1}% of its limit of {2} MB", usedSpace >> 20, usedSpace * 100 / maxSize, maxSize >> 20));
            if (NoahAppSettings.Default.SystemMsgList == null)
            {
                NoahAppSettings.Default.SystemMsgList = new List<Noah4Message>();
            }
            NoahAppSettings.Default.SystemMsgList.Add(message);
            return true;
        }

        /// <summary>
        /// Backs the database up into the folder location as NoahBackup-date_time (.bak from SQL
        /// Server, a copy of the .sdf file from SQL Server Compact). A login given is used in place
        /// of the connection's own.
        /// </summary>
        public bool BackupNoahDatabase(string mainCfg, string location, string login, string password, bool useSqlServer2017)
        {
            string file = Path.Combine(location, "NoahBackup-" + DateTime.Now.ToString("yyyy-MM-dd_hh-mm-tt") + (IsCompact ? ".sdf" : ".bak"));
            try
            {
                if (IsCompact)
                {
                    File.Copy(new SqlCeConnection(ConnStr).DataSource, file, true);
                }
                else
                {
                    Execute("DECLARE @db sysname = DB_NAME(); BACKUP DATABASE @db TO DISK = @file WITH INIT", login, password, file);
                }
                return true;
            }
            catch (Exception ex)
            {
                AddMessage(NoahMessageGroupEnum.DatabaseBackup, NoahMessageSeverityEnum.Critical, "Database backup to " + file + " failed: " + ex.Message);
                return false;
            }
        }

        public bool fastViewBackupFile(string fileName, out string result)
        {
            return TableBackupFile(fileName, true, out result);
        }

        public bool noahTableBackupFile(string fileName, out string result)
        {
            return TableBackupFile(fileName, false, out result);
        }

        /// <summary>
        /// The messages raised since the last call.
        /// </summary>
        public void GetMessages(out List<Noah4Message> resultMessageList)
        {
            resultMessageList = new List<Noah4Message>(messages);
            messages.Clear();
        }

        /// <summary>
        /// Writes the fast view tables (names holding "FastView"), or all other tables, with their
        /// schema as one XML data set into fileName.xml; result is that file, or why it failed.
        /// SQL Server lists its tables as 'BASE TABLE', SQL Server Compact as 'TABLE'.
        /// </summary>
        private bool TableBackupFile(string fileName, bool fastViews, out string result)
        {
            try
            {
                DataSet data = new DataSet("NoahDatabase");
                using (DbConnection connection = Open("", ""))
                {
                    List<string> tables = new List<string>();
                    using (DbCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE IN ('BASE TABLE', 'TABLE')";
                        using (DbDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                tables.Add(reader.GetString(0));
                            }
                        }
                    }
                    foreach (string table in tables)
                    {
                        if ((table.IndexOf("FastView", StringComparison.OrdinalIgnoreCase) >= 0) == fastViews)
                        {
                            using (DbCommand cmd = connection.CreateCommand())
                            {
                                cmd.CommandText = "SELECT * FROM [" + table + "]";
                                using (DbDataReader reader = cmd.ExecuteReader())
                                {
                                    data.Tables.Add(table).Load(reader);
                                }
                            }
                        }
                    }
                }
                result = fileName + ".xml";
                data.WriteXml(result, XmlWriteMode.WriteSchema);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                AddMessage(NoahMessageGroupEnum.DatabaseBackup, NoahMessageSeverityEnum.Severe, "Backup to " + fileName + " failed: " + ex.Message);
                return false;
            }
        }

        private long GetMaxSize()
        {
            if (IsCompact)
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = ConnStr };
                object maxSizeMB;
                return (builder.TryGetValue("Max Database Size", out maxSizeMB) ? Convert.ToInt64(maxSizeMB) : CompactDefaultMaxSizeMB) << 20;
            }
            return Convert.ToInt32(Execute("SELECT CAST(SERVERPROPERTY('EngineEdition') AS int)", "", "", null)) == ExpressEngineEdition ? ExpressMaxSize : 0;
        }

        private static int GetProcentage()
        {
            AppConfigProcentage section = ConfigurationManager.GetSection("ProcentageSettings") as AppConfigProcentage;
            int procentage;
            return section != null && int.TryParse(section.Value, out procentage) ? procentage : DefaultProcentage;
        }

        private Noah4Message AddMessage(NoahMessageGroupEnum group, NoahMessageSeverityEnum severity, string text)
        {
            log.Warn(text);
            Noah4Message message = new Noah4Message { ReportDateTime = DateTime.Now, MessageGroup = (int)group, Severity = (int)severity, MessageID = text };
            messages.Add(message);
            return message;
        }

        private DbConnection Open(string login, string password)
        {
            DbConnection connection;
            if (IsCompact)
            {
                connection = new SqlCeConnection(ConnStr);
            }
            else
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(ConnStr);
                if (!string.IsNullOrEmpty(login))
                {
                    builder.IntegratedSecurity = false;
                    builder.UserID = login;
                    builder.Password = password;
                }
                builder.Encrypt = builder.Encrypt || isHIPAADBEncryptionEnabled;
                connection = new SqlConnection(builder.ConnectionString);
            }
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Runs one statement on SQL Server, with the backup file as @file; no time limit, as a
        /// backup can take long.
        /// </summary>
        private object Execute(string sql, string login, string password, string file)
        {
            using (DbConnection connection = Open(login, password))
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.CommandTimeout = 0;
                if (file != null)
                {
                    DbParameter parameter = cmd.CreateParameter();
                    parameter.ParameterName = "@file";
                    parameter.Value = file;
                    cmd.Parameters.Add(parameter);
                }
                return cmd.ExecuteScalar();
            }
        }
    }
}
