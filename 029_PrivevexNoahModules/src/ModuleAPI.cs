using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using IMCLauncher;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// API for NOAH Modules. Allows a module connected to NOAH to get data and
    /// asks NOAH to perform actions.
    /// </summary>
    public sealed class ModuleAPI : MarshalByRefObject, IDisposable
    {
		private readonly string _ens = Info.ModuleAPI.Enc;
		private readonly string _lns;
		private static readonly string _enss;
		private static readonly string _lnss;
				
		private Module _connectedModule;

		bool _disposed;
		bool _connectHasBeenCalled;
		/// <summary>
		/// -1 marks "not set yet"; real module ids and handles come from the connect call.
		/// </summary>
		private int _connectedModuleId = -1;
		private int _aliasModuleId = -1;
		private int _moduleHandle = -1;
		private EventPublisher _theEventPublisher;
		private EventDispatcher _theEventDispatcher;
		private bool _switchPatientWithoutDisconnect;

		// Logging
		private static readonly log4net.ILog log;

		/// <summary>
		/// The static constructor runs once per AppDomain before the first use of ModuleAPI. An
		/// exception thrown here leaves the type unusable, with TypeInitializationException on
		/// every later access.
		/// </summary>
		static ModuleAPI()
		{
			// The process id goes into the global log4net context once per AppDomain. Every logger
			// in the process can then emit it, which separates the log lines of several module
			// processes writing to the same output.
			log4net.GlobalContext.Properties["ProcessId"] = Process.GetCurrentProcess().Id.ToString();

			// Load config file for logging
			LoadConfigFile();
			
			// The logger is named from the declaring type found by reflection, so the name follows
			// the class if it is renamed. It is created after the configuration step, so it picks
			// up the configured repository.
			log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		}

		/// <summary>
		/// The log4net configuration: Privevex.Noah.Modules.dll.config in the common application
		/// data's PRIVEVEX\Noah\ConfigFiles, else beside the assembly; without either nothing is logged.
		/// </summary>
		private static void LoadConfigFile()
		{
			string configFile = typeof(ModuleAPI).Assembly.Location + ".config";
			System.IO.FileInfo fi = new System.IO.FileInfo(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PRIVEVEX", "Noah", "ConfigFiles", System.IO.Path.GetFileName(configFile)));
			if (!fi.Exists)
				fi = new System.IO.FileInfo(configFile);
			if (fi.Exists)
				log4net.Config.XmlConfigurator.ConfigureAndWatch(log4net.LogManager.GetRepository(), fi);
		}

        /// <summary>
        /// Event notification
        /// </summary>
        public EventPublisher EventPublisher
	    {
	        get
	        {
		        return _theEventPublisher;
	        }
	    }

        /// <summary>
        /// Constructor
        /// </summary>
        public ModuleAPI()
            : this(Environment.GetCommandLineArgs())
        {
        }

        /// <summary>
        /// Reads how NOAH launched the module from its command line (the -NoahModuleAPI arguments).
        /// </summary>
        internal ModuleAPI(string[] commandLine)
        {
            _theEventPublisher = new EventPublisher();
            _theEventDispatcher = new EventDispatcher(_theEventPublisher);
            PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI launch = ParseCommandLine(commandLine);
            if (launch != null)
            {
                _launchedWithActionId = launch.ActionID;
                _launchedWithArchivedActionId = launch.ArchivedActionID;
                _launchedWithUnboundActionId = launch.UnboundActionID;
                _launchedWithModuleId = launch.ModuleID;
                _launchedWithPrint = launch.Print;
                _launchedWithActionGroup = launch.ActionGroup;
                _launchInfo = new LaunchInfo { ModuleId = _launchedWithModuleId, ActionGroup = _launchedWithActionGroup };
                if (_launchedWithPrint != null)
                    _launchInfo.Print = _launchedWithPrint.Value;
            }
        }

        /// <summary>
        /// The arguments after -NoahModuleAPI: Module=, Action=, UnboundAction=, AchivedAction=,
        /// ActionGroup= (ticks), Print=; the others are the caller's own. Null without -NoahModuleAPI.
        /// </summary>
        internal static PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI ParseCommandLine(string[] commandLine)
        {
            int start = commandLine == null ? -1 : Array.IndexOf(commandLine, PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI.NoahKey);
            if (start < 0)
                return null;

            var launch = new PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI();
            var custom = new List<string>();
            foreach (string arg in commandLine.Skip(start + 1))
            {
                string value;
                if (TryGetValue(arg, PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI.ModuleKey, out value))
                    launch.ModuleID = int.Parse(value, CultureInfo.InvariantCulture);
                else if (TryGetValue(arg, PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI.ActionKey, out value))
                    launch.ActionID = int.Parse(value, CultureInfo.InvariantCulture);
                else if (TryGetValue(arg, PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI.UnboundActionKey, out value))
                    launch.UnboundActionID = int.Parse(value, CultureInfo.InvariantCulture);
                else if (TryGetValue(arg, PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI.ArchivedActionKey, out value))
                    launch.ArchivedActionID = int.Parse(value, CultureInfo.InvariantCulture);
                else if (TryGetValue(arg, PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI.ActionGroupKey, out value))
                    launch.ActionGroup = new DateTime(long.Parse(value, CultureInfo.InvariantCulture));
                else if (TryGetValue(arg, PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI.PrintKey, out value))
                    launch.Print = bool.Parse(value);
                else
                    custom.Add(arg);
            }
            launch.CustomCmdLineArg = custom.Count == 0 ? null : string.Join(" ", custom);
            return launch;
        }

        private static bool TryGetValue(string arg, string key, out string value)
        {
            value = arg.StartsWith(key, StringComparison.OrdinalIgnoreCase) ? arg.Substring(key.Length) : null;
            return value != null;
        }
		
		/// <summary>
		/// Initialize
		/// </summary>
		private void Initialize(int moduleId, ICallbackHandler callback)
		{
			IsDisposed();
			Global.Root.Initialize(HandleRequest, moduleId, callback);
		}
		
		/// <summary>
		/// Convert from main NOAH error code to module API class
		/// </summary>
		private ConnectRes ConvertFromNCRCodeToConnectRes(NCRCode code)
		{
			switch (code)
			{
				case NCRCode.NCR_OK:
					return ConnectRes.Ok;
				case NCRCode.NCR_MODULE_UNKNOWN:
					return ConnectRes.ModuleNotRegistered;
				case NCRCode.NCR_TOO_MANY_MODULES:
					return ConnectRes.TooManyRunningModulesOfSameCategory;
				case NCRCode.NCR_MODULE_ALREADY_RUNNING:
					return ConnectRes.ModuleAlreadyRunning;
				default:
					throw new NoahException(NoahErrorDefInt.ncErrConnectFailed, code.ToString());
			}
		}
		
		/// <summary>
		/// Connects to the Noah Client
		/// </summary>
		/// <param name = "moduleId">ID of the module to connect</param>
		/// <param name = "callback">Callback object</param>
		/// <param name="ConnectAsPrintHandler"></param>
		/// <param name="SwitchPatientWithoutDisconnect"></param>
		/// <param name="imc"></param>
		/// <returns>Invalid = 0, Ok = 1, NotAvailableUserSelfTest = 2, NotAvailableUserAdminTest = 3
		///  Failed = 4, PrivilegeError = 5, ActionsTypeUnknown = 6, DifferentRecordingError = 7 Timeout = 8</returns>
		private ConnectRes ConnectToNoah(int moduleId, ICallbackHandler callback, bool ConnectAsPrintHandler, bool SwitchPatientWithoutDisconnect, out object imc)
		{
			ConnectRes		res;

			Initialize(moduleId, callback);
			// The handle comes back through the out parameter, so _moduleHandle keeps its -1
			// sentinel only until the client manager returns. Initialize must run first, because
			// it receives the same module id and callback before the connection exists.
			res = ConvertFromNCRCodeToConnectRes(NCClientManager.Connect(moduleId, callback, ConnectAsPrintHandler, SwitchPatientWithoutDisconnect, out _moduleHandle, out imc));
			// The id and the connect flag are recorded whatever ConnectRes says, so a failed or
			// timed-out connect still counts as called.
			_connectedModuleId = moduleId;
			_connectHasBeenCalled = true;

			return res;
		}
		
		/// <summary>
		/// Get all propeties of the current patient.
		/// </summary>
		public static NoahProperties GetNoahProperties()
		{
			return NoahClientConnect.GetNoahProperties();
		}

		/// <summary>
		/// Gets an action within the current patient's session.
		/// </summary>
		/// <param name="actionId">ID of the action.</param>
		/// <returns>An action object.</returns>
		private Action GetActionFromCurrentPatient(int actionId)
		{
			Patient patient = CurrentPatient;
			return patient == null || patient.Sessions == null ? null : patient.Sessions.SelectMany(s => s.Actions).FirstOrDefault(a => a.Id == actionId);
		}

		/// <summary>
		/// Gets an action that was launched alongside the currently 
		/// loaded Module - if possible.
		/// </summary>
		/// <param name="actionId"></param>
		/// <returns></returns>
		private Action GetLaunchAction(int? actionId)
		{
			return actionId == null ? null : GetActionFromCurrentPatient(actionId.Value);
		}

		/// <summary>
		/// Gets the ID of the UnboundAction launched alongside the currently loaded Module.
		/// </summary>
		/// <param name="actionId"></param>
		/// <returns></returns>
		private UnboundAction GetLaunchUnboundAction(int? actionId)
		{
			return actionId == null ? null : Module.GetInstance().UnboundActions[actionId.Value];
		}

		/// <summary>
		/// Nullable values keep "not launched with this" distinct from a real value such as id 0.
		/// </summary>
		private readonly int? _launchedWithActionId;
		private readonly int? _launchedWithArchivedActionId;
		private readonly int? _launchedWithUnboundActionId;
		private readonly int? _launchedWithModuleId;
		private readonly bool? _launchedWithPrint;
		private readonly DateTime? _launchedWithActionGroup;
		private readonly LaunchInfo _launchInfo;
		private bool _connectFunctionPreVer4_4;

		/// <summary>
		/// Connects to the Noah Client
		/// </summary>
		/// <param name = "moduleId">ID of the module to connect</param>
		/// <param name = "callback">Callback object</param>
		public void Connect(int moduleId, ICallbackHandler callback)
		{
			Connect(moduleId, callback, false);
		}
		
		/// <summary>
		/// Connects to the Noah Client
		/// </summary>
		/// <param name="moduleId">ID of the module to connect</param>
		/// <param name="callback">Callback object</param>
		/// <param name="ConnectAsPrintHandler">Connect as print handler (which will receive the print events)</param>
		public void Connect(int moduleId,ICallbackHandler callback, bool ConnectAsPrintHandler)
		{
			ConnectRes res = Connect(moduleId, callback, ConnectAsPrintHandler, false);
			if (res != ConnectRes.Ok)
				throw new NoahException(NoahErrorDefInt.ncErrConnectFailed, res.ToString());
		}

		/// <summary>
		/// Connects to the Noah Client
		/// </summary>
		/// <param name = "moduleId">ID of the module to connect</param>
		/// <param name = "callback">Callback object</param>
		/// <param name = "connectAsPrintHandler">true = Only receive print events</param>
		/// <param name = "switchPatientWithoutDisconnect">Disables switch warning, disables Disconnect during disposing the module and indicates that the module still works with the old IMC/HTC pointer</param>
		/// <returns>Invalid = 0, Ok = 1, NotAvailableUserSelfTest = 2, NotAvailableUserAdminTest = 3 Failed = 4, PrivilegeError = 5, ActionsTypeUnknown = 6, DifferentRecordingError = 7 Timeout = 8</returns>
		public ConnectRes Connect(int moduleId, ICallbackHandler callback, bool connectAsPrintHandler, bool switchPatientWithoutDisconnect)
		{
			object imc;
			ConnectRes res = ConnectToNoah(moduleId, callback, connectAsPrintHandler, switchPatientWithoutDisconnect, out imc);
			_switchPatientWithoutDisconnect = switchPatientWithoutDisconnect;
			if (res == ConnectRes.Ok)
			{
				SetConnectedModule(moduleId);
				NCClientManager.ConnectedModule.UserCollection.Updated += () => _currentUser = null;
				if (_launchInfo != null)
					_launchInfo.IMCClient = imc;
			}
			return res;
		}

		/// <summary>
		/// Gets the launch information. Can be called before the connection.
		/// </summary>
		/// <returns>Info about how this Module was launched. Can be done before the connection.</returns>
		public LaunchInfo GetLaunchInfo()
		{
			// The launch's actions are known once connected.
			if (_launchInfo != null && _connectHasBeenCalled && NCClientManager.ConnectedModule != null)
			{
				_launchInfo.Action = GetLaunchAction(_launchedWithActionId ?? _launchedWithArchivedActionId);
				_launchInfo.UnboundAction = GetLaunchUnboundAction(_launchedWithUnboundActionId);
			}
			return _launchInfo;
		}

		/// <summary>
		/// Disconnect.
		/// </summary>
		public void Disconnect()
		{
			if (!_connectHasBeenCalled)
				return;
			_connectHasBeenCalled = false;
			_connectedModule = null;
			_currentPatient = null;
			_currentUser = null;
			_moduleHandle = -1;
			try
			{
				NCClientManager.Disconnect();
			}
			finally
			{
				Global.GlobalObjects.FlushCollections();
				Global.Root.Dispose();
			}
		}

		/// <summary>
		/// Registers the specified module ID as print handler
		/// </summary>
		public void RegisterPrintHandler(int moduleId, out Module module, out object action)
		{
			object imc;

			// Out parameters are assigned up front, so callers always get null for both on a
			// normal return.
			module    = null;
			action    = null;

			// A module from an earlier connection is dropped before this API is reused as a print
			// handler.
			_connectedModule = null;

			// The flag is set before ConnectToNoah runs, so it is already true if the connect
			// throws.
			_connectHasBeenCalled = true;

			// This connects with no callback as print handler, without switch-patient mode. The
			// returned ConnectRes is discarded, and only the IMC object handed back is used.
			ConnectToNoah(moduleId, null, true, false, out imc);
			// The cast throws InvalidCastException if the client hands back something other than
			// an IMC. A null imc passes the cast as null.
			ModuleParams.RetrievePrintParameters((IMC)imc);
		}
		
		/// <summary>
		/// Initiates the close operation of the current module and launches the desired module with the specified action (IMC-Guix)
		/// </summary>
		/// <param name="module">A module from the Modules enumerable which was provided by UnBound or ADC.</param>
		/// <param name="action">A specific action generated by UnBound or ADC.</param>
		public void CloseAndLaunchWithAction(Module module, Action action)
		{
			LaunchWithAction(module, action);
			Disconnect();
		}

		/// <summary>
		/// Gets a list of all unbound Actions (Instructions) launched on the given date.
		/// </summary>
		/// <returns>An array collection of unbound Actions</returns>
		public ReadOnlyCollection<UnboundAction> UnboundActions(DateTime startDate, DateTime endDate)
		{
			IsModuleConnected();
			return Module.GetInstance().UnboundActions.Where(a => a.CreateDate >= startDate && a.CreateDate <= endDate).ToList().AsReadOnly();
		}

		/// <summary>
		/// An indexed list of all UnboundActions which have been launched on the current day in no specific order.
		/// </summary>
		public UnboundActions UnboundActionCollection
		{
			get
			{
				UnboundActions today = new UnboundActions { UpdateAllowed = true };
				foreach (UnboundAction action in UnboundActions(DateTime.Today, DateTime.Today.AddDays(1).AddTicks(-1)))
					today.InternalAdd(action);
				today.UpdateAllowed = false;
				return today;
			}
		}

		/// <summary>
		/// Initiates the close operation of the current module and launches the desired module with the specified action (IMC-Guix)
		/// </summary>
		/// <param name="module">A module from the Modules enumerable which was provided by UnBound or ADC.</param>
		/// <param name="unboundAction">A specific UnboundAction recorded by UnBound or ADC</param>
		public void CloseAndLaunchWithUnboundAction(Module module, UnboundAction unboundAction)
		{
			LaunchWithUnboundAction(module, unboundAction);
			Disconnect();
		}

		/// <summary>
		/// Launches a Module with the help of IMClauncher.dll or using the legacy launcher
		/// </summary>
		/// <param name="actionId">Action</param>
		/// <param name="unBound">UnboundAction</param>
		/// <param name="module">Module to launch</param>
		private static void LaunchModule(int? actionId, string unBound, Module module)
		{
			if (module.ExeType == NoahVersionType.NOAH3)
				LaunchLegacyModule(actionId, unBound, module);
			else
				new Launch().LaunchModule(module.Path, CommandLine(actionId, unBound, module), null);
		}

		/// <summary>
		/// The -NoahModuleAPI arguments the launched module reads (unBound: the unbound action's id).
		/// </summary>
		private static string CommandLine(int? actionId, string unBound, Module module)
		{
			return new PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI(module.ModuleId, actionId, unBound == null ? (int?)null : int.Parse(unBound, CultureInfo.InvariantCulture), null, null, null).ToString();
		}

		/// <summary>
		/// Gets the ADC path.
		/// </summary>
		private static string GetADCPath()
		{
			return null;
		}

		/// <summary>
		/// Launches a legacy Module in a new process
		/// </summary>
		/// <param name="actionId">Action</param>
		/// <param name="unBound">UnboundAction</param>
		/// <param name="module">Module to launch</param>
		private static void LaunchLegacyModule(int? actionId, string unBound, Module module)
		{
			Process.Start(new ProcessStartInfo(module.Path, CommandLine(actionId, unBound, module)) { WorkingDirectory = System.IO.Path.GetDirectoryName(module.Path), UseShellExecute = false });
		}

		/// <summary>
		/// Initiates the close operation of the current module and launches 
		/// the desired module with the specified action (IMC-Guix)
		/// </summary>
		/// <param name="module">A module from the Modules enumerable which was
		/// provided by UnBound or ADC.</param>
		/// <param name="action">A specific action generated by UnBound or ADC.</param>
		public void LaunchWithAction(Module module, Action action)
		{
			IsModuleConnected();
			LaunchModule(action == null ? (int?)null : action.Id, null, module);
		}

		/// <summary>
		/// Initiates the close operation of the current module and launches the desired module with the specified UnboundAction (IMC-Guix)
		/// </summary>
		/// <param name="module">A module from the Modules enumerable which was provided by UnBound or ADC.</param>
		/// <param name="action">A specific action UnboundAction recorded by UnBound or ADC</param>
		public void LaunchWithUnboundAction(Module module, UnboundAction action)
		{
			IsModuleConnected();
			LaunchModule(null, action == null ? null : action.Id.ToString(CultureInfo.InvariantCulture), module);
		}

		/// <summary>
		/// Force module following patient aka enable eTONA
		/// </summary>
		public void EnableeTONA()
		{
		}

		/// <summary>
		/// An indexed list of categories of Actions, which can be created.
		/// </summary>
		public ActionCategories ActionCategories
		{
			get
			{
				IsModuleConnected();
				return Global.GlobalObjects.ActionCategories;
			}
		}

		/// <summary>
		/// A list of all Actions in the current patient. Does NOT include UnboundActions.
		/// </summary>
		public ReadOnlyCollection<Action> ActionCollection
		{
			get
			{
				Patient patient = CurrentPatient;
				return patient == null || patient.Sessions == null ? null : patient.Sessions.SelectMany(s => s.Actions).ToList().AsReadOnly();
			}
		}

		private User _currentUser;
		private Patient _currentPatient;

		/// <summary>
		/// Current Patient information.
		/// </summary>
		public Patient CurrentPatient
		{
			get
			{
				IsModuleConnected();
				// Read from the client when first asked; its events about the patient, sessions and
				// actions have it read again.
				Patient patient = _currentPatient;
				if (patient == null)
				{
					IPatient noahPatient = Global.Root.NoahClientInstance.GetCurrentPatient(Global.Root.InstanceId);
					_currentPatient = patient = noahPatient == null ? null : new Patient(noahPatient);
				}
				return patient;
			}
			private set { _currentPatient = value; }
		}

		/// <summary>
		/// Current Session information.
		/// </summary>
		public Session CurrentSession
		{
			get
			{
				Patient patient = CurrentPatient;
				if (patient == null || patient.Sessions == null)
					return null;
				// Without a current session, the session NOAH makes when the first action is stored.
				ISession session = Global.Root.NoahClientInstance.GetCurrentSession(Global.Root.InstanceId);
				patient.CurrentSession = session == null ? new Session(patient.Sessions) : new Session(session, patient.Sessions);
				return patient.CurrentSession;
			}
		}

		/// <summary>
		/// Current User information.
		/// </summary>
		public User CurrentUser
		{
			get
			{
				IsModuleConnected();
				User user = _currentUser;
				if (user == null)
				{
					IUser noahUser = Global.Root.NoahClientInstance.GetCurrentUser(Global.Root.InstanceId);
					_currentUser = user = noahUser == null ? null : new User(noahUser);
				}
				return user;
			}
			private set { _currentUser = value; }
		}

		/// <summary>
		/// True if the connected module has access rights to others users actions/media.
		/// </summary>
		public bool EditOldActionsAllowed
		{
			get
			{
				IsModuleConnected();
				return Global.Root.EditOldActions;
			}
		}

		/// <summary>
		/// True if eTONA is installed.
		/// </summary>
		public bool eTONAInstalled
		{
			// No part here ships eTONA (the ordering service).
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The languageId of the current patient or the default language if no patient is loaded.
		/// </summary>
		public int LanguageId
		{
			// The client keeps no language of a patient: the default, this machine's.
			get
			{
				return CultureInfo.CurrentUICulture.LCID;
			}
		}

        /// <summary>
        /// The RegionId of the current patient or the default region if no patient is loaded.
        /// </summary>
        public int RegionId
        {
            // As LanguageId: this machine's region.
            get
            {
                return RegionInfo.CurrentRegion.GeoId;
            }
        }

		/// <summary>
		/// The current active Manufact
		/// </summary>
		public Manufacturer Manufacturer
		{
			get
			{
				IsModuleConnected();
				return _connectedModule == null ? null : Global.GlobalObjects.Manufacturers.Get(_connectedModule.ManufacturerId, false);
			}
		}

		/// <summary>
		/// The list of all manufacturers.
		/// </summary>
		public Manufacturers Manufacturers
		{
			get
			{
				IsModuleConnected();
				return Global.GlobalObjects.Manufacturers;
			}
		}

		/// <summary>
		/// Checks the validity
		/// </summary>
		/// <param name="requestedAliasId"></param>
		/// <returns></returns>
		bool IsModuleAliasValid(int requestedAliasId)
		{
			// The module itself, or one of the aliases it registered.
			return requestedAliasId == _connectedModuleId || (Global.Root.NoahClientInstance.GetModules(Global.Root.InstanceId) ?? new List<IModule>())
				.Where(m => m.ModuleId == _connectedModuleId).SelectMany(m => m.ModuleAliases ?? new List<IManufacModulIds>()).Any(a => a.ModulId == requestedAliasId);
		}

		/// <summary>
		/// The current module alias
		/// </summary>
		public int ModuleAlias
		{
			get
			{
				return _aliasModuleId;
			}
			set
			{
				IsModuleConnected();
				NoahException.TryThrowNoahException(!IsModuleAliasValid(value), NoahErrorDefInt.ncErrInvalidParameter);
				_aliasModuleId = value;
			}
		}
		
		/// <summary>
		/// Sets the connected module
		/// </summary>
		/// <param name="moduleID"></param>
		private void SetConnectedModule(int moduleID)
		{
			_connectedModule = GetModule(moduleID);
		}
		
		/// <summary>
		/// Gets the connected module ID
		/// </summary>
		/// <returns></returns>
		private int GetConnectedModuleId()
		{
			return _connectedModuleId;
		}
		
		/// <summary>
		/// Gets an object of the given module.
		/// </summary>
		/// <param name = "moduleId">ID of the module, which should be returned.</param>
		/// <returns></returns>
		private Module GetModule(int moduleId)
		{
			return Global.GlobalObjects.Modules.Get(moduleId, false);
		}
		
		/// <summary>
		/// An indexed list of module categories, which exist.
		/// </summary>
		public ModuleCategories ModuleCategories
		{
			get
			{
				IsModuleConnected();
				return Global.GlobalObjects.ModuleCategories;
			}
		}
		
		/// <summary>
		/// A list of all modules in the service aka company.
		/// </summary>
		public Modules Modules
		{
			get
			{
				IsModuleConnected();
				return Global.GlobalObjects.Modules;
			}
		}
		
		/// <summary>
		/// An indexed list of all action converters defined in ADC.
		/// </summary>
		public ActionConverters ActionConverters
		{
			get
			{
				IsModuleConnected();
				return Global.GlobalObjects.ActionConverters;
			}
		}
		
		/// <summary>
		/// Put the Patient information (UserGroupData and Session)
		/// into database
		/// </summary>
		/// <param name="identification">HIS-ID of the patient</param>
		public void PutInfoByPatientID(string identification)
		{
		}

		
		/// <summary>
		/// Delete the Patient information (UserGroupData and Session)
		/// into database
		/// </summary>
		/// <param name="identification">HIS-ID of the patient</param>
		public void DeleteInfoByPatientID(string identification)
		{
		}

		/// <summary>
		/// Opens a Noah screen you should use it if you are unbound
		/// please note that a RaiseEvent DeviceLinkScreenDataChanged is only called when something is really changed
		/// (the return value just indicates an error, false means a general Noah/Icare error) 
		/// </summary>
		/// <returns></returns>
		public bool StartNoahGUI()
		{
			IsModuleConnected();
			return Global.Root.NoahClientInstance.StartNoahGUI(Global.Root.InstanceId);
		}

		/// <summary>
		/// Conversion
		/// </summary>
		private SwitchPatientRes ToModuleSwitchAPIPatientRes(Privevex.Noah.ClientIF.SwitchPatientRes res)
		{
			switch (res)
			{
				case Privevex.Noah.ClientIF.SwitchPatientRes.Success:
					return SwitchPatientRes.Ok;
				case Privevex.Noah.ClientIF.SwitchPatientRes.FailureUserLockedPatient:
					return SwitchPatientRes.LockedByAnotherUser;
				case Privevex.Noah.ClientIF.SwitchPatientRes.FailureModuleLockedPatient:
					return SwitchPatientRes.ModuleRefuseSwitch;
				case Privevex.Noah.ClientIF.SwitchPatientRes.FailureConfidentalPatient:
					return SwitchPatientRes.ModulesNotAllowedToSwitchPatient;
				case Privevex.Noah.ClientIF.SwitchPatientRes.AlreadyLockedByCurrentUserSameModule:
					return SwitchPatientRes.AlreadyLockedByCurrentUserSameModule;
				default:
					return SwitchPatientRes.NoPatientReturned;
			}
		}

		/// <summary>
		/// Switching to the patient given with the parameter patientInfo
		/// 
		/// </summary>
		/// <param name="patientInfo">0 element = Service aka company
		///							  = 1   element = Room
		///                           = 2 element = PID also called patient Id
		/// </param>
		/// <param name="patientId">da id of the patient</param>
		/// <returns>true= switching successful</returns>
		public bool SetPatientByInfo(int[] patientInfo, out int patientId)
		{
			int lockedbyuserid;

			// This overload reports true for OK only. AlreadyLockedByCurrentUserSameModule still
			// sets the current patient in the overload it calls, yet gives false here.
			return SwitchPatientRes.Ok == SetPatientByInfo(patientInfo, out patientId, out lockedbyuserid);
		}

		/// <summary>
		/// Switching to the patient given with the parameter patientInfo
		/// 
		/// </summary>
		/// <param name="patientInfo">0 element = Service aka company
		///							  = 1   element = Room
		///                           = 2 element = PID also called patient Id
		/// </param>
		/// <param name="patientId">da id of the patient</param>
		/// <returns>true= switching successful</returns>
		public SwitchPatientRes SetPatientByInfo(int[] patientInfo, out int patientId, out int lockedbyuserid)
		{
			IsModuleConnected();

			NCRCode code;

			// patientInfo needs at least three elements: [0] service, [1] room, [2] PID. A shorter
			// array throws IndexOutOfRangeException before the client is called, and a null array
			// throws NullReferenceException. The NCRCode is not read here; only the switch result
			// is used.
			SwitchPatientRes res = ToModuleSwitchAPIPatientRes(NCClientManager.ConnectedModule
				.SetPatientByInfo(patientInfo[0], patientInfo[1], patientInfo[2], out code, out patientId, out lockedbyuserid));

		    // Only OK and AlreadyLockedByCurrentUserSameModule make the switched-to patient
		    // current. Any other result, such as a lock by another user, replaces it with
		    // Patient(-1) instead of keeping the previous patient.
		    CurrentPatient = res == SwitchPatientRes.Ok || res == SwitchPatientRes.AlreadyLockedByCurrentUserSameModule
		        ? new Patient(patientId)
		        : new Patient(-1);

            return res;
		}

		/// <summary>
		/// Get the patientId, if the patient must be admitted the patientId can be >= 0
		/// also but not necessary.
		/// </summary>
		/// <param name="patientInfo">Patient indentification ; PID if this ident is known. ScanNumber must
		///no longer be really known, it will be valid and completely anonymized if filled with the complete ScanNr</param>
		/// <param name="patientIds">the found patient IDs (only one id is found since the IDs are unique!)</param>
		/// <returns></returns>
		public bool GetPatientIDsByInfo(object patientInfo, out int[] patientIds)
		{
			IsModuleConnected();

			NCRCode code;
			patientIds = NCClientManager.ConnectedModule.GetPatientIDsByInfo(patientInfo, out code);

			// True only for NCR_OK. patientIds is assigned whatever the code is, so on failure it
			// holds whatever the client returned.
			return NCRCode.NCR_OK == code;
		}

		/// <summary>
		/// Get the patientId, if the patient must be admitted the patientId can be >= 0
		/// also but not necessary.
		/// </summary>
		/// <param name="patientInfo">Patient indentification ; PID if this ident is known. ScanNumber must
		///no longer be really known, it will be valid and completely anonymized if filled with the complete ScanNr</param>
		/// <param name="patientIds">the found patient IDs</param>
		/// <returns></returns>
		public void GetPatientIDsByInfo(string patientInfo, out int[] patientIds)
		{
			IsModuleConnected();

			NCRCode code;
			// The NCRCode is dropped, so this overload gives no success signal. Callers can judge
			// the outcome only from patientIds.
			patientIds = NCClientManager.ConnectedModule.GetPatientIDsByInfo(patientInfo, out code);
		}

		/// <summary>
		/// Convert ClientIF to NoahDataObject
		/// </summary>
		private NoahDataObjects.PatientSetup[] ToNoahDataObjectsPatientSetup(Privevex.Noah.ClientIF.PatientSetup[] NCPatientSetup)
		{
			// A null input gives null, not an empty array. An empty input gives an empty array.
			if (null == NCPatientSetup)
				return null;

			// The result has the same length and order as the input, one wrapper per entry. For
			// example, 3 client entries give 3 NoahDataObjects.PatientSetup at indices 0 to 2.
			var ret = new NoahDataObjects.PatientSetup[NCPatientSetup.Length];
			for (var i = 0; i < NCPatientSetup.Length; i++)
			{
				ret[i] = new NoahDataObjects.PatientSetup { ID = NCPatientSetup[i].ID, CreateDate = NCPatientSetup[i].CreateDate, PatientId = NCPatientSetup[i].PatientId, ModuleId = NCPatientSetup[i].ModuleId, Setup = NCPatientSetup[i].Setup };
			}

			return ret;
		}

		/// <summary>
		/// Will NO LONGER work.
		///
		/// Get all patients, for the current service aka company. The patient list from the "former" Help/Patientenliste
		/// </summary>
		[Obsolete]
		public NoahDataObjects.PatientSetup[] GetPatientsSetup()
		{
			// Passing null means this always returns null, matching the obsolete notice.
			return ToNoahDataObjectsPatientSetup(null);
		}

		/// <summary>
		/// Will NO LONGER work.
		///
		/// Get the patients for all companies
		/// </summary>
		[Obsolete]
		public NoahDataObjects.PatientSetup[] GetPatientSetupForCompanyModules()
		{
			return ToNoahDataObjectsPatientSetup(null);
		}

		/// <summary>
		/// Conversion to the ModuleAPI object
		/// </summary>
		private PatientSetup[] ToModuleAPIPatientSetup(Privevex.Noah.ClientIF.PatientSetup[] NCPatientSetup)
		{
			if (null == NCPatientSetup)
				return null;

			// This is the same element-wise wrap as above, but into the ModuleAPI PatientSetup
			// type. Null in gives null out, and n entries in give n out.
			var ret = new PatientSetup[NCPatientSetup.Length];
			for (var i = 0; i < NCPatientSetup.Length; i++)
			{
				ret[i] = new PatientSetup(NCPatientSetup[i]);
			}

			return ret;
		}

		/// <summary>
		/// Get all patients, for the current service aka company. The patient list from the "former" Help/Patientenliste
		/// </summary>
		public PatientSetup[] GetPatientsSetupEx()
		{
			return ToModuleAPIPatientSetup(null);
		}

		/// <summary>
		/// Get the patients for all companies
		/// </summary>
		public PatientSetup[] GetPatientSetupForCompanyModulesEx()
		{
			return ToModuleAPIPatientSetup(null);
		}

		/// <summary>
		/// This is valid for call thru IMC interface only
		/// </summary>
		/// <returns></returns>
		public bool IsNoahAlive()
		{
			try
			{
				return _connectHasBeenCalled && Global.Root.NoahClientInstance.IsServerConnected(Global.Root.InstanceId);
			}
			catch (Exception e)
			{
				log.InfoFormat("IsNoahAlive: {0}", e.Message);
				return false;
			}
		}

		/// <summary>
		/// Get a list of all valid Manufacturer-Setup-KeyNames
		/// keynames are used as keys for the  Set/GetManufacturerSetup
		/// </summary>
		/// <param name="ManufacturerID"></param>
		/// <returns></returns>
		public string[] GetManufacturerSetupKeys(int ManufacturerID)
		{
			IsModuleConnected();
			return Global.Root.NoahClientInstance.GetManufacturerSetupKeys(Global.Root.InstanceId, ManufacturerID);
		}

		/// <summary>
		/// Convert NoahClientIfManufacturerSetup to ModuleAPI setup
		/// </summary>
		private ManufacturerSetup[] ConvertToModuleManufacturerSetup(IManufacturerSetup[] SetupNC)
		{
			return SetupNC == null ? null : Array.ConvertAll(SetupNC, s => new ManufacturerSetup(s.ManufacturerID, s.Key, s.Data));
		}

		/// <summary>
		/// gets the manufacturer setup data /keys in the Keys array
		/// if keys array is empty the program will ask for ALL keys
		/// </summary>
		/// <param name="ManufacturerID"></param>
		/// <param name="Keys"></param>
		/// <returns></returns>
		public ManufacturerSetup[] GetManufacturerSetup(int ManufacturerID, string[] Keys)
		{
			IsModuleConnected();
			return ConvertToModuleManufacturerSetup(Global.Root.NoahClientInstance.GetManufacturerSetup(Global.Root.InstanceId, ManufacturerID, Keys));
		}

		/// <summary>
		/// Convert ModuleAPI setup to NoahClientManufacturerSetup
		/// </summary>
		private IManufacturerSetup[] ConvertToNoahClientManufacturerSetup(ManufacturerSetup[] Setup)
		{
			return Setup == null ? null : Array.ConvertAll(Setup, s => (IManufacturerSetup)new ManufacturerSetupData { ManufacturerID = s.ManufacturerID, Key = s.Key, Data = s.Data });
		}

		/// <summary>
		/// Puts the manufacturer setup (need more info)
		/// </summary>
		/// <param name="SetupData"></param>
		public void PutManufacturerSetup(ManufacturerSetup[] SetupData)
		{
			IsModuleConnected();
			Global.Root.NoahClientInstance.PutManufacturerSetup(Global.Root.InstanceId, ConvertToNoahClientManufacturerSetup(SetupData));
		}

		/// <summary>
		/// Deletes the specified key
		/// </summary>
		/// <param name="ManufacturerID"></param>
		/// <param name="Key"></param>
		public void DeleteManufacturerSetup(int ManufacturerID, string Key)
		{
			IsModuleConnected();
			Global.Root.NoahClientInstance.DeleteManufacturerSetup(Global.Root.InstanceId, ManufacturerID, Key);
		}
		/// <summary>
		/// Puts the validation files, necessary for changing the UserAccessRights key-volume
		/// </summary>
		/// <param name="path"></param>
		public void PutValidationFiles(string path)
		{
			IsModuleConnected();
			Global.Root.NoahClientInstance.PutValidationFiles(Global.Root.InstanceId, path);
		}

		/// <summary>
		/// Get list of running modules.
		/// </summary>
		/// <returns></returns>
		public int[] GetRunningMdules()
		{
			IsModuleConnected();
			return Global.Root.NoahClientInstance.GetRunningModules(Global.Root.InstanceId).Select(m => m.ModuleID).ToArray();
		}

		/// <summary>
		/// Get list of company names for remote host.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<string> GetNamesForRemoteHost()
		{
			IsModuleConnected();
			return Global.Root.NoahClientInstance.GetNamesForRemoteHost(Global.Root.InstanceId);
		}

		/// <summary>
		/// Disposes the module API class
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}
		
		/// <summary>
		/// Disposes the module API class
		/// </summary>
		/// <param name="disposing">If true, the function was called from Dispose.</param>
		private void Dispose(bool disposing)
		{
			if (_disposed)
				return;
			if (disposing)
			{
				// A module that switches patient without disconnecting keeps its connection.
				if (!_switchPatientWithoutDisconnect)
					Disconnect();
				_theEventDispatcher.Dispose();
			}
			_disposed = true;
		}

		/// <summary>
		/// The client's event: what it changes is read again, and the module's subscribers get it.
		/// </summary>
		internal bool HandleRequest(INCEventArgs args)
		{
			switch (args.EventType)
			{
				case NCEventType.PatientChanged:
				case NCEventType.PatientUpdated:
				case NCEventType.PatientDeleted:
				case NCEventType.SessionAdded:
				case NCEventType.SessionDeleted:
				case NCEventType.ActionAdded:
				case NCEventType.ActionUpdated:
				case NCEventType.ActionDeleted:
					_currentPatient = null;
					break;
				case NCEventType.UserChanged:
				case NCEventType.UserUpdated:
					_currentUser = null;
					break;
				case NCEventType.ModuleAdded:
				case NCEventType.ModuleRemoved:
				case NCEventType.ModuleUpdated:
					Global.GlobalObjects.FlushCollections();
					break;
				case NCEventType.nceLoadUnboundActionList:
				case NCEventType.nceAddUnboundAction:
				case NCEventType.nceChangedUnboundAction:
				case NCEventType.nceDeletedUnboundAction:
					Module.GetInstance()?.FlushUnboundActions();
					break;
			}
			_theEventDispatcher.AddEvent(args);
			return true;
		}

		/// <summary>
		/// Checks whether the class has already been disposed
		/// </summary>
		private void IsDisposed()
		{
			if (_disposed)
				throw new ObjectDisposedException(GetType().Name);
		}
		
		/// <summary>
		/// Checks whether a module is connected
		/// </summary>
		private void IsModuleConnected()
		{
			IsDisposed();
			if (!_connectHasBeenCalled || NCClientManager.ConnectedModule == null)
				throw new NoahException(NoahErrorDefInt.ncErrNotConnected);
		}
	}
}
