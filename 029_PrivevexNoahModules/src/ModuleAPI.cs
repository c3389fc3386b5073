using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IMCLauncher;
using Privevex.Noah.ClientIF;
using Privevex.Noah.DataInterfaces;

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

		private static void LoadConfigFile()
		{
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
        {
        }
		
		/// <summary>
		/// Initialize
		/// </summary>
		private void Initialize(int moduleId, ICallbackHandler callback)
		{
		}
		
		/// <summary>
		/// Convert from main NOAH error code to module API class
		/// </summary>
		private ConnectRes ConvertFromNCRCodeToConnectRes(NCRCode code)
		{
			return default(ConnectRes);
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
			return null;
		}

		/// <summary>
		/// Gets an action within the current patient's session.
		/// </summary>
		/// <param name="actionId">ID of the action.</param>
		/// <returns>An action object.</returns>
		private Action GetActionFromCurrentPatient(int actionId)
		{
			return null;
		}

		/// <summary>
		/// Gets an action that was launched alongside the currently 
		/// loaded Module - if possible.
		/// </summary>
		/// <param name="actionId"></param>
		/// <returns></returns>
		private Action GetLaunchAction(int? actionId)
		{
			return null;
		}

		/// <summary>
		/// Gets the ID of the UnboundAction launched alongside the currently loaded Module.
		/// </summary>
		/// <param name="actionId"></param>
		/// <returns></returns>
		private UnboundAction GetLaunchUnboundAction(int? actionId)
		{
			return null;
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
		}
		
		/// <summary>
		/// Connects to the Noah Client
		/// </summary>
		/// <param name="moduleId">ID of the module to connect</param>
		/// <param name="callback">Callback object</param>
		/// <param name="ConnectAsPrintHandler">Connect as print handler (which will receive the print events)</param>
		public void Connect(int moduleId,ICallbackHandler callback, bool ConnectAsPrintHandler)
		{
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
			return default(ConnectRes);
		}

		/// <summary>
		/// Gets the launch information. Can be called before the connection.
		/// </summary>
		/// <returns>Info about how this Module was launched. Can be done before the connection.</returns>
		public LaunchInfo GetLaunchInfo()
		{
			return null;
		}

		private UnboundActionManager _unboundActionManager;

		/// <summary>
		/// Disconnect.
		/// </summary>
		public void Disconnect()
		{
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
		}

		/// <summary>
		/// Gets a list of all unbound Actions (Instructions) launched on the given date.
		/// </summary>
		/// <returns>An array collection of unbound Actions</returns>
		public ReadOnlyCollection<UnboundAction> UnboundActions(DateTime startDate, DateTime endDate)
		{
			return null;
		}

		/// <summary>
		/// An indexed list of all UnboundActions which have been launched on the current day in no specific order.
		/// </summary>
		public UnboundActions UnboundActionCollection
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Initiates the close operation of the current module and launches the desired module with the specified action (IMC-Guix)
		/// </summary>
		/// <param name="module">A module from the Modules enumerable which was provided by UnBound or ADC.</param>
		/// <param name="unboundAction">A specific UnboundAction recorded by UnBound or ADC</param>
		public void CloseAndLaunchWithUnboundAction(Module module, UnboundAction unboundAction)
		{
		}

		/// <summary>
		/// Launches a Module with the help of IMClauncher.dll or using the legacy launcher
		/// </summary>
		/// <param name="actionId">Action</param>
		/// <param name="unBound">UnboundAction</param>
		/// <param name="module">Module to launch</param>
		private static void LaunchModule(int? actionId, string unBound, Module module)
		{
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
		}

		/// <summary>
		/// Initiates the close operation of the current module and launches the desired module with the specified UnboundAction (IMC-Guix)
		/// </summary>
		/// <param name="module">A module from the Modules enumerable which was provided by UnBound or ADC.</param>
		/// <param name="action">A specific action UnboundAction recorded by UnBound or ADC</param>
		public void LaunchWithUnboundAction(Module module, UnboundAction action)
		{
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
				return null;
			}
		}

		/// <summary>
		/// A list of all Actions in the current patient. Does NOT include UnboundActions.
		/// </summary>
		public ReadOnlyCollection<Action> ActionCollection
		{
			get
			{
				return null;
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
				return null;
			}
			private set { }
		}

		/// <summary>
		/// Current Session information.
		/// </summary>
		public Session CurrentSession
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Current User information.
		/// </summary>
		public User CurrentUser
		{
			get
			{
				return null;
			}
			private set { }
		}

		/// <summary>
		/// True if the connected module has access rights to others users actions/media.
		/// </summary>
		public bool EditOldActionsAllowed
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// True if eTONA is installed.
		/// </summary>
		public bool eTONAInstalled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The languageId of the current patient or the default language if no patient is loaded.
		/// </summary>
		public int LanguageId
		{
			get
			{
				return 0;
			}
		}

        /// <summary>
        /// The RegionId of the current patient or the default region if no patient is loaded.
        /// </summary>
        public int RegionId
        {
            get
            {
                return 0;
            }
        }

		/// <summary>
		/// The current active Manufact
		/// </summary>
		public Manufacturer Manufacturer
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The list of all manufacturers.
		/// </summary>
		public Manufacturers Manufacturers
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Checks the validity
		/// </summary>
		/// <param name="requestedAliasId"></param>
		/// <returns></returns>
		bool IsModuleAliasValid(int requestedAliasId)
		{
			return true;
		}

		/// <summary>
		/// The current module alias
		/// </summary>
		public int ModuleAlias
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}
		
		/// <summary>
		/// Sets the connected module
		/// </summary>
		/// <param name="moduleID"></param>
		private void SetConnectedModule(int moduleID)
		{
		}
		
		/// <summary>
		/// Gets the connected module ID
		/// </summary>
		/// <returns></returns>
		private int GetConnectedModuleId()
		{
			return 0;
		}
		
		/// <summary>
		/// Gets an object of the given module.
		/// </summary>
		/// <param name = "moduleId">ID of the module, which should be returned.</param>
		/// <returns></returns>
		private Module GetModule(int moduleId)
		{
			return null;
		}
		
		/// <summary>
		/// An indexed list of module categories, which exist.
		/// </summary>
		public ModuleCategories ModuleCategories
		{
			get
			{
				return null;
			}
		}
		
		/// <summary>
		/// A list of all modules in the service aka company.
		/// </summary>
		public Modules Modules
		{
			get
			{
				return null;
			}
		}
		
		/// <summary>
		/// An indexed list of all action converters defined in ADC.
		/// </summary>
		public ActionConverters ActionConverters
		{
			get
			{
				return null;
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
			return true;
		}

		/// <summary>
		/// Conversion
		/// </summary>
		private SwitchPatientRes ToModuleSwitchAPIPatientRes(Privevex.Noah.ClientIF.SwitchPatientRes res)
		{
			return default(SwitchPatientRes);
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
			return SwitchPatientRes.OK == SetPatientByInfo(patientInfo, out patientId, out lockedbyuserid);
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
		    CurrentPatient = res == SwitchPatientRes.OK || res == SwitchPatientRes.AlreadyLockedByCurrentUserSameModule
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
				ret[i] = new NoahDataObjects.PatientSetup(NCPatientSetup[i]);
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
			return true;
		}

		/// <summary>
		/// Get a list of all valid Manufacturer-Setup-KeyNames
		/// keynames are used as keys for the  Set/GetManufacturerSetup
		/// </summary>
		/// <param name="ManufacturerID"></param>
		/// <returns></returns>
		public string[] GetManufacturerSetupKeys(int ManufacturerID)
		{
			return null;
		}

		/// <summary>
		/// Convert NoahClientIfManufacturerSetup to ModuleAPI setup
		/// </summary>
		private ManufacturerSetup[] ConvertToModuleManufacturerSetup(IManufacturerSetup[] SetupNC)
		{
			return null;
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
			return null;
		}

		/// <summary>
		/// Convert ModuleAPI setup to NoahClientManufacturerSetup
		/// </summary>
		private IManufacturerSetup[] ConvertToNoahClientManufacturerSetup(ManufacturerSetup[] Setup)
		{
			return null;
		}

		/// <summary>
		/// Puts the manufacturer setup (need more info)
		/// </summary>
		/// <param name="SetupData"></param>
		public void PutManufacturerSetup(ManufacturerSetup[] SetupData)
		{
		}

		/// <summary>
		/// Deletes the specified key
		/// </summary>
		/// <param name="ManufacturerID"></param>
		/// <param name="Key"></param>
		public void DeleteManufacturerSetup(int ManufacturerID, string Key)
		{
		}
		/// <summary>
		/// Puts the validation files, necessary for changing the UserAccessRights key-volume
		/// </summary>
		/// <param name="path"></param>
		public void PutValidationFiles(string path)
		{
		}

		/// <summary>
		/// Get list of running modules.
		/// </summary>
		/// <returns></returns>
		public int[] GetRunningMdules()
		{
			return null;
		}

		/// <summary>
		/// Get list of company names for remote host.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<string> GetNamesForRemoteHost()
		{
			return null;
		}

		/// <summary>
		/// Disposes the module API class
		/// </summary>
		public void Dispose()
		{
		}
		
		/// <summary>
		/// Disposes the module API class
		/// </summary>
		/// <param name="disposing">If true, the function was called from Dispose.</param>
		private void Dispose(bool disposing)
		{
		}

		internal bool HandleRequest(INCEventArgs args)
		{
			return true;
		}

		/// <summary>
		/// Checks whether the class has already been disposed
		/// </summary>
		private void IsDisposed()
		{
		}
		
		/// <summary>
		/// Checks whether a module is connected
		/// </summary>
		private void IsModuleConnected()
		{
		}
	}
}
