using System;
using System.Windows;
using System.Windows.Controls;
using NOAHConsoleLib.Common;
using System.Windows.Forms;

using System.ComponentModel;
using Privevex.Noah.BusinessAPI;
using com_Privevex_UserManager;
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
        private BusinessAPI _businessApi = null;
        private Provision _provision = null;
        /// <summary>
        /// Static, so a single logger is shared by every instance of this control.
        /// </summary>
        private System.Windows.Forms.ContextMenu _pluginMenu = null;        public static log4net.ILog _log;
        private INoahMobileConfigurationService _configService = null;

        Window _CallingWindow;

        /// <summary>
        /// Always returns null and ignores assigned values; _CallingWindow is never read through
        /// this property.
        /// </summary>
        public Window CallingWindow
        {
            get { return null; }
            set { }
        }
        #endregion

        private Privevex.Noah.BusinessAPI.BusinessAPI InitBusinessApi()
        {
            return null;
        }

        void _businessApi_BusinessAPIEvent(IBusinessAPIEventArg arg)
        {
            // Only arguments of type EventArgs<BusinessAPIEvent> are handled; any other event
            // argument type is ignored silently.
            var businessApiEventArg = arg as EventArgs<BusinessAPIEvent>;
            if (businessApiEventArg == null)
                return;

            switch (businessApiEventArg.Arg)
            {
                // Reload and Refresh fall through to one shared branch.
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

                // ShowForm and ShowFormReadOnly share one branch, so read-only and editable
                // requests are treated alike here.
                case BusinessAPIEvent.ShowForm:
                case BusinessAPIEvent.ShowFormReadOnly:
                    {
                        break;
                    }

                // Unlisted BusinessAPIEvent values are ignored.
                default:
                    break;

            }
        }

        private void UnInitBusinessApi()
        {
        }
        public NoahMobileCtrl()
        {
            // Must run first, because the named XAML elements such as the settings and apps
            // controls are only created here.
            InitializeComponent();                                  
            // The returned instance is discarded by this call.
            InitBusinessApi();
            // The menu exists from construction, before Loaded, so it is never null once the
            // constructor finishes.
            this._pluginMenu = new System.Windows.Forms.ContextMenu();
            // WPF can raise Loaded and Unloaded more than once, for example when the control is
            // re-parented between tabs or windows, so these handlers must tolerate repeated calls.
            this.Loaded += new RoutedEventHandler(UserControl_Loaded);
            this.Unloaded += new RoutedEventHandler(UserControl_Unloaded);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        #region Plugin Messages und Datenbankanfragen

        #region PlugIn Loader

        private void InitLog()
        {
        }

        private object DatabaseCommandHandler(object cmd)
        {
            return null;
        }

        #endregion

        #region DB-Messages
        #endregion

        #region PluginMessages
        #endregion
        #endregion

        #region Methods and Logic

        private string GetText(string ResID)
        {
            return null;
        }
        /// <summary>
        /// Defaults to an OK button with an information icon when only the resource id is given.
        /// </summary>
        private void ShowMsg(string ResID, MessageBoxButton MsgBut = MessageBoxButton.OK, MessageBoxImage MsgImage = MessageBoxImage.Asterisk)
        {
        }
      #endregion

        #region Public Access-Methods

        /// <summary>
        /// Always yields null, and assignments are dropped, so callers cannot store a service
        /// through it.
        /// </summary>
        public INoahMobileConfigurationService ConfigService
        {
            get { return null; }
            set { }
        }

        public int LanguageId
        {
            get { return 0; }
        }

        /// <summary>
        /// Static, so it depends only on the data-center argument and never on control state.
        /// </summary>
        static GeoLocation ToGeoLocation(NoahMobileCloudDataCenter cdc)
        {
            return null;
        }

        void NoahMobileSettingsControl_OnOk(object sender, RoutedEventArgs e)
        {           
        }

        private bool PutMobileConfiguration(ConfigurationService cs)
        {
            return true;
        }     

        private void OnConfigurationComplete(string message, string caption, bool close, bool hideMessage, MessageBoxImage MsgImage)
        {

        }


        void NoahMobileSettingsControl_OnCancel(object sender, RoutedEventArgs e)
        {
           
        }

        #endregion        
    }
}
