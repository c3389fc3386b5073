using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using NoahServerProxy;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.ClientCore
{
    /// <summary>
    /// The NOAH client as the applications reach it (NOAHClientIF.Server, served at
    /// ipc://NoahClientServer/NoahClientURI). Each call runs under the client core's read lock and is
    /// answered by the root: the server's data through its proxy, the applications and modules by the
    /// central controller, the registrations by the client registry.
    /// </summary>
    public class NoahClient : INoahClient
    {
        private const int CallTimeoutMillis = 60000;
        private static NoahClient s_Instance;

        private readonly ClientRoot m_Root;
        private List<string> m_LogRecords;

        internal NoahClient(ClientRoot Root)
        {
            m_Root = Root;
            s_Instance = this;
        }

        /// <summary>
        /// The client the service started; null (and the reason) before.
        /// </summary>
        public static NoahClient GetInstance(out Exception exc)
        {
            exc = s_Instance == null ? new NCServerNull(null, false) : null;
            return s_Instance;
        }

        private CentralController Controller { get { return m_Root.m_CentralController; } }
        private RunningModules Modules { get { return Controller.m_RunningModules; } }
        private INoahServer Server { get { return m_Root.Server; } }

        private T Call<T>(int InstanceID, Func<T> Body, [CallerMemberName] string Name = null)
        {
            int seq;
            Lock.dl.EnterReadLock(InstanceID, Name, out seq, CallTimeoutMillis, null);
            try
            {
                return Body();
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("{0} (InstanceID {1}): {2}", Name, InstanceID, e);
                throw;
            }
            finally
            {
                Lock.dl.ExitReadLock(InstanceID, Name, seq);
            }
        }

        private void Call(int InstanceID, System.Action Body, [CallerMemberName] string Name = null)
        {
            Call<object>(InstanceID, () => { Body(); return null; }, Name);
        }

        #region Connection
        public void Connect()
        {
        }

        public void ConnectNC(NCEventDelegate EventFct, string ServerName, IMSCallBack MSCallBack, int? ServerTCPPort, NoahAppType ConnectType, int NetIndex, long ClientVersion, string ModuleName, string BPIToken, string IdPServerName, int IdPPortNo, out int InstanceID)
        {
            InstanceID = Call(ClientIF.Common.InstanceIDNotSet, () =>
            {
                m_Root.EnsureServer(ServerName, ServerTCPPort);
                // With no user logged on, the business system connected logs one on (State tells how it went).
                CentralController.Instance bs = Controller.BusinessSystem;
                int userID;
                if (m_Root.CurrentUserID == 0 && bs != null)
                    m_Root.State.LoginReturnMessage[0] = bs.Login(out userID) && m_Root.SetCurrentUser(userID) ? userID : -1;
                return Controller.Add(new CentralController.Instance { AppType = ConnectType, ModuleName = ModuleName, EventFct = EventFct, MSCallBack = MSCallBack });
            });
            log4net.l.log.InfoFormat("{0} connected as {1} ({2})", ModuleName, InstanceID, ConnectType);
        }

        public void BSConnectNC(NCEventDelegate EventFct, BSLoginDelegate Login, BSSetPatientIDByInfoDelegate SetPatientIDByInfo, BSGetPatientIDsByInfoDelegate GetPatientIDsByInfo, string ServerName, int? ServerTCPPort, NoahAppType ConnectType, string BPIToken, string IdPServerName, int IdPPortNo, out int InstanceID)
        {
            InstanceID = Call(ClientIF.Common.InstanceIDNotSet, () =>
            {
                m_Root.EnsureServer(ServerName, ServerTCPPort);
                return Controller.Add(new CentralController.Instance { AppType = ConnectType, ModuleName = ConnectType.ToString(), EventFct = EventFct, Login = Login, SetPatientIDByInfo = SetPatientIDByInfo, GetPatientIDsByInfo = GetPatientIDsByInfo });
            });
            log4net.l.log.InfoFormat("Business system connected as {0} ({1})", InstanceID, ConnectType);
        }

        /// <summary>
        /// The application leaves; a module it ran is disconnected.
        /// </summary>
        public void Disconnect(int InstanceID)
        {
            Call(InstanceID, () =>
            {
                int moduleID, handle;
                Modules.DisconnectForce(InstanceID, out moduleID, out handle);
                Controller.Remove(InstanceID);
                if (moduleID != 0)
                    Controller.Fire(new NCEventArgs(NCEventType.ModuleDisconnected) { ModuleId = moduleID, RunningModuleHandle = handle }, InstanceID);
            });
        }

        /// <summary>
        /// All null while no server is connected.
        /// </summary>
        public void GetServerProperties(int InstanceID, out NoahVersion ServerVersion, out DatabaseBlobs DatabaseBlobs, out string ManagedDbName, out string ServerMachineName)
        {
            NoahServerLib.ServerProperties p = Call(InstanceID, () => m_Root.IsConnected ? Server.GetServerProperties() : null);
            NoahServerLib.ServerVersion v = p == null ? null : p.ServerVersion;
            NoahServerLib.DatabaseBlobs b = p == null ? null : p.DatabaseBlobs;
            ServerVersion = v == null ? null : new NoahVersion(v.MajorVersion, v.MinorVersion, 0, 0, v.PatchVersion);
            DatabaseBlobs = b == null ? null : new DatabaseBlobs(b.PublicDataSize, b.PrivateDataSize, b.ClientSetupSize, b.UserSetupSize, b.ManufacturerSetupSize, b.FastViewSize);
            ManagedDbName = p == null ? null : p.DBManagedAssemblyName;
            ServerMachineName = p == null ? null : p.ServerMachineName;
        }

        public bool IsServerConnected(int InstanceID)
        {
            return Call(InstanceID, () => m_Root.IsConnected);
        }

        public ConnectedClientInfo[] GetConnectedClients(int InstanceID)
        {
            return Call(InstanceID, () => m_Root.Proxy.GetNoahServerSideManager().GetConnectedClientInfos()
                .Select(c => new ConnectedClientInfo { ComputerName = c.ComputerName, IpAddress = c.IPAddress, ProcessId = c.ProcessID, PatientId = c.PatientId }).ToArray());
        }

        public NoahClientState State
        {
            get { return m_Root.State; }
        }

        public bool EnableCurrentThreadTimeout { get; set; } = true;
        #endregion

        /// <summary>
        /// Engine commands go to the server's configuration database, all else to its database
        /// layer; the answer replaces Data.
        /// </summary>
        public void HandleNoahDataWrapper(int InstanceID, ref object Data)
        {
            object data = Data;
            Call(InstanceID, () =>
            {
                if (data is Noah4EngineCommand)
                    Server.HandleNoahEngineDataObject(ref data);
                else
                    Server.HandleNoahDataObjectWrapper(ref data);
            });
            Data = data;
        }

        #region User, patient, session
        public IUser GetCurrentUser(int InstanceID)
        {
            return Call(InstanceID, () => m_Root.GetCurrentUser(Modules.GetModuleID(InstanceID)));
        }

        public bool SetCurrentUserID(int InstanceID, int UserID)
        {
            return Call(InstanceID, () => m_Root.SetCurrentUser(UserID));
        }

        public IPatient GetCurrentPatient(int InstanceID)
        {
            return Call(InstanceID, () => m_Root.CurrentPatient);
        }

        public IPatient GetPatient(int InstanceID, int PatientID)
        {
            return Call(InstanceID, () =>
            {
                NoahDataObjects.Patient p = Server.GetPatient(PatientID);
                return p == null ? null : new Patient(p) { KeepAlive = false };
            });
        }

        public SwitchPatientRes SetCurrentPatientID(int InstanceID, int PatientID, out int LockedByUserID)
        {
            int lockedBy = 0;
            SwitchPatientRes res = Call(InstanceID, () => m_Root.SetCurrentPatient(InstanceID, PatientID, out lockedBy));
            LockedByUserID = lockedBy;
            return res;
        }

        /// <summary>
        /// The business system finds the patients that fit (service, room, patient) and picks the one
        /// to open.
        /// </summary>
        public SwitchPatientRes SetPatientByInfo(int InstanceID, int Service, int Room, int PID, out NCRCode Code, out int PatientID, out int LockedByUserID)
        {
            NCRCode code;
            int[] ids = GetPatientIDsByInfo(InstanceID, new int[] { Service, Room, PID }, out code);
            Code = code;
            PatientID = 0;
            LockedByUserID = 0;
            if (code != NCRCode.NCR_OK)
                return SwitchPatientRes.Failure;
            int patientID = 0;
            if (!Call(InstanceID, () => Controller.BusinessSystem.SetPatientIDByInfo(ids, out patientID)) || patientID <= 0)
            {
                Code = NCRCode.NCR_PATIENT_NOT_FOUND;
                return SwitchPatientRes.Failure;
            }
            PatientID = patientID;
            return SetCurrentPatientID(InstanceID, patientID, out LockedByUserID);
        }

        public int[] GetPatientIDsByInfo(int InstanceID, Object PatientInfo, out NCRCode Code)
        {
            NCRCode code = NCRCode.NCR_OK;
            int[] result = Call(InstanceID, () =>
            {
                CentralController.Instance bs = Controller.BusinessSystem;
                int[] ids = null;
                if (bs == null)
                    code = NCRCode.NCR_NOT_CONNECTED;
                else if (!bs.GetPatientIDsByInfo(PatientInfo, out ids) || ids == null || ids.Length == 0)
                    code = NCRCode.NCR_PATIENT_NOT_FOUND;
                return ids;
            });
            Code = code;
            return result;
        }

        public ISession GetCurrentSession(int InstanceID)
        {
            return Call(InstanceID, () => m_Root.CurrentSession);
        }

        public PatientSetup[] GetPatientSetup(int InstanceID, int PatientID, int ModuleID)
        {
            return Call(InstanceID, () => (Server.GetPatientsSetup(PatientID, ModuleID) ?? new NoahDataObjects.PatientSetup[0])
                .Select(s => new PatientSetup { ID = s.ID, CreateDate = s.CreateDate, PatientId = s.PatientId, ModuleId = s.ModuleId, Setup = s.Setup }).ToArray());
        }

        public void PutPatientSetup(int InstanceID, PatientSetup Setup)
        {
            Call(InstanceID, () => Server.PutPatientSetup(InstanceID, Setup.PatientId, Setup.ModuleId, Setup.Setup));
        }

        /// <summary>
        /// Starts the NOAH GUI: the application registered as the Patient Manager.
        /// </summary>
        public bool StartNoahGUI(int InstanceID)
        {
            return Call(InstanceID, () =>
            {
                NoahApp app = m_Root.Registry.Apps.LastOrDefault(a => a.AppType == NoahAppType.PatientManager);
                if (app == null)
                    return false;
                Process.Start(new ProcessStartInfo(app.ExePath, app.CmdLineArgs ?? "") { WorkingDirectory = app.ExeStartIn ?? "", UseShellExecute = false });
                return true;
            });
        }
        #endregion

        #region Actions
        /// <summary>
        /// Stores the action on the server in the session named (else the current one, else a new
        /// session of the current patient); NewSessionID tells which.
        /// </summary>
        public int AddAction(int InstanceID, int SessionID, short DataTypeCode, short DataFmtStd, string Description, byte[] PublicData, byte[] PrivateData, int[] ReferencedActions, bool Hidden, out int NewSessionID)
        {
            Session session = null;
            int actionID = Call(InstanceID, () =>
            {
                session = m_Root.SessionForAction(InstanceID, SessionID);
                DateTime now = Utilities.GetServerTime();
                NoahDataObjects.Action a = new NoahDataObjects.Action
                {
                    sessionId = session.SID,
                    patientId = m_Root.CurrentPatient.PatientID,
                    moduleId = Modules.GetModuleID(InstanceID),
                    userId = m_Root.CurrentUserID,
                    opcode = DataTypeCode,
                    dataFmtStd = DataFmtStd,
                    actionDate = now,
                    actionTime = now,
                    name = Description,
                    publicData = PublicData,
                    privateData = PrivateData,
                };
                Server.PutAction(InstanceID, 0, NoahServerLib.opType.opADD, ref a, PublicData, PrivateData, null);
                if (ReferencedActions != null && ReferencedActions.Length > 0)
                    Server.PutActionReferences(InstanceID, a.actionId, ReferencedActions);
                session.AddAction(InstanceID, new Action(a, DataTypeCode, DataFmtStd, Hidden, ReferencedActions));
                return a.actionId;
            });
            NewSessionID = session.SID;
            return actionID;
        }

        public void DeleteAction(int InstanceID, int SessionID, int ActionID)
        {
            Call(InstanceID, () =>
            {
                Patient patient = m_Root.CurrentPatient;
                Session session = patient == null ? null : patient.LoadSessions(InstanceID).Find(s => s.SID == SessionID);
                IAction action = session == null ? null : session.GetAction(InstanceID, ActionID);
                Server.DeleteAction(InstanceID, ActionID, action == null ? 0 : action.DataTypeCode);
                if (session != null)
                    session.RemoveAction(InstanceID, ActionID);
            });
        }

        private Action FindAction(int InstanceID, int ActionID)
        {
            Patient patient = m_Root.CurrentPatient;
            Action action = patient == null ? null : patient.LoadSessions(InstanceID).Select(s => (Action)s.GetAction(InstanceID, ActionID)).FirstOrDefault(a => a != null);
            if (action == null)
                throw new ArgumentException("Action " + ActionID + " is not one of the current patient");
            return action;
        }

        /// <summary>
        /// The server keeps the version it holds as archived (its clients are told the action was
        /// updated) and stores the new one.
        /// </summary>
        public void UpdateAction(int InstanceID, int ActionID, string Description, byte[] PublicData, byte[] PrivateData, int[] ReferencedActions, bool Hidden)
        {
            Call(InstanceID, () =>
            {
                Action action = FindAction(InstanceID, ActionID);
                NoahDataObjects.Action a = action.ActionInfo;
                a.name = Description;
                Server.ArchiveAction(ActionID);
                Server.PutAction(InstanceID, ActionID, NoahServerLib.opType.opUPDATE, ref a, PublicData, PrivateData, null);
                if (ReferencedActions != null)
                    Server.PutActionReferences(InstanceID, ActionID, ReferencedActions);
                action.Update(Description, PublicData, PrivateData, Hidden, ReferencedActions);
            });
        }

        public List<IAction> GetArchivedActions(int InstanceID, int ActionID)
        {
            return Call(InstanceID, () =>
            {
                Action action = FindAction(InstanceID, ActionID);
                return (Server.GetArchivedActions(ActionID) ?? new NoahDataObjects.Action[0])
                    .Select(a => (IAction)new Action(a, action.DataTypeCode, action.DataFmtStd, action.Hidden, null) { KeepAlive = false }).ToList();
            });
        }

        public List<IUnBoundAction> GetUnBoundActions(int InstanceID)
        {
            return Call(InstanceID, () =>
            {
                int[] ids = Server.GetUnBoundActionIDs(DateTime.MinValue, DateTime.MaxValue) ?? new int[0];
                return (ids.Length == 0 ? new NoahDataObjects.UnBoundAction[0] : Server.GetUnBoundActions(ids))
                    .Select((a, i) => (IUnBoundAction)new UnBoundAction(a, i, false)).ToList();
            });
        }

        /// <summary>
        /// A new unbound action of the instance's module and the current user; Write stores it.
        /// </summary>
        public IUnBoundAction AddUnBoundAction(int InstanceID)
        {
            return Call(InstanceID, () =>
            {
                DateTime now = Utilities.GetServerTime();
                return new UnBoundAction(new NoahDataObjects.UnBoundAction { ModuleID = Modules.GetModuleID(InstanceID), UserID = m_Root.CurrentUserID, CreateDate = now, LastModifiedDate = now, ActionGUID = Guid.NewGuid() }, -1, false);
            });
        }

        public void DeleteUnBoundAction(int InstanceID, int Number)
        {
            Call(InstanceID, () => Server.DeleteUnBoundAction(InstanceID, Number, 0));
        }
        #endregion

        #region Modules
        public List<IModule> GetModules(int InstanceID)
        {
            return Call(InstanceID, () => { lock (m_Root.Registry) return m_Root.Registry.Modules.Cast<IModule>().ToList(); });
        }

        public List<IRunningModuleDescr> GetRunningModules(int InstanceID)
        {
            return Call(InstanceID, () => Modules.GetRunningModules());
        }

        public NCRCode ModuleConnect(int InstanceID, int ModuleID, bool PrintHandler, bool SwitchPatientWithoutDisconnect, out object IMCModuleRef, out int ModuleHandle)
        {
            object imc = null;
            int handle = 0;
            NCRCode rc = Call(InstanceID, () => Modules.Connect(ModuleID, InstanceID, PrintHandler, SwitchPatientWithoutDisconnect, out imc, out handle));
            IMCModuleRef = imc;
            ModuleHandle = handle;
            if (rc == NCRCode.NCR_OK)
                Controller.Fire(new NCEventArgs(NCEventType.ModuleConnected) { ModuleId = ModuleID, RunningModuleHandle = handle }, InstanceID);
            return rc;
        }

        public void ModuleDisconnect(int InstanceID, int ModuleHandle)
        {
            int moduleID = 0;
            Call(InstanceID, () => Modules.Disconnect(InstanceID, ModuleHandle, out moduleID));
            Controller.Fire(new NCEventArgs(NCEventType.ModuleDisconnected) { ModuleId = moduleID, RunningModuleHandle = ModuleHandle }, InstanceID);
        }

        public NCRCode IMCRequest(int InstanceID, int IMCServerID, int IMCClientID, object IMCClient)
        {
            return Call(InstanceID, () => Modules.IMCRequest(InstanceID, IMCServerID, IMCClientID, IMCClient));
        }

        /// <summary>
        /// A module registered again keeps its module ID.
        /// </summary>
        public void RegisterModule(int InstanceID, int ManufacturerID, int ManufacturerModuleID, string ModuleName, int ModuleCategory, string ExePath, string ButtonDLLPath, string HelpPath, string PrintHandler, bool Show, List<IDataDescr> ActionMake, List<IDataDescr> ActionShow, List<IProtocol> Protocols, List<IManufacModulIds> ModuleAliases, string IMCServer, string UninstallCmd)
        {
            Module m = new Module
            {
                ManufacturerID = ManufacturerID, ManufacturerModuleID = ManufacturerModuleID, Name = ModuleName, Category = ModuleCategory, Path = ExePath, LogoDllPath = ButtonDLLPath,
                HelpPath = HelpPath, PrintHandler = PrintHandler, Show = Show, IMCServer = IMCServer, UninstallCmd = UninstallCmd,
                Make = Module.Copy(ActionMake), Shows = Module.Copy(ActionShow),
                ProtocolList = (Protocols ?? new List<IProtocol>()).Select(p => new ModuleProtocol { Code = p.Code(InstanceID), DataTypes = Module.Copy(p.DataTypes(InstanceID)) }).ToArray(),
                Aliases = (ModuleAliases ?? new List<IManufacModulIds>()).Select(a => new ManufacModulIds { ManufactId = a.ManufactId, ModulId = a.ModulId }).ToArray(),
            };
            bool update = false;
            Call(InstanceID, () =>
            {
                ClientRegistry r = m_Root.Registry;
                lock (r)
                {
                    Module old = r.Modules.Find(x => x.ManufacturerID == ManufacturerID && x.ManufacturerModuleID == ManufacturerModuleID);
                    update = old != null;
                    m.ModuleId = update ? old.ModuleId : r.Modules.Select(x => x.ModuleId).DefaultIfEmpty(0).Max() + 1;
                    r.Modules.Remove(old);
                    r.Modules.Add(m);
                    r.Save();
                }
            });
            Controller.Fire(new NCEventArgs(update ? NCEventType.ModuleUpdated : NCEventType.ModuleAdded) { ModuleId = m.ModuleId, ManufacturerID = ManufacturerID }, ClientIF.Common.InstanceIDAllEvent);
        }

        public void UnRegisterModule(int InstanceID, int ManufacturerID, int ManufacturerModuleID)
        {
            Module old = null;
            Call(InstanceID, () =>
            {
                ClientRegistry r = m_Root.Registry;
                lock (r)
                {
                    old = r.Modules.Find(x => x.ManufacturerID == ManufacturerID && x.ManufacturerModuleID == ManufacturerModuleID);
                    if (old != null && r.Modules.Remove(old))
                        r.Save();
                }
            });
            if (old != null)
                Controller.Fire(new NCEventArgs(NCEventType.ModuleRemoved) { ModuleId = old.ModuleId, ManufacturerID = ManufacturerID }, ClientIF.Common.InstanceIDAllEvent);
        }

        /// <summary>
        /// The data the module reads, handed to the server as its requirement.
        /// </summary>
        public void PutServiceAppDataRequirements(int InstanceID, int ModuleID, AppDataRequirements Requirements)
        {
            int[] codes = Requirements.ReadDataTypeCodes ?? new int[0];
            NoahDataObjects.AppDataRequirements r = new NoahDataObjects.AppDataRequirements
            {
                AppId = ModuleID,
                DataType = new NoahDataObjects.AppDataRequirements.RequiredDataType { Code = (short)codes.FirstOrDefault() },
                DataTypeCardinality = codes.Length,
                DataTypeFormats = codes,
            };
            Call(InstanceID, () => Server.PutServiceAppDataRequirements(ModuleID, r));
        }
        #endregion

        #region Action converters, applications, extensions, storage
        private void Register(int InstanceID, System.Action<ClientRegistry> Change, [CallerMemberName] string Name = null)
        {
            Call(InstanceID, () =>
            {
                lock (m_Root.Registry)
                {
                    Change(m_Root.Registry);
                    m_Root.Registry.Save();
                }
            }, Name);
        }

        private static bool SameConversion(ActionConverter c, short DataType, short FromDataFmt, short ToDataFmt, bool Validate)
        {
            return c.DataType == DataType && c.FromDataFmt == FromDataFmt && c.ToDataFmt == ToDataFmt && c.Validate == Validate;
        }

        public void RegisterActionConverter(int InstanceID, NoahVersionType VersionType, string Path, short DataType, short FromDataFmt, short ToDataFmt, bool Validate)
        {
            Register(InstanceID, r =>
            {
                r.ActionConverters.RemoveAll(c => c.CLSID == null && SameConversion(c, DataType, FromDataFmt, ToDataFmt, Validate));
                r.ActionConverters.Add(new ActionConverter { VersionType = VersionType, Path = Path, DataType = DataType, FromDataFmt = FromDataFmt, ToDataFmt = ToDataFmt, Validate = Validate });
            });
        }

        public void UnregisterActionConverter(int InstanceID, short DataType, short FromDataFmt, short ToDataFmt, bool Validate)
        {
            Register(InstanceID, r => r.ActionConverters.RemoveAll(c => c.CLSID == null && SameConversion(c, DataType, FromDataFmt, ToDataFmt, Validate)));
        }

        public void RegisterNoah3ActionConverter(int InstanceID, string CLSID, int DataType, int FromDataFmt, int ToDataFmt, bool Validate)
        {
            Register(InstanceID, r =>
            {
                r.ActionConverters.RemoveAll(c => c.CLSID != null && SameConversion(c, (short)DataType, (short)FromDataFmt, (short)ToDataFmt, Validate));
                r.ActionConverters.Add(new ActionConverter { VersionType = NoahVersionType.NOAH3, CLSID = CLSID, DataType = (short)DataType, FromDataFmt = (short)FromDataFmt, ToDataFmt = (short)ToDataFmt, Validate = Validate });
            });
        }

        public void UnRegisterNoah3ActionConverter(int InstanceID, short DataType, short FromDataFmt, short ToDataFmt, bool Validate)
        {
            Register(InstanceID, r => r.ActionConverters.RemoveAll(c => c.CLSID != null && SameConversion(c, DataType, FromDataFmt, ToDataFmt, Validate)));
        }

        public void RegisterNoahApp(int InstanceID, string CompanyName, string AppName, NoahAppType AppType, string ExePath, string ExeStartIn, string CmdLineArgs)
        {
            Register(InstanceID, r =>
            {
                r.Apps.RemoveAll(a => a.CompanyName == CompanyName && a.AppName == AppName);
                r.Apps.Add(new NoahApp { CompanyName = CompanyName, AppName = AppName, AppType = AppType, ExePath = ExePath, ExeStartIn = ExeStartIn, CmdLineArgs = CmdLineArgs });
            });
        }

        public void UnregisterNoahApp(int InstanceID, string CompanyName, string AppName)
        {
            Register(InstanceID, r => r.Apps.RemoveAll(a => a.CompanyName == CompanyName && a.AppName == AppName));
        }

        /// <summary>
        /// The extension is kept in the registry (loaded at each start) and started now.
        /// </summary>
        public void RegisterNoahClientExtensionDLL(int InstanceID, string Path)
        {
            string path = System.IO.Path.GetFullPath(Path);
            bool added = false;
            Register(InstanceID, r =>
            {
                added = !r.ExtensionDLLs.Contains(path);
                if (added)
                    r.ExtensionDLLs.Add(path);
            });
            if (added)
                ClientApp.StartExtension(path);
        }

        public void PutNewStorage(int InstanceID, string Path)
        {
            Call(InstanceID, () => Server.PutNewStorage(Path));
        }

        public void PutValidationFiles(int InstanceID, string Path)
        {
            Call(InstanceID, () => Server.PutValidationFiles(File.ReadAllBytes(Path)));
        }
        #endregion

        #region Manufacturer setup, licence
        public string[] GetManufacturerSetupKeys(int InstanceID, int ManufacturerID)
        {
            return Call(InstanceID, () => Server.GetManufacturerSetupKeys(ManufacturerID));
        }

        public IManufacturerSetup[] GetManufacturerSetup(int InstanceID, int ManufacturerID, string[] Keys)
        {
            return Call(InstanceID, () => (Server.GetManufacturerSetup(ManufacturerID, Keys) ?? new NoahDataObjects.ManufacturerSetup[0])
                .Select(s => (IManufacturerSetup)new ManufacturerSetupData { ManufacturerID = s.ManufacturerID, Key = s.Key, Data = s.SetupData, KeepAlive = false }).ToArray());
        }

        public void PutManufacturerSetup(int InstanceID, IManufacturerSetup[] Setup)
        {
            NoahDataObjects.ManufacturerSetup[] setup = Setup.Select(s => new NoahDataObjects.ManufacturerSetup { ManufacturerID = s.ManufacturerID, Key = s.Key, SetupData = s.Data }).ToArray();
            Call(InstanceID, () => Server.PutManufacturerSetup(setup));
        }

        /// <summary>
        /// The key is stored with no data.
        /// </summary>
        public void DeleteManufacturerSetup(int InstanceID, int ManufacturerID, string Key)
        {
            Call(InstanceID, () => Server.PutManufacturerSetup(new[] { new NoahDataObjects.ManufacturerSetup { ManufacturerID = ManufacturerID, Key = Key } }));
        }

        public LicenseInfo GetLicenseInfo(int InstanceID)
        {
            return Call(InstanceID, () =>
            {
                NoahDataObjects.LicenseInfo l;
                Server.GetLicenseInfo(out l);
                return l == null ? null : new LicenseInfo { MaxNumberOfConcurrentUsers = l.NumberLicense, N3LicenseType = (short)l.LicenseType, EndUserCompany = l.Issuer };
            });
        }
        #endregion

        #region Server data for the connected application
        public NoahDataObjects.DashboardAlert[] GetDashboardAlerts(int InstanceID, NoahDataObjects.DashboardAlertSearchOptions SearchOptions) { return Call(InstanceID, () => Server.GetDashboardAlerts(SearchOptions)); }
        public void CreateDashboardAlert(int InstanceID, NoahDataObjects.DashboardAlert DashboardAlert) { Call(InstanceID, () => Server.CreateDashboardAlert(DashboardAlert)); }
        public void UpdateDashboardAlert(int InstanceID, NoahDataObjects.DashboardAlert DashboardAlert) { Call(InstanceID, () => Server.UpdateDashboardAlert(DashboardAlert)); }
        public void ArchiveDashboardAlert(int InstanceID, Guid AlertGUID) { Call(InstanceID, () => Server.ArchiveDashboardAlert(AlertGUID)); }
        public int[] GetActionIDsFromDashboardGroup(int InstanceID, Guid Group) { return Call(InstanceID, () => Server.GetActionIDsFromDashboardGroup(Group)); }
        public NoahDataObjects.AppPermission[] GetAppPermissions(int InstanceID) { return Call(InstanceID, () => Server.GetAppPermissions()); }
        public void PutAppPermissions(int InstanceID, NoahDataObjects.AppPermission[] AppPermissions) { Call(InstanceID, () => Server.PutAppPermissions(AppPermissions)); }
        public void DelAppPermissions(int InstanceID, NoahDataObjects.AppPermission[] AppPermissions) { Call(InstanceID, () => Server.DelAppPermissions(AppPermissions)); }
        public int[] GetMobileAppPermissions(int InstanceID, int ModuleID) { return Call(InstanceID, () => Server.GetMobileAppPermissions(ModuleID)); }
        public void PutMobileAppPermissions(int InstanceID, int ModuleID, int[] PermissionIDs) { Call(InstanceID, () => Server.PutMobileAppPermissions(ModuleID, PermissionIDs)); }
        public void DelMobileAppPermissions(int InstanceID, int ModuleID, int[] PermissionIDs) { Call(InstanceID, () => Server.DelMobileAppPermissions(ModuleID, PermissionIDs)); }
        public NoahDataObjects.MobileApp[] GetMobileApps(int InstanceID) { return Call(InstanceID, () => Server.GetMobileApps()); }
        public void RegisterMobileApp(int InstanceID, NoahDataObjects.MobileApp MobileApp) { Call(InstanceID, () => Server.RegisterMobileApp(MobileApp)); }
        public void UnregisterMobileApp(int InstanceID, int ModuleID) { Call(InstanceID, () => Server.UnregisterMobileApp(ModuleID)); }
        public NoahDataObjects.MobileCnf GetMobileCnf(int InstanceID) { return Call(InstanceID, () => Server.GetMobileCnf()); }
        public void PutMobileCnf(int InstanceID, NoahDataObjects.MobileCnf MobileCnf) { Call(InstanceID, () => Server.PutMobileCnf(MobileCnf)); }
        public bool IsHostNameAvailable(int InstanceID, string HostName) { return Call(InstanceID, () => Server.IsHostNameAvailable(HostName)); }
        public void AddNameToRemoteHost(int InstanceID, string HostName) { Call(InstanceID, () => Server.AddNameToRemoteHost(HostName)); }
        public void DeleteNameForRemoteHost(int InstanceID, string HostName) { Call(InstanceID, () => Server.DeleteNameForRemoteHost(HostName)); }
        public string[] GetNamesForRemoteHost(int InstanceID) { return Call(InstanceID, () => (Server.GetNamesForRemoteHost() ?? new string[0]).ToArray()); }
        public string[] ClaimRemoteHostNames(int InstanceID, string OwnershipKey) { return Call(InstanceID, () => (Server.ClaimRemoteHostNames(OwnershipKey) ?? new string[0]).ToArray()); }
        public void ChangeEmail(int InstanceID, string Email) { Call(InstanceID, () => Server.ChangeEmail(Email)); }
        public bool HIPAALogEnabled(int InstanceID) { return Call(InstanceID, () => Server.HIPAALogEnabled); }
        public void HIPAALogEnable(int InstanceID, bool Enable) { Call(InstanceID, () => Server.HIPAALogEnable(Enable)); }
        public void HIPAALogAddRec(int InstanceID, NoahDataObjects.HIPAALogRec HIPAALogRec) { Call(InstanceID, () => Server.HIPAALogAddRec(HIPAALogRec)); }
        public object GetGlobalClientSettings(int InstanceID, string Key) { return Call(InstanceID, () => Server.GetGlobalClientSettings(Key)); }
        public void SetGlobalClientSettings(int InstanceID, string Key, object Value) { Call(InstanceID, () => Server.SetGlobalClientSettings(Key, Value)); }
        public void PutStaticCallContext(int InstanceID, string CallContext) { Call(InstanceID, () => Server.PutStaticCallContext(CallContext)); }
        #endregion

        #region Global objects, patient locks, data processing agreement
        public NoahDataInterfaces.IActionCategory[] GetActionCategories(int InstanceID) { return Call(InstanceID, () => Server.ActionCategories.ToArray<NoahDataInterfaces.IActionCategory>()); }
        public NoahDataInterfaces.IManufacturer[] GetManufacturers(int InstanceID) { return Call(InstanceID, () => Server.Manufacturers.ToArray<NoahDataInterfaces.IManufacturer>()); }
        public NoahDataInterfaces.IDataType[] GetDataTypes(int InstanceID) { return Call(InstanceID, () => Server.DataTypes.ToArray<NoahDataInterfaces.IDataType>()); }

        /// <summary>
        /// Locked for the current user.
        /// </summary>
        public bool LockPatient(int InstanceID, int PatientID, out int LockedByUserID)
        {
            int lockedBy = 0;
            bool locked = Call(InstanceID, () => m_Root.LockPatient.LockPatient(PatientID, m_Root.CurrentUserID, out lockedBy));
            LockedByUserID = lockedBy;
            return locked;
        }

        public void UnlockPatient(int InstanceID, int PatientID) { Call(InstanceID, () => m_Root.LockPatient.UnlockPatient(PatientID)); }
        public NoahServerLib.DataProcessingAgreement GetAgreement(int InstanceID, NoahServerLib.DataProcessingAgreement Agreement) { return Call(InstanceID, () => Server.GetAgreement(Agreement)); }
        public bool AcceptAgreement(int InstanceID, NoahServerLib.AcceptDataProcessingAgreement AcceptedAgreement) { return Call(InstanceID, () => Server.AcceptAgreement(AcceptedAgreement)); }
        #endregion

        #region Activity log files
        private static string LogLine(NoahDataObjects.HIPAALogRec r)
        {
            return string.Join("|", r.ID, r.Date.ToString("s"), r.UserID, r.Computer, r.PatientNo, r.FirstName, r.MiddleName, r.LastName, r.Activity, r.Version, r.Notes);
        }

        /// <summary>
        /// The activity log line by line ("id|date|user|computer|patient no|first|middle|last|activity|
        /// version|notes"): index 0 reads the log anew; null past its end.
        /// </summary>
        public string GetLogUtilizationRecord(int Index)
        {
            return Call(ClientIF.Common.InstanceIDNotSet, () =>
            {
                if (Index == 0 || m_LogRecords == null)
                {
                    object next = null;
                    m_LogRecords = (Server.HIPAALogRetrieveRecs(ref next, DateTime.MinValue, DateTime.MaxValue) ?? new List<NoahDataObjects.HIPAALogRec>()).Select(LogLine).ToList();
                }
                return Index < m_LogRecords.Count ? m_LogRecords[Index] : null;
            });
        }

        public string[] GetLogUtilizationFileList()
        {
            return Call(ClientIF.Common.InstanceIDNotSet, () => Server.HIPAALogGetArchivedFiles());
        }

        public string[] ReadFileFromServer(string Path, int ArchiveNumber)
        {
            return Call(ClientIF.Common.InstanceIDNotSet, () =>
            {
                object next = null;
                return (Server.HIPAALogRetrieveArchivedRecords(ref next, DateTime.MinValue, DateTime.MaxValue, Path) ?? new List<NoahDataObjects.HIPAALogRec>()).Select(LogLine).ToArray();
            });
        }
        #endregion
    }
}
