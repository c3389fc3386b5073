using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using log4net;
using Privevex.Noah.ClientIF;
using Privevex.Noah.Install;

namespace NOAHClientProxy
{
    /// <summary>
    /// The NOAH client as NOAH 3 (COM) modules and installers reach it. A module's container calls
    /// InitializeEx, which connects this proxy to the NOAH 4 client (ClientIF) as that module, and
    /// hands the module GetClient(); other callers connect with InitializeAsOtherProxy, or with their
    /// first call. Each COM call goes to the ClientIF call for the same job. What the NOAH 4 client
    /// has no call for is not supported: it is logged and answers null, 0 or nothing. The cookies
    /// the NOAH 3 calls carry are not checked: the client knows the caller by its connection.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B62A9A9A-AF15-47DE-B62B-1AB023AC7DC5")]
    public class NoahClientProxy : INoahClientProxy, INoahClient, INoahClientEx, IModuleInstallation, IProductTransaction, IProxyInternal
    {
        internal static readonly ILog Log = LogManager.GetLogger(typeof(NoahClientProxy));

        private readonly object m_Lock = new object();
        private NoahClientConnect m_Connection;
        private Privevex.Noah.ClientIF.INoahClient m_Client;
        private int m_InstanceID;
        private int m_ModuleHandle = -1;
        private LaunchAction m_LaunchAction;
        private SessionProxy m_LatestSession;

        /// <summary>
        /// COM activation needs a public parameterless constructor.
        /// </summary>
        public NoahClientProxy()
        {
        }

        internal static void NotSupported(string member)
        {
            Log.InfoFormat("NOAHClientProxy: {0} not supported by the NOAH 4 client", member);
        }

        #region Connection
        /// <summary>
        /// A module connects as a client application, any other caller as a user application.
        /// </summary>
        private void Connect(ProxyType proxyType)
        {
            lock (m_Lock)
            {
                if (m_Client != null)
                    return;
                m_Connection = new NoahClientConnect();
                m_Client = m_Connection.Connect(OnNoahClientEvent, proxyType == ProxyType.Module ? NoahAppType.CLIENT : NoahAppType.USER5, out m_InstanceID);
            }
        }

        private Privevex.Noah.ClientIF.INoahClient Client
        {
            get
            {
                if (m_Client == null)
                    Connect(ProxyType.Other);
                return m_Client;
            }
        }

        /// <summary>
        /// The latest session is read again after the client reports a change of patient, session
        /// or action.
        /// </summary>
        private void OnNoahClientEvent(INCEventArgs ea)
        {
            switch (ea.EventType)
            {
                case NCEventType.PatientChanged:
                case NCEventType.SessionAdded:
                case NCEventType.SessionDeleted:
                case NCEventType.ActionAdded:
                case NCEventType.ActionDeleted:
                    m_LatestSession = null;
                    break;
            }
        }
        #endregion

        #region INoahClientProxy
        public object GetClient()
        {
            return this;
        }

        public void InitializeAsOtherProxy()
        {
            Connect(ProxyType.Other);
        }

        /// <summary>
        /// Connects the module the container launches. It needs a user logged on, and when it is
        /// launched with an action of a session, a current patient. A launch that fails leaves the
        /// proxy disconnected.
        /// </summary>
        public LaunchReturnCodes InitializeEx(int launchWithActionID, bool unBound, int moduleID, int containerPID)
        {
            m_LaunchAction = new LaunchAction { LaunchWithActionID = launchWithActionID, IsUnbound = unBound, ModuleID = moduleID, ContainerPID = containerPID };
            LaunchReturnCodes rc;
            try
            {
                Connect(ProxyType.Module);
                rc = LaunchModule();
            }
            catch (Exception e)
            {
                Log.ErrorFormat("NOAHClientProxy.InitializeEx: {0}", e);
                rc = LaunchReturnCodes.Exception;
            }
            Log.InfoFormat("NOAHClientProxy.InitializeEx: module {0}, action {1} (unbound {2}), container {3}: {4}", moduleID, launchWithActionID, unBound, containerPID, rc);
            if (rc != LaunchReturnCodes.Success)
                Uninitialize(true);
            return rc;
        }

