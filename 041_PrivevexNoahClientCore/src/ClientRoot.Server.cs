using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NoahServerLib;
using NoahServerProxy;
using Privevex.Noah.ClientIF;
using Privevex.Noah.NoahSettings;

namespace Privevex.Noah.ClientCore
{
    /// <summary>
    /// The client's root: its connection to the server (the proxy the machine settings choose, its
    /// events through the ServerEventHandler), the applications (central controller) and the current
    /// user, patient and session.
    /// </summary>
    public partial class ClientRoot
    {
        private const int NetPerfThreshold = 5000;

        internal readonly CentralController m_CentralController = new CentralController();
        internal readonly ClientRegistry Registry = ClientRegistry.Load();
        internal readonly NoahClientState State = new NoahClientState();
        private readonly ServerEventHandler m_EventHandler;
        private readonly Guid m_ConnectionGUID = Guid.NewGuid();
        private readonly object m_ConnectLock = new object();
        private readonly object m_StateLock = new object();

        private INoahServerProxy m_Proxy;
        private INoahServer m_Server;
        private ILockPatient m_LockPatient;
        private string m_ServerName;
        private int? m_ServerPort;
        private bool m_ServerAvailable;
        private RootState m_State = RootState.Normal;

        private NoahDataObjects.User m_CurrentUser;
        private readonly Dictionary<int, User> m_Users = new Dictionary<int, User>();
        private Patient m_CurrentPatient;
        private Session m_CurrentSession;

