using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NoahDatabaseCommon;
using NoahSystemCS_SharedLib;
using Noah4SqlCEReader;
using Action = Noah4DataObjects.Action;
using ActionReference = Noah4DataObjects.ActionReference;
using Patient = Noah4DataObjects.Patient;
using PatientSetup = Noah4DataObjects.PatientSetup;
using Session = Noah4DataObjects.Session;
using User = Noah4DataObjects.User;

namespace MigrationLogic
{
    /// <summary>
    /// The patient database of a local installation (its SQL Server Compact database, read by
    /// SqlCEReader) moved into the Noah 4 server (BusinessAPIWriter): users, patients, sessions,
    /// actions, their references and the patients' module setups. A record that cannot be written
    /// is logged and the others go on (RetVal.NotAllDataMigratedWithSuccess).
    /// </summary>
    public class Noah4Migration
    {
        private static readonly log4net.ILog log = log4net.l.log;

        /// <summary>
        /// Actions are read this many IDs at a time, for their data's sake.
        /// </summary>
        private const int ActionBlock = 500;

        private readonly SqlCEReader m_Reader;
        private readonly BusinessAPIWriter m_Writer;
        private int m_Failed;

        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// The folder of the local installation's databases, and the installation's root folder.
        /// </summary>
        public static string DataSource { get; private set; }
        public static string RootDirectory { get; private set; }

        public Noah4Migration(SqlCEReader reader, BusinessAPIWriter writer)
        {
            m_Reader = reader;
            m_Writer = writer;
        }

        /// <summary>
        /// Where the installation keeps its databases (the server settings' database folder) and
        /// its programs (this program's folder).
        /// </summary>
        public static void ReadDataSource()
        {
            DataSource = CoreUtil.ServerSettings.Instance.GetNoahDatabaseFolder();
            RootDirectory = PRIVEVEX.Noah.CommonUtil.Util.GetNoah4InstallationPath();
        }

        public RetVal Migrate()
        {
            m_Failed = 0;
            m_Reader.Initialize();
            try
            {
                Noah4DataObjects.Version[] versions = null;
                m_Reader.GetVersion(ref versions);
                int versionNo = versions.Length > 0 ? versions[0].version : 0;
                User[] users = null;
                m_Reader.GetUser(ref users, versionNo);
                Patient[] patients = null;
                m_Reader.GetPatients(ref patients, versionNo);
                Session[] sessions = null;
                m_Reader.GetSessions(ref sessions);
                ActionReference[] references = null;
                m_Reader.GetActionReferences(ref references);
                PatientSetup[] setups = null;
                m_Reader.GetPatientSetUp(ref setups);
                int maxActionID = m_Reader.GetMaxID("Actions", "ID");

                m_Writer.PrepareWriter();
                Table("Users", 10, users, u => m_Writer.PutUser(new UserMigrate
                {
                    ID = u.ID, Initials = u.Initials, Password = u.Password, CreateDate = u.CreateDate, Name = u.Name, Rights = u.Rights, UserName = u.UserName,
                    LastChangedPswd = u.LastChangedPswd, UserState = u.UserActive ? 1 : 0, BusinessSystemUserID = u.BackEndSystemUserId
                }));
                OnProgress(ProgressEventArgs.migrationState.patientMigrationHead, "Patients", 0, 20);
                Table("Patients", 20, patients, p => m_Writer.PutClient(ToNoah4Patient(p)));
                Table("Session", 40, sessions, s => m_Writer.PutSession(new SessionMigrate { ID = s.ID, ClientID = s.PatientID, CreateDate = s.CreateDate }));
                OnProgress(ProgressEventArgs.migrationState.migrationHead, "Actions", 0, 50);
                for (int min = 1; min <= maxActionID; min += ActionBlock)
                {
                    Action[] actions = null;
                    m_Reader.GetActions(ref actions, min, min + ActionBlock - 1);
                    Put(actions, a => m_Writer.PutAction(ToActionMigrate(a)));
                    OnProgress(ProgressEventArgs.migrationState.migrationTable, "Actions", Math.Min(100, (min + ActionBlock - 1) * 100 / maxActionID), 50);
                }
                Table("ActionReferences", 85, references, r => m_Writer.PutActionReference(new ActionReferenceMigrate { ActionID = r.ActionID, Reference = r.Reference }));
                Table("PatientSetup", 95, setups, s => m_Writer.PutClientSetup(new ClientSetupMigrate { ClientID = s.PatientID, ModuleID = s.ModuleID, SetupData = s.SetupData }));
                m_Writer.FinishWriter();
            }
            finally
            {
                m_Reader.Uninitialize();
            }
            return m_Failed == 0 ? RetVal.Ok : RetVal.NotAllDataMigratedWithSuccess;
        }

        private void Table<T>(string table, int totalcompletionPct, IEnumerable<T> rows, Action<T> put)
        {
            OnProgress(ProgressEventArgs.migrationState.migrationHead, table, 0, totalcompletionPct);
            Put(rows, put);
            OnProgress(ProgressEventArgs.migrationState.migrationTable, table, 100, totalcompletionPct);
        }

        private void Put<T>(IEnumerable<T> rows, Action<T> put)
        {
            foreach (T row in rows)
            {
                try
                {
                    put(row);
                }
                catch (Exception e)
                {
                    m_Failed++;
                    log.ErrorFormat("Migration: {0} not written: {1}", typeof(T).Name, e);
                }
            }
        }

        private void OnProgress(ProgressEventArgs.migrationState state, string table, int completionPct, int totalcompletionPct)
        {
            EventHandler<ProgressEventArgs> handler = Progress;
            if (handler != null)
                handler(this, new ProgressEventArgs(state, table, completionPct, totalcompletionPct));
        }

        /// <summary>
        /// The fields of the server's patient that the local patient has under the same name.
        /// </summary>
        private static Noah4Patient ToNoah4Patient(Patient patient)
        {
            Noah4Patient n = new Noah4Patient();
            foreach (FieldInfo f in typeof(Noah4Patient).GetFields())
            {
                PropertyInfo p = typeof(Patient).GetProperty(f.Name);
                if (p == null)
                    continue;
                object value = p.GetValue(patient, null);
                f.SetValue(n, value is IConvertible ? Convert.ChangeType(value, f.FieldType) : value);
            }
            return n;
        }

        /// <summary>
        /// The local database may hold an action's data compressed; the server gets it plain.
        /// </summary>
        private static ActionMigrate ToActionMigrate(Action a)
        {
            return new ActionMigrate
            {
                ID = a.ID, SessionID = a.SessionID, CreateDate = a.CreateDate, LastModifiedDate = a.LastModifiedDate, UserID = a.UserID, ModuleID = a.ModuleID,
                DevTypeCode = a.DevTypeCode, DataTypeCode = a.DataTypeCode, DataFmtCodeStd = a.DataFmtCodeStd, DataFmtCodePriv = a.DataFmtCodePriv,
                Description = a.Description ?? "", Removed = a.Removed, Hidden = a.Hidden, ActionGroup = a.ActionGroup, IsArchived = a.IsArchived,
                PublicData = a.CompressedPublicBlob && a.PublicData != null ? Utility.Decompress(a.PublicData) : a.PublicData,
                PrivateData = a.CompressedPrivateBlob && a.PrivateData != null ? Utility.Decompress(a.PrivateData) : a.PrivateData
            };
        }
    }
}