        private LaunchReturnCodes LaunchModule()
        {
            IUser user = m_Client.GetCurrentUser(m_InstanceID);
            if (user == null || user.UserID <= 0)
                return LaunchReturnCodes.NoCurrentUser;
            if (m_LaunchAction.LaunchWithActionID != 0 && !m_LaunchAction.IsUnbound && m_Client.GetCurrentPatient(m_InstanceID) == null)
                return LaunchReturnCodes.NoCurrentClient;
            object imc;
            int handle;
            NCRCode code = m_Client.ModuleConnect(m_InstanceID, m_LaunchAction.ModuleID, false, false, out imc, out handle);
            switch (code)
            {
                case NCRCode.NCR_OK:
                    m_ModuleHandle = handle;
                    return LaunchReturnCodes.Success;
                case NCRCode.NCR_MODULE_UNKNOWN:
                    return LaunchReturnCodes.ModuleDoNotExist;
                case NCRCode.NCR_TOO_MANY_MODULES:
                    return LaunchReturnCodes.ToManyRunningModulesOfSameCategory;
                case NCRCode.NCR_MODULE_ALREADY_RUNNING:
                    return LaunchReturnCodes.ModuleAlreadyRunning;
                case NCRCode.NCR_FAILED:
                case NCRCode.NCR_NOT_CONNECTED:
                case NCRCode.NCR_TIMEOUT:
                    return LaunchReturnCodes.StartProblem;
                default:
                    return LaunchReturnCodes.Unknown;
            }
        }

        /// <summary>
        /// Disconnects the module and the proxy's connection; the NOAH 4 client always lets it go,
        /// forced or not.
        /// </summary>
        public void Uninitialize(bool force)
        {
            lock (m_Lock)
            {
                if (m_Client == null)
                    return;
                try
                {
                    if (m_ModuleHandle >= 0)
                        m_Client.ModuleDisconnect(m_InstanceID, m_ModuleHandle);
                }
                finally
                {
                    m_Connection.Disconnect(m_InstanceID);
                    m_Client = null;
                    m_Connection = null;
                    m_ModuleHandle = -1;
                    m_LatestSession = null;
                }
            }
        }

        /// <summary>
        /// Nothing in the NOAH 4 client holds a module's container open.
        /// </summary>
        public bool SafeToCloseContainerReq()
        {
            return true;
        }

        public void SetContainerSizeForCurrentUser(int x, int y, int height, int width, int moduleID)
        {
            NotSupported("SetContainerSizeForCurrentUser");
        }

        public void SetContainerWindowsHandle(IntPtr hWnd)
        {
            NotSupported("SetContainerWindowsHandle");
        }

        public void ConvertDataDisconnected(short DataTypeCode, short fromFormat, short toFormat, byte[] origPublicData, out byte[] cnvPublicData)
        {
            NotSupported("ConvertDataDisconnected");
            cnvPublicData = null;
        }

        public object GetModules()
        {
            return new ArrayList((Client.GetModules(m_InstanceID) ?? new List<IModule>()).ConvertAll(m => new ModuleProxy(m, this)));
        }

        public object GetManufacturers()
        {
            return new ArrayList((Client.GetManufacturers(m_InstanceID) ?? new NoahDataInterfaces.IManufacturer[0]).Select(m => new ManufacturerProxy(m, this)).ToArray());
        }

        public short GetLanguageID()
        {
            NotSupported("GetLanguageID");
            return 0;
        }

        public string GetLanguageFilesDir()
        {
            NotSupported("GetLanguageFilesDir");
            return null;
        }

        public string GetPrinthandler(int moduleID)
        {
            NotSupported("GetPrinthandler");
            return null;
        }

        public void LogDebug(string log)
        {
            Log.Debug(log);
        }

        public void LogError(string log)
        {
            Log.Error(log);
        }

        public void LogInfo(string log)
        {
            Log.Info(log);
        }

        public bool GetContainerSizeForCurrentUser(out int x, out int y, out int height, out int width, int moduleID)
        {
            NotSupported("GetContainerSizeForCurrentUser");
            x = y = height = width = 0;
            return false;
        }

        public bool IsDebugEnabled()
        {
            return Log.IsDebugEnabled;
        }

        public bool IsInfoEnabled()
        {
            return Log.IsInfoEnabled;
        }

        public bool IsNoah4Module(int moduleID)
        {
            return (Client.GetModules(m_InstanceID) ?? new List<IModule>()).Exists(m => m.ModuleId == moduleID && m.ExeType == NoahVersionType.NOAH4);
        }
        #endregion

        #region INoahClient
        /// <summary>
        /// The cookie is the proxy's instance in the client.
        /// </summary>
        public void Initialize2(object eventSink, out uint cookie, bool enableUserLimit)
        {
            if (m_Client == null)
                Connect(ProxyType.Other);
            cookie = (uint)m_InstanceID;
        }

