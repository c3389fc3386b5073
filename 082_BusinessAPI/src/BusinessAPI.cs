using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;
using Privevex.Noah.NoahSettings;

namespace Privevex.Noah.BusinessAPI
{
    public delegate void BusinessAPIEventDelegate(IBusinessAPIEventArg arg);

    /// <summary>
    /// The business system's API over the NOAH client (Privevex.Noah.ClientIF): one connection per
    /// instance, made by Initialize and closed by Dispose/CloseConnection. Data jobs send the
    /// Noah4SystemCommand / Noah4EngineCommand objects of NoahSystemCS_SharedLib through
    /// HandleNoahDataWrapper; the client's events come back as BusinessAPIEvent.
    /// </summary>
    public partial class BusinessAPI : IDisposable
    {
        private NoahClientConnect m_Connect;
        private INoahClient m_Client;
        private int m_InstanceID;
        private string m_ServerName;

        public event BusinessAPIEventDelegate BusinessAPIEvent;

        public BusinessAPI()
        {
            LanguageID = CultureInfo.CurrentUICulture.LCID;
            RegionID = CultureInfo.CurrentCulture.LCID;
        }

        #region Connection
        /// <summary>
        /// Connects to the server the machine settings name.
        /// </summary>
        public void Initialize(IBSCallBack callback, NoahAppType appType)
        {
            Initialize(null, null, callback, appType);
        }

        /// <summary>
        /// An empty server name or a null port leaves the choice to the machine settings. With a
        /// callback the caller connects as a business system (BSConnectNC).
        /// </summary>
        public void Initialize(string serverName, int? port, IBSCallBack callback, NoahAppType appType)
        {
            CloseConnection();
            m_ServerName = String.IsNullOrEmpty(serverName) ? null : serverName;
            m_Connect = new NoahClientConnect();
            m_Client = m_Connect.Connect(OnNCEvent, m_ServerName, port, appType, callback, null, null, 0, out m_InstanceID);
        }

        public void CloseConnection()
        {
            if (m_Client == null)
                return;
            try
            {
                m_Connect.Disconnect(m_InstanceID);
            }
            finally
            {
                m_Client = null;
                m_Connect = null;
                m_Modules = null;
                m_MobileApps = null;
                m_GlobalObjects = null;
            }
        }

        public void Dispose()
        {
            CloseConnection();
        }

        private INoahClient Client
        {
            get
            {
                if (m_Client == null)
                    throw new InvalidOperationException("BusinessAPI is not connected: call Initialize first");
                return m_Client;
            }
        }

        /// <summary>
        /// Whether the server answers on the port; no connection is made or needed.
        /// </summary>
        public static bool CheckServerAvailabilityNoInitCall(string server, int port, int timeout)
        {
            return new NoahClientConnect().CheckServerAvailabilityNoConnectCall(server, port, timeout);
        }

        public static NoahProperties GetNoahProperties()
        {
            return NoahClientConnect.GetNoahProperties();
        }

        /// <summary>
        /// The server as the applications name it: the one given to Initialize, else the one in
        /// the machine settings ("localhost" when the server runs on this machine).
        /// </summary>
        public string ServerLocation
        {
            get
            {
                if (m_ServerName != null)
                    return m_ServerName;
                using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
                {
                    ms.Load();
                    return ms.MachineSettingValues.CommServer;
                }
            }
        }

        public int LanguageID { get; set; }

        public int RegionID { get; set; }
        #endregion

        #region Data commands
        /// <summary>
        /// Sends a Noah4SystemCommand, Noah4EngineCommand or data object to the server; the answer
        /// replaces data.
        /// </summary>
        public void HandleNoahDataWrapper(ref object data)
        {
            Client.HandleNoahDataWrapper(m_InstanceID, ref data);
        }

        /// <summary>
        /// The server's answer: the command with its Data replaced, or the answer in its place.
        /// </summary>
        public object Send(Noah4SystemCommandEnum command, object data)
        {
            object o = new Noah4SystemCommand { Command = command, Data = data };
            HandleNoahDataWrapper(ref o);
            Noah4SystemCommand answer = o as Noah4SystemCommand;
            return answer != null ? answer.Data : o;
        }

        public void SendNotification(Noah4Notification notification)
        {
            Send(Noah4SystemCommandEnum.SendNotificationToAll, notification);
        }

        public NoahESUser[] GetNoahESUsers(Guid[] userGUIDs)
        {
            return Send(Noah4SystemCommandEnum.GetNoahESUsers, userGUIDs) as NoahESUser[];
        }
        #endregion

        #region Current user, patient, session
        public NoahClientUser CurrentUser
        {
            get
            {
                IUser u = Client.GetCurrentUser(m_InstanceID);
                return u == null || u.UserID <= 0 ? null : new NoahClientUser(u);
            }
        }

