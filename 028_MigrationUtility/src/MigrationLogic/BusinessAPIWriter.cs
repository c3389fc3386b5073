using System.Collections.Generic;
using NoahDatabaseCommon;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;

namespace MigrationLogic
{
    /// <summary>
    /// Writes the migrated records into the Noah 4 server through BusinessAPI's data commands.
    /// The server gives patients, users, sessions and actions their IDs: the writer keeps which new
    /// ID each old one got and puts the new IDs into the records that point to them, so records go
    /// in the order users, patients, sessions, actions, references, setups. With IdentityInsertOn
    /// the IDs are sent as given.
    /// </summary>
    public class BusinessAPIWriter : INoah4Writer
    {
        private static readonly log4net.ILog log = log4net.l.log;

        private readonly BusinessAPI m_BusinessAPI;
        private readonly Dictionary<int, int> m_Users = new Dictionary<int, int>();
        private readonly Dictionary<int, int> m_Patients = new Dictionary<int, int>();
        private readonly Dictionary<int, int> m_Sessions = new Dictionary<int, int>();
        private readonly Dictionary<int, int> m_Actions = new Dictionary<int, int>();

        public BusinessAPIWriter(BusinessAPI businessAPI)
        {
            m_BusinessAPI = businessAPI;
        }

        public bool IdentityInsertOn { get; set; }

        /// <summary>
        /// The server keeps its own database: no size limit is known here.
        /// </summary>
        public double MaxDatabaseSize { get { return double.MaxValue; } }
        public double DatabaseSizeFreeDiskSpace { get { return double.MaxValue; } }
        public double SpaceFactor { get { return 1; } }

        public bool HasDatabaseAlreadyData
        {
            get { return (Send(Noah4SystemCommandEnum.GetPatientsCount, new Noah4GetPatients()) as int? ?? 0) > 0; }
        }

        public void PrepareWriter()
        {
            m_Users.Clear();
            m_Patients.Clear();
            m_Sessions.Clear();
            m_Actions.Clear();
        }

        /// <summary>
        /// The applications reload their patient lists.
        /// </summary>
        public void FinishWriter()
        {
            m_BusinessAPI.SendNotification(new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.UpdatePatientList });
        }

        public void CreateDatabase()
        {
            throw new System.NotSupportedException("The server makes its database itself");
        }

        public void DeleteAndCompact()
        {
            throw new System.NotSupportedException("The server's data is not deleted by a migration");
        }

        /// <summary>
        /// UserState carries the user's active flag (0: inactive).
        /// </summary>
        public void PutUser(UserMigrate user)
        {
            Noah4User n = new Noah4User
            {
                ID = IdentityInsertOn ? user.ID : 0, Initials = user.Initials, Password = user.Password, CreateDate = user.CreateDate, Name = user.Name,
                Rights = user.Rights, UserName = user.UserName, LastChangedPswd = user.LastChangedPswd, UserActive = user.UserState != 0,
                BusinessSystemUserID = user.BusinessSystemUserID, BusinessSystemSigning = user.BusinessSystemSign
            };
            m_Users[user.ID] = (int)Send(Noah4SystemCommandEnum.PutUser, n);
        }

        /// <summary>
        /// A patient of the old database: its ID is the one sessions name.
        /// </summary>
        public void PutClient(Noah4Patient client)
        {
            int oldID = client.ID;
            client.ID = IdentityInsertOn ? oldID : 0;
            client.UserID = MapUser(client.UserID);
            m_Patients[oldID] = ((Noah4Patient)Send(Noah4SystemCommandEnum.PutPatient, client)).ID;
        }

        public void PutSession(SessionMigrate session)
        {
            Noah4Session n = new Noah4Session { ID = IdentityInsertOn ? session.ID : 0, PatientID = Map(m_Patients, session.ClientID), CreateDate = session.CreateDate };
            m_Sessions[session.ID] = ((Noah4Session)Send(Noah4SystemCommandEnum.GetPutNoah4Session, n)).ID;
        }