        /// <summary>
        /// The client stores the action in the current session (a new one when there is none) for the
        /// connected module; device type, extended format, product references and action group are
        /// not held by a NOAH 4 action.
        /// </summary>
        public void AddAction(object cookie, string Description, ushort DeviceType, ushort DataFmtStd, ushort DataFmtExt, uint moduleID, ushort DataTypeCode, byte[] PublicData, byte[] PrivateData, int[] vaRefActionIDs, int[] vaRefProductIDs, out uint actionID, out uint sessionID, int Hidden, DateTime actionGroup)
        {
            int newSessionID;
            actionID = (uint)Client.AddAction(m_InstanceID, 0, (short)DataTypeCode, (short)DataFmtStd, Description, PublicData, PrivateData, vaRefActionIDs, Hidden != 0, out newSessionID);
            sessionID = (uint)newSessionID;
            SessionProxy latest = m_LatestSession;
            if (latest != null && latest.ID == newSessionID)
                latest.HandleActionAdded(actionID);
            else
                m_LatestSession = null;
        }

        public void ChangeLanguage(object cookie, int languageID)
        {
            NotSupported("ChangeLanguage");
        }

        /// <summary>
        /// The actions the module made for the current patient, in all sessions.
        /// </summary>
        public void GetActionCollection(uint moduleID, out IEnumerator enumUnknown)
        {
            ArrayList actions = new ArrayList();
            IPatient patient = Client.GetCurrentPatient(m_InstanceID);
            if (patient != null)
                foreach (ISession session in patient.Sessions(m_InstanceID) ?? new List<ISession>())
                    foreach (IAction action in session.ActionsIF(m_InstanceID) ?? new List<IAction>())
                        if (action.ModuleID == moduleID)
                            actions.Add(new ActionProxy(action, this));
            enumUnknown = actions.GetEnumerator();
        }

        public void GetCurrentClient(out object clientEx)
        {
            IPatient patient = Client.GetCurrentPatient(m_InstanceID);
            clientEx = patient == null ? null : new ClientProxy(patient, this);
        }

        public void GetCurrentUser(out object userEx)
        {
            IUser user = Client.GetCurrentUser(m_InstanceID);
            userEx = user == null || user.UserID <= 0 ? null : new UserProxy(user, this);
        }

        public void GetLanguage(out int primLanguageID)
        {
            NotSupported("GetLanguage");
            primLanguageID = 0;
        }

        public void GetLatestSession(out object sessionEx)
        {
            SessionProxy latest = m_LatestSession;
            if (latest == null)
            {
                ISession session = Client.GetCurrentSession(m_InstanceID);
                m_LatestSession = latest = session == null ? null : new SessionProxy(session, this);
            }
            sessionEx = latest;
        }

        /// <summary>
        /// The client reads all unbound actions from the server: the action is found there by its
        /// number alone, never locally.
        /// </summary>
        public void FindUnBoundAction(object cookie, DateTime startDate, DateTime endDate, uint actionID, out object iunBoundActionEx, out int findLocal)
        {
            IUnBoundAction action = (Client.GetUnBoundActions(m_InstanceID) ?? new List<IUnBoundAction>()).Find(a => a.Number == actionID);
            iunBoundActionEx = action == null ? null : new UnBoundActionProxy(action, this);
            findLocal = 0;
        }

        public void PutClient(object cookie, string ClientNo, string CreatedBy, string FirstName, string LastName, string MiddleName, string Address1, string Address2, string City, string Province, string PostalCode, string HomeTelephone, string WorkTelephone, string Physician, string Referral, string Insurance1, string Insurance2, short Gender, DateTime BirthDate)
        {
            NotSupported("PutClient");
        }

        public void QueryClient(object vaParams, out IEnumerator enumUnknown)
        {
            NotSupported("QueryClient");
            enumUnknown = null;
        }

        public void PutClientIdentification(int ClientID, int manufactureID, string identification)
        {
            NotSupported("PutClientIdentification");
        }

        public void GetClientFromIdentification(string identification, int manufactureID, out int[] clientIDs)
        {
            NotSupported("GetClientFromIdentification");
            clientIDs = null;
        }

        public void DeleteClientIdentification(int ClientID, int manufactureID, string identification)
        {
            NotSupported("DeleteClientIdentification");
        }

