/*
 * Gives the program one SQL Server Compact configuration database. A lazily created singleton
 * holds it, and its shared connection serves every data method, each of which locks on the
 * instance. Construction builds two connection strings: a plain one, and one with the result of
 * Util.GetTotalTime appended. It creates the file from an embedded script if the file is missing,
 * opens the connection and applies the schema version steps.
 * ServerSettings.Instance.TotalTimeSetSecondary decides which connection string is used, and
 * several paths flip that setting and reconnect when an open fails with native error 25028. Values
 * live in CfgValues, keyed by a scope string, and ConfigTable, keyed by a data type plus two
 * integer keys; backup and restore copy, zip and unzip the file itself.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

using PRIVEVEX.Noah.CommonUtil;
using log4net;
using System.Data;
using System.Data.SqlServerCe;
using CoreUtil;
using NoahDatabaseCommon;
using ICSharpCode.SharpZipLib.Zip;

// Code analysis

namespace NoahCfgDatabaseInterface
{


    /// <summary>
    /// Access layer for the Noah configuration database.
    /// Try to get a lock on the database for each method
    /// </summary>
    [SuppressMessage("Microsoft.Security", "CA2115:Call this P/Invoke atleast once for each thread", Justification = "Call this P/Invoke atleast once for each thread")]
    class NoahCfgDatabaseAccesslayer : IDisposable
    {
        #region Class attributes
        /// <summary>
        /// Logger named after this class; many calls are wrapped in IsDebugEnabled or IsInfoEnabled
        /// checks so their arguments are only formatted when that level is on.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Sync
        /// </summary>
        public SqlCeConnection sqlCeConnection;
        /// <summary>
        /// Full path of the database file: the Noah database folder, a backslash, then the file
        /// name kept in the settings. Backup copies from this path and restore copies over it.
        /// </summary>
        private string DatabaseName;
        /// <summary>
        /// Protected form of the connection string, used whenever TotalTimeSetSecondary is true:
        /// UConnectionString, a space, then the text returned by Util.GetTotalTime.
        /// </summary>
        private string ConnectionString;
        /// <summary>
        /// Plain connection string with data source, buffer size and database size. It is used when
        /// TotalTimeSetSecondary is false, and always when a new file is created.
        /// </summary>
        private string UConnectionString;

        /// <summary>
        /// True only while SetTotalTimeSecondaryAsync is compacting the file;
        /// IsTimeRunningSecondary reports it.
        /// </summary>
        private bool IsTimeRunningP = false;

        #region Singelton stuff
        /// <summary>
        /// this instance
        /// </summary>
        private static volatile NoahCfgDatabaseAccesslayer instance;

        /// <summary>
        /// sync lock
        /// </summary>
        private static object NoahCfgDatabaseAccesslayerLock = new Object();
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Once set, Dispose(bool) no longer touches the connection, so repeated Dispose calls
        /// close it at most once.
        /// </summary>
        private bool disposed;
        #endregion

        #endregion


        #region Constructors

        /// <summary>
        /// Reached only through Instance. The order matters: the strings must exist before the file
        /// is created, the engine check runs before the shared connection is built, and that
        /// connection must be open before the version steps run on it.
        /// </summary>
        private NoahCfgDatabaseAccesslayer()
        {
            // The folder comes from ServerSettings and the file name from the settings value,
            // joined with a backslash rather than Path.Combine.
            DatabaseName = ServerSettings.Instance.GetNoahDatabaseFolder() + "\\" + Properties.Settings.Default.NOAHCfgDatabaseConnectionString;

            // The data source is wrapped in single quotes inside the connection string.
            UConnectionString = String.Format("Data Source='{0}'", this.DatabaseName);
            // Field initializers run before this body, so MaxBufferSize is 512 and MaxDatabaseSize
            // is 4090 here, giving "Data Source='…';Max Buffer Size = 512; Max Database Size =
            // 4090;" with a trailing semicolon.
            UConnectionString += String.Format(";Max Buffer Size = {0}; Max Database Size = {1};",
                this.MaxBufferSize, this.MaxDatabaseSize);
            // Because UConnectionString ends with a semicolon, the appended part follows as one
            // more connection-string item after a single space.
            ConnectionString = UConnectionString + " " + Util.GetTotalTime();

            // The two settings differing is only logged; nothing here acts on it.
            if (ServerSettings.Instance.TotalTimeSet != ServerSettings.Instance.TotalTimeSetSecondary)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: Alert! There is a time difference.");
            }
            try
            {
                // CreateDatabase does nothing when the file already exists and logs instead of
                // throwing when creation fails.
                CreateDatabase();
            }
            catch (Exception exc)
            {
                log.ErrorFormat("NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer (1): Exception caught: {0}", exc);
                throw;   //We can't continue here
            }


            if (log.IsInfoEnabled)
            {
                log.InfoFormat("NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: Using SQL Server Compact Database {0}", this.DatabaseName);
            }
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: ConnectString {0}", this.UConnectionString);
            }


            try
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: Calling EnsureSqlCeEngineVersion40. AllowUpgradeToSqlCeEngineVersion40 ={0}", Utility.AllowUpgradeToSqlCeEngineVersion40);

                // The setting picks the string: false uses the plain UConnectionString, true the
                // protected ConnectionString.
                if (!ServerSettings.Instance.TotalTimeSetSecondary)
                {
                    Utility.EnsureSqlCeEngineVersion40(this.UConnectionString, "NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: UnProtected ", EnsureSqlCeEngineVersion40Callback, true);
                }
                else
                {
                    Utility.EnsureSqlCeEngineVersion40(this.ConnectionString, "NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: Protected ", EnsureSqlCeEngineVersion40Callback, true);
                }
            }
            catch (SqlCeException exc)
            {
                log.ErrorFormat("NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: Failed in Utility.EnsureSqlCeEngineVersion40. Exception caught: {0} {1}", exc, exc.NativeError);
                // Error 25028 makes the code flip TotalTimeSetSecondary and repeat the check once
                // with the other string. An exception from that retry is thrown inside this catch
                // block, so the sibling catch below cannot take it. It leaves the constructor,
                // Instance stores nothing, and the next Instance call builds a new object.
                if (exc.NativeError == 25028)
                {
                    ServerSettings.Instance.TotalTimeSetSecondary = !ServerSettings.Instance.TotalTimeSetSecondary;
                    log.DebugFormat("NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: Flip setting {0}", ServerSettings.Instance.TotalTimeSetSecondary);

                    if (!ServerSettings.Instance.TotalTimeSetSecondary)
                    {
                        Utility.EnsureSqlCeEngineVersion40(this.UConnectionString, "NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: UnProtected ", EnsureSqlCeEngineVersion40Callback, true);
                    }
                    else
                    {
                        Utility.EnsureSqlCeEngineVersion40(this.ConnectionString, "NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: Protected ", EnsureSqlCeEngineVersion40Callback, true);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any other failure of the engine check is only logged and construction goes on.
                log.ErrorFormat("NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer: Failed in Utility.EnsureSqlCeEngineVersion40. Exception caught: {0}", exc);
            }


            // Built after the engine check so that it uses TotalTimeSetSecondary as possibly
            // flipped above.
            sqlCeConnection = MakeSqlConnection();

            try
            {
                ConnectToDatabase();
                // DatabaseUpdaterCheck issues its commands on the shared connection, so it must
                // follow a successful ConnectToDatabase.
                DatabaseUpdaterCheck();
            }
            catch (Exception exc)
            {
                log.ErrorFormat("NoahCfgDatabaseAccesslayer.NoahCfgDatabaseAccesslayer (2): Exception caught: {0}", exc);
                // Construction still completes, so Instance hands out an object whose connection
                // may not be open.
                return;
            }


        }




        /// <summary>
        /// Singelton
        /// </summary>
        public static NoahCfgDatabaseAccesslayer Instance
        {
            get
            {
                // Double-checked locking: the volatile field is read without the lock first, and
                // read again inside the lock so only one thread runs the constructor.
                if (instance == null)
                {
                    lock (NoahCfgDatabaseAccesslayerLock)
                    {
                        if (instance == null)
                        {
                            // If the constructor throws, instance stays null and the exception
                            // reaches the caller of Instance.
                            instance = new NoahCfgDatabaseAccesslayer();
                        }

                        return instance;
                    }
                }
                else
                {
                    // Fast path once the singleton exists; no lock is taken.
                    return instance;
                }
            }
        }

        #endregion



        /// <summary>
        /// Execute dispose, includes GC
        /// </summary>
        public void Dispose()
        {
            // Cleans up through Dispose(true), then tells the runtime the finalizer need not run.
            Dispose(true);
            // After an explicit Dispose the finalizer would only repeat work that the disposed
            // flag already makes a no-op.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.Dispose:");
            }
            // Only the first call does any work, since the flag is set at the end.
            if (!disposed)
            {
                // The connection is a managed object, so it is only touched on the Dispose() path
                // and never from the finalizer, where it may already have been finalized.
                if (disposing)
                {
                    if (sqlCeConnection != null)
                    {
                        this.sqlCeConnection.Close();
                        this.sqlCeConnection.Dispose();
                        // Nulling the field makes any later use of the shared connection fail with
                        // a NullReferenceException instead of working on a disposed object.
                        this.sqlCeConnection = null;
                    }
                }
            }

            // Set on both the disposing and the finalizer path.
            disposed = true;
        }

        /// <summary>
        /// Finalize, no sqlserver open connections
        /// </summary>
        ~NoahCfgDatabaseAccesslayer()
        {
            // Passes false so that only unmanaged cleanup would run; this class has none, so it
            // only sets the flag.
            Dispose(false);
        }


        /// <summary>
        /// Description: 
        ///  This function attempt to repair the database.
        ///  
        /// Return value:
        /// true  - success
        /// false - failure
        /// </summary>
        private bool RunRepair()
        {
            try
            {
                // The connection is never opened; it only supplies the connection string that
                // matches the current TotalTimeSetSecondary setting.
                SqlCeConnection repairConnection = this.MakeSqlConnection();

                using (SqlCeEngine engine = new SqlCeEngine(repairConnection.ConnectionString))
                {
                    log.InfoFormat("NoahCfgDatabaseAccesslayer.ConnectToDatabase:Your SQL Compact Database for Cfg {0} is corrupted Noah will try to repair ", this.DatabaseName);

                    // Repairs in place with RecoverCorruptedRows, then Verify decides the result.
                    engine.Repair(repairConnection.ConnectionString, RepairOption.RecoverCorruptedRows);
                    if (!engine.Verify())
                    {
                        log.InfoFormat("NoahCfgDatabaseAccesslayer.ConnectToDatabase: Noah was not able to repair your SQL Compact Database for Cfg");
                    }
                    else
                    {
                        log.InfoFormat("NoahCfgDatabaseAccesslayer.ConnectToDatabase: Noah has successfully repaired your SQL Compact Database: {0}",
                            this.DatabaseName);
                        // True only when Verify passes after the repair.
                        return true;
                    }
                }
            }
            catch (Exception exc)
            {
                log.ErrorFormat("NoahCfgDatabaseAccesslayer.ConnectToDatabase: Exception caught (1): {0}", exc);
            }
            // Reached when Verify fails or when creating the engine, repairing or verifying
            // throws.
            return false;
        }





        /// <summary>
        /// Opens the shared connection, handling two kinds of SqlCeException. On 25028 it switches
        /// between the protected and plain strings; on any other it repairs and tries again. Other
        /// exceptions are rethrown.
        /// </summary>
        private void ConnectToDatabase()
        {
            try
            {
                sqlCeConnection.Open();
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("NoahCfgDatabaseAccesslayer.ConnectToDatabase: Connection State: {0}", sqlCeConnection.State);
                }
            }
            catch (SqlCeException exc)
            {
                // 25028 means the current string does not fit the file; flipping
                // TotalTimeSetSecondary and building a new connection makes MakeSqlConnection pick
                // the other string.
                if (exc.NativeError == 25028)
                {
                    ServerSettings.Instance.TotalTimeSetSecondary = !ServerSettings.Instance.TotalTimeSetSecondary;
                    log.DebugFormat("NoahCfgDatabaseAccesslayer.ConnectToDatabase: Flip setting {0}", ServerSettings.Instance.TotalTimeSetSecondary);
                    sqlCeConnection = MakeSqlConnection();
                    // A failure of this second open is thrown inside the catch block, so it leaves
                    // the method without passing through the logging catch below.
                    sqlCeConnection.Open();
                }
                else if (RunRepair()) //Repair and try again.
                {
                    // Recurses with the same connection object after a successful repair. If
                    // RunRepair returns false, nothing is thrown and the connection stays closed.
                    ConnectToDatabase();
                }
            }
            catch (Exception exc)
            {
                // Non-SqlCe failures are logged and rethrown; the constructor catches them and
                // carries on.
                log.ErrorFormat("NoahCfgDatabaseAccesslayer.ConnectToDatabase: Exception caught (2): {0}", exc);
                throw;   //We can't continue here
            }
        }

        /// <summary>
        /// Handed to Utility.EnsureSqlCeEngineVersion40 as its callback; each message it receives
        /// goes to the info log with a class prefix.
        /// </summary>
        internal void EnsureSqlCeEngineVersion40Callback(string str)
        {
            if (log.IsInfoEnabled)
            {
                log.InfoFormat("NoahCfgDatabaseAccesslayer.EnsureSqlCeEngineVersion40Callback: " + str);
            }
        }


        private void DisConnectDatabase()
        {
        }




        /// <summary>
        /// Constant string to create default version no
        /// </summary>
        private const string m_szInsertDefaultVersionNo =
            "INSERT INTO Version (Version.Version, Version.Description_) VALUES (@newno, @desc)";
        /// <summary>
        /// m_szUpdateVersionNo
        /// </summary>
        private const string m_szUpdateVersionNo = "UPDATE Version SET Version.Version = @newno, Version.Description_ = @desc";
        /// <summary>
        /// String to select version number
        /// </summary>
        private const string m_szGetVersionNo = "SELECT Version.Version FROM Version";

        /// <summary>
        /// Used in every connection string this class builds: the constructor strings,
        /// IsValidSqlDatabase and DbRestore.
        /// </summary>
        private int MaxBufferSize = 512;
        private int MaxDatabaseSize = 4090;

        /// <summary>
        /// Walks the schema forward one version at a time. A fresh file has no Version table, so
        /// GetVersionNo gives 0 and the file goes 0 → 400 → 401 → 402. A file at 401 only runs the
        /// 402 step, and one at 402 or above runs none.
        /// </summary>
        public void DatabaseUpdaterCheck()
        {
            try
            {
                // GetVersionNo returns 0 both when the Version table is missing and when it is
                // empty.
                int curver = GetVersionNo();
                if (curver < 400)
                {
                    UpdateDatabaseToVersion400();
                    // The 400 step inserts its own Version row with 400, so the number is set
                    // locally instead of read back.
                    curver = 400;
                }
                if (curver == 400)
                {
                    UpdateDatabaseToVersion401();
                    // The new number is stored only after the step's commands all succeed. If a
                    // step throws, the stored version stays at the previous number.
                    UpdateVersionNo(401);
                    // Reading the number back means the next check sees what was actually stored.
                    curver = GetVersionNo();
                }

                if (curver == 401)
                {
                    UpdateDatabaseToVersion402();
                    UpdateVersionNo(402);
                    curver = GetVersionNo();
                }
            }
            catch (Exception exc)
            {
                // Errors from any step are only logged. Construction and DbRestore go on, and the
                // next call starts again from whatever version number is stored.
                log.Error(exc);
            }
        }

        /// <summary>
        /// Creates the Version table and seeds it with version 400. The two commands run in order
        /// without a transaction, so a failed insert leaves an empty table behind.
        /// </summary>
        private void UpdateDatabaseToVersion400()
        {
            log.Info("Update Config Database To Version 400()");
            lock (this)
            {
                try
                {
                    // Both commands go to the shared connection, which must already be open.
                    string[] commands = new string[]
				{  
					"CREATE TABLE [Version] ([Version] [int] NOT NULL ,[Description_] [nvarchar] (64))",
					"INSERT INTO [Version] ([Version], Description_) VALUES (400, 'NoahDatabaseCodeCompact')",
				};
                    for (int idx = 0; idx < commands.Length; ++idx)
                    {
                        using (SqlCeCommand cmd = new SqlCeCommand(commands[idx], this.sqlCeConnection))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Rethrown so DatabaseUpdaterCheck stops before moving to version 401.
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.UpdateDatabaseToVersion400: " + exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Widens CfgValues.Scope to nvarchar(100). The index on Scope is dropped first and
        /// recreated after the column change, all without a transaction.
        /// </summary>
        private void UpdateDatabaseToVersion401()
        {
            log.Info("Update Config Database To Version 401()");
            lock (this)
            {
                try
                {
                    // If a later command fails, the earlier ones stay applied, for example the
                    // index stays dropped.
                    string[] commands = new string[]
				{  
					"DROP INDEX [CfgValues].[idxScope]",
					"ALTER TABLE [CfgValues] ALTER COLUMN [Scope] [nvarchar](100)",
					"CREATE INDEX [idxScope] ON [CfgValues]([Scope])",
				};
                    for (int idx = 0; idx < commands.Length; ++idx)
                    {
                        using (SqlCeCommand cmd = new SqlCeCommand(commands[idx], this.sqlCeConnection))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }


                }
                catch (Exception exc)
                {

                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.UpdateDatabaseToVersion401: " + exc);
                    // Rethrown so UpdateVersionNo(401) is not reached.
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds the ClientVersion column to the Version table.
        /// </summary>
        private void UpdateDatabaseToVersion402()
        {
            if (log.IsInfoEnabled)
            {
                log.InfoFormat("NoahCfgDatabaseAccesslayer.UpdateDatabaseToVersion402: Updating database to version 402");
            }
            lock (this)
            {
                try
                {
                    // NOT NULL with DEFAULT 1 means rows that already exist get ClientVersion 1.
                    string[] commands = new string[]
					{
						"ALTER TABLE [Version] ADD [ClientVersion] [int] NOT NULL DEFAULT 1",
					};
                    for (int idx = 0; idx < commands.Length; ++idx)
                    {
                        using (SqlCeCommand cmd = new SqlCeCommand(commands[idx], this.sqlCeConnection))
                        {
                            cmd.ExecuteNonQuery();
                        }


                    }

                }
                catch (Exception exc)
                {
                    log.ErrorFormat("NoahCfgDatabaseAccesslayer.UpdateDatabaseToVersion402: Exception caught: {0}", exc);
                    // Rethrown so the caller does not record version 402.
                    throw;
                }
            }
        }


        /// <summary>
        /// Fixed lookup by index and kind. "AppType" and "DataTypes" index four-entry arrays, and
        /// an index outside 0–3 throws IndexOutOfRangeException. "ViewOptions" gives 0 for index 0
        /// and 1 for indexes 1 and 2. Any other combination, such as "ViewOptions" with index 3,
        /// gives null.
        /// </summary>
        private object GetData(int index, string apptype)
        {
            string[] apptypes = { "Fitting", "Measurement", "General", "Noah4Obj" };
            string[] datatypes = { "[]", "[1,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,25,26,27,28,29,30,125,126]", "[1,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,25,26,27,28,29,30,125,126,256,257,258,259,260]", "[]" };

            if (apptype == "AppType")
            {
                return apptypes[index];
            }
            if (apptype == "DataTypes")
            {
                return datatypes[index];
            }
            if (index == 0 && apptype == "ViewOptions")
            {
                return 0;
            }
            if (index == 1 && apptype == "ViewOptions")
            {
                return 1;
            }
            if (index == 2 && apptype == "ViewOptions")
            {
                return 1;
            }
            return null;
        }



        /// <summary>
        /// Update Version no by connecting to database
        /// and updating the row
        /// </summary>
        /// <param name="NewNo">New version no</param>
        public void UpdateVersionNo(int NewNo)
        {
            // The UPDATE has no WHERE clause, so every row in Version gets the new number. The
            // description is the current local time as text.
            lock (this)
            {
                try
                {
                    using (SqlCeCommand selcmd = new SqlCeCommand(m_szUpdateVersionNo, sqlCeConnection))
                    {
                        selcmd.Parameters.Add("@newno", SqlDbType.Int).Value = NewNo;
                        selcmd.Parameters.Add("@desc", SqlDbType.NVarChar).Value = DateTime.Now.ToString();

                        selcmd.ExecuteNonQuery();
                    }
                }
                catch (Exception exc)
                {
                    log.Error(exc);
                    // Rethrown so DatabaseUpdaterCheck stops before reading the version back.
                    throw;
                }
            }
        }
        /// <summary>
        /// Set Default version no writes the default version, date and time
        /// into the database. 
        /// </summary>
        private void SetDefaultVersionNo()
        {
            // Inserts one Version row with number 1 and the current time as its description.
            log.Info("SetDefaultVersionNo()");
            lock (this)
            {
                try
                {
                    using (SqlCeCommand selcmd = new SqlCeCommand(m_szInsertDefaultVersionNo, sqlCeConnection))
                    {
                        selcmd.Parameters.Add("@newno", SqlDbType.Int).Value = 1;
                        selcmd.Parameters.Add("@desc", SqlDbType.NVarChar).Value = DateTime.Now.ToString();

                        selcmd.ExecuteNonQuery();

                    }
                }
                catch (Exception exc)
                {
                    log.Error(exc);
                    throw;
                }
            }
        }
        /// <summary>
        /// GetVersionNo fetches the current version number
        /// </summary>
        /// <returns>Integer value of the version no</returns>
        public int GetVersionNo()
        {

            // ExecuteScalar gives the first row's Version. DBNull returns 0. An empty table gives
            // null, whose unboxing to int throws and is caught, so that also ends in 0, as does a
            // missing table.
            lock (this)
            {
                try
                {
                    using (SqlCeCommand selcmd = new SqlCeCommand(m_szGetVersionNo, this.sqlCeConnection))
                    {
                        object returnValue = selcmd.ExecuteScalar();
                        if (returnValue != DBNull.Value)
                            return (int)returnValue;
                    }
                }
                catch (Exception exc)
                {
                    // The message refers to the case DatabaseUpdaterCheck then handles: 0 makes it
                    // build the table.
                    log.Error("Version in Config database not found will create");
                    log.Error(exc);
                }
                return 0;
            }
        }


        /// <summary>
        /// Deletes ConfigTable rows whose data type and both keys match exactly; unlike the
        /// matching read, 0 is not a wildcard here.
        /// </summary>
        public void DeleteConfigurationData(string dataType, int key1, int key2)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.DeleteConfigurationData: ");
            }
            lock (this)
            {
                try
                {
                    // The count runs first, so an absent combination returns early with only a
                    // debug line. GetCount returns 0 on its own errors, so a failing count also
                    // skips the delete.
                    if (this.GetCount(dataType, key1, key2) == 0)
                    {
                        log.DebugFormat("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.DeleteConfigurationData: No data for: dataType {0}, key1 {1}, key2 {2}", dataType, key1, key2);
                        return;
                    }
                    using (SqlCeCommand cmd = new SqlCeCommand("Delete from ConfigTable where DataType =  @datatype AND (Key1=@key1) AND ( Key2=@key2)", sqlCeConnection))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.Add("@datatype", SqlDbType.NVarChar).Value = dataType;
                        cmd.Parameters.Add("@key1", SqlDbType.Int).Value = key1;
                        cmd.Parameters.Add("@key2", SqlDbType.Int).Value = key2;


                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception exc)
                {
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.DeleteConfigurationData: " + exc);
                    // Rethrown, unlike the scope and id overloads, which only log.
                    throw;
                }
            }
        }


        /// <summary>
        /// Removes every CfgValues row with exactly this scope, including the duplicates
        /// PutConfigurationdataByScope can add.
        /// </summary>
        public void DeleteConfigurationData(string scope)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.DeleteConfigurationData: ");
            }
            lock (this)
            {
                try
                {
                    if (this.GetScopeCount(scope) == 0)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("NoahCfgDatabaseAccesslayer.DeleteConfigurationData: No values for scope: {0}", scope);
                        }
                        return;
                    }
                    using (SqlCeCommand cmd = new SqlCeCommand("Delete from CfgValues where Scope =  @scope", sqlCeConnection))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.Add("@scope", SqlDbType.NVarChar).Value = scope;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception exc)
                {
                    // Errors are logged and not rethrown, so the caller cannot tell a failed
                    // delete from a successful one.
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.DeleteConfigurationData: " + exc);
                }
            }
        }


        /// <summary>
        /// Deletes the single CfgValues row with this ID. There is no prior count, so an unknown id
        /// simply affects no rows.
        /// </summary>
        public void DeleteConfigurationDatabyId(int id)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.DeleteConfigurationDatabyId: ");
            }
            lock (this)
            {
                try
                {                    using (SqlCeCommand cmd = new SqlCeCommand("Delete from CfgValues where ID =  @id", sqlCeConnection))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = id;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception exc)
                {
                    // Errors are only logged, as in the scope overload.
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.DeleteConfigurationData: " + exc);
                }
            }
        }

        private int GetScopeValueCount()
        {
            return 1;
        }





        /// <summary>
        /// No transaction here. Multiread required to do in serial
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="scopeValues"></param>
        public void GetLikeConfigurationData(string scope, out byte[] scopeValues)
        {
            // Returns one ScopeValues blob for a LIKE match on the scope, or null when nothing is
            // found.
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.GetLikeConfigurationData: ");
            }
            lock (this)
            {
                scopeValues = null;
                try
                {
                    // GetScopeCount compares with =, so the LIKE query only runs when at least one
                    // row matches the scope text exactly.
                    int rows = GetScopeCount(scope);

                    if (rows == 0)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("NoahCfgDatabaseAccesslayer.GetLikeConfigurationData: No values for scope: {0}", scope);
                        }
                        return;
                    }

                    // The scope is bound as a parameter, but any % or _ in it still acts as a LIKE
                    // wildcard.
                    using (SqlCeCommand selcmd = new SqlCeCommand("Select ScopeValues from CfgValues where Scope like @scope", sqlCeConnection))
                    {
                        selcmd.CommandType = CommandType.Text;

                        selcmd.Parameters.Add("@scope", SqlDbType.NVarChar).Value = scope;

                        using (SqlCeDataReader rdr = selcmd.ExecuteReader())
                        {
                            SmartDataReader dr = new SmartDataReader(rdr);
                            // Every matching row overwrites scopeValues, so the caller gets the
                            // last row the reader returns.
                            while (dr.Read())
                            {
                                scopeValues = dr.GetImage("ScopeValues");//Changes in low mem mode
                            }
                        }

                    }
                }
                catch (Exception exc)
                {
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.GetLikeConfigurationData: " + exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the value stored for a scope
        /// </summary>
        /// <param name="scope">Scope to read</param>
        /// <param name="scopeValues">Value of the scope, null if not found</param>
        public void GetConfigurationData(string scope, out byte[] scopeValues)
        {
            lock (this)
            {
                // Set before the try so the out parameter is assigned on every path, including the
                // early return.
                scopeValues = null;
                try
                {
                    // A zero count, including a zero returned because the count query failed, ends
                    // the call with scopeValues null.
                    int rows = GetScopeCount(scope);

                    if (rows == 0)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("NoahCfgDatabaseAccesslayer.GetConfigurationData: No values for scope: {0}", scope);
                        }
                        return;
                    }

                    using (SqlCeCommand selcmd = new SqlCeCommand("Select ScopeValues from CfgValues where Scope = @scope", sqlCeConnection))
                    {
                        selcmd.CommandType = CommandType.Text;

                        selcmd.Parameters.Add("@scope", SqlDbType.NVarChar).Value = scope;


                        using (SqlCeDataReader rdr = selcmd.ExecuteReader())
                        {
                            SmartDataReader dr = new SmartDataReader(rdr);
                            // PutConfigurationdataByScope can store several rows for one scope;
                            // the loop keeps the value of the last row read.
                            while (dr.Read())
                            {
                                scopeValues = dr.GetImage("ScopeValues");//Changes in low mem mode
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.GetConfigurationData: " + exc);
                    // Query failures are rethrown after logging; only the empty case returns
                    // quietly.
                    throw;
                }
            }
        }


        /// <summary>
        /// Gets all values stored for a scope
        /// </summary>
        /// <param name="scope">Scope to read</param>
        /// <param name="scopeValues">Data values of the scope</param>
        /// <param name="ids">Row ids</param>
        /// <param name="lastMods">Last modification dates</param>
        public void GetAllConfigurationDataByScope(string scope, out List<byte[]> scopeValues, out List<int> ids,
            out List<DateTime> lastMods)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.GetAllConfigurationDataByScope: ");
            }
            // Returns three parallel lists: entry i of scopeValues, ids and lastMods come from the
            // same row.
            lock (this)
            {
                scopeValues = null;
                ids = null;
                lastMods = null;
                try
                {
                    // The count both short-cuts the empty case and sets the initial list
                    // capacities.
                    int rows = GetScopeCount(scope);

                    if (rows == 0)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.GetAllConfigurationDataByScope: NOAH_E_DB_OBJECT_NOT_FOUND");
                        }
                        // With no rows all three outputs stay null instead of becoming empty
                        // lists, so callers must check for null.
                        return;
                    }

                    using (SqlCeCommand selcmd = new SqlCeCommand("Select ID,ScopeValues,LastModificationDate from CfgValues where Scope = @scope", sqlCeConnection))
                    {
                        selcmd.CommandType = CommandType.Text;

                        selcmd.Parameters.Add("@scope", SqlDbType.NVarChar).Value = scope;

                        using (SqlCeDataReader rdr = selcmd.ExecuteReader())
                        {
                            SmartDataReader dr = new SmartDataReader(rdr);
                            // Capacity is a hint only; if rows change between the count and the
                            // read, the lists simply grow or stay shorter.
                            scopeValues = new List<byte[]>(rows);
                            ids = new List<int>(rows);
                            lastMods = new List<DateTime>(rows);
                            while (dr.Read())
                            {
                                scopeValues.Add(dr.GetImage("ScopeValues"));//Changes in low mem mode
                                ids.Add(dr.GetInt32("ID"));
                                lastMods.Add(dr.GetDateTime("LastModificationDate"));
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    log.ErrorFormat("NoahCfgDatabaseAccesslayer.GetAllConfigurationDataByScope: {0}", exc);
                    // Rethrown, so on failure the out lists may be partly filled or null.
                    throw;
                }
            }
        }

        /// <summary>
        /// Counts CfgValues rows whose Scope equals the argument exactly.
        /// </summary>
        public int GetScopeCount(string scope)
        {
            lock (this)
            {
                int result = 0;

                try
                {
                    using (SqlCeCommand selcmd = new SqlCeCommand("Select Count(ID) from CfgValues where Scope = @scope", sqlCeConnection))
                    {
                        selcmd.CommandType = CommandType.Text;

                        selcmd.Parameters.Add("@scope", SqlDbType.NVarChar).Value = scope;

                        object returnValue = selcmd.ExecuteScalar();
                        // COUNT normally returns a number; the DBNull check turns any null result
                        // into 0.
                        if (returnValue == DBNull.Value)
                            result = 0;
                        else
                            result = Convert.ToInt32(returnValue);
                    }
                }
                catch (Exception exc)
                {
                    // Errors are swallowed and give 0, so callers such as PutConfigurationData
                    // then take their "not present" path.
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.GetScopeCount: " + exc);
                }
                return result;
            }
        }

        /// <summary>
        /// Overwrites ScopeValues and stamps LastModificationDate on every row with this scope,
        /// outside any transaction. Returns the number of rows changed.
        /// </summary>
        private int UpdateScope(string scope, byte[] scopeValues)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.UpdateScope: ");
            }
            lock (this)
            {
                int result = 0;

                try
                {
                    using (SqlCeCommand cmd = new SqlCeCommand("Update CfgValues set ScopeValues  = @scopevalues,LastModificationDate = @lastmodificationdate where Scope = @scope", sqlCeConnection))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.Add("@scope", SqlDbType.NVarChar).Value = scope;
                        cmd.Parameters.Add("@scopevalues", SqlDbType.Image).Value = scopeValues;
                        cmd.Parameters.Add("@lastmodificationdate", SqlDbType.DateTime).Value = DateTime.Now;
                        result = cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception exc)
                {
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.UpdateScope: " + exc);
                }
                // 0 when no row matched or when the update threw, since errors are only logged.
                return result;
            }
        }

        /// <summary>
        /// Overwrites the value and timestamp of one CfgValues row inside a transaction and returns
        /// the affected row count.
        /// </summary>
        public int UpdateConfigurrationDataById(int id, byte[] scopeValues)
        {
            
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.UpdateConfigurrationDataById: ");
            }
            lock (this)
            {
                SqlCeTransaction trans = null;
                int result = 0;
                try
                {
                    string cmdstr = "Update CfgValues set ScopeValues  = @scopevalues,LastModificationDate = @lastmodificationdate where ID = @id";

                    // The transaction is started before the command and attached to it, so Commit
                    // covers exactly this update.
                    trans = this.sqlCeConnection.BeginTransaction();
                    using (SqlCeCommand insertcmd = new SqlCeCommand(cmdstr, this.sqlCeConnection))
                    {
                        insertcmd.Transaction = trans;
                        insertcmd.CommandType = CommandType.Text;
                        insertcmd.Parameters.Add("@id", SqlDbType.NVarChar).Value = id;
                        insertcmd.Parameters.Add("@scopevalues", SqlDbType.Image).Value = scopeValues;
                        insertcmd.Parameters.Add("@lastmodificationdate", SqlDbType.DateTime).Value = DateTime.Now;
                        result=insertcmd.ExecuteNonQuery();
                        trans.Commit();
                    }
                }
                catch (Exception exc)
                {
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.UpdateScope: " + exc);
                    // Rolled back only if BeginTransaction succeeded; the error is not rethrown.
                    if (trans != null) { trans.Rollback(); }
                }

                // 0 means either no row with that id or a failed update.
                return result;
            }
        }


        public void PutConfigurationData(string scope, byte[] scopeValues)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.PutConfigurationData: ");
            }
            lock (this)
            {
                SqlCeTransaction trans = null;
                try
                {
                    // If the scope exists, every row for it is updated through UpdateScope,
                    // outside the transaction. Otherwise one row is inserted inside a transaction.
                    // Insert errors are logged and rethrown.
                    if (this.GetScopeCount(scope) > 0)
                    {
                        // UpdateScope logs its own errors and returns 0 instead of throwing, so
                        // this path never reaches the rollback below.
                        UpdateScope(scope, scopeValues);
                    }
                    else
                    {
                        string cmdstr = "Insert into CfgValues(Scope,ScopeValues,LastModificationDate) values(@scope, @scopevalues, @lastmodificationdate)";
                        // The transaction covers only the single insert; trans stays null on the
                        // update path.
                        trans = this.sqlCeConnection.BeginTransaction();
                        using (SqlCeCommand insertcmd = new SqlCeCommand(cmdstr, this.sqlCeConnection))
                        {
                            insertcmd.Transaction = trans;
                            insertcmd.CommandType = CommandType.Text;
                            insertcmd.Parameters.Add("@scope", System.Data.SqlDbType.NVarChar).Value = scope;
                            insertcmd.Parameters.Add("@scopevalues", SqlDbType.Image).Value = scopeValues;
                            insertcmd.Parameters.Add("@lastmodificationdate", SqlDbType.DateTime).Value = DateTime.Now;
                            // LastModificationDate is stamped with local time at insert.
                            insertcmd.ExecuteNonQuery();

                            trans.Commit();
                        }
                    }

                }
                catch (Exception exc)
                {
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.PutConfigurationData: " + exc);
                    // trans is non-null only on the insert path, so only that path rolls back
                    // before the rethrow.
                    if (trans != null) { trans.Rollback(); }
                    throw;
                }
            }
        }


        /// <summary>
        /// Always inserts a new row for the scope
        /// </summary>
        /// <param name="scope">Scope to insert</param>
        /// <param name="scopeValue">Value of the scope</param>
        public void PutConfigurationdataByScope(string scope, byte[] scopeValue)
        {
            // Because nothing checks for an existing row, repeated calls create duplicates.
            // GetAllConfigurationDataByScope returns all of them, and the single-value reads keep
            // the last one read.
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.PutConfigurationdataByScope: ");
            }
            lock (this)
            {
                SqlCeTransaction trans = null;
                try
                {
                    string cmdstr = "Insert into CfgValues(Scope,ScopeValues,LastModificationDate) values(@scope, @scopevalues, @lastmodificationdate)";
                    // The transaction wraps one insert; Commit follows ExecuteNonQuery directly.
                    trans = this.sqlCeConnection.BeginTransaction();
                    using (SqlCeCommand insertcmd = new SqlCeCommand(cmdstr, this.sqlCeConnection))
                    {
                        insertcmd.Transaction = trans;
                        insertcmd.CommandType = CommandType.Text;
                        insertcmd.Parameters.Add("@scope", SqlDbType.NVarChar).Value = scope;
                        insertcmd.Parameters.Add("@scopevalues", SqlDbType.Image).Value = scopeValue;
                        insertcmd.Parameters.Add("@lastmodificationdate", SqlDbType.DateTime).Value = DateTime.Now;
                        insertcmd.ExecuteNonQuery();

                        trans.Commit();
                    }
                }
                catch (Exception exc)
                {
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.PutConfigurationData: " + exc);
                    if (trans != null) { trans.Rollback(); }
                    // Rolls back and rethrows so the caller sees the failed insert.
                    throw;
                }
            }
        }


        /// <summary>
        /// Gets the best matching data for a data type and keys, where key value 0 matches any key
        /// </summary>
        public void GetConfigurationData(string dataType, int key1, int key2, out byte[] data)
        {
            // Reads the ConfigTable row that best fits the type and keys. An exact key beats a 0
            // key, and Key1 outranks Key2.
            lock (this)
            {
                data = null;
                try
                {
                    // Example with key1 5 and key2 7: rows (5,7), (5,0), (0,7) and (0,0) all
                    // qualify, and ordering by Key1 then Key2 descending picks (5,7), then (5,0),
                    // then (0,7), then (0,0). This ranking holds for positive keys; a negative key
                    // would rank below 0.
                    using (SqlCeCommand selcmd = new SqlCeCommand("SELECT Top(1) * FROM ConfigTable WHERE DataType=@datatype AND (Key1=@key1 OR Key1=0) AND ( Key2=@key2 OR Key2=0) ORDER BY Key1 DESC, Key2 DESC", sqlCeConnection))
                    {
                        selcmd.CommandType = CommandType.Text;
                        selcmd.Parameters.Add("@datatype", SqlDbType.NVarChar).Value = dataType;
                        selcmd.Parameters.Add("@key1", SqlDbType.Int).Value = key1;
                        selcmd.Parameters.Add("@key2", SqlDbType.Int).Value = key2;

                        using (SqlCeDataReader rdr = selcmd.ExecuteReader())
                        {
                            SmartDataReader dr = new SmartDataReader(rdr);
                            while (dr.Read())
                            {
                                // TOP(1) gives at most one row, so the loop body runs once or not
                                // at all.
                                data = dr.GetImage("Data");
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Errors are logged and not rethrown, leaving data null, the same result as no
                    // match.
                    log.ErrorFormat("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.GetConfigurationData: {0}", exc);
                }
            }
        }


        /// <summary>
        /// Exact-match count used by the ConfigTable delete and put; 0 is an ordinary key value
        /// here.
        /// </summary>
        public int GetCount(string dataType, int key1, int key2)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.GetCount: ");
            }
            lock (this)
            {
                int result = 0;

                try
                {
                    using (SqlCeCommand selcmd = new SqlCeCommand("SELECT COUNT(*) FROM ConfigTable WHERE DataType=@datatype AND (Key1=@key1) AND ( Key2=@key2)", sqlCeConnection))
                    {
                        selcmd.CommandType = CommandType.Text;
                        selcmd.Parameters.Add("@datatype", SqlDbType.NVarChar).Value = dataType;
                        selcmd.Parameters.Add("@key1", SqlDbType.Int).Value = key1;
                        selcmd.Parameters.Add("@key2", SqlDbType.Int).Value = key2;

                        object returnValue = selcmd.ExecuteScalar();
                        if (returnValue == DBNull.Value)
                            result = 0;
                        else
                            result = Convert.ToInt32(returnValue);
                    }
                }
                catch (Exception exc)
                {
                    // Errors give a count of 0.
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.GetScopeCount: " + exc);
                }
                return result;
            }
        }


        /// <summary>
        /// ConfigTable counterpart of the scope UpdateScope: it overwrites Data and the timestamp
        /// where all three keys match exactly, outside any transaction, and returns the affected
        /// rows.
        /// </summary>
        private int UpdateScope(string dataType, int key1, int key2, byte[] data)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.UpdateScope: ");
            }
            lock (this)
            {
                int result = 0;

                try
                {
                    using (SqlCeCommand cmd = new SqlCeCommand("UPDATE ConfigTable SET Data=@data, LastModificationDate = @lastmodificationdate WHERE DataType=@datatype AND Key1=@key1 AND Key2=@key2", sqlCeConnection))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.Add("@datatype", SqlDbType.NVarChar).Value = dataType;
                        cmd.Parameters.Add("@key1", SqlDbType.Int).Value = key1;
                        cmd.Parameters.Add("@key2", SqlDbType.Int).Value = key2;
                        cmd.Parameters.Add("@data", SqlDbType.Image).Value = data;
                        cmd.Parameters.Add("@lastmodificationdate", SqlDbType.DateTime).Value = DateTime.Now;
                        result = cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception exc)
                {
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.UpdateScope: " + exc);
                }
                // 0 on no match or on a swallowed error.
                return result;
            }
        }


        /// <summary>
        /// Upsert for ConfigTable: it updates when an exact type and key match exists, otherwise
        /// inserts one row in a transaction.
        /// </summary>
        public void PutConfigurationData(string dataType, int key1, int key2, byte[] data)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.PutConfigurationData: ");
            }
            lock (this)
            {
                SqlCeTransaction trans = null;
                try
                {
                    // The count and the write both run under the same lock, so other calls on this
                    // instance cannot slip a row in between.
                    if (this.GetCount(dataType, key1, key2) > 0)
                    {
                        // UpdateScope logs its own errors and returns 0, so this branch does not
                        // throw.
                        UpdateScope(dataType, key1, key2, data);
                    }
                    else
                    {
                        trans = this.sqlCeConnection.BeginTransaction();
                        using (SqlCeCommand insertcmd = new SqlCeCommand("INSERT INTO ConfigTable (DataType, Key1, Key2, Data, LastModificationDate) VALUES (@datatype, @key1, @key2, @data, @lastmodificationdate)", this.sqlCeConnection))
                        {
                            insertcmd.Transaction = trans;
                            insertcmd.CommandType = CommandType.Text;
                            insertcmd.Parameters.Add("@datatype", SqlDbType.NVarChar).Value = dataType;
                            insertcmd.Parameters.Add("@key1", SqlDbType.Int).Value = key1;
                            insertcmd.Parameters.Add("@key2", SqlDbType.Int).Value = key2;
                            insertcmd.Parameters.Add("@data", SqlDbType.Image).Value = data;
                            insertcmd.Parameters.Add("@lastmodificationdate", SqlDbType.DateTime).Value = DateTime.Now;
                            insertcmd.ExecuteNonQuery();

                            trans.Commit();
                        }
                    }
                }
                catch (Exception exc)
                {
                    log.Error("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer.PutConfigurationData: " + exc);
                    if (trans != null) { trans.Rollback(); }
                    // Insert failures are rolled back and rethrown.
                    throw;
                }
            }
        }


        /// <summary>
        /// Creates the SQL Server Compact database if it does not already exist.
        /// </summary>
        public void CreateDatabase()
        {
            try
            {
                // Nothing is done when the file exists; schema changes for existing files come
                // from DatabaseUpdaterCheck.
                if (!File.Exists(this.DatabaseName))
                {
                    log.InfoFormat("NoahCfgDatabaseAccesslayer.CreateDatabase: Creating new SQL Compact Database for Cfg {0}", this.DatabaseName);
                    String s = UConnectionString;
                    // A newly created file is built with the plain string, so the setting is
                    // forced to false to match it.
                    CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary = false;
                    // The engine only creates the empty file; the schema comes from the embedded
                    // script below.
                    SqlCeEngine engine = new SqlCeEngine(s);
                    engine.CreateDatabase();
                    // A separate connection, closed in the finally below, is used only for the
                    // script; the shared connection is not built yet at this point.
                    SqlCeConnection con = new SqlCeConnection(s);
                    con.Open();
                    try
                    {


                        using (SqlCeCommand scmd = new SqlCeCommand())
                        {
                            scmd.Connection = con;
                            // If the resource is not found, sql is null and the new file keeps no
                            // tables.
                            string sql = ResourceUtility.GetFromResources("NoahCfgDatabaseInterface.NoahCfgDatabase.sql", Assembly.GetExecutingAssembly());
                            if (sql != null)
                            {
                                // Parse the SQL statements and execute each make sure it is not 
                                // whitespace. Have to due this because the linebreaks are not standardized.
                                StringBuilder sb = new StringBuilder();
                                // Splitting on both \n and \r with empty entries removed treats
                                // CRLF, LF and CR line endings alike.
                                foreach (string line in sql.Split("\n\r".ToCharArray(),
                                    StringSplitOptions.RemoveEmptyEntries))
                                {
                                    // Only trailing whitespace is trimmed, so "GO" must start at
                                    // column 0 and a comment line must begin with "//" with no
                                    // indent.
                                    string strippedline = line.TrimEnd("\n\r\t ".ToCharArray());
                                    // A "GO" line ends a batch. For the text "CREATE TABLE A (X
                                    // int)", "GO", "CREATE INDEX I ON A(X)", "GO", two commands
                                    // run, one per batch.
                                    if (strippedline == "GO")
                                    {
                                        scmd.CommandText = sb.ToString();
                                        sb = new StringBuilder();
                                        // Consecutive GO lines give empty batches, which are
                                        // skipped.
                                        if (scmd.CommandText.Length > 0)
                                        {
                                            try
                                            {
                                                // A failing batch is logged and the remaining
                                                // batches still run, so a partly built schema is
                                                // possible.
                                                scmd.ExecuteNonQuery();
                                            }
                                            catch (Exception exc)
                                            {
                                                log.Error(exc);
                                            }
                                        }
                                    }
                                    else
                                        if (!strippedline.StartsWith("//"))
                                    {
                                        // Lines of one batch are rejoined with \n, whatever the
                                        // original line ending was.
                                        if (sb.Length > 0)
                                        {
                                            sb.Append("\n");
                                        }
                                        sb.Append(strippedline);
                                    }
                                }
                                // Text after the last GO still runs as a final batch.
                                if (sb.Length > 0)
                                {
                                    scmd.CommandText = sb.ToString();
                                    try
                                    {
                                        scmd.ExecuteNonQuery();
                                    }
                                    catch (Exception exc)
                                    {
                                        log.Error(exc);
                                    }
                                }
                            }
                        }

                    }
                    finally
                    {
                        // The script connection is closed even if a command throws.
                        con.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                // Creation errors are logged and swallowed, so the constructor goes on to open
                // whatever file exists.
                if (log.IsErrorEnabled)
                {
                    log.Error(exc);
                }
            }
        }


        /// <summary>
        /// Call this function to get all scopes
        /// </summary>
        /// <param name="scopes">Will contain all scopes</param>
        public void GetScopes(out string[] scopes)
        {
            // Fills scopes with the Scope of every CfgValues row in ID order; duplicated scopes
            // appear once per row.
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.GetScopes: ");
            }
            // Null is the result if the count query fails.
            scopes = null;
            lock (this)
            {
                try
                {
                    // The row count sizes the array before the rows are read, in a second query
                    // under the same lock.
                    using (SqlCeCommand selcmd = new SqlCeCommand("Select Count(ID) from CfgValues", sqlCeConnection))
                    {
                        selcmd.CommandType = CommandType.Text;
                        object returnValue = selcmd.ExecuteScalar();
                        if (returnValue == DBNull.Value)
                            scopes = new string[0];
                        else
                            scopes = new string[Convert.ToInt32(returnValue)];
                    }
                    // Ordering by ID gives stable positions: index i is the i-th row by ID.
                    using (SqlCeCommand selcmd = new SqlCeCommand("Select Scope from CfgValues order by ID", sqlCeConnection))
                    {
                        selcmd.CommandType = CommandType.Text;
                        SmartDataReader dr = new SmartDataReader(selcmd.ExecuteReader());
                        int i = 0;
                        while (dr.Read())
                        {
                            scopes[i] = dr.GetString("Scope");
                            i++;
                        }
                    }

                }
                catch (Exception exc)
                {
                    // Errors are logged only; scopes may then be null or only partly filled.
                    log.ErrorFormat("NoahCfgDatabaseAccesslayer.GetScopes: Exception caught: {0}", exc);
                }
            }
        }







        /// <summary>
        /// Returns a new, unopened connection with the string that matches the current
        /// TotalTimeSetSecondary; callers open it and usually store it in the shared field.
        /// </summary>
        private SqlCeConnection MakeSqlConnection()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.MakeSqlConnection: Settings {0}",CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary);
            }
            SqlCeConnection sqlCeConnection = new SqlCeConnection();
            if (CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary)
            {
                sqlCeConnection.ConnectionString = this.ConnectionString;
            }
            else
            {
                sqlCeConnection.ConnectionString = this.UConnectionString;
            }
            return sqlCeConnection;
        }


        /// <summary>
        /// Switches the file to the protected form. With the setting already true, it only resets
        /// the flag to false. Otherwise, when the extra part is available, it compacts the file
        /// into the protected form and sets the flag. Either way it reopens with the matching
        /// string. The argument is not read, and null is always returned.
        /// </summary>
        internal object SetTotalTimeSecondaryAsync(object data)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.SetTotalTimeSecondary: ");
            }
            lock (this)
            {
                try
                {
                    // The shared connection is closed before Compact works on the file.
                    if (this.sqlCeConnection.State == ConnectionState.Open)
                    {
                        this.sqlCeConnection.Close();
                    }
                    // A true setting is treated as a mismatch: it is set to false and no
                    // conversion happens.
                    if (CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary)
                    {
                        log.ErrorFormat("NoahCfgDatabaseAccesslayer.SetTotalTimeSecondary: Mismatch between Server setings and actual state.");
                        CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary = false;
                    }
                    // Without the protection part (GetTotalTime gives null where the secret is
                    // not at hand) the file stays unprotected and nothing is compacted.
                    else if (Util.GetTotalTime() != null)
                    {
                        // The engine is opened with the plain string, and Compact writes the
                        // result using the protected ConnectionString.
                        SqlCeEngine mEngine = new SqlCeEngine(UConnectionString);
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("NoahCfgDatabaseAccesslayer.SetTotalTimeSecondary: Start CMP");
                        }
                        // Set just before compaction so IsTimeRunningSecondary reports true while
                        // it runs.
                        this.IsTimeRunningP = true;
                        mEngine.Compact(this.ConnectionString);
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("NoahCfgDatabaseAccesslayer.SetTotalTimeSecondary: End CMP");
                        }
                        // The setting becomes true only after Compact returns without an
                        // exception.
                        CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary = true;
                    }


                    // A new connection picks up the possibly changed setting; the old object is
                    // replaced without being disposed.
                    sqlCeConnection = MakeSqlConnection();
                    this.sqlCeConnection.Open();
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("NoahCfgDatabaseAccesslayer.SetTotalTimeSecondary: Database !default isOpen;");
                    }

                }
                catch (System.Data.SqlServerCe.SqlCeException exc) //Thrown if database is encrypted
                {
                    // Only 25028 is handled: the setting is flipped and the other string is tried.
                    // Other SqlCe errors are swallowed, leaving the connection closed.
                    if (exc.NativeError == 25028)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("NoahCfgDatabaseAccesslayer.SetTotalTime: SQLException flip server setting and try again.");
                        }
                        CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary = !CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary;
                        log.DebugFormat("NoahCfgDatabaseAccesslayer.DbRestore: Flip setting {0}", CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary);

                        sqlCeConnection = MakeSqlConnection();
                        this.sqlCeConnection.Open();
                    }
                }
            }
            // Cleared after the lock is released, also on the paths that did not compact.
            this.IsTimeRunningP = false;
            return null;
        }

        internal object RemoveTotalSecondaryTime()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.RemoveTotalSecondaryTime Not impl: ");
            }
            // Logs and returns null; it changes nothing.
            return null;
        }

        internal object GetTotalTimeSecondarySet()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.GetTotalTimeSecondarySet: {0}", CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary);
            }
            // The current setting as a boxed bool.
            return CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary;
        }

        /// <summary>
        /// Reports whether SetTotalTimeSecondaryAsync is in its compaction step.
        /// </summary>
        internal bool IsTimeRunningSecondary()
        {
            return IsTimeRunningP;
        }


        #region Local helpfunctions for backup/restore
        /// <summary>
        /// Backup target path of the file name inside the destination folder, set by CreateBackUp;
        /// ZipBackupFile uses only its folder.
        /// </summary>
        private string _destPathFileName;
        /// <summary>
        /// Path of the temporary copy inside NoahBackupTemp2; the zip is written next to it with
        /// ".zip" appended.
        /// </summary>
        private string _tempPathFileName;

        /// <summary>
        /// Copies the live file to a temp folder, checks the copy, then starts a background thread
        /// to zip it into destPath. True means the copy passed the check and the thread was
        /// started, not that the zip is finished.
        /// </summary>
        internal bool CreateBackUp(string destPath)
        {
            lock (this)
            {
                try
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("NoahCfgDatabaseAccesslayer.CreateBackUp: {0}", destPath);
                    }
                    // The temp copy is made beside the database, in a folder the server can
                    // write to wherever it runs.
                    string tempPath = Path.Combine(ServerSettings.Instance.GetNoahDatabaseFolder(), "NoahBackupTemp2");
                    // Both folders are created if missing. CreateDirectory also builds any missing
                    // parent folders.
                    if (!Directory.Exists(destPath))
                    {
                        Directory.CreateDirectory(destPath);
                    }
                    if (!Directory.Exists(tempPath))
                    {
                        Directory.CreateDirectory(tempPath);
                    }
                    // The shared connection is closed and opened again right before the file copy,
                    // all while this instance's lock is held.
                    this.sqlCeConnection.Close();
                    this.sqlCeConnection.Open();
                    // Both paths are stored in fields because the zip thread reads them after this
                    // method returns, so they must be set before Start.
                    this._destPathFileName = Path.Combine(destPath, Properties.Settings.Default.NOAHCfgDatabaseConnectionString);
                    this._tempPathFileName = Path.Combine(tempPath, Properties.Settings.Default.NOAHCfgDatabaseConnectionString);

                    // Overwrites a temp copy left from an earlier run.
                    File.Copy(this.DatabaseName, _tempPathFileName, true);
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("NoahCfgDatabaseAccesslayer.CreateBackUp: Cpy {0} {1} ", this.DatabaseName, this._tempPathFileName);
                    }
                    // The copy must open and report version 401 or higher; otherwise the method
                    // throws, ends up returning false and starts no zip.
                    if (!IsValidSqlDatabase(this._tempPathFileName))
                    {
                        throw new DataException("Error validating CFG backup");
                    }
                    //	temp zip backup file
                    Thread ZipBackup = new Thread(ZipBackupFile);
                    // A background thread does not keep the process alive, so an exit during
                    // zipping leaves the backup unfinished.
                    ZipBackup.IsBackground = true;
                    ZipBackup.Start();
                }
                catch (Exception exc)
                {
                    log.ErrorFormat("NoahCfgDatabaseAccesslayer.CreateBackUp: Exception {0}", exc);
                    return false;
                }
            }
            // Returned as soon as the zip thread starts; zip errors are only logged on that
            // thread.
            return true;
        }

        /// <summary>
        /// Runs on the backup thread. It zips the temp copy to "&lt;temp copy&gt;.zip", copies that
        /// into the backup folder and deletes the temp folder.
        /// </summary>
        private void ZipBackupFile()
        {
            try
            {

                FileInfo tempFileLocation = new FileInfo(this._tempPathFileName);
                // The zip goes beside the temp copy with ".zip" appended to its full name.
                string tempFilename = this._tempPathFileName + ".zip";
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("NoahCfgDatabaseAccesslayer.ZipBackupFile: {0}", tempFilename);
                }
                using (ZipOutputStream s = new ZipOutputStream(File.Create(tempFilename)))
                {

                    // Level 9 is the highest compression level of the zip stream.
                    s.SetLevel(9);
                    byte[] buffer = new byte[4096];

                    // The entry is named with the full temp path of the copy; DbRestore uses only
                    // the file-name part of entry names.
                    ZipEntry entry = new ZipEntry(this._tempPathFileName);
                    entry.DateTime = DateTime.Now;

                    s.PutNextEntry(entry);

                    using (FileStream fs = File.OpenRead(this._tempPathFileName))
                    {
                        int sourceBytes;
                        // Copies in 4096-byte chunks until Read returns 0; the last pass writes
                        // zero bytes, which adds nothing.
                        do
                        {
                            sourceBytes = fs.Read(buffer, 0, buffer.Length);
                            s.Write(buffer, 0, sourceBytes);

                        }
                        while (sourceBytes > 0);

                    }

                    s.Finish();
                    s.Close();


                }
                // Only the folder of the destination path is used; the file name comes from the
                // zip, so the backup is the database name plus ".zip".
                FileInfo zippedBackup = new FileInfo(this._destPathFileName);
                FileInfo tempBackup = new FileInfo(tempFilename);

                // The zip file, named after the database with .zip appended, is copied into the
                // destination folder, replacing an existing backup of the same name there.
                if (zippedBackup.DirectoryName != null)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("NoahCfgDatabaseAccesslayer.ZipBackupFile: Cpy {0} {1}", tempFilename, Path.Combine(zippedBackup.DirectoryName, tempBackup.Name));
                    }
                    File.Copy(tempFilename, Path.Combine(zippedBackup.DirectoryName, tempBackup.Name), true);
                }
                else
                {
                    throw new Exception("Backup destination directory is null");
                }

                // On success the temp copy and temp zip are deleted, then the whole temp folder.
                if (File.Exists(_tempPathFileName)) { File.Delete(_tempPathFileName); }
                if (File.Exists(tempFilename)) { File.Delete(tempFilename); }
                if (tempBackup.DirectoryName != null)
                {
                    Directory.Delete(tempBackup.DirectoryName, true);
                }
                else if (log.IsInfoEnabled)
                {
                    log.InfoFormat("NoahCfgDatabaseAccesslayer.ZipBackupFile:  Could not delete temp. backup directory");
                }
            }
            catch (Exception exc)
            {
                log.ErrorFormat("NoahCfgDatabaseInterface.NoahCfgDatabaseAccesslayer::ZipBackupFile: {0}", exc);
            }
            finally
            {

                // The finally repeats the cleanup so a failed zip or copy does not leave the temp
                // zip or the NoahBackupTemp2 folder behind.
                try
                {
                    //Check for existense
                    FileInfo fi = new FileInfo(_tempPathFileName);
                    if (File.Exists(_tempPathFileName + ".zip"))
                    {
                        File.Delete(_tempPathFileName + ".zip");
                    }
                    if (fi.DirectoryName != null)
                    {
                        if (Directory.Exists(fi.DirectoryName))
                        {
                            // Recursive delete removes the folder together with anything still in
                            // it.
                            Directory.Delete(fi.DirectoryName, true); //Yes force a delete
                        }
                    }
                }
                catch (Exception exc)
                {
                    log.ErrorFormat("NoahCfgDatabaseAccesslayer.ZipBackupFile: Exception {0}", exc);
                }
            }

        }


        /// <summary>
        /// Check if database is a valid Noah database
        /// </summary>
        /// <param name="databasefile">Database file to check</param>
        /// <returns></returns>
        private bool IsValidSqlDatabase(string databasefile)
        {
            // A file counts as valid when it opens and its Version table holds 401 or more.
            // Example: 402 gives true, 400 gives false, and a missing table gives false through
            // the catch below.
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.IsValidSqlDatabase: ");
            }
            try
            {
                SqlCeConnection mConn = new SqlCeConnection();
                // A separate connection is opened with the plain string first, so the live shared
                // connection is not touched.
                mConn.ConnectionString =
                    String.Format("Data Source='{0}' ;Max Buffer Size = {1}; Max Database Size = {2}", databasefile,
                    this.MaxBufferSize, this.MaxDatabaseSize);
                try
                {
                    mConn.Open();
                }
                catch (SqlCeException exc)
                {
                    // 25028 triggers one retry with the extra part appended. Other open errors are
                    // swallowed here, and the query below then fails on the closed connection and
                    // returns false.
                    if (exc.NativeError == 25028)
                    {
                        String cntstr =
                            String.Format("Data Source='{0}' ;Max Buffer Size = {1}; Max Database Size = {2}", databasefile,
                            this.MaxBufferSize, this.MaxDatabaseSize) + "; " + Util.GetTotalTime();

                        mConn.ConnectionString = cntstr;
                        mConn.Open();
                    }

                }
                // The connection is closed in the finally whatever the query result.
                try
                {
                    using (SqlCeCommand selcmd = new SqlCeCommand("SELECT [Version].[Version] FROM [Version]", mConn))
                    {
                        object version = selcmd.ExecuteScalar();
                        // ExecuteScalar gives null when the table has no rows; a DBNull would fail
                        // the int cast and end in false through the outer catch.
                        if (version == null)
                        {
                            return false;
                        }
                        // Anything below 401 is rejected.
                        if ((int)version < 401)
                        { //401 is the fist database version (Noah 4.0)
                            return false;
                        }
                    }
                    return true;
                }
                finally
                {
                    mConn.Close();

                }
            }
            catch (Exception exc)
            {
                log.ErrorFormat("NoahCfgDatabaseAccesslayer.IsValidSqlDatabase: {0}", exc);
            }
            return false;
        }

        /// <summary>
        /// Repairs the live file in place. It closes the shared connection, runs Repair with the
        /// string matching the setting, and reopens the connection in the finally. Errors are
        /// logged by message only, except a failure to reopen, which reaches the caller. Returns
        /// null.
        /// </summary>
        internal object DbRepair(object o)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.DbRepair: ");
            }
            lock (this)
            {
                try
                {
                    //Lets close the database
                    this.sqlCeConnection.Close();
                    string cntstr="";
                    // The string has to match the file's current form, so the setting decides as
                    // in MakeSqlConnection.
                    if(CoreUtil.ServerSettings.Instance.TotalTimeSetSecondary){
                        cntstr=ConnectionString;
                    }else{
                        cntstr=UConnectionString;
                    }
                    //use the SqlCeEngine class to perform maintenance operations.
                    using (SqlCeEngine engine = new SqlCeEngine(cntstr))
                    {
                        engine.Repair(cntstr, RepairOption.RecoverCorruptedRows);
                    }
                }
                catch (Exception exc)
                {
                    log.Error(exc.Message);
                }
                finally
                {
                    this.sqlCeConnection.Open();
                }
            }
            return null;
        }

        /// <summary>
        /// Restores the file from restorePath: it unzips "&lt;name&gt;.zip" if present, works out
        /// whether the restored file needs the extra part, copies it over the live file, reopens
        /// the connection and runs the version steps. Returns false when the source is missing or a
        /// step throws.
        /// </summary>
        internal bool DbRestore(string restorePath)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahCfgDatabaseAccesslayer.DbRestore: " + restorePath);
            }
            lock (this)
            {
                try
                {
                    // The file name from the settings is appended, so restorePath must be a
                    // folder.
                    restorePath = Path.Combine(restorePath, Properties.Settings.Default.NOAHCfgDatabaseConnectionString);

                    string tempFilename = string.Empty;
                    // The zip is preferred when both it and the plain file exist.
                    if (File.Exists(restorePath + ".zip"))
                    {
                        restorePath += ".zip";
                        FileInfo backup = new FileInfo(restorePath);
                        string tempFilepath = System.IO.Path.GetDirectoryName(restorePath);

                        using (ZipInputStream s = new ZipInputStream(System.IO.File.OpenRead(restorePath)))
                        {
                            using (ZipInputStream s2 = new ZipInputStream(backup.OpenRead()))
                            {
                                ZipEntry currentEntry;
                                // Each file entry is written to NoahRestoreTemp2 beside the zip
                                // under the entry's file name only. With several entries the last
                                // one written becomes the restore source.
                                while ((currentEntry = s.GetNextEntry()) != null)
                                {
                                    if (currentEntry.IsFile && currentEntry.Name != "")
                                    {
                                        tempFilename = System.IO.Path.Combine(tempFilepath, System.IO.Path.Combine("NoahRestoreTemp2", System.IO.Path.GetFileName(currentEntry.Name)));
                                        // Creates the temp folder before the first file is
                                        // written.
                                        if (!File.Exists(tempFilename) && !Directory.Exists(tempFilename))
                                        {
                                            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(tempFilename));
                                        }
                                        using (FileStream fs = System.IO.File.Create(tempFilename))
                                        {
                                            int size = 2048;
                                            byte[] data = new byte[2048];
                                            // Copies in 2048-byte chunks until Read returns 0 for
                                            // the current entry.
                                            while (true)
                                            {
                                                size = s.Read(data, 0, data.Length);
                                                if (size > 0)
                                                {
                                                    fs.Write(data, 0, size);
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                            fs.Close();
                                        }
                                    }
                                }
                                s.Close();
                                // If the zip held no file entries, tempFilename is still empty,
                                // the existence check below fails and the method returns false.
                                restorePath = tempFilename;
                            }
                        }
                    }
                    string cntstr = "";

                    try
                    {
                        cntstr =
                            String.Format("Data Source='{0}' ;Max Buffer Size = {1}; Max Database Size = {2}", restorePath,
                        this.MaxBufferSize, this.MaxDatabaseSize);

                        // Tests the restored file, not the live one, and sets the flag to match
                        // it: false for a file that opens plainly, true for one that needs the
                        // extra part.
                        if (!IsEncrypted(cntstr))
                        {
                            log.DebugFormat("NoahCfgDatabaseAccesslayer.DbRestore: Calling EnsureSqlCeEngineVersion40. Unprotected. AllowUpgradeToSqlCeEngineVersion40 ={0}", Utility.AllowUpgradeToSqlCeEngineVersion40);
                            Utility.EnsureSqlCeEngineVersion40(cntstr, "NoahCfgDatabaseAccesslayer.DbRestore: ", EnsureSqlCeEngineVersion40Callback, false);
                            ServerSettings.Instance.TotalTimeSetSecondary = false;
                        }
                        else
                        {
                            cntstr += "; " + Util.GetTotalTime();
                            log.DebugFormat("NoahCfgDatabaseAccesslayer.DbRestore: Calling EnsureSqlCeEngineVersion40.Protected. AllowUpgradeToSqlCeEngineVersion40 ={0}", Utility.AllowUpgradeToSqlCeEngineVersion40);
                            Utility.EnsureSqlCeEngineVersion40(cntstr, "NoahCfgDatabaseAccesslayer.DbRestore: ", EnsureSqlCeEngineVersion40Callback, false);
                            ServerSettings.Instance.TotalTimeSetSecondary = true;
                        }
                    }
                    catch (Exception exc)
                    {
                        log.ErrorFormat("NoahCfgDatabaseAccesslayer.DbRestore: Failed in Utility.EnsureSqlCeEngineVersion40 Exception caught: {0}", exc);
                        // Rethrown to the outer catch, which returns false; the live file is not
                        // replaced.
                        throw;
                    }


                    // Closed only now, after the restored file has been checked and upgraded.
                    this.sqlCeConnection.Close();
                    if (File.Exists(restorePath))
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.InfoFormat("NoahCfgDatabaseAccesslayer.DbRestore: {0}", restorePath);
                        }
                        // Overwrites the live file with the restored one.
                        File.Copy(restorePath, DatabaseName, true);
                        // Only an extracted temp copy is deleted; a plain restore file given by
                        // the caller is left in place.
                        if (restorePath == tempFilename)
                        {
                            File.Delete(restorePath);
                            Directory.Delete(Path.GetDirectoryName(restorePath));
                        }
                    }
                    else
                    {
                        // The finally still runs, reopening the connection and running the version
                        // steps.
                        log.ErrorFormat("NoahCfgDatabaseAccesslayer.DbRestore: {0} Does not exists", restorePath);
                        return false;
                    }
                }
                catch (Exception exc)
                {
                    log.ErrorFormat("NoahCfgDatabaseAccesslayer.DbRestore: {0}", exc);
                    return false;
                }
                finally
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("NoahCfgDatabaseAccesslayer.DbRestore: Opening SQL again");
                    }

                    try
                    {
                        // The shared connection still holds its old string, which may not fit the
                        // restored file.
                        this.sqlCeConnection.Open();
                    }
                    catch (SqlCeException exc) //Thrown if database is encrypted
                    {
                        // On 25028 the string is swapped for the other form and the setting
                        // changed to match. Only one of the two branches can run, because both
                        // compare against the string saved before the swap.
                        if (exc.NativeError == 25028)
                        {
                            if (this.sqlCeConnection.State != ConnectionState.Closed)
                            {
                                this.sqlCeConnection.Close();
                            }
                            string test = this.sqlCeConnection.ConnectionString;
                            // A plain string failed, so the restored file needs the protected
                            // form.
                            if (UConnectionString == test)
                            {
                                ServerSettings.Instance.TotalTimeSetSecondary = true;
                                this.sqlCeConnection.ConnectionString = this.ConnectionString;
                                this.sqlCeConnection.Open();
                                if (log.IsDebugEnabled)
                                {
                                    log.DebugFormat("NoahCfgDatabaseAccesslayer.DbRestore: Going from open to closed.");
                                }
                            }
                            // A protected string failed, so the restored file is plain.
                            if (ConnectionString == test)
                            {
                                ServerSettings.Instance.TotalTimeSetSecondary = false;
                                this.sqlCeConnection.ConnectionString = this.UConnectionString;
                                this.sqlCeConnection.Open();
                                if (log.IsDebugEnabled)
                                {
                                    log.DebugFormat("NoahCfgDatabaseAccesslayer.DbRestore: Going from closed to open");
                                }
                            }
                        }
                    }

                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("NoahCfgDatabaseAccesslayer.DbRestore: Checking database version");
                    }
                    // Runs on every exit path, including the ones that return false.
                    DatabaseUpdaterCheck();
                }
            }
            return true;
        }

        /// <summary>
        /// Check if the database is encrypted
        /// </summary>
        /// <param name="cntstr"></param>
        /// <returns></returns>
        private bool IsEncrypted(String cntstr)
        {
            // Opens a temporary connection with the given string. Error 25028 means true; other
            // SqlCe errors mean false; any other exception is rethrown.
            try
            {
                System.Data.Common.DbConnection con = new System.Data.SqlServerCe.SqlCeConnection(cntstr);
                con.Open();
                con.Close();
            }
            catch (System.Data.SqlServerCe.SqlCeException exc)
            {
                if (exc.NativeError == 25028)
                {
                    //Database is encrypted
                    return true;
                }
            }
            catch (Exception)
            {
                // Non-SqlCe failures go back to DbRestore, which rethrows them and then returns
                // false.
                throw;
            }
            return false;
        }




        #endregion
    }
}
