/*
 * Hosts the Noah Mobile settings page: it connects to the business API, loads the server's mobile
 * configuration into a configuration service that the XAML binds to, and on OK writes the
 * configuration back. Loading creates a provision whose MobileCnf is the baseline; OK compares the
 * service against it, submits a rebuilt MobileCnf only when they differ, and then sets permissions
 * for each app that is not a service app. Cancel loads again, and unloading disposes the
 * connection, which the next load reopens. The connection, provision and service are shared
 * fields, so Loaded must run before OK, and failures are logged and end in an error box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NOAHConsoleLib.Common;
using System.Windows.Forms;

using System.ComponentModel;
using Privevex.Noah.BusinessAPI;
using UserManager;
using System.Security;
using System.Security.Permissions;
using log4net.Appender;
using log4net.Layout;
using log4net;
using log4net.Config;
using System.Management;
using Microsoft.Win32;

using Privevex.Noah.BusinessAPI.Transformer;
using Privevex.Noah.ExternalComponents.Interfaces;
using Privevex.Noah.ExternalComponents.Common;
using System.Net.Http;
using System.Net.Http.Headers;
using Privevex.Noah.ExternalComponents.Model;
using Privevex.Noah.ClientIF;
using BusinessSystemControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;

namespace NoahMobilePlugin
{
    /// <summary>
    /// Interaction logic for NoahMobileCtrl.xaml
    /// </summary>
    public partial class NoahMobileCtrl : System.Windows.Controls.UserControl, IPlugin, INotifyPropertyChanged
    {
        #region Property
        //--------- Property ---------------------
        private INOAHConsoleObject _NOAHConsoleObject;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Stays null until InitBusinessApi succeeds, and goes back to null on unload, so the next
        /// load connects again.
        /// </summary>
        private BusinessAPI _businessApi = null;
        /// <summary>
        /// Replaced on each load; OK compares against its MobileCnf and submits through it.
        /// </summary>
        private Provision _provision = null;
        /// <summary>
        /// _log is static, so all instances share one logger, which InitLog sets only once.
        /// </summary>
        private System.Windows.Forms.ContextMenu _pluginMenu = null;        public static log4net.ILog _log;
        private INoahMobileConfigurationService _configService = null;

        Window _CallingWindow;

        public Window CallingWindow
        {
            get { return _CallingWindow; }
            set { _CallingWindow = value; }
        }
        #endregion

        /// <summary>
        /// Connects once (the console's plug-in connection) and listens to the API's events; null
        /// when no connection can be made.
        /// </summary>
        private Privevex.Noah.BusinessAPI.BusinessAPI InitBusinessApi()
        {
            if (_businessApi == null)
            {
                try
                {
                    // A local variable is used so the field is set only after Initialize and the
                    // event subscription have both succeeded; if either throws, the field stays
                    // null and the next call tries again.
                    BusinessAPI businessApi = new BusinessAPI();
                    businessApi.Initialize(null, NoahAppType.NoahConsoleOptional);
                    businessApi.BusinessAPIEvent += _businessApi_BusinessAPIEvent;
                    _businessApi = businessApi;
                }
                catch (Exception ex)
                {
                    // The exception is swallowed, so callers get null instead of an exception.
                    _log.ErrorFormat("NoahMobileCtrl.InitBusinessApi: Exception caught: {0}", ex);
                }
            }
            return _businessApi;
        }

        void _businessApi_BusinessAPIEvent(IBusinessAPIEventArg arg)
        {
            // Event arguments that do not carry a BusinessAPIEvent value are ignored.
            var businessApiEventArg = arg as EventArgs<BusinessAPIEvent>;
            if (businessApiEventArg == null)
                return;

            switch (businessApiEventArg.Arg)
            {
                case BusinessAPIEvent.Reload:
                case BusinessAPIEvent.Refresh:
                    {
                        
                        break;
                    }

                case BusinessAPIEvent.SelectedDataChanged:
                    {
                        break;
                    }

                case BusinessAPIEvent.SummaryItemSelected:
                    {
                        break;
                    }

                case BusinessAPIEvent.ShowForm:
                case BusinessAPIEvent.ShowFormReadOnly:
                    {
                        break;
                    }

                default:
                    break;

            }
        }

        private void UnInitBusinessApi()
        {
            if (_businessApi != null)
            {
                // The handler is unsubscribed before Dispose; setting the field to null makes a
                // second call do nothing and lets InitBusinessApi create a fresh instance.
                _businessApi.BusinessAPIEvent -= _businessApi_BusinessAPIEvent;
                _businessApi.Dispose();
                _businessApi = null;
            }
        }
        public NoahMobileCtrl()
        {
            InitializeComponent();                                  
            // Must come before InitBusinessApi, because the catch block there writes to _log.
            InitLog();
            // The returned instance is kept in _businessApi.
            InitBusinessApi();
            this._pluginMenu = new System.Windows.Forms.ContextMenu();
            this.Loaded += new RoutedEventHandler(UserControl_Loaded);
            this.Unloaded += new RoutedEventHandler(UserControl_Unloaded);
        }

        /// <summary>
        /// Each load reads the configuration as the server holds it.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // With no connection nothing is created, and ConfigService keeps whatever it held
            // before.
            if (InitBusinessApi() == null)
            {
                return;
            }
            try
            {
                // The MobileCnf read here is the baseline PutMobileConfiguration compares against
                // on OK.
                _provision = _businessApi.ProvisionCreate();
                // Goes through the property setter so PropertyChanged fires and the bindings pick
                // up the new service.
                ConfigService = new ConfigurationService(_businessApi);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("NoahMobileCtrl.UserControl_Loaded: Exception caught: {0}", ex);
                // OnConfigurationComplete also clears the cursor and re-enables the page, though
                // no OK started them here.
                OnConfigurationComplete(DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailable"),
                    DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailableCaption"), false, false, MessageBoxImage.Error);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UnInitBusinessApi();
        }

        #region Plugin Messages und Datenbankanfragen

        #region PlugIn Loader

        private void InitLog()
        {
            if (_log == null)
            {
                _log = LogManager.GetLogger(typeof(NoahMobileCtrl));
            }
        }

        /// <summary>
        /// HandleNoahDataWrapper may replace the command with its answer, which is returned.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            object obj = cmd;
            // Connects on demand, and passes obj by reference so the call can replace it.
            InitBusinessApi().HandleNoahDataWrapper(ref obj);
            return obj;
        }

        #endregion

        #region DB-Messages
        #endregion

        #region PluginMessages
        #endregion
        #endregion

        #region Methods and Logic

        /// <summary>
        /// The plug-in's texts are the shared ones ("PatientDataRes:tbNoahMobile...").
        /// </summary>
        private string GetText(string ResID)
        {
            return DefaultConfigurationData.GetResourceByName(ResID);
        }
        private void ShowMsg(string ResID, MessageBoxButton MsgBut = MessageBoxButton.OK, MessageBoxImage MsgImage = MessageBoxImage.Asterisk)
        {
            // The title is always the plug-in's Caption, "Noah Mobile".
            CustomMessageBox.Show(GetText(ResID), Caption, MsgBut, MsgImage);
        }
      #endregion

        #region Public Access-Methods

        /// <summary>
        /// The configuration both controls show and edit (bound in the XAML).
        /// </summary>
        public INoahMobileConfigurationService ConfigService
        {
            get { return _configService; }
            set
            {
                _configService = value;
                // Fires on every set, even when the same service is assigned again.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ConfigService"));
                }
            }
        }

        public int LanguageId
        {
            // Connects on demand when no connection exists yet.
            get { return InitBusinessApi().LanguageID; }
        }

        /// <summary>
        /// Static, so it depends only on the data-center argument and never on control state. The
        /// server stores EU, or NA for any other centre.
        /// </summary>
        static GeoLocation ToGeoLocation(NoahMobileCloudDataCenter cdc)
        {
            // For example, EU maps to EU, and every other centre value maps to NA.
            return cdc != NoahMobileCloudDataCenter.EU ? GeoLocation.NA : GeoLocation.EU;
        }

        /// <summary>
        /// OK of either control: a changed configuration is submitted, and each app (service apps
        /// aside) gets the permissions of its access level.
        /// </summary>
        void NoahMobileSettingsControl_OnOk(object sender, RoutedEventArgs e)
        {           
            // The page stays disabled under a wait cursor until OnConfigurationComplete undoes
            // both, on success or on failure.
            IsEnabled = false;
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // The cast relies on Loaded having set a ConfigurationService; if ConfigService is
                // null, the first member access throws, and the catch below handles it.
                ConfigurationService cs = (ConfigurationService)ConfigService;
                // The MobileCnf is rebuilt and submitted only when a compared setting has changed.
                if (PutMobileConfiguration(cs))
                {
                    _provision.MobileCnf = new MobileCnf(cs.IsProvisioned, cs.IsNoahMobileCloudEnabled, cs.IsNoahMobileLanEnabled, cs.Alias,
                        cs.GetDefaultAppAccessLevel(), ToGeoLocation(cs.DataCenter), cs.SupportEmail, cs.ProxyHost, cs.ProxyPort, cs.UseProxy,
                        cs.IsProvisioned, cs.NoahMobileLocalHostAddr, cs.LocalWEVAPIAuthorizationAddr, cs.LocalWEVAPIResourceAddr, cs.ServiceAppsEnabled);
                    _provision.Submit();
                }
                // Permissions are written on every OK, whether or not the configuration changed.
                foreach (NoahMobileApp app in cs.Apps)
                {
                    if (!app.IsServiceApp)
                    {
                        _businessApi.PutMobileAppPermissions(app.Id, cs.GetAppPermissions(app.AccessLevel));
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("NoahMobileCtrl.NoahMobileSettingsControl_OnOk: Exception caught: {0}", ex);
                OnConfigurationComplete(DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailable"),
                    DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailableCaption"), false, false, MessageBoxImage.Error);
                return;
            }
            // Success passes no message and hides it, so no box appears.
            OnConfigurationComplete(null, "", true, true, MessageBoxImage.None);
        }

        /// <summary>
        /// True when a compared setting differs from the configuration read on load.
        /// </summary>
        private bool PutMobileConfiguration(ConfigurationService cs)
        {
            MobileCnf mc = _provision.MobileCnf;
            // This only compares and writes nothing. The local host and WEVAPI addresses and
            // ServiceAppsEnabled are not compared, so changing only those gives false. For
            // example, if only the proxy port differs (8080 against 3128), the result is true.
            return cs.IsProvisioned != mc.IsProvisioned || cs.IsNoahMobileCloudEnabled != mc.InternetEnabled || cs.IsNoahMobileLanEnabled != mc.LANEnabled
                || cs.Alias != mc.HostName || ToGeoLocation(cs.DataCenter) != mc.GeoLocation || cs.SupportEmail != mc.EMail
                || cs.ProxyHost != mc.ProxyHost || cs.ProxyPort != mc.ProxyPort || cs.UseProxy != mc.UseProxy
                || !cs.GetDefaultAppAccessLevel().Equals(mc.DefaultAccessLevel);
        }     

        /// <summary>
        /// Ends an OK on the UI thread: the cursor comes back, the message (unless hidden) shows and
        /// the page is enabled again; the page stays open, so close has nothing to close.
        /// </summary>
        private void OnConfigurationComplete(string message, string caption, bool close, bool hideMessage, MessageBoxImage MsgImage)
        {
            // Can be called from any thread: off the UI thread it re-invokes itself synchronously
            // on the dispatcher with the same arguments.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new System.Action<string, string, bool, bool, MessageBoxImage>(OnConfigurationComplete), message, caption, close, hideMessage, MsgImage);
                return;
            }

            System.Windows.Input.Mouse.OverrideCursor = null;
            // A box appears only for a non-empty message that is not hidden.
            if (!string.IsNullOrEmpty(message) && !hideMessage)
            {
                CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MsgImage);
            }
            IsEnabled = true;
        }


        /// <summary>
        /// Cancel of either control drops the changes: the configuration is read again.
        /// </summary>
        void NoahMobileSettingsControl_OnCancel(object sender, RoutedEventArgs e)
        {
            // Loading again creates a new provision and service, which drops the edits bound to
            // the old service.
            UserControl_Loaded(sender, e);
        }

        #endregion        
    }
}
