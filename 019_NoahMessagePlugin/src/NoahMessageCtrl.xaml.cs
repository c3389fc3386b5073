/*
 * Hosts the message view as a console plugin, supplying caption, icon and grouping data through
 * the plugin interface and building its data layer only while loaded. Loading runs Init, which
 * creates and initializes a BusinessAPI and sets the UI language. Init then binds either a
 * data-bearing view model or an empty one with the filter drop-downs disabled, depending on
 * whether the current user can be set. Unloading or closing runs UnInit, which disposes the API
 * and drops the view model. Logging is configured in the constructor so every later member can use
 * the shared static logger.
 */
using PRIVEVEX.Noah.CommonUtil;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using log4net;
using log4net.Config;
using NOAHConsoleLib.Common;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using BusinessSystemExternalControlsLibrary.Controls;
using NoahMessagePlugin.ViewModel;
using UserManager;
using MenuItem = System.Windows.Forms.MenuItem;
using SubItem = NOAHConsoleLib.Common.SubItem;

namespace NoahMessagePlugin
{
    /// <summary>
    /// Interaction logic for NoahMessageCtrl.xaml
    /// </summary>
    public partial class NoahMessageCtrl : UserControl, IPlugin
    {
        internal static ILog _log;
        private INOAHConsoleObject _NOAHConsoleObject;
        private System.Windows.Forms.ContextMenu _pluginMenu;
        private BusinessAPI _businessAPI = null;
        private NoahMessageViewModel viewModel;
        private UserRole _userRole;

        public NoahMessageCtrl()
        {
            InitializeComponent();
            // InitLog runs before the handlers are wired because _log is static and is used by
            // every catch block here and in the view model.
            InitLog();
            // Init and UnInit follow Loaded and Unloaded, so a control that is unloaded and loaded
            // again gets a fresh BusinessAPI and view model.
            Loaded += NoahMessageCtrl_Loaded;
            Unloaded += NoahMessageCtrl_Unloaded;
        }

        private void InitLog()
        {
            //Load log4net config-file
            string config = Assembly.GetExecutingAssembly().Location + ".config";

            //check for updated config-file in computers 'ConfigFile' folder
            FileInfo fi = new FileInfo(Path.Combine(
                Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData),
                string.Format("PRIVEVEX{0}Noah{0}ConfigFiles{0}{1}",
                    Path.DirectorySeparatorChar,
                    Path.GetFileName(config))));
            // A copy in the shared ConfigFiles folder wins over the .config file beside the plugin
            // assembly; for an assembly P.dll the first file looked for is
            // PRIVEVEX/Noah/ConfigFiles/P.dll.config under common application data.
            if (fi.Exists == false)
            {
                //Not Exists in ConfigFiles folder, get it from current folder
                fi = new FileInfo(config);
            }

