using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CoreUtil;
using log4net;

namespace NOAHBSIntegServerDBCore
{
    /// <summary>
    /// The integration server's database: NOAHBSIntegServer.sdf (SQL CE) in the server's database folder,
    /// beside the configuration database. It holds the preferences (one row per ConfigurationType), the inbox
    /// of data the business system sent, the inbox log and the imports that wait to be resolved. Reads of a
    /// database not yet made find nothing; the first write makes it.
    /// </summary>
    public class NoahBSIntegServerDblayer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NoahBSIntegServerDblayer));
        private static readonly object databaseLock = new object();
        private static string databaseFile;

        public const string InboxTable = "IF_INBOX";
        public const string InboxLogTable = "IF_INBOX_LOG";

        /// <summary>Status of an import transaction the user has resolved.</summary>
        private const int Resolved = 1;

        private static readonly string[] Schema =
        {
            "CREATE TABLE IF_PREFERENCES (ID int NOT NULL PRIMARY KEY, DATA image)",
            "CREATE TABLE IF_INBOX (ID int IDENTITY(1,1) PRIMARY KEY, INBOXTYPE nvarchar(100), TRANSMISSIONID int, LMOD datetime, TRIGGER_FLAG bit, IMPORT_TYPE nvarchar(50), DATA ntext)",
            "CREATE TABLE IF_INBOX_LOG (ID int IDENTITY(1,1) PRIMARY KEY, IF_INBOXID int, BSPATIENTID1 nvarchar(100), BSPATIENTID2 nvarchar(100), LMOD datetime, STATUS nvarchar(50), RETURNCODE int, EXCEPTION ntext, BUSINESSSYSTEMUSERID nvarchar(100), ERRORDATA ntext)",
            "CREATE TABLE IF_IMPORT_TRANSACTION (ID int IDENTITY(1,1) PRIMARY KEY, IF_INBOXID int, PATIENTID int, FIRSTNAME nvarchar(100), MIDDLENAME nvarchar(100), LASTNAME nvarchar(100), ISHIGHLIGHT bit, STATUS int)"
        };

        private static string DatabaseFile
        {
            get
            {
                if (databaseFile == null)
                {
                    databaseFile = Path.Combine(ServerSettings.Instance.GetNoahDatabaseFolder(), "NOAHBSIntegServer.sdf");
                }
                return databaseFile;
            }
        }

        private static SqlCeConnection Open(bool create)
        {
            lock (databaseLock)
            {
                if (!File.Exists(DatabaseFile))
                {
                    if (!create)
                    {
                        return null;
                    }
                    string connection = string.Format("Data Source='{0}'", DatabaseFile);
                    using (SqlCeEngine engine = new SqlCeEngine(connection))
                    {
                        engine.CreateDatabase();
                    }
                    using (SqlCeConnection con = new SqlCeConnection(connection))
                    {
                        con.Open();
                        foreach (string table in Schema)
                        {
                            new SqlCeCommand(table, con).ExecuteNonQuery();
                        }
                    }
                    log.InfoFormat("Created {0}", DatabaseFile);
                }
            }
            SqlCeConnection result = new SqlCeConnection(string.Format("Data Source='{0}'", DatabaseFile));
            result.Open();
            return result;
        }

        private static SqlCeCommand Command(SqlCeConnection con, string sql, params object[] values)
        {
            SqlCeCommand cmd = new SqlCeCommand(sql, con);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return cmd;
        }

        private static int Execute(string sql, params object[] values)
        {
            using (SqlCeConnection con = Open(true))
            {
                return Command(con, sql, values).ExecuteNonQuery();
            }
        }

        private static int Insert(string sql, params object[] values)
        {
            using (SqlCeConnection con = Open(true))
            {
                Command(con, sql, values).ExecuteNonQuery();
                return Convert.ToInt32(new SqlCeCommand("SELECT @@IDENTITY", con).ExecuteScalar());
            }
        }

        private static DataTable Select(string sql, params object[] values)
        {
            DataTable table = new DataTable();
            using (SqlCeConnection con = Open(false))
            {
                if (con != null)
                {
                    using (IDataReader reader = Command(con, sql, values).ExecuteReader())
                    {
                        table.Load(reader);
                    }
                }
            }
            return table;
        }

        #region Preferences

        public static byte[] GetPreference(int id)
        {
            DataTable table = Select("SELECT DATA FROM IF_PREFERENCES WHERE ID = @p0", id);
            return table.Rows.Count == 0 || table.Rows[0][0] == DBNull.Value ? null : (byte[])table.Rows[0][0];
        }

        public void PutPreference(int id, byte[] data)
        {
            if (Execute("UPDATE IF_PREFERENCES SET DATA = @p1 WHERE ID = @p0", id, data) == 0)
            {
                Execute("INSERT INTO IF_PREFERENCES (ID, DATA) VALUES (@p0, @p1)", id, data);
            }
        }

        /// <summary>
        /// The stored configuration of that type, or null when none is stored.
        /// </summary>
        public static object GetConfiguration(ConfigurationType type)
        {
            byte[] data = GetPreference((int)type);
            return data == null ? null : Deserialize(type, data);
        }

        public void PutConfiguration(ConfigurationType type, object configuration)
        {
            PutPreference((int)type, configuration as byte[] ?? Serialize(type, configuration));
        }

        /// <summary>
        /// The custom metadata is the tool's own XML (root CustomMetaData holding one entry's elements), the
        /// control's configuration plain XML serialization; every other type is a data contract.
        /// </summary>
        public static object Deserialize(ConfigurationType type, byte[] data)
        {
            using (XmlReader reader = XmlReader.Create(new MemoryStream(data)))
            {
                switch (type)
                {
                    case ConfigurationType.CustomMetaData:
                        CustomMetaData customMetaData = new CustomMetaData();
                        customMetaData.Add((CustomMetaDataItem)new XmlSerializer(typeof(CustomMetaDataItem), new XmlRootAttribute("CustomMetaData")).Deserialize(reader));
                        return customMetaData;
                    case ConfigurationType.CustomMetaDataControl:
                        return new XmlSerializer(typeof(CustomMetaDataControl)).Deserialize(reader);
                    default:
                        return new DataContractSerializer(ConfigurationClass(type)).ReadObject(reader);
                }
            }
        }

        public static byte[] Serialize(ConfigurationType type, object configuration)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                switch (type)
                {
                    case ConfigurationType.CustomMetaData:
                        new XmlSerializer(typeof(CustomMetaDataItem), new XmlRootAttribute("CustomMetaData")).Serialize(ms, ((CustomMetaData)configuration)[0]);
                        break;
                    case ConfigurationType.CustomMetaDataControl:
                        new XmlSerializer(typeof(CustomMetaDataControl)).Serialize(ms, configuration);
                        break;
                    default:
                        new DataContractSerializer(ConfigurationClass(type)).WriteObject(ms, configuration);
                        break;
                }
                return ms.ToArray();
            }
        }

        public static Type ConfigurationClass(ConfigurationType type)
        {
            switch (type)
            {
                case ConfigurationType.WebService: return typeof(ConfigurationSettings);
                case ConfigurationType.Export: return typeof(ExportConfigurationSettings);
                case ConfigurationType.Import: return typeof(ImportConfigurationSettings);
                case ConfigurationType.Email: return typeof(EmailConfigurationSettings);
                case ConfigurationType.PatientRecordTransfer: return typeof(PatientRecordTransferSettings);
                case ConfigurationType.CustomMetaData: return typeof(CustomMetaData);
                case ConfigurationType.CustomMetaDataControl: return typeof(CustomMetaDataControl);
                default: throw new ArgumentException("Unknown configuration type " + type);
            }
        }

        #endregion

        #region Inbox

        public int PutINBOXData(string inboxType, int transmissionId, string importType, byte[] data)
        {
            return PutINBOXData(inboxType, transmissionId, importType, Encoding.UTF8.GetString(data));
        }

        /// <summary>
        /// Stores data the business system sent; it waits (trigger flag off) until it is processed.
        /// </summary>
        public int PutINBOXData(string inboxType, int transmissionId, string importType, string data)
        {
            return Insert("INSERT INTO IF_INBOX (INBOXTYPE, TRANSMISSIONID, LMOD, TRIGGER_FLAG, IMPORT_TYPE, DATA) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                inboxType, transmissionId, DateTime.Now, false, importType, data);
        }

        /// <summary>
        /// The unprocessed rows stored under that inbox type, oldest first.
        /// </summary>
        public void GetINBOXData(string inboxType, out string[] inboxTypes, out int[] transmissionIds, out DateTime[] timestamps, out bool[] triggers, out string[] importTypes, out int[] ids, out string[] data)
        {
            DataTable table = Select("SELECT ID, INBOXTYPE, TRANSMISSIONID, LMOD, TRIGGER_FLAG, IMPORT_TYPE, DATA FROM IF_INBOX WHERE INBOXTYPE = @p0 AND TRIGGER_FLAG = @p1 ORDER BY ID", inboxType, false);
            int n = table.Rows.Count;
            inboxTypes = new string[n]; transmissionIds = new int[n]; timestamps = new DateTime[n]; triggers = new bool[n]; importTypes = new string[n]; ids = new int[n]; data = new string[n];
            for (int i = 0; i < n; i++)
            {
                DataRow row = table.Rows[i];
                ids[i] = Convert.ToInt32(row["ID"]);
                inboxTypes[i] = row["INBOXTYPE"] as string;
                transmissionIds[i] = row["TRANSMISSIONID"] == DBNull.Value ? 0 : Convert.ToInt32(row["TRANSMISSIONID"]);
                timestamps[i] = Convert.ToDateTime(row["LMOD"]);
                triggers[i] = Convert.ToBoolean(row["TRIGGER_FLAG"]);
                importTypes[i] = row["IMPORT_TYPE"] as string;
                data[i] = row["DATA"] as string;
            }
        }

        /// <summary>
        /// Marks an inbox row processed (true) or waiting (false).
        /// </summary>
        public void UpdateTriggerFlagIFInbox(int inboxId, bool flag)
        {
            Execute("UPDATE IF_INBOX SET TRIGGER_FLAG = @p1, LMOD = @p2 WHERE ID = @p0", inboxId, flag, DateTime.Now);
        }

        public void PutINBOXLogData(int inboxId, string bsPatientId1, string bsPatientId2, string status, int returnCode, string exception, string businessSystemUserId, string errorData)
        {
            Insert("INSERT INTO IF_INBOX_LOG (IF_INBOXID, BSPATIENTID1, BSPATIENTID2, LMOD, STATUS, RETURNCODE, EXCEPTION, BUSINESSSYSTEMUSERID, ERRORDATA) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                inboxId, bsPatientId1, bsPatientId2, DateTime.Now, status, returnCode, exception, businessSystemUserId, errorData);
        }

        /// <summary>
        /// The rows of the inbox or the inbox log last changed between from and to.
        /// </summary>
        public DataTable GetRows(string table, DateTime from, DateTime to)
        {
            if (table != InboxTable && table != InboxLogTable)
            {
                throw new ArgumentException("Unknown table " + table);
            }
            return Select("SELECT * FROM " + table + " WHERE LMOD >= @p0 AND LMOD <= @p1 ORDER BY ID", from, to);
        }

        public int DeleteRow(string table, int id)
        {
            if (table != InboxTable && table != InboxLogTable)
            {
                throw new ArgumentException("Unknown table " + table);
            }
            return Execute("DELETE FROM " + table + " WHERE ID = @p0", id);
        }

        /// <summary>
        /// IDs and data of the rows of a table whose fields hold the values; fields and values are each
        /// '/'-separated and pair up by position ("triggerflag/isnew", "0/1"). Returns the row count.
        /// </summary>
        public int QueryData(string table, string fields, string values, out int[] rowIds, out string[] data, bool descending)
        {
            string[] names = fields.Split('/');
            string[] arguments = values.Split('/');
            List<string> conditions = new List<string>();
            for (int i = 0; i < names.Length; i++)
            {
                conditions.Add(names[i] + " = @p" + i);
            }
            DataTable result = Select("SELECT ID, DATA FROM " + table + " WHERE " + string.Join(" AND ", conditions) + " ORDER BY ID" + (descending ? " DESC" : ""), arguments);
            rowIds = new int[result.Rows.Count];
            data = new string[result.Rows.Count];
            for (int i = 0; i < rowIds.Length; i++)
            {
                rowIds[i] = Convert.ToInt32(result.Rows[i][0]);
                data[i] = result.Rows[i][1] as string;
            }
            return rowIds.Length;
        }

        #endregion

        #region Import transactions

        /// <summary>
        /// Records an imported patient that could not be matched safely; it waits for the user.
        /// </summary>
        public int PutImportTransaction(int inboxId, int patientId, string firstName, string middleName, string lastName, bool isHighLight)
        {
            return Insert("INSERT INTO IF_IMPORT_TRANSACTION (IF_INBOXID, PATIENTID, FIRSTNAME, MIDDLENAME, LASTNAME, ISHIGHLIGHT, STATUS) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                inboxId, patientId, firstName, middleName, lastName, isHighLight, 0);
        }

        /// <summary>
        /// The import transactions not yet resolved.
        /// </summary>
        public List<ImportTransactionView> GetImportTransactionsViewWhereNeqStatus()
        {
            List<ImportTransactionView> result = new List<ImportTransactionView>();
            foreach (DataRow row in Select("SELECT PATIENTID, FIRSTNAME, MIDDLENAME, LASTNAME, ISHIGHLIGHT FROM IF_IMPORT_TRANSACTION WHERE STATUS <> @p0 ORDER BY ID", Resolved).Rows)
            {
                result.Add(new ImportTransactionView
                {
                    PatientId = Convert.ToInt32(row[0]),
                    FirstName = row[1] as string,
                    MiddleName = row[2] as string,
                    LastName = row[3] as string,
                    isHighLight = Convert.ToBoolean(row[4])
                });
            }
            return result;
        }

        /// <summary>
        /// Marks the patient's import transactions resolved; returns how many there were.
        /// </summary>
        public int UpdateImportTransactionResolved(int patientId)
        {
            return Execute("UPDATE IF_IMPORT_TRANSACTION SET STATUS = @p1 WHERE PATIENTID = @p0", patientId, Resolved);
        }

        public bool IsResolveNeeded()
        {
            DataTable table = Select("SELECT COUNT(*) FROM IF_IMPORT_TRANSACTION WHERE STATUS <> @p0", Resolved);
            return table.Rows.Count > 0 && Convert.ToInt32(table.Rows[0][0]) > 0;
        }

        #endregion
    }
}
