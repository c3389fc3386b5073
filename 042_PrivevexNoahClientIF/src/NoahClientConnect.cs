/*
 * Connects a process to the NOAH client server over .NET remoting on an IPC channel. It also
 * offers NoConnectCall helpers that read or change settings, console actions and the server
 * service without a connection. Most operations first take a named mutex built from CallMutexName
 * by Common.MakeWaitHandleName, so calls from separate processes run one at a time; the waits are
 * 1 s for most calls, 5 s for disconnects and 10,000 s for service start and stop. Connect fills
 * m_NOAHClient, the wrappers and m_InstanceID, which Disconnect and DisconnectThread use later, so
 * both must run on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using Privevex.Noah.NoahSettings;
using Privevex.Noah.CommProxy;
using System.Reflection;
using System.Diagnostics.Contracts;

namespace Privevex.Noah.ClientIF
{
    public partial class NoahClientConnect
    {
        public const string Protocol = "ipc";
        /// <summary>
        /// Guards m_MainInstanceID, which Connect writes and both disconnect methods read.
        /// </summary>
        private readonly object ConnectLocker = new object();
        /// <summary>
        /// Passed to every EventHandlerWrap this instance creates, so ResetEventFct on any of them
        /// locks this same object.
        /// </summary>
        private readonly object EventFctResetLocker = new object();
        private static object ProcessShutdownLocker = new object();

        private INoahClient m_NOAHClient = null;
        private EventHandlerWrap m_EventHandlerWrap = null;
        /// <summary>
        /// Holds an MSCallBackWrap or a BSCallBackWrap, depending on the type of callback given to
        /// Connect.
        /// </summary>
        private System.Object m_CallBackWrap = null;

        private int m_InstanceID = Common.InstanceIDNotSet;

        /// <summary>
        /// One channel per process, shared by all instances; SetupChannel builds it only while it
        /// is null.
        /// </summary>
        private static IpcChannel Channel;

        /// <summary>
        /// Each Connect fills these from GetServerProperties. They are shared by every instance in
        /// the process, so the most recent connection's values replace earlier ones.
        /// </summary>
        internal static NoahVersion ServerVersion;
        internal static DatabaseBlobs DatabaseBlobs;
        internal static string ManagedDbAssemblyName;
        internal static string ServerMachineName;

        /// <summary>
        /// ServerName is also the host part of the remoting URL and the prefix of this process's
        /// channel port name.
        /// </summary>
        public const string ServerPort = "NoahClientServer";
        public const string ServerName = "NoahClientServer";
        public const string URI = "NoahClientURI";
        public const string NSClassName = "Privevex.Noah.ClientIF.NOAHClientIF";

        /// <summary>
        /// Each instance subscribes the static handler again, so with three instances ExitProcess
        /// runs three times when the process exits or the domain unloads.
        /// </summary>
        public NoahClientConnect()
        {
            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
            AppDomain.CurrentDomain.DomainUnload += CurrentDomain_ProcessExit;
        }

        static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            noahDataInterface.NoahDataInterfaceClass.ExitProcess();
        }
        /// <summary>
        /// Reads the current user and patient from the user settings, and the server name and
        /// communication type from the machine settings. It then derives the action converter
        /// package version from the license for the port that the communication type selects. The
        /// out value ModulesCanSetPatient is assigned in the finally block, after the mutex has
        /// been released.
        /// </summary>
        public void GetNoahClientDataNoConnectCall(out int CurrentUserID, out string CurentUserName, out int CurrentPatientID, out string CurrentPatientName, out string ServerName, bool SetTimeAllDisconnected, out bool? ModulesCanSetPatient, out int ActionConverterPackageVersion)
        {
            long MutexTimeoutMillis = 1000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            using (SettingsXML userSettings = new SettingsXML(SettingsXML.SettingStructure.User), mashineSettings = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                try
                {
                    // Gives up after 1 s; NCLockObtain receives the wait in whole seconds, 1000 /
                    // 1000 = 1.
                    if (CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis)) == false)
                        throw new NCLockObtain(MutexTimeoutMillis / 1000, "NoahClientConnect.GetNoahClientDataNoConnectCall");

                    userSettings.LoadUserSettingMinData();

                    CurrentUserID = userSettings.UserSettingMinData.UserId;
                    CurentUserName = userSettings.UserSettingMinData.UserName;
                    CurrentPatientID = userSettings.UserSettingMinData.PatId;
                    CurrentPatientName = userSettings.UserSettingMinData.PatName;

                    mashineSettings.ReadMachineSettingsValue("Communication", "Domain", "DOMAIN");

                    ServerName = mashineSettings.MachineSettingValues.CommServer;
                    MachineSetting.SERVERCOMMTYPE CommType = mashineSettings.MachineSettingValues.CommType;
                    int Port;

                    // DIRECTTCP uses CommPort and WEBCONNECT uses CommConnectPort; any other type
                    // logs an error and continues with port 0.
                    switch (CommType)
                    {
                        case MachineSetting.SERVERCOMMTYPE.DIRECTTCP:
                            Port = mashineSettings.MachineSettingValues.CommPort;
                            break;
                        case MachineSetting.SERVERCOMMTYPE.WEBCONNECT:
                            Port = mashineSettings.MachineSettingValues.CommConnectPort;
                            break;
                        default:
                            Port = 0;
                            Log.Logger.ErrorFormat("Unknown Value for Server Communication Type: {0} Ignoring and proceeding without Server Connection", CommType);
                            break;
                    }

                    ActionConverterPackageVersion = GetActionConverterPackageVersionFromLicense(GetLicenseStringFromRegistry(CommType), ServerName, Port);
                }
                finally
                {
                    // Leaves a marker in the logical call context that this method does not reset;
                    // Connect later clears it with GetResetObject. Calling this method twice
                    // without a Connect in between trips the debug assert in SetObject.
                    if (SetTimeAllDisconnected == true)
                        Common.NoahCallContextClass.SetObject(Common.InstanceIDNoInitCall);
                    else
                        Common.NoahCallContextClass.SetObject(Common.InstanceIDNotSet);

                    CallMutex.ReleaseMutex(); // No other unlock after this, as obtaining the mutex is guarded by a timeout
                    ModulesCanSetPatient = GetModulesCanSetPatientFromLicense(GetLicenseStringFromRegistry());
                }
            }
        }
        /// <summary>
        /// The out values start at defaults, so they are assigned even when the lock wait throws.
        /// Each setting that is null keeps its default, and ServerConnectRetry becomes 8 once the
        /// lock is held.
        /// </summary>
        public void GetServerCommInfoNoConnectCall(out string CommDLL, out int Port, out int SignalRPort, out int ServerConnectRetry)
        {
            Port = 0;
            CommDLL = "Not Set";
            ServerConnectRetry = 0;
            SignalRPort = 0;
            
            long MutexTimeoutMillis = 1000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                // owned records whether WaitOne succeeded, so the finally block releases only a
                // mutex this thread actually holds.
                bool owned = false;
                try
                {
                    if ((owned = CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis))) == false)
                        throw new NCLockObtain(MutexTimeoutMillis / 1000, "NoahClientConnect.GetServerCommInfoNoConnectCall");

                    ms.Load();
                    if (ms.MachineSettingValues.CommConnectPort != null)
                        Port = ms.MachineSettingValues.CommConnectPort;
                    
                    if (ms.MachineSettingValues.SignalRCommPort != null)
                        SignalRPort = ms.MachineSettingValues.SignalRCommPort;

                    if (ms.MachineSettingValues.CommDLL != null)
                        CommDLL = ms.MachineSettingValues.CommDLL;

                    ServerConnectRetry = Convert.ToInt32(8);
                }
                finally
                {
                    if (owned)
                        CallMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Returns the configured server type and reports in connected whether a TCP connect to the
        /// configured address and SignalR port succeeds. It uses a session-independent Global mutex
        /// created by MutexSessionIndepend instead of the call mutex. InitialOwned is false, so
        /// finding an existing mutex does not throw.
        /// </summary>
        public NoahServerType GetNoahServerTypeNoConnectCall(out bool connected)
        {
            bool CreatedNew = false;
            bool serverConnected = false;
            Mutex StartupMutex = Common.MutexSessionIndepend(false, "Global\\A9F47086-90F2-42F8-8D86-A93F808C4161", out CreatedNew);

            using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                bool owned = false;
                try
                {
                    if ((owned = StartupMutex.WaitOne(new TimeSpan(0, 0, 0, 0, CallMutexWaitMillis))) == false)
                        throw new NCLockObtain(CallMutexWaitMillis / 1000, "Common.NoahCallContextClass.NoahClientConnect.GetNoahServerTypeNoConnectCall");

                    ms.Load();


                    if (CheckServerAvailabilityNoConnectCall(ms.MachineSettingValues.AddressIP, ms.MachineSettingValues.SignalRCommPort) == true)
                        serverConnected = true;


                    // The stored communication type is cast directly to NoahServerType, so the two
                    // enums are matched by their numeric values.
                    return (NoahServerType)ms.MachineSettingValues.CommType;
                }
                catch (NCOldServerLib)
                {
                    // An NCOldServerLib raised in the steps above yields DIRECTTCP instead of an
                    // error.
                    MachineSetting.SERVERCOMMTYPE Result = MachineSetting.SERVERCOMMTYPE.DIRECTTCP;

                    return (NoahServerType)Result;
                }
                finally
                {
                    if (owned)
                        StartupMutex.ReleaseMutex();

                    // Assigned in the finally block, so connected is set on every exit; it stays
                    // false if any step before the probe threw.
                    connected = serverConnected;
                }
            }
        }


        /// <summary>
        /// Out-of-range values fall back to defaults: a PortNo of 70000 or -1 becomes 8200, and a
        /// Timeout of 0 becomes 2500. Any exception from the connect attempt counts as unavailable,
        /// and the client is closed in every case.
        /// </summary>
        public Boolean CheckServerAvailabilityNoConnectCall(string Server, int PortNo = 8200, int Timeout = 2500)
        {
            WinSockSyncClient client = new WinSockSyncClient();
            try
            {
                Log.Logger.InfoFormat("{0}:{1}", Server, PortNo);

                if (PortNo < 0 || PortNo > 65535)
                    PortNo = 8200;
                if (Timeout < 1)
                    Timeout = 2500;

                client.Connect(Server, PortNo.ToString(), Timeout);

                return true;
            }
            catch (Exception e)
            {
                Log.Logger.WarnFormat("");
                return false;
            }
            finally
            {
                client.Close();
            }
        }



        /// <summary>
        /// The mutex wait is outside the try, so a timeout throws without releasing a mutex this
        /// thread never got. The read is done while BP_WriteLock is held, and the two locks are
        /// released in reverse order in the finally block.
        /// </summary>
        public void NoahConsoleActionRetrieveNoConnectCall(out NoahConsoleAction Action, out NoahConsoleActionIcon Icon, out string Text, out int Timeout, out Boolean More)
        {
            long MutexTimeoutMillis = 1000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            {
                if (CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis)) == false)
                    throw new NCLockObtain(MutexTimeoutMillis / 1000, "NoahClientConnect.NoahConsoleActionRetrieveNoConnectCall");

                NoahConsoleActionCommunication.BP_WriteLock();
                try
                {
                    NoahConsoleActionCommunication.BP_Read(out Action, out Icon, out Text, out Timeout, out More);
                }
                finally
                {
                    NoahConsoleActionCommunication.BP_WriteUnlock();
                    CallMutex.ReleaseMutex(); // No other unlock after this, as obtaining the mutex is guarded by a timeout
                }
            }
        }
        public void NoahConsoleActionRequestNoConnectCall(NoahConsoleAction Action, NoahConsoleActionIcon Icon, string Text, int Timeout)
        {
            long MutexTimeoutMillis = 1000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            {
                if (CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis)) == false)
                    throw new NCLockObtain(MutexTimeoutMillis / 1000, "NoahClientConnect.NoahConsoleActionRetrieveNoConnectCall");

                NoahConsoleActionCommunication.BP_WriteLock();
                try
                {
                    // The order is clear, write, then signal, so the signal only follows a
                    // finished write.
                    NoahConsoleActionCommunication.BP_Clear();
                    NoahConsoleActionCommunication.BP_Write(Action, Icon, Text, Timeout);
                    NoahConsoleActionCommunication.BP_SignalProcess();
                }
                finally
                {
                    NoahConsoleActionCommunication.BP_WriteUnlock();
                    CallMutex.ReleaseMutex(); // No other unlock after this, as obtaining the mutex is guarded by a timeout
                }
            }
        }
        public void RegisterDatabaseInterfaceNoConnectCall(string file)
        {
            long MutexTimeoutMillis = 1000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            {
                if (CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis)) == false)
                    throw new NCLockObtain(MutexTimeoutMillis / 1000, "NoahClientConnect.NoahConsoleActionRetrieveNoConnectCall");

                try
                {
                    // A false result from the registration becomes a plain Exception; the finally
                    // block still releases the mutex.
                    if (noahDataInterface.NoahDataInterfaceClass.RegisterNoahDataInterfaceFile(file) == false)
                        throw new System.Exception("NOAH Data interface could not be registered");
                }
                finally
                {
                    CallMutex.ReleaseMutex();
                }
            }
        }

        public void StartNoahServerNoConnectCall()
        {
            // 10,000,000 ms is 10,000 s, about 2 h 47 min, and still fits the int cast; on
            // timeout, NCLockObtain reports 10000.
            long MutexTimeoutMillis = 10000000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            {
                if (CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis)) == false)
                    throw new NCLockObtain(MutexTimeoutMillis / 1000, "NoahClientConnect.NoahConsoleActionRetrieveNoConnectCall");

                try
                {
                    if (ControlNoahServerService(true) == false)
                    {
                        throw new System.Exception("NOAH Server could not be started");
                    }
                }
                finally
                {
                    CallMutex.ReleaseMutex();
                }
            }
        }

        public void StopNoahServerNoConnectCall()
        {
            // Uses the same long wait as StartNoahServerNoConnectCall;
            // ControlNoahServerService(false) stops the service instead of starting it.
            long MutexTimeoutMillis = 10000000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            {
                if (CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis)) == false)
                    throw new NCLockObtain(MutexTimeoutMillis / 1000, "NoahClientConnect.NoahConsoleActionRetrieveNoConnectCall");

                try
                {
                    if (ControlNoahServerService(false) == false)
                    {
                        throw new System.Exception("NOAH Server could not be stopped");
                    }
                }
                finally
                {
                    CallMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Changes the one machine setting named by Key and saves the settings. Value must have
        /// exactly the type the key needs, so a boxed long 8200L is rejected for CommPort, and a
        /// null Value throws NullReferenceException at GetType. The type is checked before the key,
        /// so an unknown key with a non-Int32 value reports the type error rather than Key not
        /// found. Any exception skips ms.Save, so the stored settings stay unchanged.
        /// </summary>
        public void SetServerSettingNoConnectCall(string Key, object Value)
        {
            long MutexTimeoutMillis = 1000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                try
                {
                    if (CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis)) == false)
                        throw new NCLockObtain(MutexTimeoutMillis / 1000, "NoahClientConnect.SetServerSettingNoConnectCall");

                    ms.Load();

                    switch (Key)
                    {
                        case "HighFieldMRI":
                            {
                                if (typeof(System.Boolean) != Value.GetType())
                                    throw new System.ArgumentException("Value must be of type System.Boolean for the given key");

                                ms.MachineSettingValues.HighFieldMRI = (bool)Value;
                            }
                            break;
                        case "NoahServer\\UseCloudCallContext":
                            {
                                if (typeof(System.Boolean) != Value.GetType())
                                    throw new System.ArgumentException("Value must be of type System.Boolean for the given key");

                                // This key is passed to the data interface as UseCloudCallContext
                                // and does not change ms, although ms.Save still runs afterwards.
                                noahDataInterface.NoahDataInterfaceClass.SetServerSetting("UseCloudCallContext", Value);
                            }
                            break;
                        default:
                            {
                                if (typeof(System.Int32) != Value.GetType())
                                    throw new System.ArgumentException("Value must be of type System.Int32 for the given key");

                                System.Int32 IntValue = (System.Int32)Value;
                                switch (Key)
                                {
                                    case "CommPort":
                                        ms.MachineSettingValues.CommPort = IntValue;
                                        break;
                                    case "CommConnectPort":
                                        ms.MachineSettingValues.CommConnectPort = IntValue;
                                        break;
                                    case "DefaultPacsLocation":
                                        ms.MachineSettingValues.DefaultPacsLocation = IntValue;
                                        break;
                                    default:
                                        throw new System.ArgumentException("Key not found");
                                }
                            }
                            break;
                    }

                    ms.Save();

                }
                finally
                {
                    CallMutex.ReleaseMutex(); // No other unlock after this, as obtaining the mutex is guarded by a timeout
                }
            }
        }
        /// <summary>
        /// All the public overloads funnel into the private Connect with a System.Object callback,
        /// and the callback's runtime type picks both the wrapper and the connect call.
        /// </summary>
        public INoahClient Connect(NCEventDelegate ed, NoahAppType ConnectType, out int InstanceID)
        {
            return (INoahClient) Connect(ed, null, null, ConnectType, null, null, null, 0, out InstanceID);
        }
        public INoahClient Connect(NCEventDelegate ed, NoahAppType ConnectType, IBSCallBack bsCallback, out int InstanceID)
        {
            return (INoahClient)Connect(ed, null, null, ConnectType, bsCallback, null, null, 0, out InstanceID);
        }

        public INoahClient Connect(NCEventDelegate ed, string ServerName, int? ServerTCPPort, NoahAppType ConnectType, IBSCallBack bsCallback, string BPIToken, string IdPServerName, int IdPPortNo, out int InstanceID)
        {
            return (INoahClient)Connect(ed, ServerName, ServerTCPPort, ConnectType, (System.Object)bsCallback, BPIToken, IdPServerName, IdPPortNo, out InstanceID);
        }

        public INoahClient Connect(NCEventDelegate ed, NoahAppType ConnectType, IMSCallBack msCallback, out int InstanceID)
        {
            return (INoahClient)Connect(ed, null, null, ConnectType, (System.Object)msCallback, null, null, 0, out InstanceID);
        }



        static void SetupChannel()
        {
            if (Channel == null)
            {
                System.Collections.IDictionary IpcSettings = new System.Collections.Hashtable();
                IpcSettings["portName"] = ServerName + Guid.NewGuid().ToString("N");
                IpcSettings["authorizedGroup"] = Common.GetEveryoneSIDName();
                IpcSettings["secure"] = true;
                System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider BinaryProvider = new BinaryClientFormatterSinkProvider();

                Channel = new IpcChannel(IpcSettings, BinaryProvider, null);

                try
                {
                    ChannelServices.RegisterChannel(Channel, false);
                    if (RemotingConfiguration.IsWellKnownClientType(typeof(NOAHClientIF)) == null)
                        RemotingConfiguration.RegisterWellKnownClientType(typeof(NOAHClientIF), Protocol + "://" + ServerName + "/" + URI);
                }
                catch (Exception e)
                {
                    Log.Logger.ErrorFormat("Register Channel: " + e);
                }
            }
        }
        /// <summary>
        /// Creates NOAHClientIF by class name from its own assembly. With the well-known
        /// registration in place this returns a remoting proxy, which is wrapped in
        /// NCShareableWrapper with the constant ServerName and no instance id yet.
        /// </summary>
        private INoahClient CreateINoahClient()
        {
            WellKnownClientTypeEntry RemoteType;

            RemoteType = RemotingConfiguration.IsWellKnownClientType(typeof(NOAHClientIF));

            // In debug builds, checks that SetupChannel registered the type at the expected URL.
            System.Diagnostics.Debug.Assert(RemoteType != null && RemoteType.ObjectType == typeof(NOAHClientIF) && RemoteType.ObjectUrl == (Protocol + "://" + ServerName + "/" + URI));

            object o = RemoteType.ObjectType.Assembly.CreateInstance(NSClassName);

            return new NCShareableWrapper((INoahClient)o, ServerName, Common.InstanceIDNotSet);
        }

        /// <summary>
        /// Runs the whole connect sequence under the call mutex: the process check, channel and
        /// proxy creation, the server Connect, event and callback wrapping, ConnectNC or
        /// BSConnectNC, and then reading the server properties. The ServerName parameter hides the
        /// constant of the same name here, so ConnectNC and BSConnectNC receive the caller's value,
        /// which may be null.
        /// </summary>
        INoahClient Connect(
          NCEventDelegate ed,
          string ServerName,
          int? ServerTCPPort,
          NoahAppType ConnectType,
          System.Object callback,
          string BPIToken,
          string IdPServerName,
          int IdPPortNo,
          out int InstanceID)
        {
            long MutexTimeoutMillis = 1000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            {
                if (CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis)) == false)
                    throw new NCLockObtain(MutexTimeoutMillis / 1000, "NoahClientConnect.Connect");
                try
                {
                    String ModuleName = callback == null ? AppDomain.CurrentDomain.FriendlyName : AppDomain.CurrentDomain.FriendlyName;

                    // An instantiated process name that is not null and is not NOAHClient.exe
                    // aborts with NoahClientStart; null means BridgeIt mode and is only logged.
                    String InstantiatedProcess = NoaclientServerRemote.NoahClientInstantiatingProcess.GetInstantiatedProcessName();
                    Log.Logger.InfoFormat("  ==> Checking bootstrapped ProcessName: {0} against CallerModuleName: {1}", InstantiatedProcess, ModuleName);
                    //Prevent Client App to start non-client-NOAH in CPA Mode. Silently start plain NOAH in case of BridgeIt.
                    if (InstantiatedProcess != null)
                    {
                        if ("NOAHClient.exe" != InstantiatedProcess)
                            throw new NoahClientStart("CPA Mode: Trying to start non-Client-NOAH from Module " + ModuleName + " InstantiatedProcess: " + InstantiatedProcess);
                    }
                    else
                    {
                        Log.Logger.InfoFormat("NOAH is in BridgeIt Mode using Module: {0}", ModuleName);
                    }

                    // The call context is cleared first, so a marker left by
                    // GetNoahClientDataNoConnectCall does not travel with the remote calls made
                    // from here on.
                    lock (NoaclientServerRemote.FileInformationOperations.FileChangeHandlerLocker)
                    {
                        Common.NoahCallContextClass.GetResetObject();
                        if (Channel == null)
                            SetupChannel();
                        m_NOAHClient = CreateINoahClient();
                    }
                    if (m_NOAHClient != null)
                        m_NOAHClient.Connect();
                    else
                        throw new NCServerNull(null, true);

                    // A null delegate is replaced by an empty one, so the server always has an
                    // event target.
                    if (ed != null)
                        m_EventHandlerWrap = new EventHandlerWrap(ed, EventFctResetLocker);
                    else
                        m_EventHandlerWrap = new EventHandlerWrap(delegate(INCEventArgs ea) { }, EventFctResetLocker);

                    // Callback dependent initialization
                    if (callback is IBSCallBack == false)
                    {
                        // Any non-null callback that is not IBSCallBack must be IMSCallBack, or
                        // the cast throws InvalidCastException; a null callback leaves
                        // m_CallBackWrap unchanged.
                        if (callback != null)
                            m_CallBackWrap = new MSCallBackWrap((IMSCallBack)callback);

                        m_NOAHClient.ConnectNC(m_EventHandlerWrap.EventFct, ServerName, (IMSCallBack)m_CallBackWrap, ServerTCPPort, ConnectType, Privevex.Noah.NoahSettings.Common.NetIndex(
                          "communication"), Common.GetNoahProperties().ClientVersion.ToPackedVersion(), ModuleName, BPIToken, IdPServerName, IdPPortNo, out m_InstanceID);
                    }
                    else
                    {
                        m_CallBackWrap = new BSCallBackWrap((IBSCallBack)callback);

                        // The three BSCallBackWrap methods are passed as delegates, so the server
                        // calls back into this process through the wrapper.
                        m_NOAHClient.BSConnectNC(m_EventHandlerWrap.EventFct, ((BSCallBackWrap)m_CallBackWrap).Login, ((BSCallBackWrap)m_CallBackWrap).SetPatientIDByInfo, ((BSCallBackWrap)m_CallBackWrap).GetPatientIDsByInfo, ServerName, ServerTCPPort, ConnectType, BPIToken, IdPServerName, IdPPortNo, out m_InstanceID);
                    }

                    lock (NoaclientServerRemote.FileInformationOperations.FileChangeHandlerLocker)
                        NoaclientServerRemote.FileInformationOperations.FileChangeHandlerConstructorCalled();

                    // From this point on, every event is stamped with the id the server returned.
                    m_EventHandlerWrap.SetInstanceID(m_InstanceID);
                    m_NOAHClient.GetServerProperties(m_InstanceID, out ServerVersion, out DatabaseBlobs, out ManagedDbAssemblyName, out ServerMachineName);

                    // Published under ConnectLocker for the disconnect methods, which sleep 500 ms
                    // before disconnecting when this value is above 0.
                    lock (ConnectLocker)
                        m_MainInstanceID = m_InstanceID;
                    InstanceID = m_InstanceID;
                }
                finally
                {
                    // Runs on failure too, because the mutex wait comes before the try; reaching
                    // this block means this thread owns the mutex.
                    Common.NoahCallContextClass.ResetObject();
                    CallMutex.ReleaseMutex();
                }
            }
            return m_NOAHClient;
        }

        /// <summary>
        /// Disconnects m_InstanceID from the server, then cleans up locally for the InstanceID
        /// argument with both wrappers; the inner finally makes the cleanup run even if the remote
        /// call throws. If the mutex is not obtained within 5 s, the stack is logged and the
        /// disconnect still goes ahead, and only an owned mutex is released.
        /// </summary>
        public void Disconnect(int InstanceID)
        {
            var watch = new Stopwatch();
            watch.Start();

            int mainInstanceID;
            lock(ConnectLocker)
                mainInstanceID = m_MainInstanceID;
            
            // With a main instance id above 0, the thread waits 500 ms before taking the call
            // mutex.
            if (mainInstanceID > 0 && watch.ElapsedMilliseconds < 5000)
            {
                     Thread.Sleep(500);
            }

            long MutexTimeoutMillis = 5000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            {
                bool bReceived = false;
                try
                {
                    bReceived = CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis));
                    if (bReceived == false)
                    {
                        var frames = Environment.StackTrace.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        Log.Logger.ErrorFormat("  ==> Error: NOT received ownership of NOAH CallMutex after wait {0} ms for INoahClient.InstanceID: {1}. StackTrace of calling methods:{2}", MutexTimeoutMillis, InstanceID, Environment.NewLine + String.Join(Environment.NewLine, frames));
                    }
                    else
                        Log.Logger.InfoFormat("  ==> Received ownership of NOAH CallMutex after wait {0} ms for INoahClient.InstanceID: {1}", MutexTimeoutMillis, InstanceID);

                    lock (NoaclientServerRemote.FileInformationOperations.FileChangeHandlerLocker)
                    {
                        Common.NoahCallContextClass.GetObject();
                        try
                        {
                            m_NOAHClient.Disconnect(m_InstanceID);
                        }
                        finally
                        {
                            Disconnect(InstanceID, m_EventHandlerWrap, m_CallBackWrap);
                        }
                    }
                    Log.Logger.InfoFormat("  ==> Disconnected from NOAH Server using INoahClient.InstanceID: {0}", InstanceID);
                }
                finally
                {
                    if (bReceived)
                    {
                        Common.NoahCallContextClass.ResetObject();
                        Log.Logger.InfoFormat("  ==> Released NOAH CallMutex after disconnect call for INoahClient.InstanceID: {0}", InstanceID);

                        CallMutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Takes an object so it matches ParameterizedThreadStart, and the argument must be a boxed
        /// int. Unlike Disconnect, it throws NCLockObtain after 5 s without the mutex. It uses the
        /// passed id for both the remote disconnect and the local cleanup, which run one after the
        /// other.
        /// </summary>
        public void DisconnectThread(Object InstanceIDObject)
        {
            var watch = new Stopwatch();
            watch.Start();

            int mainInstanceID;
            lock (ConnectLocker)
                mainInstanceID = m_MainInstanceID;
            
            if (mainInstanceID > 0 && watch.ElapsedMilliseconds < 5000)
            {
                     Thread.Sleep(500);
            }

            long MutexTimeoutMillis = 5000;
            using (Mutex CallMutex = new Mutex(false, Common.MakeWaitHandleName(CallMutexName)))
            {
                bool owned = false;
                try
                {
                    if ((owned = CallMutex.WaitOne(new TimeSpan(0, 0, 0, 0, (int)MutexTimeoutMillis))) == false)
                        throw new NCLockObtain(MutexTimeoutMillis / 1000, "NoahClientConnect.DisconnectThread");


                    lock (NoaclientServerRemote.FileInformationOperations.FileChangeHandlerLocker)
                    {
                        Common.NoahCallContextClass.GetObject();
                        m_NOAHClient.Disconnect((int)InstanceIDObject);

                        Disconnect((int)InstanceIDObject, m_EventHandlerWrap, m_CallBackWrap);
                    }
                }
                finally
                {
                    if (owned)
                    {
                        Common.NoahCallContextClass.ResetObject();
                        CallMutex.ReleaseMutex();
                    }
                }
            }
        }
    }
}