        public bool IsNoahAlive()
        {
            try
            {
                return Client.IsServerConnected(m_InstanceID);
            }
            catch (Exception e)
            {
                Log.InfoFormat("NOAHClientProxy.IsNoahAlive: {0}", e.Message);
                return false;
            }
        }

        public void PutNewStorage(object cookie, string stgName)
        {
            Client.PutNewStorage(m_InstanceID, stgName);
        }

        public void HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper)
        {
            Client.HandleNoahDataWrapper(m_InstanceID, ref noahDataObjectWrapper);
        }

        /// <summary>
        /// The module's context object, which travels with the calls to the client.
        /// </summary>
        public object NoahCallContext
        {
            get { return Privevex.Noah.ClientIF.Common.NoahCallContextClass.GetObject(); }
            set
            {
                Privevex.Noah.ClientIF.Common.NoahCallContextClass.ResetObject();
                if (value != null)
                    Privevex.Noah.ClientIF.Common.NoahCallContextClass.SetObject(value);
            }
        }

        public void HideNoah4Container()
        {
            NotSupported("HideNoah4Container");
        }
        #endregion

        #region INoahClientEx
        public void GetPreference(uint ID, out byte[] preference)
        {
            NotSupported("GetPreference");
            preference = null;
        }
        #endregion

        #region IModuleInstallation
        public void uninstallModule(object eventsink, int wManufacturerID, int wLocalID)
        {
            Client.UnRegisterModule(m_InstanceID, wManufacturerID, wLocalID);
        }

        /// <summary>
        /// Registers the module with the client. The arrays hold data type codes (made, shown),
        /// protocol codes and the local IDs of the same manufacturer's modules this one can replace;
        /// the manufacturer's name and the sub-selection are not held by the NOAH 4 client.
        /// </summary>
        public void installModule(object eventSink, string bstrManufacturer, string bstrName, int wManufacturerID, int wLocalID, bool bShow, ulong dwCategory, string bstrButtonPath, object vaActionMake, object vaActionShow, object vaProtocol, object vaSubSelect, object vaCanReplaceModules, string bstrClassPath, string bstrHelpPath, string bstrIMCServer, string bstrUninstallCmd, string bstrPrintHandler)
        {
            Client.RegisterModule(m_InstanceID, wManufacturerID, wLocalID, bstrName, (int)dwCategory, bstrClassPath, bstrButtonPath, bstrHelpPath, bstrPrintHandler, bShow,
                DataTypes(vaActionMake), DataTypes(vaActionShow),
                Codes(vaProtocol).Select(c => (IProtocol)new Protocol { Code = c }).ToList(),
                Codes(vaCanReplaceModules).Select(c => (IManufacModulIds)new ModuleAlias { ManufactureId = (short)wManufacturerID, ModuleId = c }).ToList(),
                bstrIMCServer, bstrUninstallCmd);
        }

        private static IEnumerable<short> Codes(object va)
        {
            Array values = va as Array;
            return values == null ? Enumerable.Empty<short>() : values.Cast<object>().Select(Convert.ToInt16);
        }

        private static List<IDataDescr> DataTypes(object va)
        {
            return Codes(va).Select(c => (IDataDescr)new DataType { DataTypeCode = c }).ToList();
        }
        #endregion

        #region IProductTransaction
        public void BeginBatch()
        {
            NotSupported("BeginBatch");
        }

        public void EndBatch(object cookie)
        {
            NotSupported("EndBatch");
        }

        public void RollbackBatch()
        {
            NotSupported("RollbackBatch");
        }

        public void enumProducts(object cookie, ushort ManufacturerID, uint productCategoryID, out IEnumerator enumUnknown)
        {
            NotSupported("enumProducts");
            enumUnknown = null;
        }

        public void DeleteProducts(object cookie, ushort ManufacturerID)
        {
            NotSupported("DeleteProducts");
        }

        public void AddProduct(object cookie, uint category, string Description, string identifier, ushort ManufacturerID, out uint ID)
        {
            NotSupported("AddProduct");
            ID = 0;
        }

        public void GetProduct(ushort ManufacturerID, uint productCategoryID, uint productID, out object productEx)
        {
            NotSupported("GetProduct");
            productEx = null;
        }
        #endregion

        #region IProxyInternal
        public int InstanceID
        {
            get { return m_InstanceID; }
        }

        public Privevex.Noah.ClientIF.INoahClient GetClientIF()
        {
            return m_Client;
        }
        #endregion
    }
}
