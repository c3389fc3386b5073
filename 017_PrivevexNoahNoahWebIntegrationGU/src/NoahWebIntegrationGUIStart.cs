/*
 * Exposes a local-only WCF web endpoint through which a caller can look up patients by name,
 * select a patient by back-end id and start the GUI through a NoahAPI client.
 * NoahWSIGUIStartManager or NoahWelvoliaExtension creates NoahWSIGUIStartHost, which reads the
 * endpoint address from a config file and opens a WebServiceHost over the singleton
 * NoahWSIGUIStart. Every service call first checks the caller's address. It then takes one shared
 * lock, connects the shared NoahAPI client if none exists, and arms a two-minute one-shot timer.
 * When that timer fires, the client is disconnected and dropped, so the next call reconnects.
 * Failures are logged and turned into default-valued result objects instead of faults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Web;
using System.Diagnostics;
using Privevex.Noah.NoahAPI;
using System.IO;
using System.Reflection;
using System.Configuration;
using log4net;
using log4net.Config;
using log4net.Util;
using System.ServiceProcess;
using System.Net;
using System.ServiceModel.Channels;
using System.Timers;
using NoahDataInterfaces;
using static log4net.l;

namespace Privevex.Noah.NoahWebIntegrationGUIStart
{
    //**********************************************************************
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class NoahWSIGUIStart : INoahWSIGUIStart, IDisposable
    {
        /*/////////////////////////////////////////////////////////////////////////////////*/
        //Methods
        /**************************************************************************/
        public PatientsBespid GetPatientByFirstLastName(string firstname, string lastname)
        {
            // Returned unchanged on any failure, so a refused, unconnected or failed call yields
            // an object with Firstname, Lastname and Bespids all null rather than a fault.
            PatientsBespid _PatientsBespid = new PatientsBespid();
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("NoahWSIGUIStart.GetPatientByFirstLastName: Enter");
                }
                // Non-local callers are refused by throwing into the catch below, so the caller
                // still gets the empty result and the refusal shows only in the error log.
                if (!GetIpAdd())
                    throw new Exception("Outside calls to this service is not allowed");

                // The lock serialises all use of _NoahClient with the other operations and with
                // the idle timer's Disconnect, which runs on another thread and sets _NoahClient
                // to null.
                lock (Locker)
                {
                    // Connects on first use or after an idle disconnect; when this returns false
                    // the result fields stay unset.
                    if (GetNoahClientConnection())
                    {                       
                        // Names are echoed only inside the connected branch; if the NoahAPI lookup
                        // below throws, they stay set while Bespids stays null.
                        _PatientsBespid.Firstname = firstname;
                        _PatientsBespid.Lastname = lastname;
                        _PatientsBespid.Bespids = _NoahClient.GetPatientByFirstLastName(firstname, lastname);
                    }                    
                }
            }
            catch (Exception excp)
            {
                log.ErrorFormat("NoahWSIGUIStart.GetPatientByFirstLastName: Exception caught: {0}", excp);
            }
            return _PatientsBespid;
        }
        /**************************************************************************/
        public Patient SetPatientByBESPID(string bespid)
        {
            // The default Patient (ID 0, no back-end id) is what the caller gets when the call is
            // refused, cannot connect or throws.
            Patient _Patient = new Patient();
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("NoahWSIGUIStart.SetPatientByBESPID: Enter");
                }
                if (!GetIpAdd())
                    throw new Exception("Outside calls to this service is not allowed");

                lock (Locker)
                {
                    if (GetNoahClientConnection())
                    {
                        // The value from SetPatientByInfo goes into ID unchanged;
                        // SetPatientByBESPIDAandStartsGUI treats -1 from it as no patient
                        // selected, while this method just passes such a value back.
                        var id = _NoahClient.SetPatientByInfo(bespid);
                        _Patient = new Patient() { BackEndSystemPatientId = bespid, ID = id };
                    }
                }

            }
            catch (Exception excp)
            {
                log.ErrorFormat("NoahWSIGUIStart.SetPatientByBESPID: Exception caught: {0}", excp);
            }
            return _Patient;
        }
        /**************************************************************************/
        public Patient SetPatientByBESPIDAandStartsGUI(string bespid)
        {
            // Same flow as SetPatientByBESPID, plus starting the GUI once a patient was selected.
            Patient _Patient = new Patient();
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("NoahWSIGUIStart.SetPatientByBESPIDAandStartsGUI: Enter");
                }
                if (!GetIpAdd())
                    throw new Exception("Outside calls to this service is not allowed");

                lock (Locker)
                {
                    if (GetNoahClientConnection())
                    {
                        var id = _NoahClient.SetPatientByInfo(bespid);
                        _Patient = new Patient() { BackEndSystemPatientId = bespid, ID = id };
                        // Example: SetPatientByInfo returning 42 leads to StartsGUI and a Patient
                        // with ID 42; returning -1 skips the GUI and the caller sees ID -1.
                        if (id != -1)
                        {
                            // The boolean from StartsGUI is not kept here, so this response does
                            // not show whether the GUI started; the StartsGUI operation of this
                            // service does report it.
                            _NoahClient.StartsGUI();
                        }

                    }
                }

            }
            catch (Exception excp)
            {
                log.ErrorFormat("NoahWSIGUIStart.SetPatientByBESPIDAandStartsGUI: Exception caught: {0}", excp);
            }
            return _Patient;
        }
        /**************************************************************************/
        public StartResult StartsGUI()
        {
            // IsStarted stays false when the call is refused, the connection fails or an exception
            // is thrown.
            StartResult _StartResult = new StartResult();
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("NoahWSIGUIStart.StartsGUI: Enter");
                }
                if (!GetIpAdd())
                    throw new Exception("Outside calls to this service is not allowed");

                lock (Locker)
                {
                    if (GetNoahClientConnection())
                    {
                        _StartResult.IsStarted = _NoahClient.StartsGUI();
                    }
                }

            }
            catch (Exception excp)
            {
                log.ErrorFormat("Privevex.Noah.NoahWebIntegrationGUIStart::NoahWSIGUIStart.StartsGUI: {0}", excp);
            }
            return _StartResult;
        }

        //**************************************************************************/
        private bool GetIpAdd()
        {
            bool _IsLocalHost = false;
            // Reads the client address WCF records for the incoming message;
            // OperationContext.Current is only set while a service operation runs, so this must be
            // called from inside one.
            RemoteEndpointMessageProperty remoteep = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            if (remoteep != null)
            {
                if (remoteep.Address == "::1" || remoteep.Address == "127.0.0.1" || remoteep.Address == GetLocalIPV6())
                    _IsLocalHost = true;
                return _IsLocalHost;
            }
            else
            {
                // Without the endpoint property, the caller is treated as remote.
                return _IsLocalHost;
            }

        }        
        //**************************************************************************/
        private string GetLocalIPV6()
        {
            string _LocalIPV6 = string.Empty;
            // Only the first address of the local host entry is considered; any further addresses,
            // IPv6 or not, are ignored.
            IPAddress[] _IPV6Addresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            // When the first address is IPv4, only the loopback literals can match in GetIpAdd.
            if (_IPV6Addresses[0].AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                _LocalIPV6 = _IPV6Addresses[0].ToString();
            return _LocalIPV6;

        }
        //**************************************************************************/
        private void Disconnect()
        {
            // Monitor locks are re-entrant, so this also works when Dispose already holds Locker;
            // from the timer thread it waits for any running service call to finish before
            // disconnecting.
            lock (Locker)
            {
                try
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("NoahWSIGUIStart.Disconnect: ");
                    }
                    // Callers must ensure _NoahClient is not null; Dispose checks this before
                    // calling.
                    _NoahClient.Disconnect();

                    return;
                }
                catch (Exception excp)
                {
                    log.ErrorFormat("NoahWSIGUIStart.Disconnect: {0}", excp);
                    // Errors are logged and rethrown to the caller, but the finally block still
                    // clears the client.
                    throw;
                }
                finally
                {
                    // Clearing the reference in every case makes GetNoahClientConnection build and
                    // connect a new client on the next call, even if disconnecting failed.
                    _NoahClient = null;
                }
            }
        }
        //**************************************************************************/
        private bool GetNoahClientConnection()
        {
            // Starts as true; only the catch block turns it false.
            bool _IsConnected = true;
            lock (Locker)
            {
                try
                {
                    // A null client means first use, an idle disconnect or a failed earlier
                    // attempt; in each case a fresh NoahAPI instance is created and connected.
                    if (_NoahClient == null)
                    {
                        _NoahClient = new NoahAPI.NoahAPI();
                        // Connect errors, a cancelled login included, jump to the catch before the
                        // timer exists, hence the null check on _Timer there.
                        _NoahClient.NoahExtensionConnect(null, null, null);

                        // 120000 ms = 2 minutes; once it elapses, the client is disconnected.
                        int _Timeout = 120000; // default 2 minutes
                        _Timer = new System.Timers.Timer(_Timeout);
                        // One-shot: the timer fires once and is started again only by a later call
                        // reaching the else branch below.
                        _Timer.AutoReset = false;
                        // Without a SynchronizingObject the handler runs on a thread-pool thread,
                        // not the WCF request thread, which is why Disconnect takes Locker.
                        _Timer.Elapsed += _Timer_Elapsed;
                        _Timer.Start();

                        if (_NoahClient == null)
                        {
                            throw new InvalidOperationException("Failed connect to NoahClient");
                        }
                    }
                    else
                    {
                        // Existing client: the timer created with it is started again, with its
                        // interval and handler unchanged.
                        _Timer.Start();
                    }
                    
                }
                catch (Exception excp)
                {
                    NoahUserLoginException LoginException = excp as NoahUserLoginException;
                    // A cancelled login is logged at debug level only when debug logging is on;
                    // otherwise it falls through to the error log like any other failure.
                    if (LoginException != null && log.IsDebugEnabled && LoginException.NoahError == NoahExceptionEx.NoahErrorCode.LoginCancelled)
                    {
                        log.Debug("GetNoahClientConnection.NoahExtensionConnect: Login cancelled");
                    }
                    else
                    {
                        log.Error("NoahAPIConnection.GetNoahClientConnection: ", excp);
                    }
                    // Resets all connection state so the next call retries from scratch.
                    _NoahClient = null;
                    _IsConnected = false;
                    if (_Timer != null)
                    {
                        _Timer.Stop();
                    }
                    _Timer = null;
                }
            }
            // False tells the operations to skip the NoahAPI call and return their default result.
            return _IsConnected;
        }
        //**************************************************************************/
        private void _Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("NoahWSIGUIStart._Timer_Elapsed: ");
            }
            _Timer.Stop();
            // Disconnect waits on Locker, so a service call in progress delays the idle disconnect
            // rather than losing its client mid-call.
            Disconnect();
        }

        /*/////////////////////////////////////////////////////////////////////////////////*/
        //IDisposable
        //*****************************************************************************/
        public void Dispose()
        {
            // Holding Locker makes the null check and Disconnect one step against the idle timer,
            // which could otherwise clear the client in between.
            lock (Locker)
            {
                if (_NoahClient != null)
                {
                    Disconnect();
                }
            }
        }
        /*/////////////////////////////////////////////////////////////////////////////////*/
        //Data members
        private NoahAPI.NoahAPI _NoahClient = null;
        /// <summary>
        /// Shared by all operations, the connection logic, Disconnect and Dispose; with
        /// InstanceContextMode.Single there is one instance, so one lock covers all callers.
        /// </summary>
        private object Locker = new object();
        /// <summary>
        /// Idle-disconnect timer, created with each new client and stopped and cleared when
        /// connecting fails.
        /// </summary>
        private System.Timers.Timer _Timer = null;


        ////////////////////////////////////////////////////////////////
    }
    /*/////////////////////////////////////////////////////////////////////////////////*/
    [ServiceContract()]
    public interface INoahWSIGUIStart
    {
        /// <summary>
        /// WrappedRequest means the POST body is one JSON object whose members are named after the
        /// parameters, e.g. {"firstname":"A","lastname":"B"}; the response is JSON.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "patient/firstlastname", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [OperationContract()]
        PatientsBespid GetPatientByFirstLastName(string firstname, string lastname);

        /// <summary>
        /// A GET on noah4/patient(123) binds "123" to bespid; no ResponseFormat is given, so the
        /// WebGet default applies.
        /// </summary>
        [WebGet(UriTemplate = "noah4/patient({bespid})")]
        [OperationContract()]
        Patient SetPatientByBESPID(string bespid);

        /// <summary>
        /// Same binding on noah4/bespid(...), but this one also starts the GUI when a patient is
        /// found.
        /// </summary>
        [WebGet(UriTemplate = "noah4/bespid({bespid})")]
        [OperationContract()]
        Patient SetPatientByBESPIDAandStartsGUI(string bespid);

        /// <summary>
        /// Plain GET on noah4 with a JSON response.
        /// </summary>
        [WebGet(UriTemplate = "noah4", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract()]
        StartResult StartsGUI();
    }
    /*/////////////////////////////////////////////////////////////////////////////////*/
    public class StartResult
    {
        /// <summary>
        /// False unless StartsGUI on the NoahAPI client reported true.
        /// </summary>
        public bool IsStarted { get; set; }
    }
    /*/////////////////////////////////////////////////////////////////////////////////*/
    public class Patient
    {
        /// <summary>
        /// 0 when nothing ran; otherwise the id from SetPatientByInfo, which may be -1.
        /// </summary>
        public int ID { get; set; }
        public string BackEndSystemPatientId { get; set; }
    }
    /*/////////////////////////////////////////////////////////////////////////////////*/
    public class PatientsBespid
    {
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        /// <summary>
        /// Back-end ids matching the names; null when the lookup never ran or threw.
        /// </summary>
        public string[] Bespids { get; set; }
    }



    /*/////////////////////////////////////////////////////////////////////////////////*/
    public class NoahWSIGUIStartHost : ServiceBase
    {
        /*/////////////////////////////////////////////////////////////////////////////////*/
        //Methods
        /// <summary>
        /// Opens the NoahWebServiceHost.
        /// </summary>
        /**************************************************************************/
        public void Open()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Privevex.Noah.NoahWebIntegrationGUIStart::Open: Enter ");
            }
            // Calls the ServiceBase start hook directly, so the endpoint opens inside the current
            // process without the Windows service control manager.
            OnStart(null);
        }
        /**************************************************************************/
        protected override void OnStart(string[] args)
        {
            try
            {
                List<Uri> _url_list = new List<Uri>();

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("NoahWSIGUIStartHost.OnStart: ");
                }

                // Null when there is no config file or no endpoint named
                // NoahWebIntegrationGUIStart.
                Uri _url = GetServicePort();
                if (_url != null)
                {
                    _url_list.Add(_url);
                    // WebServiceHost sets up the REST-style endpoint for the contract's WebGet and
                    // WebInvoke attributes at this base address.
                    serviceHost = new WebServiceHost(typeof(NoahWSIGUIStart), _url_list.ToArray());
                }
                serviceHost.Open();
            }
            catch (Exception excp)
            {
                // Start failures go to the Windows Application log and to log4net and are not
                // rethrown, so Open returns normally even when the endpoint did not open.
                WriteEventToWindowsLog("NoahWebIntegrationGUIStart", "OnStart Exception: " + excp?.ToString());
                log.ErrorFormat("Privevex.Noah.NoahWebIntegrationGUIStart::OnStart Exception: {0}", excp);

            }
        }
        /**************************************************************************/
        protected override void OnStop()
        {
            try
            {
                // Close errors are only logged, so the manager's Stop and Dispose complete
                // regardless.
                serviceHost.Close();
            }
            catch (Exception excp)
            {
                log.ErrorFormat("Privevex.Noah.NoahWebIntegrationGUIStart::OnStop Exception: {0}", excp);
            }
        }
        /**************************************************************************/
        public void Close()
        {
            // Mirror of Open: runs the stop hook directly, outside the service control manager.
            OnStop();
        }
        /**************************************************************************/
        private Uri GetServicePort()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Privevex.Noah.NoahWebIntegrationGUIStart::GetServicePort: Enter");
            }

            WriteEventToWindowsLog("NoahWebIntegrationGUIStart", "Getting Service port");

            Uri _Uri = null;

            // File name of the assembly plus .config; e.g. an assembly at a\b\X.dll gives
            // X.dll.config.
            string _CurrentAssemblyFilename = System.IO.Path.GetFileName(System.Reflection.Assembly.GetExecutingAssembly().Location + ".config");
            // Shared location: <CommonApplicationData>\PRIVEVEX\Noah\ConfigFiles\X.dll.config,
            // built with the platform's directory separator.
            string _Filename = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                string.Format("PRIVEVEX{0}Noah{0}ConfigFiles{0}{1}", System.IO.Path.DirectorySeparatorChar, System.IO.Path.GetFileName(_CurrentAssemblyFilename)));

            FileInfo fileInfo = new FileInfo(_Filename);
            // as for the log settings: the shared copy first, else the one beside the assembly
            if (!fileInfo.Exists)
            {
                fileInfo = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location + ".config");
            }

            if (fileInfo.Exists)
            {
                ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
                configMap.ExeConfigFilename = fileInfo.FullName;
                // Opens the chosen file as an exe configuration, independent of the process's own
                // config file.
                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);

                ServicesSection services = config.GetSection("system.serviceModel/services") as ServicesSection;
                // All services and endpoints are scanned; if several endpoints carry the name, the
                // last one found wins.
                foreach (ServiceElement servicelement in services.Services)
                {
                    foreach (ServiceEndpointElement endpointElement in servicelement.Endpoints)
                    {
                        if (endpointElement.Name == "NoahWebIntegrationGUIStart")
                        {
                            // The endpoint's address becomes the host's base address.
                            _Uri = endpointElement.Address;
                            WriteEventToWindowsLog("NoahWebIntegrationGUIStart", string.Format("Address: {0}", endpointElement.Address));
                        }
                    }
                }
            }
            else
            {
                // Reports the shared path even though the fallback beside the assembly was also
                // tried.
                WriteEventToWindowsLog("NoahWebIntegrationGUIStart", string.Format("Config file was not found: {0}", _Filename));
            }

            return _Uri;
        }
        /**************************************************************************/
        public void WriteEventToWindowsLog(string strMyApp, string strEvent)
        {
            // Each call checks for the event source and registers it under the Application log if
            // missing, before writing.
            if (!EventLog.SourceExists(strMyApp))
            {
                // Create the source, if it does not already exist.
                EventLog.CreateEventSource(strMyApp, "Application");
            }

            // Create an EventLog instance and assign its source.
            EventLog myLog = new EventLog();
            myLog.Source = strMyApp;
            // All entries, including OnStart errors, are written with the Information type.
            myLog.WriteEntry(strEvent, EventLogEntryType.Information);

        }


        /*/////////////////////////////////////////////////////////////////////////////////*/
        //Data
        private WebServiceHost serviceHost = null;
    }
    /*/////////////////////////////////////////////////////////////////////////////////*/
    public class NoahWSIGUIStartManager : MarshalByRefObject, INoahExtension, IDisposable
    {
        /*//////////////////////////////////////////////////////////////////////////////////*/
        //Data members
        NoahWSIGUIStartHost _Host = null;
        //*********************************************************************************/
        /*//////////////////////////////////////////////////////////////////////////////////*/
        //CTOR
        //*********************************************************************************/

        static NoahWSIGUIStartManager()
        {
            // Stores the process id as the global log4net property ProcessID, available to every
            // logger in this process.
            log4net.GlobalContext.Properties["ProcessID"] = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            // Same lookup as GetServicePort: the shared ConfigFiles copy first, else the file
            // beside the assembly.
            var config = System.Reflection.Assembly.GetExecutingAssembly().Location + ".config";
            var logConfigFile = new FileInfo(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                string.Format("PRIVEVEX{0}Noah{0}ConfigFiles{0}{1}", System.IO.Path.DirectorySeparatorChar, System.IO.Path.GetFileName(config))));

            if (!logConfigFile.Exists)
            {
                logConfigFile = new FileInfo(config);
            }
            if (logConfigFile.Exists)
            {
                // ConfigureAndWatch reloads the log settings when the file changes; if neither
                // file exists, log4net is left unconfigured here.
                XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), logConfigFile);
            }
            // The static constructor runs once, before any instance member, so the logger exists
            // before Start or Stop use it.
            log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            log.InfoFormat("------------------------------------------------------------------------------------");
        }
        /*/////////////////////////////////////////////////////////////////////////////////*/
        //INoahExtension		
        //*********************************************************************************/
        public void Start()
        {
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("NoahWSIGUIStartManager.NoahWSIGUIStartManager: Enter");
                }
                // Anything thrown here is logged and not rethrown to the extension's caller.
                StartWebSerice();

            }
            catch (Exception excp)
            {
                log4net.l.log.ErrorFormat("NoahWSIGUIStartManager.Start: Exception caught: {0}", excp);
            }
        }
        //*********************************************************************************/
        public void Stop()
        {
            // Stop closes the web endpoint through Dispose.
            Dispose();
        }

        //*********************************************************************************/
        public void StartWebSerice()
        {
            // Creates the host and opens its endpoint in this process.
            _Host = new NoahWSIGUIStartHost();
            _Host.Open();
        }

        // Called when object is created to keep it alive.
        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting lifetime of this object never expires.
            return null;
        }
        //*********************************************************************************/
        public void StopWebSerice()
        {
            // Requires a prior StartWebSerice, which sets _Host.
            _Host.Close();
            _Host = null;
        }
        /***************************************************************/
        public void Dispose()
        {
            // Disposing closes the web host and drops the reference.
            StopWebSerice();
        }

        /// <summary>
        /// Shared by all instances; assigned once in the static constructor.
        /// </summary>
        static readonly ILog log;
    }
    //=====================================================================================
    /*/////////////////////////////////////////////////////////////////////////////////*/
    public class NoahWelvoliaExtension : MarshalByRefObject
    {
        /// <summary>
        /// Host for the same endpoint, opened here without the logging setup that
        /// NoahWSIGUIStartManager does.
        /// </summary>
        NoahWSIGUIStartHost _Host = null;
        //*********************************************************************************/
        public void StartWebSerice()
        {
            _Host = new NoahWSIGUIStartHost();
            _Host.Open();
        }

        // Called when object is created to keep it alive.
        //********************************************************************/
        public override object InitializeLifetimeService()
        {
            // As in NoahWSIGUIStartManager, a null lease keeps this object alive indefinitely.
            return null;
        }
        //*********************************************************************************/
        public void StopWebSerice()
        {
            // Requires a prior StartWebSerice, which sets _Host.
            _Host.Close();
            _Host = null;
        }
    }
    /*/////////////////////////////////////////////////////////////////////////////////*/
}