            //Configure log
            if (fi.Exists)
            {
                // ConfigureAndWatch also reloads the logging setup when the chosen file changes;
                // with neither file present log4net is left unconfigured here.
                XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), fi);
            }

            _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            if (_log.IsDebugEnabled)
                _log.DebugFormat("NoahMessageCtrl.InitLog: ----------------------------------------------------------");
        }

        /// <summary>
        /// The icon to be displayed at Caption area in console.
        /// </summary>
        public Icon CaptionIcon
        {
            get
            {
                try
                {
                    Assembly assm = Assembly.GetExecutingAssembly();
                    // A missing embedded icon gives null rather than an exception; the resource
                    // stream is looked up a second time to build the Icon.
                    if (assm.GetManifestResourceStream(@"NoahMessagePlugin.Plugin.ico") == null)
                    {
                        return null;
                    }

                    return new Icon(assm.GetManifestResourceStream(@"NoahMessagePlugin.Plugin.ico"));
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("NoahMessageCtrl.CaptionIcon: " + ex);
                    return null;
                }
            }
        }

        public string Caption
        {
            get { return GetText("txtCaption"); }
        }

        public int SubIndex
        {
            get { return 0; }
        }

        public bool HasTrayMenu
        {
            get { return false; }
        }

        /// <summary>
        /// Closing always proceeds; a UnInit call after Unloaded has already run does nothing,
        /// because _businessAPI is then null.
        /// </summary>
        public bool CanClose()
        {
            //Cleanup
            UnInit();
            return true;
        }


        public INOAHConsoleObject NOAHConsoleObject
        {
            get { return _NOAHConsoleObject; }
            set { _NOAHConsoleObject = value; }
        }

        public string GroupCaption
        {
            get
            {
                return GetText("txtGroupCaption");
            }
        }

        public void AddTrayMenu(MenuItem itm)
        {
            try
            {
                itm.Text = Caption;
                // Sub-items are copied only into an empty menu item, so repeated calls add no
                // duplicates; CloneMenu gives the tray its own copies of the plugin menu entries.
                if (itm.MenuItems.Count == 0)
                {
                    foreach (MenuItem menuItem in _pluginMenu.MenuItems)
                    {
                        itm.MenuItems.Add(menuItem.CloneMenu());
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        public int Group
        {
            get { return 8; }
        }

        public List<SubItem> SubItems
        {
            get
            {
                try
                {
                    var lst = new List<SubItem>();
                    return lst;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw ex;
                }
            }
        }

        public void ActivateSubItem(Guid guid)
        {
            try
            {
                Trace.WriteLine("ActivateSubItem(" + guid.ToString() + ")");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw ex;
            }
        }

        public bool Initialize()
        {
            return true;
        }

        public PluginType Plugin
        {
            get { return PluginType.NoahMessage; }
        }

        public object SendMessage(PluginMsg Msg)
        {
            return null;
        }

        private void PluginMenu_Popup(object sender, EventArgs e)
        {

        }

        private void mnuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                CustomMessageBox.Show(
                    "Not implemented.", 
                    "", 
                    MessageBoxButton.OK, 
                    MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw ex;
            }
        }
        

        private void UnInit()
        {
            // Disposing, nulling and dropping the view model happen only when an API exists, which
            // lets both the Unloaded and CanClose paths call this.
            if (_businessAPI != null)
            {
                _businessAPI.Dispose();
                _businessAPI = null;
                viewModel = null;
            }
        }

        private string GetText(string ResID)
        {
            // Keys are looked up in the NoahMessageRes table, e.g. txtCaption becomes
            // NoahMessageRes:txtCaption.
            return Text.Get("NoahMessageRes:" + ResID);
        }

       
        #region Events

        private void Init()
        {
            try
            {
                _businessAPI = new BusinessAPI();
                // The API must be initialized before LanguageID is read to set the text language.
                _businessAPI.Initialize(null, NoahAppType.VisualizationTool);
                // Set language
                Text.SetLanguage(_businessAPI.LanguageID);

                UserManager.UserManager userManager = new UserManager.UserManager(_businessAPI, null);
                // When the current user can be set, the view model loads messages through the API;
                // otherwise an empty view model is bound and its drop-downs are disabled.
                if (userManager.SetCurrentUserUM(out _userRole))
                {
                    viewModel = new NoahMessageViewModel(_businessAPI);
                    DataContext = viewModel;
                }
                else
                {
                    viewModel = new NoahMessageViewModel();
                    DataContext = viewModel;
                    NoDataInView();
                }
            }
            catch (Exception ex)
            {
                // A failure before the view model exists leaves viewModel null, which NoDataInView
                // tolerates; the user sees the PluginFailedToConnectToNoah error text.
                _log.ErrorFormat("NoahMessageCtrl.Init: Exception caught: {0}", ex.ToString());
                ShowErrorMsg("PluginFailedToConnectToNoah");
                NoDataInView();
            }
        }

        private void NoahMessageCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            Init();
           
        }

        private void NoahMessageCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
            UnInit();
        }

        private void NoDataInView()
        {
            if (viewModel != null)
                viewModel.EnableDropDown = false;
        }

        private void Filter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The action is assigned only by the view model's API constructor, so on the empty
            // view model a filter change does nothing.
            if (viewModel != null && viewModel.MessageGroupSelectionChangedAction != null)
                viewModel.MessageGroupSelectionChangedAction(null);
        }

        #endregion

        public void ShowErrorMsg(string ResID)
        {
            int iId;
            string strMsg;
            string strDetailMsg;

            // The box combines the error's id, text and detail, e.g. id 12, text A and detail B
            // show as "12: A", a blank line, then "B", under the plugin caption.
            Text.GetError(ResID, out iId, out strMsg, out strDetailMsg);
            CustomMessageBox.Show(
                string.Format("{0}: {1} \r\n\r\n{2}",
                iId,
                strMsg,
                strDetailMsg),
                GetText("txtCaption"),
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }

    
}