        public void PutAction(ActionMigrate action)
        {
            Noah4Action n = new Noah4Action
            {
                ID = IdentityInsertOn ? action.ID : 0, SessionID = Map(m_Sessions, action.SessionID), UserID = MapUser(action.UserID), ModuleID = action.ModuleID,
                DeviceType = (short)action.DevTypeCode, DataTypeCode = (short)action.DataTypeCode, DataFmtStd = (short)action.DataFmtCodeStd, DataFmtExt = (short)action.DataFmtCodePriv,
                Description = action.Description, CreateDate = action.CreateDate, LastModifiedDate = action.LastModifiedDate, PublicBlob = action.PublicData,
                PrivateBlob = action.PrivateData, Removed = action.Removed, Hidden = action.Hidden, ActionGroup = action.ActionGroup, IsArchived = action.IsArchived
            };
            m_Actions[action.ID] = ((Noah4Action)Send(Noah4SystemCommandEnum.PutNoah4Action, n)).ID;
        }

        /// <summary>
        /// Added to the references the action has.
        /// </summary>
        public void PutActionReference(ActionReferenceMigrate actionreference)
        {
            Send(Noah4SystemCommandEnum.PutActionRefsForAction, new Noah4ActionRefs { ActionID = Map(m_Actions, actionreference.ActionID), ActionRefs = new[] { Map(m_Actions, actionreference.Reference) } });
        }

        public void PutClientSetup(ClientSetupMigrate clientsetup)
        {
            Send(Noah4SystemCommandEnum.PutPatientModuleSetupData, new Noah4PatientModuleSetupData { PatientID = Map(m_Patients, clientsetup.ClientID), ModuleID = clientsetup.ModuleID, SetupData = clientsetup.SetupData });
        }

        /// <summary>
        /// The data commands keep no user setups, unbound actions or preferences: these are not
        /// written.
        /// </summary>
        public void PutUserSetup(UserSetupMigrate usersetup)
        {
            log.WarnFormat("Migration: the setup of user {0}, module {1} is not kept by the server", usersetup.UserID, usersetup.ModuleID);
        }

        public void PutUnBoundAction(UnboundActionMigrate unboundaction)
        {
            log.WarnFormat("Migration: unbound action {0} is not kept by the server", unboundaction.ID);
        }

        public void PutUnBoundActionReference(UnBoundActionReferenceMigrate unboundactionreference)
        {
            log.WarnFormat("Migration: unbound action reference {0} is not kept by the server", unboundactionreference.ActionID);
        }

        public void PuteTonaPreferences(eTonaPreferencesMigrate etonapreference)
        {
            log.WarnFormat("Migration: preference {0} is not kept by the server", etonapreference.ID);
        }

        /// <summary>
        /// The user levels (when the settings name them) and the patient numbering.
        /// </summary>
        public void PutMigrationData(IUserSettings settings)
        {
            UserSettings userSettings = settings as UserSettings;
            if (userSettings != null && userSettings.UserRoles != null)
                Send(Noah4SystemCommandEnum.PutRole, userSettings.UserRoles);
            IResultSet[] res;
            Result numbering = settings.IsClientNumbereringAutomatic(out res);
            if (numbering != Result.Error)
                PutPatientNumbering(numbering == Result.True);
        }

        public void PutPatientNumbering(bool IsAutomaticNumbering)
        {
            Send(Noah4SystemCommandEnum.PutPatientNumbering, IsAutomaticNumbering);
        }

        private int Map(Dictionary<int, int> map, int id)
        {
            return IdentityInsertOn ? id : map[id];
        }

        /// <summary>
        /// A user the migration did not bring (none, or deleted) becomes no user.
        /// </summary>
        private int MapUser(int id)
        {
            int newID;
            return IdentityInsertOn ? id : m_Users.TryGetValue(id, out newID) ? newID : 0;
        }

        private object Send(Noah4SystemCommandEnum command, object data)
        {
            object o = new Noah4SystemCommand { Command = command, Data = data };
            m_BusinessAPI.HandleNoahDataWrapper(ref o);
            Noah4SystemCommand answer = o as Noah4SystemCommand;
            return answer != null ? answer.Data : o;
        }
    }
}