        public bool SetCurrentUserID(int userID)
        {
            return Client.SetCurrentUserID(m_InstanceID, userID);
        }

        /// <summary>
        /// Logs the current user off this client: with logOffOnThisDevice the server is told too.
        /// </summary>
        public void LogoffCurrentUserID(bool logOffOnThisDevice)
        {
            NoahClientUser user = CurrentUser;
            if (user == null)
                return;
            if (logOffOnThisDevice)
                Send(Noah4SystemCommandEnum.LogOffOnThisDevice, user.UserID);
            Client.SetCurrentUserID(m_InstanceID, 0);
        }

        /// <summary>
        /// Null when no patient is open.
        /// </summary>
        public Patient CurrentPatient
        {
            get
            {
                IPatient p = Client.GetCurrentPatient(m_InstanceID);
                return p == null || p.PatientID <= 0 ? null : new Patient(this, p);
            }
        }

        public Session CurrentSession
        {
            get
            {
                ISession s = Client.GetCurrentSession(m_InstanceID);
                return s == null ? null : new Session(this, s);
            }
        }

        /// <summary>
        /// The patient with that GUID, read with the data command GetPatient.
        /// </summary>
        public Patient GetPatient(Guid patientGUID)
        {
            Noah4Patient p = Send(Noah4SystemCommandEnum.GetPatient, patientGUID) as Noah4Patient;
            return p == null ? null : new Patient(this, p);
        }

        internal Noah4Patient ReadPatient(int patientID)
        {
            return Send(Noah4SystemCommandEnum.GetPatient, patientID) as Noah4Patient;
        }

        /// <summary>
        /// Opens the patient (0 closes the current one); lockingUserID names the user who holds the
        /// patient when it is locked.
        /// </summary>
        public SwitchPatientRes SetCurrentPatientIDEx(int patientID, out int lockingUserID)
        {
            return (SwitchPatientRes)Client.SetCurrentPatientID(m_InstanceID, patientID, out lockingUserID);
        }

        public bool SetCurrentPatientID(int patientID, out int lockingUserID)
        {
            return SetCurrentPatientIDEx(patientID, out lockingUserID) == SwitchPatientRes.Success;
        }

        internal List<IAction> GetActions(ISession session)
        {
            return session.ActionsIF(m_InstanceID) ?? new List<IAction>();
        }

        internal DateTime GetCreateDate(ISession session)
        {
            return session.CreateDate(m_InstanceID);
        }

        internal int AddAction(int sessionID, Action action, out int newSessionID)
        {
            return Client.AddAction(m_InstanceID, sessionID, action.DataType.Code, action.DataType.Format, action.Description, action.PublicData, action.PrivateData,
                action.ReferencedActions.Select(a => a.ID).ToArray(), action.Hidden, out newSessionID);
        }

        internal void DeleteAction(int sessionID, int actionID)
        {
            Client.DeleteAction(m_InstanceID, sessionID, actionID);
        }

        internal void PurgeActions(int[] actionIDs)
        {
            Send(Noah4SystemCommandEnum.PurgeActions, actionIDs);
        }
        #endregion

        #region Applications and the console
        /// <summary>
        /// Registers an application with the NOAH client (a connection of its own, closed again).
        /// The client keeps no preferred application, so the last two flags change nothing.
        /// </summary>
        public static bool RegisterNoahApp(string companyName, string appName, NoahAppType appType, string exePath, string exeStartIn, string cmdLineArgs, bool preferredApp, bool onlySetIfNoPreferredApp)
        {
            return WithClient((c, id) => c.RegisterNoahApp(id, companyName, appName, appType, exePath, exeStartIn, cmdLineArgs));
        }

        public static bool UnregisterNoahApp(string companyName, string appName)
        {
            return WithClient((c, id) => c.UnregisterNoahApp(id, companyName, appName));
        }

        private static bool WithClient(System.Action<INoahClient, int> call)
        {
            NoahClientConnect connect = new NoahClientConnect();
            int id;
            try
            {
                INoahClient client = connect.Connect(null, NoahAppType.CLIENT, out id);
                try
                {
                    call(client, id);
                    return true;
                }
                finally
                {
                    connect.Disconnect(id);
                }
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("BusinessAPI: {0}", e);
                return false;
            }
        }

        /// <summary>
        /// Asks the NOAH Console to open one of its pages.
        /// </summary>
        public void NoahConsoleActionRequest(NoahConsoleAction action, NoahConsoleActionIcon icon, string text, int timeout)
        {
            new NoahClientConnect().NoahConsoleActionRequestNoConnectCall((ClientIF.NoahConsoleAction)action, (ClientIF.NoahConsoleActionIcon)icon, text, timeout);
        }
        #endregion