        public ClientRoot()
        {
            m_EventHandler = new ServerEventHandler(this);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Hands a server notice to the root: GetSynchronously takes it, synchLogic passes it on.
        /// </summary>
        public class SyncObject
        {
            private object m_Args;

            public void GetSynchronously(object Args, object Sender)
            {
                m_Args = Args;
            }

            public void synchLogic()
            {
                ClientRoot root = Global.g_Root;
                INotifyEventArgs args = m_Args as INotifyEventArgs;
                m_Args = null;
                if (root != null && args != null)
                    root.Notify(args);
            }
        }

        public void Notify(INotifyEventArgs Args)
        {
            m_CentralController.NotifyModules(Args);
        }

        #region Server connection
        internal INoahServer Server
        {
            get
            {
                INoahServer server = m_Server;
                if (server == null)
                    throw new InvalidOperationException("The NOAH client is not connected to the NOAH server");
                return server;
            }
        }

        internal ILockPatient LockPatient
        {
            get { return m_LockPatient ?? (ILockPatient)Server; }
        }

        internal INoahServerProxy Proxy
        {
            get
            {
                Server.ServerConnection();
                return m_Proxy;
            }
        }

        internal bool IsConnected
        {
            get { INoahServer server = m_Server; return server != null && server.ServerConnection(); }
        }

        internal DateTime ServerTime
        {
            get { INoahServer server = m_Server; return server != null && server.ServerConnection() ? server.serverTime : DateTime.Now; }
        }

        /// <summary>
        /// Connects to the server named (else the one of the machine settings) through the proxy the
        /// settings choose; a failure is logged and leaves the client without a server.
        /// </summary>
        internal bool ConnectServer(string ServerName, int? Port)
        {
            lock (m_ConnectLock)
            {
                DisconnectServer();
                using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
                {
                    ms.Load();
                    MachineSetting m = ms.MachineSettingValues;
                    m_ServerName = String.IsNullOrEmpty(ServerName) ? m.CommServer : ServerName;
                    m_ServerPort = Port;
                    int port = Port ?? (m.CommType == MachineSetting.SERVERCOMMTYPE.WEBCONNECT ? m.CommConnectPort : m.CommPort);
                    try
                    {
                        INoahServerProxy proxy = CreateServerProxy(m.CommType, m.CommDLL);
                        proxy.Connect(m_ServerName, port, m_EventHandler, false, NetPerf, NetPerfThreshold, m_ConnectionGUID,
                            typeof(ClientRoot).Assembly.GetName().Version.ToString(), new ConnectParams { SignalRTCPPort = m.SignalRCommPort });
                        m_Proxy = proxy;
                        m_Server = proxy.GetNoahServerManager();
                        m_LockPatient = proxy.GetLockPatientManager();
                        // The REST shim's ping starts off; the server lets an unpinged connection go.
                        m_Server.EnablePingTimer(true);
                        m_ServerAvailable = true;
                        GlobalValues.Disconnecting = false;
                        log4net.l.log.InfoFormat("Connected to the NOAH server {0}:{1} ({2})", m_ServerName, port, m.CommType);
                        return true;
                    }
                    catch (Exception e)
                    {
                        log4net.l.log.ErrorFormat("No connection to the NOAH server {0}:{1}: {2}", m_ServerName, port, e.Message);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// A server once given to ConnectServer is kept; a lost or missing one is connected anew.
        /// </summary>
        internal void EnsureServer(string ServerName, int? Port)
        {
            if (!IsConnected)
                ConnectServer(String.IsNullOrEmpty(ServerName) ? m_ServerName : ServerName, Port ?? m_ServerPort);
        }

        /// <summary>
        /// DIRECTTCP: the server over .NET Remoting. WEBCONNECT and CLOUD: the shim in the assembly
        /// the CommDLL setting names, made by its ICloudRestClientShimCreator where it has one.
        /// </summary>
        private static INoahServerProxy CreateServerProxy(MachineSetting.SERVERCOMMTYPE CommType, string CommDLL)
        {
            if (CommType == MachineSetting.SERVERCOMMTYPE.DIRECTTCP)
                return new NoahServerProxy.NoahServerProxy();
            Type[] types = Assembly.LoadFrom(CommDLL).GetTypes();
            Type creator = types.FirstOrDefault(t => typeof(ICloudRestClientShimCreator).IsAssignableFrom(t) && !t.IsAbstract);
            if (creator != null)
                return ((ICloudRestClientShimCreator)Activator.CreateInstance(creator)).GetNoahCloudRestClientShim();
            return (INoahServerProxy)Activator.CreateInstance(types.First(t => typeof(INoahServerProxy).IsAssignableFrom(t) && !t.IsAbstract), true);
        }

        internal void DisconnectServer()
        {
            lock (m_ConnectLock)
            {
                INoahServerProxy proxy = m_Proxy;
                if (proxy == null)
                    return;
                GlobalValues.Disconnecting = true;
                m_Proxy = null;
                m_Server = null;
                m_LockPatient = null;
                try
                {
                    proxy.Disconnect();
                }
                catch (Exception e)
                {
                    log4net.l.log.WarnFormat("Disconnecting from the NOAH server: {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// The proxy's ping: the applications are told when the server is lost and when it is back.
        /// </summary>
        private void NetPerf(int Milliseconds, bool Available)
        {
            if (Available == m_ServerAvailable)
                return;
            m_ServerAvailable = Available;
            log4net.l.log.InfoFormat("NOAH server {0}", Available ? "reached again" : "lost");
            m_CentralController.Fire(new NCEventArgs(Available ? NCEventType.ServerConnectionReestablished : NCEventType.ServerConnectionLost), ClientIF.Common.InstanceIDAllEvent);
        }

        public void PingTimerEnable(bool Enable)
        {
            INoahServer server = m_Server;
            if (server != null)
                server.EnablePingTimer(Enable);
        }

        /// <summary>
        /// The machine goes to sleep: the server connection is let go; Resume makes it again.
        /// </summary>
        public void Standby()
        {
            DisconnectServer();
            m_ServerAvailable = false;
            m_CentralController.Fire(new NCEventArgs(NCEventType.ServerConnectionLost), ClientIF.Common.InstanceIDAllEvent);
        }

        /// <summary>
        /// After sleep: with Reconnect the server is connected anew and the current patient locked
        /// again for this client.
        /// </summary>
        public void Resume(bool Reconnect)
        {
            GlobalValues.Disconnecting = false;
            if (!Reconnect || !ConnectServer(m_ServerName, m_ServerPort))
                return;
            Patient patient = m_CurrentPatient;
            int lockedBy;
            if (patient != null && !LockPatient.LockPatient(patient.PatientID, CurrentUserID, out lockedBy))
                log4net.l.log.WarnFormat("Patient {0} is locked by user {1} after resume", patient.PatientID, lockedBy);
            m_CentralController.Fire(new NCEventArgs(NCEventType.ServerConnectionReestablished), ClientIF.Common.InstanceIDAllEvent);
        }

        /// <summary>
        /// The client stops: the current patient is let go and the server connection closed.
        /// </summary>
        internal void Shutdown()
        {
            try
            {
                SetCurrentPatient(ClientIF.Common.InstanceIDNotSet, 0, out int lockedBy);
            }
            catch (Exception e)
            {
                log4net.l.log.WarnFormat("Closing the patient on stop: {0}", e.Message);
            }
            DisconnectServer();
        }

        /// <summary>
        /// The module category's cardinality in the server's global objects; 0 (any number) when
        /// it is not known.
        /// </summary>
        internal int ModuleCategoryCardinality(int Category)
        {
            try
            {
                NoahGlobalObjects.ModuleCategory c = IsConnected ? m_Server.ModuleCategories.FirstOrDefault(mc => mc.Code == Category) : null;
                return c == null ? 0 : c.Cardinality;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        #endregion

        #region User, patient, session
        internal int CurrentUserID
        {
            get { NoahDataObjects.User u = m_CurrentUser; return u == null ? 0 : u.Id; }
        }

        internal User GetCurrentUser(int ModuleID)
        {
            lock (m_StateLock)
            {
                User user;
                if (m_CurrentUser == null)
                    return null;
                if (!m_Users.TryGetValue(ModuleID, out user))
                    m_Users[ModuleID] = user = new User(m_CurrentUser, ModuleID);
                return user;
            }
        }

        /// <summary>
        /// The user logs on (0: off); the server and the applications are told, and the user settings
        /// keep the user for the reads made without a connection.
        /// </summary>
        internal bool SetCurrentUser(int UserID)
        {
            NoahDataObjects.User user = UserID > 0 ? Server.GetUser(UserID) : null;
            if (UserID > 0 && user == null)
                return false;
            lock (m_StateLock)
            {
                m_CurrentUser = user;
                foreach (User u in m_Users.Values)
                    u.Dispose();
                m_Users.Clear();
            }
            if (m_Server != null)
                m_Server.UserSelected(UserID);
            SaveUserSettings();
            m_CentralController.Fire(new NCEventArgs(NCEventType.UserChanged) { UserId = UserID }, ClientIF.Common.InstanceIDAllEvent);
            return true;
        }

        internal Patient CurrentPatient
        {
            get { return m_CurrentPatient; }
        }

        internal Session CurrentSession
        {
            get { return m_CurrentSession; }
        }

        /// <summary>
        /// Opens the patient (0 closes the current one): the other modules must agree, the patient is
        /// locked on the server for the current user and the old one unlocked. Modules that cannot
        /// switch patient are told to disconnect.
        /// </summary>
        internal SwitchPatientRes SetCurrentPatient(int InstanceID, int PatientID, out int LockedByUserID)
        {
            LockedByUserID = 0;
            lock (m_StateLock)
            {
                Patient old = m_CurrentPatient;
                if ((old == null ? 0 : old.PatientID) == PatientID)
                    return SwitchPatientRes.Success;
                if (!m_CentralController.CanSwitchPatient(InstanceID))
                    return SwitchPatientRes.FailureModuleLockedPatient;
                Patient patient = null;
                if (PatientID > 0)
                {
                    NoahDataObjects.Patient p = Server.GetPatient(PatientID);
                    if (p == null)
                        return SwitchPatientRes.Failure;
                    if (p.Active != 0)
                        return SwitchPatientRes.FailureInactivePatient;
                    if (!LockPatient.LockPatient(PatientID, CurrentUserID, out LockedByUserID))
                        return SwitchPatientRes.FailureUserLockedPatient;
                    patient = new Patient(p);
                }
                m_State = RootState.SwicthingPatient;
                if (old != null)
                {
                    if (m_Server != null)
                        LockPatient.UnlockPatient(old.PatientID);
                    old.Release();
                }
                m_CurrentPatient = patient;
                m_CurrentSession = null;
                RunningModules modules = m_CentralController.m_RunningModules;
                foreach (int id in modules.GetInstanceIDArray(InstanceID))
                    if (modules.DisconnectPatientSwitch(id))
                        m_CentralController.FireTo(id, new NCEventArgs(NCEventType.MustDisconnect) { PatientId = PatientID });
                m_State = RootState.Normal;
            }
            if (m_Server != null)
                m_Server.PatientSelected(PatientID);
            SaveUserSettings();
            m_CentralController.Fire(new NCEventArgs(NCEventType.PatientChanged) { PatientId = PatientID }, ClientIF.Common.InstanceIDAllEvent);
            return SwitchPatientRes.Success;
        }

        public void ResetPatientAndUser()
        {
            int lockedBy;
            SetCurrentPatient(ClientIF.Common.InstanceIDNotSet, 0, out lockedBy);
            SetCurrentUser(0);
        }

        /// <summary>
        /// The session an action goes to: the one named, else the current one, else a new session of
        /// the current patient (stored on the server).
        /// </summary>
        internal Session SessionForAction(int InstanceID, int SessionID)
        {
            lock (m_StateLock)
            {
                Patient patient = m_CurrentPatient;
                if (patient == null)
                    throw new InvalidOperationException("No patient is open");
                if (SessionID > 0)
                {
                    Session s = patient.LoadSessions(InstanceID).Find(x => x.SID == SessionID);
                    if (s == null)
                        throw new ArgumentException("Session " + SessionID + " is not one of the current patient");
                    return s;
                }
                if (m_CurrentSession == null)
                {
                    NoahDataObjects.Session info = new NoahDataObjects.Session { PatientId = patient.PatientID };
                    Server.PutSession(InstanceID, ref info);
                    m_CurrentSession = new Session(info);
                    patient.AddSession(InstanceID, m_CurrentSession);
                }
                return m_CurrentSession;
            }
        }

        /// <summary>
        /// The current user and patient in the user settings (section User), read by the calls made
        /// without a connection.
        /// </summary>
        private void SaveUserSettings()
        {
            try
            {
                using (SettingsXML us = new SettingsXML(SettingsXML.SettingStructure.User))
                {
                    us.Load();
                    NoahDataObjects.User user = m_CurrentUser;
                    Patient patient = m_CurrentPatient;
                    us.UserSettingMinData.UserId = user == null ? -1 : user.Id;
                    us.UserSettingMinData.UserName = user == null ? "" : user.Name;
                    us.UserSettingMinData.PatId = patient == null ? -1 : patient.PatientID;
                    us.UserSettingMinData.PatName = patient == null ? "" : (patient.FirstName + " " + patient.LastName).Trim();
                    us.Save();
                }
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("User settings not written: {0}", e.Message);
            }
        }
        #endregion
    }
}
