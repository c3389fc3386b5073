/*
 * Hosts the integration web services inside a Windows service and relays their calls to
 * subscribers of this class. Open stores the two settings objects and calls OnStart, which builds
 * an http base address from the configured machine id or name and a port. It then adds one WCF
 * endpoint per configured binding, adds WSDL and metadata exchange publishing, hooks the web
 * object's events to private forwarding handlers, and opens the host. When patient record transfer
 * is enabled, a second host is built the same way for the transfer object with streamed transfer.
 * Each forwarding handler raises the matching public event, or returns false, null or -1 when
 * nobody subscribed. The remaining public methods open a fresh database layer object per call to
 * read or write PATIENT inbox rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceProcess;
using System.Xml;
using log4net;
using NOAHBSIntegServerDBCore;

namespace NoahWebIntegration
{
    /// <remarks>
    ///     The Noah_BServer service allows the remote data source to send patient data using WCF.
    /// </remarks>
    public class NOAHBSIntegHost : ServiceBase
    {
        /// <summary>
        /// Each delegate below is the signature of one public event of this host; the private
        /// handlers further down have matching signatures so they can be attached to the web
        /// service objects' events and forward each call outward.
        /// </summary>
        public delegate string delBesQuery(string businesssystemuser, string data);

        public delegate void delHaltTransmitter(bool bHalt);

        public delegate bool delCancelJob(string jobid);

        public delegate bool delResendJob(string jobid);

        public delegate JobStatus[] delStatusJob(string jobid);

        public delegate void PatientDataReceived(object obj, PatientDataReceivedArg e);

        public delegate int PatientRecordReceived(object obj, PatientRecordTransferArg e);

        public delegate byte[] PatientRecordTransfer(object obj, PatientRecordTransferArg e);

        /// <summary>
        /// One static logger is shared by all instances; most detail is written only when debug
        /// logging is enabled.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(NOAHBSIntegHost));

        /// <summary>
        /// Created in both constructors and handed to a ServiceHost as its singleton instance, so
        /// every request on every endpoint of the main host is served by this one object, whose
        /// events this class relays.
        /// </summary>
        private NOAHBSWeb _noahBsWeb;

        /// <summary>
        /// Singleton instance for the patient record transfer host; its two events are hooked only
        /// when that host is opened.
        /// </summary>
        private NoahPatientRecordTransfer _noahPatientRecordTransfer;

        /// <summary>
        /// Set only by the parameterless constructor; if its construction throws, the error is
        /// logged and the field stays null, so the service can still start.
        /// </summary>
        private NOAHBSIntegMain _noahBSIntegMain;

        private readonly string _DefaultAddress;

        /// <summary>
        /// Filled by OnStart and read again by OpenPatientRecordTransferWebHost, which is only
        /// called after OnStart has set it.
        /// </summary>
        private string BaseAddressMachine;

        private ConfigurationSettings _settings;

        /// <summary>
        /// Main host, used only when settings list at least one service endpoint; OnStop closes it
        /// when it is not null.
        /// </summary>
        private ServiceHost serviceHost;

        private ServiceHost patientRecordTransferHost;

        /// <summary>
        /// Fallback host used when no service endpoints are configured or no settings were given.
        /// </summary>
        private NoahServiceHost noahServiceHost;

        private PatientRecordTransferSettings _patientRecordTransferSettings;

        private IContainer components;

        /// <summary>
        /// Builds only the two service objects and the address format; it does not call
        /// InitializeComponent, so components stays null and Dispose(bool) has nothing of its own
        /// to release.
        /// </summary>
        public NOAHBSIntegHost(NoahWebIntegrationManager mgr)
        {
            _noahBsWeb = new NOAHBSWeb();
            _noahPatientRecordTransfer = new NoahPatientRecordTransfer();
            _DefaultAddress = "http://{0}:{1}/noahbsinteg";
        }
        public NOAHBSIntegHost()
        {
            _noahBsWeb = new NOAHBSWeb();
            _noahPatientRecordTransfer = new NoahPatientRecordTransfer();
            _DefaultAddress = "http://{0}:{1}/noahbsinteg";
            // Sets ServiceName and creates the components container released by Dispose(bool).
            InitializeComponent();

            try
            {
                // A failure here is logged and swallowed, so construction of the host always
                // completes.
                _noahBSIntegMain = new NOAHBSIntegMain();
            }
            catch (Exception exp)
            {
                log.ErrorFormat("NOAHBSIntegHost() Error:{0}\r\nStacktrace:{1}",
                    exp.Message, exp.StackTrace);
            }
        }

        /// <summary>
        ///     Deconstructor, provides a action to make sure the service can wants to quit.
        /// </summary>

        ~NOAHBSIntegHost()
        {
            // With false, InternalDispose does nothing, because all its work sits in the disposing
            // branch.
            InternalDispose(false);
        }

        /// <summary>

        ///     Deconstructor, provides a action to make sure the service can wants to quit.

        /// </summary>

        public new void Dispose()
        {
            // Declared with new, so it runs only when called through a NOAHBSIntegHost reference;
            // a call through IDisposable or a base class reference goes straight to the base
            // Dispose and skips the event unhooking.
            InternalDispose(true);

            // The base Dispose in turn calls the Dispose(bool) override below, which releases
            // components.
            base.Dispose();
        }

        /// <summary>

        ///     Method for disposing once the service shuts down, then to prevent memory overflow

        /// </summary>

        private void InternalDispose(bool disposing)
        {
            // Detaches the six handlers attached in OnStart so the web object no longer holds
            // references back to this host.
            if (disposing)
            {
                _noahBSIntegMain = null;

                var patientRecordTransfer = _noahPatientRecordTransfer;

                if (_noahBsWeb != null)
                {
                    _noahBsWeb.PatientDataImported -= _noahBsWeb_PatientDataImported;

                    _noahBsWeb.doBesQuery -= _noahBsWeb_doBesQuery;

                    _noahBsWeb.doHaltTransmitter -= _noahBsWeb_doHaltTransmitter;

                    _noahBsWeb.doCancelJob -= _noahBsWeb_doCancelJob;

                    _noahBsWeb.doResendJob -= NoahBsWebOnDoResendJob;

                    _noahBsWeb.doStatusJob -= NoahBsWebOnDoStatusJob;

                }

                // Cleanup has run, so the finalizer is not needed for this instance.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// The public events are raised only by the private forwarding handlers, when the hosted
        /// web objects raise their own events.
        /// </summary>
        public event delBesQuery doBesQuery;

        public event delHaltTransmitter doHaltTransmitter;

        public event delCancelJob doCancelJob;

        public event delResendJob doResendJob;

        public event delStatusJob doStatusJob;

        public event PatientDataReceived PatientDataImported;

        public event PatientRecordReceived aPatientRecordReceived;

        public event PatientRecordTransfer aPatientRecordTranfered;

        /// <summary>
        /// Lets the host run outside the Service Control Manager: settings must be stored before
        /// OnStart reads them. patientRecordTransferSettings must not be null, since OnStart reads
        /// its enable flag after opening the main host.
        /// </summary>
        public void Open(ConfigurationSettings settings, PatientRecordTransferSettings patientRecordTransferSettings)
        {
            _settings = settings;

            _patientRecordTransferSettings = patientRecordTransferSettings;

            OnStart(null);
        }

        /// <summary> Called when the service starts.</summary>
        /// <param name="args">Parameters given to the service.</param>
        protected override void OnStart(string[] args)
        {
            try
            {
                // Stays empty on the fallback path, so NoahServiceHost receives no base addresses
                // from here.
                var uris = new List<Uri>();

                string baseAddress;

                var format = _DefaultAddress;

                // A configured service id replaces the machine name in every generated address;
                // only a null id falls back to Environment.MachineName.
                BaseAddressMachine = _settings != null ? _settings.NoahWebServiceId : null;

                if (BaseAddressMachine == null)
                    BaseAddressMachine = Environment.MachineName;

                // Explicit endpoints require settings with a non-empty ServiceEndpoints list;
                // anything else takes the NoahServiceHost path below.
                if (_settings != null && _settings.ServiceEndpoints != null && _settings.ServiceEndpoints.Count > 0)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat(
                            "_settings != null && _settings.ServiceEndpoints != null && _settings.ServiceEndpoints.Count > 0 [{0} endpoints]",
                            _settings.ServiceEndpoints.Count);
                    }

                    baseAddress = string.Format(format, BaseAddressMachine, _settings.NoahWebServicePort);


                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Generated base uri[{0}]", baseAddress);
                    }

                    uris.Add(new Uri(baseAddress));

                    serviceHost = new ServiceHost(_noahBsWeb, uris.ToArray());

                    // Host-level timeouts come from the settings, separate from the per-binding
                    // timeouts set in GetEndpointObj.
                    serviceHost.CloseTimeout = _settings.CloseTimeout;

                    serviceHost.OpenTimeout = _settings.OpenTimeout;

                    // One endpoint is added per binding configuration entry of each configured
                    // endpoint; entries whose binding type yields no endpoint are skipped.
                    foreach (var endpoints in _settings.ServiceEndpoints)
                    {
                        foreach (var bindingCfg in endpoints.BindingConfiguration)
                        {
                            var endpointSrv = GetEndpointObj(endpoints, endpoints.Binding, bindingCfg);

                            if (endpointSrv != null && endpointSrv.Binding != null)
                            {
                                // Only the binding is taken from the object GetEndpointObj
                                // returns; the listening address is rebuilt from the base format,
                                // with the endpoint's Address in the port slot.
                                baseAddress = string.Format(format, BaseAddressMachine, endpoints.Address);

                                // The contract is fixed to this interface here, whatever Contract
                                // value the configuration named for the ContractDescription.
                                var serviceType = typeof(INoahBusinessIntegrationWebInterface);

                                if (log.IsDebugEnabled)
                                {
                                    log.DebugFormat("AddServiceEndpoint Binding[{0}] Uri[{1}] Type[{2}]",
                                        endpointSrv.Binding, baseAddress, serviceType);
                                }

                                serviceHost.AddServiceEndpoint(serviceType, endpointSrv.Binding, baseAddress);
                            }
                        }
                    }
                    
                    // An existing metadata behavior is reused when the description already has
                    // one; otherwise a new one is created.
                    var smb = serviceHost.Description.Behaviors.Find<ServiceMetadataBehavior>();
                    
                    if (smb == null)
                        smb = new ServiceMetadataBehavior();
                    
                    // Publishes WSDL over HTTP GET at the http base address added above.
                    smb.HttpGetEnabled = true;

                    UsePolicy15(smb);

                    serviceHost.Description.Behaviors.Add(smb);

                    serviceHost.AddServiceEndpoint(
                        "IMetadataExchange",
                        System.ServiceModel.Description.MetadataExchangeBindings.CreateMexHttpBinding(),
                        "mex");



                    log.Debug("Added mex endpoints");
                    
                    // Handlers are attached before Open so that no request can reach the web
                    // object before its events are relayed.
                    _noahBsWeb.PatientDataImported += _noahBsWeb_PatientDataImported;

                    _noahBsWeb.doBesQuery += _noahBsWeb_doBesQuery;

                    _noahBsWeb.doHaltTransmitter += _noahBsWeb_doHaltTransmitter;

                    _noahBsWeb.doCancelJob += _noahBsWeb_doCancelJob;

                    _noahBsWeb.doResendJob += NoahBsWebOnDoResendJob;

                    _noahBsWeb.doStatusJob += NoahBsWebOnDoStatusJob;

                    // Failure to open propagates to the catch below, which logs and rethrows.
                    serviceHost.Open();
                }
                else
                {
                    // Same singleton object as the main path, but the host type builds its own
                    // endpoints; its actual base addresses are logged after it opens.
                    noahServiceHost = new NoahServiceHost(_noahBsWeb, uris.ToArray());

                    _noahBsWeb.PatientDataImported += _noahBsWeb_PatientDataImported;

                    _noahBsWeb.doBesQuery += _noahBsWeb_doBesQuery;

                    _noahBsWeb.doHaltTransmitter += _noahBsWeb_doHaltTransmitter;

                    _noahBsWeb.doCancelJob += _noahBsWeb_doCancelJob;

                    _noahBsWeb.doResendJob += NoahBsWebOnDoResendJob;

                    _noahBsWeb.doStatusJob += NoahBsWebOnDoStatusJob;

                    noahServiceHost.Open();

                    if (log.IsDebugEnabled && noahServiceHost != null)
                    {
                        foreach (var host in noahServiceHost.BaseAddresses)
                        {
                            log.DebugFormat("Base Address [{0}]", host.AbsoluteUri);
                        }
                    }
                }
                // The transfer host opens only after the main host opened, so a failure in the
                // main host means it is never started.
                if (_patientRecordTransferSettings.EnablePatientRecordTransfer)
                {
                    OpenPatientRecordTransferWebHost();
                }
            }
            catch (Exception exp)
            {
                // Rethrowing lets Open's caller, or the Service Control Manager, see the failure;
                // if only the transfer host fails, the main host is already open.
                log.ErrorFormat("CreateService() Error:{0}", exp);
                throw;
            }
        }

        /// <summary>
        /// Mirrors the main explicit-endpoint path for the transfer object, using the transfer
        /// settings' port, timeouts and endpoints, and has no fallback host when no endpoints are
        /// listed.
        /// </summary>
        private void OpenPatientRecordTransferWebHost()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Opening Patient Record Transfer Host");
            }
            var uris = new List<Uri>();

            string baseAddress;

            var format = _DefaultAddress;

            baseAddress = string.Format(format, BaseAddressMachine, _patientRecordTransferSettings.NoahPatientRecordTransferWebServicePort);

            log.InfoFormat("Generated Base Address for patient record transfer host[{0}]",
                baseAddress);

            uris.Add(new Uri(baseAddress));

            patientRecordTransferHost = new ServiceHost(_noahPatientRecordTransfer, uris.ToArray());

            patientRecordTransferHost.CloseTimeout = _patientRecordTransferSettings.CloseTimeout;

            patientRecordTransferHost.OpenTimeout = _patientRecordTransferSettings.OpenTimeout;

            foreach (var endpoints in _patientRecordTransferSettings.ServiceEndpoints)
            {
                foreach (var bindingCfg in endpoints.BindingConfiguration)
                {
                    // Streamed mode is passed here, but GetEndpointObj applies it only to
                    // BasicHttpBinding; other binding types ignore it.
                    var endpointSrv = GetEndpointObj(endpoints, endpoints.Binding, bindingCfg, TransferMode.Streamed);

                    if (endpointSrv != null && endpointSrv.Binding != null)
                    {
                        baseAddress = string.Format(format, BaseAddressMachine, endpoints.Address);

                        var serviceType = typeof(INoahBusinessPatientRecordTransferInteface);

                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("AddServiceEndpoint Binding[{0}] Uri[{1}] Type[{2}]", endpointSrv.Binding,
                                baseAddress, serviceType);
                        }

                        patientRecordTransferHost.AddServiceEndpoint(serviceType, endpointSrv.Binding, baseAddress);
                    }
                }
            }
            var smb = patientRecordTransferHost.Description.Behaviors.Find<ServiceMetadataBehavior>();

            if (smb == null)
                smb = new ServiceMetadataBehavior();

            smb.HttpGetEnabled = true;

            UsePolicy15(smb);

            patientRecordTransferHost.Description.Behaviors.Add(smb);

            patientRecordTransferHost.AddServiceEndpoint(
                "IMetadataExchange",
                System.ServiceModel.Description.MetadataExchangeBindings.CreateMexHttpBinding(),
                "mex");

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Completed AddEndpoint mex");
            }

            // Hooked before Open so incoming record uploads and downloads reach the forwarding
            // handlers from the first request.
            _noahPatientRecordTransfer.delPatientRecordRecived += _noahPatientRecordTransfer_PatientRecordRecived;

            _noahPatientRecordTransfer.delPatientRecordTransfer += _noahPatientRecordTransfer_PatientRecordTranfered;

            patientRecordTransferHost.Open();


        }

        /// <summary>
        /// Mono's WCF has no PolicyVersion setting (the call cannot be compiled there); its metadata keeps
        /// the default policy version.
        /// </summary>
        private static void UsePolicy15(ServiceMetadataBehavior smb)
        {
            // Only MissingMethodException is absorbed, which is thrown when SetPolicy15 is
            // compiled on a runtime lacking the PolicyVersion member; metadata is still published
            // with the default policy version.
            try
            {
                SetPolicy15(smb);
            }
            catch (MissingMethodException)
            {
            }
        }

        /// <summary>
        /// NoInlining keeps the PolicyVersion reference in its own method, so a missing member
        /// fails at the call inside UsePolicy15's try block rather than when UsePolicy15 itself is
        /// compiled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SetPolicy15(ServiceMetadataBehavior smb)
        {
            // Exports metadata policy assertions in WS-Policy 1.5 form.
            smb.MetadataExporter.PolicyVersion = PolicyVersion.Policy15;
        }

        /// <summary> Creates the service endpoint for the configured binding type.</summary>
        /// <param name="configEndPoints">The endpoint configuration to use.</param>
        /// <param name="binding">The binding type to use.</param>
        /// <param name="cfgbinding">The configured binding settings</param>
        /// <param name="transferMode">The transfer mode used by the basic http binding.</param>

        private ServiceEndpoint GetEndpointObj(ConfigurationSettingsEndPoint configEndPoints, BindingTypes binding, ConfigurationSettingsBinding cfgbinding, TransferMode transferMode = TransferMode.Buffered)
        {
            ServiceEndpoint endpoint = null;

            // The address format uses Environment.MachineName, not the configured service id;
            // callers use only the Binding of the result, so this address does not decide where
            // the host listens.
            var siteFormat = "http://{0}:10002/{1}";

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("GetEndpointObj Machinename[{0}] address[{1}]", Environment.MachineName,
                    configEndPoints.Address);
            }

            var endpointAddress = new EndpointAddress(new Uri(string.Format(siteFormat, Environment.MachineName, configEndPoints.Address)));

            // Each supported case returns its endpoint at once; only the context bindings and
            // unknown values reach the debug log and the final return.
            switch (binding)
            {
                case BindingTypes.BasicHttpBinding:

                    // The only binding given the transfer mode and all five reader quotas; the
                    // other bindings set only MaxStringContentLength, leaving their other quotas
                    // at WCF defaults.
                    var bHttpsEndpoint = new ServiceEndpoint(
                        new ContractDescription(configEndPoints.Contract.ToString()),
                        new BasicHttpBinding
                        {
                            AllowCookies = cfgbinding.UseCookies,

                            BypassProxyOnLocal = cfgbinding.BypassProxyOnLocal,

                            CloseTimeout = cfgbinding.CloseTimeout,

                            MaxBufferPoolSize = cfgbinding.MaxBufferPoolSize,

                            MaxReceivedMessageSize = cfgbinding.MaxReceivedMessageSize,

                            MaxBufferSize = cfgbinding.MaxBufferSize,

                            SendTimeout = cfgbinding.SendTimeout,

                            ReceiveTimeout = cfgbinding.ReceiveTimeout,

                            OpenTimeout = cfgbinding.OpenTimeout,

                            TransferMode = transferMode,

                            ReaderQuotas = new XmlDictionaryReaderQuotas
                            {
                                MaxStringContentLength = cfgbinding.MaxStringContentLenght,

                                MaxArrayLength = cfgbinding.MaxArrayLenght,

                                MaxBytesPerRead = cfgbinding.MaxBytePerRead,

                                MaxDepth = cfgbinding.MaxDepth,

                                MaxNameTableCharCount = cfgbinding.MaxtableCharCount
                            },

                            HostNameComparisonMode = cfgbinding.HostNameComparisonMode,

                            MessageEncoding = cfgbinding.MessageEncoding

                        }, endpointAddress);

                    endpoint = bHttpsEndpoint;
                    return bHttpsEndpoint;

                // The context bindings are built apart: Mono's WCF has neither, so there they give no
                // endpoint.
                case BindingTypes.BasicHttpContextBinding:
                case BindingTypes.WSHttpContextBinding:
                    try
                    {
                        // If a context binding type cannot be loaded on this runtime, the
                        // TypeLoadException surfaces at this call because GetContextEndpointObj is
                        // not inlined, and the binding yields a null endpoint that the callers
                        // skip.
                        endpoint = GetContextEndpointObj(configEndPoints, binding, cfgbinding, endpointAddress);
                    }
                    catch (TypeLoadException)
                    {
                        endpoint = null;
                    }
                    break;

                // WSHttpBinding has no MaxBufferSize or TransferMode settings, so those
                // configuration values are not applied.
                case BindingTypes.WSHttpBinding:
                    ServiceEndpoint wsHttpEndpoint = new ServiceEndpoint(
                        new ContractDescription(configEndPoints.Contract.ToString()),
                        new WSHttpBinding
                        {
                            AllowCookies = cfgbinding.UseCookies,

                            BypassProxyOnLocal = cfgbinding.BypassProxyOnLocal,

                            CloseTimeout = cfgbinding.CloseTimeout,

                            MaxBufferPoolSize = cfgbinding.MaxBufferPoolSize,

                            MaxReceivedMessageSize = cfgbinding.MaxReceivedMessageSize,

                            SendTimeout = cfgbinding.SendTimeout,

                            ReceiveTimeout = cfgbinding.ReceiveTimeout,

                            OpenTimeout = cfgbinding.OpenTimeout,

                            ReaderQuotas = new XmlDictionaryReaderQuotas
                            {
                                MaxStringContentLength = cfgbinding.MaxStringContentLenght
                            },

                            HostNameComparisonMode = cfgbinding.HostNameComparisonMode,

                            MessageEncoding = cfgbinding.MessageEncoding

                        }, endpointAddress);

                    endpoint = wsHttpEndpoint;
                    return wsHttpEndpoint;

                // Built like the WS binding but without AllowCookies.
                case BindingTypes.WSDualHttpBinding:

                    var wsDualHttpEndpoint = new ServiceEndpoint(
                        new ContractDescription(configEndPoints.Contract.ToString()),
                        new WSDualHttpBinding
                        {
                            BypassProxyOnLocal = cfgbinding.BypassProxyOnLocal,

                            CloseTimeout = cfgbinding.CloseTimeout,

                            MaxBufferPoolSize = cfgbinding.MaxBufferPoolSize,

                            MaxReceivedMessageSize = cfgbinding.MaxReceivedMessageSize,

                            SendTimeout = cfgbinding.SendTimeout,

                            ReceiveTimeout = cfgbinding.ReceiveTimeout,

                            OpenTimeout = cfgbinding.OpenTimeout,

                            ReaderQuotas = new XmlDictionaryReaderQuotas
                            {
                                MaxStringContentLength = cfgbinding.MaxStringContentLenght
                            },

                            HostNameComparisonMode = cfgbinding.HostNameComparisonMode,

                            MessageEncoding = cfgbinding.MessageEncoding

                        }, endpointAddress);

                    endpoint = wsDualHttpEndpoint;
                    return wsDualHttpEndpoint;

                // TCP binding takes the size, timeout and host name settings but no cookie, proxy
                // or message encoding settings.
                case BindingTypes.NetTcpBinding:

                    ServiceEndpoint netEndpoint = new ServiceEndpoint(
                        new ContractDescription(configEndPoints.Contract.ToString()),
                        new NetTcpBinding
                        {
                            CloseTimeout = cfgbinding.CloseTimeout,

                            MaxBufferPoolSize = cfgbinding.MaxBufferPoolSize,

                            MaxReceivedMessageSize = cfgbinding.MaxReceivedMessageSize,

                            MaxBufferSize = cfgbinding.MaxBufferSize,

                            SendTimeout = cfgbinding.SendTimeout,

                            ReceiveTimeout = cfgbinding.ReceiveTimeout,

                            OpenTimeout = cfgbinding.OpenTimeout,

                            ReaderQuotas = new XmlDictionaryReaderQuotas
                            {
                                MaxStringContentLength = cfgbinding.MaxStringContentLenght
                            },

                            HostNameComparisonMode = cfgbinding.HostNameComparisonMode
                        }, endpointAddress);

                    endpoint = netEndpoint;
                    return netEndpoint;

                case BindingTypes.WS2007HttpBinding:

                    ServiceEndpoint ws2007HttpEndpoint = new ServiceEndpoint(
                        new ContractDescription(configEndPoints.Contract.ToString()),
                        new WS2007HttpBinding
                        {
                            AllowCookies = cfgbinding.UseCookies,

                            BypassProxyOnLocal = cfgbinding.BypassProxyOnLocal,

                            CloseTimeout = cfgbinding.CloseTimeout,

                            MaxBufferPoolSize = cfgbinding.MaxBufferPoolSize,

                            MaxReceivedMessageSize = cfgbinding.MaxReceivedMessageSize,

                            SendTimeout = cfgbinding.SendTimeout,

                            ReceiveTimeout = cfgbinding.ReceiveTimeout,

                            OpenTimeout = cfgbinding.OpenTimeout,

                            ReaderQuotas = new XmlDictionaryReaderQuotas
                            {
                                MaxStringContentLength = cfgbinding.MaxStringContentLenght
                            },

                            HostNameComparisonMode = cfgbinding.HostNameComparisonMode,

                            MessageEncoding = cfgbinding.MessageEncoding

                        }, endpointAddress);

                    endpoint = ws2007HttpEndpoint;

                    return ws2007HttpEndpoint;

                default:
                    // An unrecognised binding type gives null, which both callers skip when adding
                    // endpoints.
                    endpoint = null;

                    break;
            }
            if (log.IsDebugEnabled)
            {
                // Logs False when no endpoint was created and an empty value otherwise.
                log.DebugFormat("Created binding[{0}] Created[{1}]", binding, endpoint == null ? "False" : "");
            }
            return endpoint;
        }

        /// <summary>
        /// Kept separate and not inlined so that loading the context binding types happens only
        /// when this method is compiled, inside the caller's try block; any binding value other
        /// than the two context types returns null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static ServiceEndpoint GetContextEndpointObj(ConfigurationSettingsEndPoint configEndPoints, BindingTypes binding, ConfigurationSettingsBinding cfgbinding, EndpointAddress endpointAddress)
        {
            ServiceEndpoint endpoint = null;

            switch (binding)
            {
                case BindingTypes.BasicHttpContextBinding:
                    ServiceEndpoint bHttpsContextEndpoint = new ServiceEndpoint(
                        new ContractDescription(configEndPoints.Contract.ToString()),
                        new BasicHttpContextBinding
                        {
                            AllowCookies = cfgbinding.UseCookies,

                            BypassProxyOnLocal = cfgbinding.BypassProxyOnLocal,

                            CloseTimeout = cfgbinding.CloseTimeout,

                            MaxBufferPoolSize = cfgbinding.MaxBufferPoolSize,

                            MaxReceivedMessageSize = cfgbinding.MaxReceivedMessageSize,

                            MaxBufferSize = cfgbinding.MaxBufferSize,

                            SendTimeout = cfgbinding.SendTimeout,

                            ReceiveTimeout = cfgbinding.ReceiveTimeout,

                            OpenTimeout = cfgbinding.OpenTimeout,

                            ReaderQuotas = new XmlDictionaryReaderQuotas
                            {
                                MaxStringContentLength = cfgbinding.MaxStringContentLenght
                            },

                            HostNameComparisonMode = cfgbinding.HostNameComparisonMode,

                            MessageEncoding = cfgbinding.MessageEncoding

                        }, endpointAddress);

                    endpoint = bHttpsContextEndpoint;
                    return bHttpsContextEndpoint;

                case BindingTypes.WSHttpContextBinding:

                    ServiceEndpoint wsHttpContextEndpoint = new ServiceEndpoint(
                        new ContractDescription(configEndPoints.Contract.ToString()),
                        new WSHttpContextBinding
                        {
                            AllowCookies = cfgbinding.UseCookies,

                            BypassProxyOnLocal = cfgbinding.BypassProxyOnLocal,

                            CloseTimeout = cfgbinding.CloseTimeout,

                            MaxBufferPoolSize = cfgbinding.MaxBufferPoolSize,

                            MaxReceivedMessageSize = cfgbinding.MaxReceivedMessageSize,

                            SendTimeout = cfgbinding.SendTimeout,

                            ReceiveTimeout = cfgbinding.ReceiveTimeout,

                            OpenTimeout = cfgbinding.OpenTimeout,

                            ReaderQuotas = new XmlDictionaryReaderQuotas
                            {
                                MaxStringContentLength = cfgbinding.MaxStringContentLenght
                            },

                            HostNameComparisonMode = cfgbinding.HostNameComparisonMode,

                            MessageEncoding = cfgbinding.MessageEncoding

                        }, endpointAddress);

                    endpoint = wsHttpContextEndpoint;
                    return wsHttpContextEndpoint;

            }
            return endpoint;
        }

        /// <summary> Creates the http security settings for the given security mode.</summary>

        /// <param name="mode">The enum to be used to configure the security mode.</param>

        /// <param name="cfgBinding">The configured binding settings</param>

        private WSHttpSecurity GetSecurityMode(ModeEnum mode, ConfigurationSettingsBinding cfgBinding)

        {
            // Maps each ModeEnum value to the SecurityMode of the same name; any other value gets
            // None.
            WSHttpSecurity wws;
            switch (mode)
            {
                case ModeEnum.Message:
                    wws = new WSHttpSecurity();
                    wws.Mode = SecurityMode.Message;
                    break;
                case ModeEnum.None:
                    wws = new WSHttpSecurity();
                    wws.Mode = SecurityMode.None;
                    break;
                case ModeEnum.Transport:
                    wws = new WSHttpSecurity();
                    wws.Mode = SecurityMode.Transport;
                    break;
                case ModeEnum.TransportWithMessageCredential:
                    wws = new WSHttpSecurity();
                    wws.Mode = SecurityMode.TransportWithMessageCredential;
                    break;

                default:
                    wws = new WSHttpSecurity();
                    wws.Mode = SecurityMode.None;
                    break;
            }
            return wws;
        }

        /// <summary>
        /// Relays a patient data import from the web object to subscribers of PatientDataImported;
        /// with no subscriber the notification is dropped.
        /// </summary>
        private void _noahBsWeb_PatientDataImported(object obj, PatientDataReceivedArg e)
        {
            if (PatientDataImported != null)
            {
                PatientDataImported(obj, e);
            }
        }

        /// <summary>
        /// Returns false when nobody subscribed; with several subscribers, only the last one's
        /// return value is passed back, as for every value-returning handler below.
        /// </summary>
        private bool _noahBsWeb_doCancelJob(string jobid)
        {
            if (doCancelJob != null)
            {
                return doCancelJob(jobid);
            }
            return false;
        }

        /// <summary>
        /// With no subscriber the halt request is ignored.
        /// </summary>
        private void _noahBsWeb_doHaltTransmitter(bool bHalt)
        {
            if (doHaltTransmitter != null)
            {
                doHaltTransmitter(bHalt);
            }
        }

        /// <summary>
        /// No subscriber means no status array: the caller receives null.
        /// </summary>
        private JobStatus[] NoahBsWebOnDoStatusJob(string jobid)
        {
            if (doStatusJob != null)
            {
                return doStatusJob(jobid);
            }
            return null;
        }

        /// <summary>
        /// Reports false to the web object when no subscriber handles the resend.
        /// </summary>
        private bool NoahBsWebOnDoResendJob(string jobid)
        {
            if (doResendJob != null)
            {
                return doResendJob(jobid);
            }
            return false;
        }

        /// <summary>
        /// Returns the subscriber's answer to the query, or null when nobody subscribed.
        /// </summary>
        private string _noahBsWeb_doBesQuery(string businesssystemuser, string data)
        {
            if (doBesQuery != null)
            {
                return doBesQuery(businesssystemuser, data);
            }
            return null;
        }

        /// <summary>
        /// Supplies the bytes for a requested patient record, or null when nothing is subscribed.
        /// </summary>
        private byte[] _noahPatientRecordTransfer_PatientRecordTranfered(object obj, PatientRecordTransferArg e)
        {
            if (aPatientRecordTranfered != null)
            {
                return aPatientRecordTranfered(obj, e);
            }
            return null;
        }

        /// <summary>
        /// -1 is returned when no subscriber handles a received record, so the transfer object can
        /// tell this apart from a subscriber's result.
        /// </summary>
        private int _noahPatientRecordTransfer_PatientRecordRecived(object obj, PatientRecordTransferArg e)
        {
            if (aPatientRecordReceived != null)
            {
                return aPatientRecordReceived(obj, e);
            }
            return -1;
        }

        public void Close()

        {
            // Public entry point for stopping a host started through Open, mirroring how Open
            // calls OnStart.
            OnStop();
        }

        /// <summary>
        ///     When implemented in a derived class, executes when a Stop command is sent to the service by the Service Control Manager
        ///     (SCM). Specifies actions to take when the service stops running.
        /// </summary>
        protected override void OnStop()
        {
            // serviceHost stays null when OnStart took the NoahServiceHost path or never ran,
            // hence the check.
            if (serviceHost != null)
                serviceHost.Close();
        }

        private void CheckChangePortNumber(ref string baseAddress)
        {
            // Reads a stored preference; a null value leaves the address untouched.
            var value = NoahBSIntegServerDblayer.GetPreference(3);

            if (value != null)
            {
                string portNumber = string.Empty;

                // Each element becomes one character, so the preference's elements are
                // concatenated into the port text.
                foreach (var t in value)
                {
                    portNumber += Convert.ToChar(t).ToString();
                }

                if (portNumber != string.Empty)
                {
                    var splitArray = new[] { ':', '/' }; // split url   http://url:port/site

                    var addrParts = baseAddress.Split(splitArray);

                    addrParts[4] = portNumber;

                    baseAddress = addrParts[0] + ":" + addrParts[4] + "/" + addrParts[5];
                }
            }
        }

        public void UpdateTriggerFlag(int inboxId, bool flag)
        {
            // Each database method creates its own NoahBSIntegServerDblayer, so no database state
            // is shared across calls on this host.
            var server = new NoahBSIntegServerDblayer();

            server.UpdateTriggerFlagIFInbox(inboxId, flag);
        }

        public bool IsResolveNeeded()
        {
            var server = new NoahBSIntegServerDblayer();

            return server.IsResolveNeeded();
        }

        public int InsertIntoInbox(byte[] data)
        {
            NoahBSIntegServerDblayer noahBSInteg = new NoahBSIntegServerDblayer();

            // Stores the bytes as a PATIENT inbox entry and returns the id the database layer
            // assigns.
            int id = noahBSInteg.PutINBOXData("PATIENT", 1, "PATIENTDATA", data);
    
            return id;

        }

        /// <summary>
        /// Reads all PATIENT inbox rows and copies three of the returned arrays into lists, keeping
        /// the order in which the database layer returned them.
        /// </summary>
        public void GetPatientsToResolve(out List<string> dataList, out List<int> ids, out List<string> importTypes)
        {
            // Out parameters must be set on every path; starting at null means an array the
            // database returns as null leaves its list null rather than empty, so callers must
            // check each list.
            dataList = null; ids = null; importTypes = null;

            NoahBSIntegServerDblayer noahBSInteg = new NoahBSIntegServerDblayer();

            string inboxTypeStr = "PATIENT";

            string[] inboxTypeArr; int[] patTrackingIdUnused; DateTime[] timestamp; bool[] trigger; string[] importTypeArr; int[] idArr = null; string[] dataArr;

            noahBSInteg.GetINBOXData(inboxTypeStr, out inboxTypeArr, out patTrackingIdUnused, out timestamp, out trigger, out importTypeArr, out idArr, out dataArr);

            if (dataArr != null)
            {
                dataList = new List<string>(dataArr.Length);

                foreach (string data in dataArr)
                {
                    dataList.Add(data);
                }
            }

            if (importTypeArr != null)
            {
                importTypes = new List<string>(importTypeArr.Length);

                foreach (string import in importTypeArr)
                {
                    importTypes.Add(import);
                }
            }

            if (idArr != null)
            {
                ids = new List<int>(idArr.Length);

                foreach (int id in idArr)
                {
                    ids.Add(id);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is created only by InitializeComponent, so it is null when the
            // constructor taking a manager was used.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>

        ///     Required method for Designer support - do not modify

        ///     the contents of this method with the code editor.

        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ServiceName = "Noah_BServer";
        }

    }
}