        #region Events
        private void OnNCEvent(INCEventArgs ea)
        {
            NOAHEventType? type = ToNOAHEventType(ea.EventType);
            BusinessAPIEventDelegate handler = BusinessAPIEvent;
            if (type == null || handler == null)
                return;
            if (type == NOAHEventType.ModuleAdded || type == NOAHEventType.ModuleRemoved || type == NOAHEventType.ModuleUpdated)
            {
                m_Modules = null;
                m_MobileApps = null;
            }
            handler(new BusinessAPIEventArg(type.Value, ea));
        }

        /// <summary>
        /// The NOAH client's event as the business system names it; null for the events it does
        /// not pass on (unbound-action list changes).
        /// </summary>
        internal static NOAHEventType? ToNOAHEventType(NCEventType type)
        {
            switch (type)
            {
                case NCEventType.NotAnEvent: return NOAHEventType.NotAnEvent;
                case NCEventType.PatientChanged: return NOAHEventType.PatientChanged;
                case NCEventType.PatientAdded: return NOAHEventType.PatientAdded;
                case NCEventType.PatientUpdated: return NOAHEventType.PatientDetailsUpdated;
                case NCEventType.PatientDeleted: return NOAHEventType.PatientDeleted;
                case NCEventType.PatientLocked: return NOAHEventType.PatientLocked;
                case NCEventType.PatientUnlocked: return NOAHEventType.PatientUnLocked;
                case NCEventType.UserChanged: return NOAHEventType.NOAHEVENT_CURRENT_USER_CHANGED;
                case NCEventType.UserAdded: return NOAHEventType.UserAdded;
                case NCEventType.UserUpdated: return NOAHEventType.UserUpdated;
                case NCEventType.UserDeleted: return NOAHEventType.UserDeleted;
                case NCEventType.SessionAdded: return NOAHEventType.SessionAdded;
                case NCEventType.SessionDeleted: return NOAHEventType.SessionDeleted;
                case NCEventType.ActionAdded: return NOAHEventType.MetaDataInserted;
                case NCEventType.ActionUpdated: return NOAHEventType.MetaDataUpdated;
                case NCEventType.ActionDeleted: return NOAHEventType.MetaDataDeleted;
                case NCEventType.ModuleAdded: return NOAHEventType.ModuleAdded;
                case NCEventType.ModuleRemoved: return NOAHEventType.ModuleRemoved;
                case NCEventType.ModuleUpdated: return NOAHEventType.ModuleUpdated;
                case NCEventType.ModuleConnected: return NOAHEventType.ModuleStarted;
                case NCEventType.ModuleDisconnected: return NOAHEventType.ModuleStopped;
                case NCEventType.LanguageChanged: return NOAHEventType.LANGUAGE_CHANGED;
                case NCEventType.DatabaseChanged: return NOAHEventType.NOAHEVENT_NOAHDB_CHANGED;
                case NCEventType.GPDPEvent:
                case NCEventType.ExternalEvent: return NOAHEventType.DatabaseCommandHandlerEvent;
                case NCEventType.MustDisconnect: return NOAHEventType.MustDisconnect;
                case NCEventType.ServerConnectionLost: return NOAHEventType.LostConnection;
                case NCEventType.ServerConnectionReestablished: return NOAHEventType.HandshakeComplete;
                default: return null;
            }
        }
        #endregion
    }

    public interface IBusinessAPIEventArg
    {
        BusinessAPI.NOAHEventType EventType { get; }
        int PatientId { get; }
        int SessionId { get; }
        int ActionId { get; }
        int ModuleId { get; }
        int UserId { get; }
        /// <summary>
        /// What the event carries, e.g. the Noah4Notification of a data-command event.
        /// </summary>
        object CustomEventData { get; }
    }

    internal class BusinessAPIEventArg : IBusinessAPIEventArg
    {
        public BusinessAPIEventArg(BusinessAPI.NOAHEventType type, INCEventArgs ea)
        {
            EventType = type;
            PatientId = ea.PatientId;
            SessionId = ea.SessionId;
            ActionId = ea.ActionId;
            ModuleId = ea.ModuleId;
            UserId = ea.UserId;
            CustomEventData = ea.NoahObject ?? ea.Data;
        }

        public BusinessAPI.NOAHEventType EventType { get; private set; }
        public int PatientId { get; private set; }
        public int SessionId { get; private set; }
        public int ActionId { get; private set; }
        public int ModuleId { get; private set; }
        public int UserId { get; private set; }
        public object CustomEventData { get; private set; }
    }
}
