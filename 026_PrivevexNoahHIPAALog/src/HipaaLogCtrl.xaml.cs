using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using NoahDataInterfaces;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;
using Privevex.Noah.NoahSettings;
using UserManager;
using log4net;
using ListView = System.Windows.Controls.ListView;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using NOAHConsoleLib.Common;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridColumnHeader = System.Windows.Controls.Primitives.DataGridColumnHeader;
using GroupBox = System.Windows.Controls.GroupBox;
using Label = System.Windows.Controls.Label;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Grid = System.Windows.Controls.Grid;
using ListBox = System.Windows.Controls.ListBox;
using MenuItem = System.Windows.Controls.MenuItem;
using TabControl = System.Windows.Controls.TabControl;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Privevex.Noah.HIPAALog
{
    /// <summary>
    /// Interaction logic for HipaaLogCtrl.xaml
    /// </summary>
    public partial class LogCtrl : UserControl, IPlugin
    {

        /// <summary>
        /// Static, so every LogCtrl instance shares one logger, and each new instance's constructor
        /// reassigns it.
        /// </summary>
        public static log4net.ILog _log;

        /// <summary>
        /// These connection and business API fields are static, so all instances of the control
        /// share the same connection state.
        /// </summary>
        private static ClientIF.NoahClientConnect _connect;
        private static ClientIF.INoahClient _noahClient = null;
        public static int instanceID = 0;
        public static BusinessAPI.BusinessAPI _businessApi;

        private int LoadCalled = 0;
        private INOAHConsoleObject _NOAHConsoleObject = null;

        /// <summary>
        /// Null means archiving support has not been determined yet, as distinct from a known true
        /// or false.
        /// </summary>
        private bool? _archivingSupported = null;
        public Window CallingWindow
        {
            get;
            set;
        }

        /// <summary>
        /// Registered once per type under the name "ListHeight". Until a value is set, reads return
        /// the metadata default of 489.
        /// </summary>
        private static readonly DependencyProperty _listHeightProperty = DependencyProperty.Register("ListHeight", typeof(int), typeof(LogCtrl), new PropertyMetadata(489));
        public int ListHeight
        {
            get { return (int)GetValue(_listHeightProperty); }
            set { SetValue(_listHeightProperty, value); }
        }
        /// <summary>
        /// Registered under the name "ListWidth". Until a value is set, reads return the metadata
        /// default of 599.
        /// </summary>
        private static readonly DependencyProperty _listWidthProperty = DependencyProperty.Register("ListWidth", typeof(int), typeof(LogCtrl), new PropertyMetadata(599));
        public int ListWidth
        {
            get { return (int)GetValue(_listWidthProperty); }
            set { SetValue(_listWidthProperty, value); }
        }
        /// <summary>
        /// Static, so a language chosen through one instance is seen by every instance.
        /// </summary>
        public static int _noahLanguageID = 1033; // Default / English
        public static int _noahVersionMajor = 0;
        public static int _noahVersionMinor = 0;
        public static int _noahVersionBuild = 0;
        public static int _noahVersionPrivate = 0;

        private int _tabSelected = 0;
        /// <summary>
        /// Static, so this loaded flag is shared by all instances rather than tracked per control.
        /// </summary>
        private static bool _isLoaded = false;
        /// <summary>
        /// The value -1 marks that no role has been determined yet; CheckUserRole gives 1 (may view
        /// the log) or 0, which the log view reads before it reads the log.
        /// </summary>
        public static int checkUserRole = -1;

        public int TabSelected
        {
            get { return _tabSelected; }
            set
            {
                _tabSelected = value;
            }
        }

        private bool _hasUnsavedChanges = false;

        private void ti_Loaded(object sender, RoutedEventArgs e)
        {
       
        }

        private void ti_Unloaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Each time the console shows the page: set up, and Unloaded lets the connection go.
        /// </summary>
        private void LogCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            InitOnLoaded();
        }

        /// <summary>
        /// Runs before the log view loads (Loaded goes from the page down to its children): a user
        /// without the right to view the activity log gets an empty page and the view reads nothing.
        /// </summary>
        private void InitOnLoaded()
        {
            SetTextOnControls();
            FillComboBox();
            InitializeBusinessApi();
            checkUserRole = CheckUserRole();
            if (checkUserRole != 1)
            {
                ActivityLogViewControlMain.Visibility = Visibility.Collapsed;
                Enable_DisableControls(false);
                ShowErrorMsg("NoRightToViewLog");
                return;
            }
            ShowOrHideArchiveFeature();
        }

        private void SetTextOnControls()
        {
            TabItemLog.Header = GetText("TabLog");
            GrpArchivingDisabled.Header = GetText("ArchivingDisabled");
            LabelArchivingDisabled.Content = GetText("ArchivingDisabledText");
            GrpArchivedRecords.Header = GetText("ArchiveRecords");
            LabelArchiveAllCombo.Content = GetText("ArchiveAll");
            LabelArchivePath.Content = GetText("ArchivePath");
            TextBlockSavePath.Text = GetText("SavePath");
            TextBlockResetPath.Text = GetText("ResetPath");
            TextBlockArchiveNow.Text = GetText("ArchiveNow");
            GrpDeleteRecords.Header = GetText("DeleteRecords");
            LabelDeleteAllCombo.Content = GetText("DeleteAll");
            LabelDeleteAllPriorTo.Content = GetText("DeleteAllPriorTo");
            TextBlockDeleteArchive.Text = GetText("DeleteNow");

            _yearAgo = GetText("YearAgo");
            _yearsAgo = GetText("YearsAgo");
            _messageBoxTextDelete = GetText("MessageBoxTextDelete");
            _captionDeleteRecords = GetText("CaptionDeleteRecords");
            _recordsDeleted = GetText("RecordsDeleted");
            _noRecordsDeleted = GetText("NoRecordsDeleted");
            _messageBoxTextArchiveCreated = GetText("MessageBoxTextArchiveCreated");
            _messageBoxTextNoArchiveCreated = GetText("MessageBoxTextNoArchiveCreated");
            _areYouSureArchive = GetText("AreYouSureArchive");
            _captionArchiveActivityLog = GetText("CaptionArchiveActivityLog");
            _errorSavingThePath = GetText("ErrorSavingThePath");
            _pathDoesNotExist = GetText("PathDoesNotExist");
        }

        /// <summary>
        /// Both combos offer "older than 1 to 5 years"; the item's Tag holds the years.
        /// </summary>
        private void FillComboBox()
        {
            foreach (ComboBox combo in new[] { ComboBoxArchive, ComboBoxDelete })
            {
                combo.Items.Clear();
                for (int years = 1; years <= 5; years++)
                {
                    combo.Items.Add(new ComboBoxItem { Content = string.Format(years == 1 ? _yearAgo : _yearsAgo, years), Tag = years });
                }
                combo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The day the combo's choice reaches back to: records dated before it are archived or
        /// deleted.
        /// </summary>
        private static DateTime PriorToDate(ComboBox combo)
        {
            return DateTime.Today.AddYears(-(int)((ComboBoxItem)combo.SelectedItem).Tag);
        }

        private void Enable_DisableControls(bool flag)
        {
            GrpArchivedRecords.IsEnabled = flag;
            GrpDeleteRecords.IsEnabled = flag;
        }

        private void LogCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_businessApi != null)
            {
                _businessApi.CloseConnection();
                _businessApi = null;
            }
        }

        /// <summary>
        /// The server this NOAH client works with, from the machine settings; read on every access
        /// rather than cached, so a changed value is picked up on the next read.
        /// </summary>
        private string NoahClientsServerName
        {
            get
            {
                using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
                {
                    ms.Load();
                    return ms.MachineSettingValues.CommServer;
                }
            }
        }


        /// <summary>
        /// The archive lies on the server's disk, so it is managed only on the server's machine.
        /// </summary>
        private bool IsNoahClientConnectedRemoteServer => !IsLocalHost(NoahClientsServerName);


        /// <summary>
        /// True for an empty name, "." and "localhost", this machine's name and its addresses.
        /// </summary>
        private static bool IsLocalHost(string ServerName)
        {
            IPAddress address;
            if (string.IsNullOrEmpty(ServerName) || ServerName == "." || string.Equals(ServerName, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(ServerName, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (!IPAddress.TryParse(ServerName, out address))
            {
                return false;
            }
            try
            {
                return IPAddress.IsLoopback(address) || Dns.GetHostAddresses(Dns.GetHostName()).Contains(address);
            }
            catch (Exception)
            {
                return false;
            }
        }

     
        public static ClientIF.INoahClient NoahClientConnect()
        {

            return null;
        }

        private void NoahClientDisconnect()
        {
         
        }

        /// <summary>
        /// 1 when the user logged in at this client holds the right to view the activity log, else 0.
        /// </summary>
        private int CheckUserRole()
        {
            try
            {
                UserRole role;
                if (_businessApi != null && new UserManager.UserManager(_businessApi, _log).SetCurrentUserUM(out role) && role.HasRight(UserRights.ViewActivityLogFile))
                {
                    return 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error("LogCtrl.CheckUserRole", ex);
            }
            return 0;
        }

        /// <summary>
        /// The activity log's archive calls, which the NOAH client does not pass on: the page runs on
        /// the NOAH server's machine and calls the server's data manager over Remoting (server and
        /// port of the machine settings), one connection a call. A failure is shown and gives
        /// default(T).
        /// </summary>
        private static T CallServer<T>(Func<NoahServerProxy.NoahServerProxy, T> call)
        {
            try
            {
                using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
                using (NoahServerProxy.NoahServerProxy server = new NoahServerProxy.NoahServerProxy())
                {
                    ms.Load();
                    server.Connect(ms.MachineSettingValues.CommServer, ms.MachineSettingValues.CommPort, null, false, null, 0, Guid.NewGuid(), typeof(LogCtrl).Assembly.GetName().Version.ToString());
                    return call(server);
                }
            }
            catch (Exception ex)
            {
                _log.Error("LogCtrl.CallServer", ex);
                MessageBox.Show(ex.Message, "Noah", MessageBoxButton.OK, MessageBoxImage.Error);
                return default(T);
            }
        }

        #region HIPAA Logging..
        public static void InitializeBusinessApi()
        {
            try
            {
                _businessApi = new BusinessAPI.BusinessAPI();
                _businessApi.Initialize(null, NoahAppType.NoahConsoleOptional);
            }
            catch (Exception ex)
            {
                _log.Error("LogCtrl.InitializeBusinessApi", ex);
                _businessApi = null;
            }
        }


        private void InitLogging()
        {
          
        }
        #endregion

        public LogCtrl()
        {
            #region Log
            // Every instance gets the same logger name, "ActivityLogPlugin", so constructing a
            // second control yields the same logger.
            _log = log4net.LogManager.GetLogger("ActivityLogPlugin");

            // Configure() with no arguments reads the log4net section of the application
            // configuration file. This runs again on every construction.
            log4net.Config.XmlConfigurator.Configure();
            #endregion  Log

            // If the first InitializeComponent throws, it is called once more. A second failure
            // propagates out of the constructor, and the first exception is not logged.
            try
            {

                InitializeComponent();
            }
            catch (Exception ex)
            {
                InitializeComponent();
            }
        }

        /// <summary>
        /// Return text with correct NOAH language 
        /// </summary>
        private string GetText(string ResID)
        {
            return Properties.Resources.ResourceManager.GetString(ResID) ?? ResID;
        }

        private void ShowMsg(string ResID, MessageBoxButton MsgBut = MessageBoxButton.OK, MessageBoxImage MsgImage = MessageBoxImage.Information)
        {
            MessageBox.Show(GetText(ResID), Caption, MsgBut, MsgImage);
        }

        public void ShowErrorMsg(string ResID)
        {
            ShowMsg(ResID, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        public void ShowErrorMsg(string ResID, params object[] VarMsg)
        {
            MessageBox.Show(string.Format(GetText(ResID), VarMsg), Caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }




        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Null here means the plugin supplies no caption icon.
        /// </summary>
        public System.Drawing.Icon CaptionIcon
        {
            get { return null; }
        }

        /// <summary>
        /// A fixed literal that is not passed through GetText, unlike GroupCaption.
        /// </summary>
        public string Caption
        {
            get { return "Logging"; }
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
        /// Always allows closing, even when HasUnsavedChanges is set.
        /// </summary>
        public bool CanClose()
        {
            return true;
        }

        public INOAHConsoleObject NOAHConsoleObject
        {
            get { return _NOAHConsoleObject; }
            set{_NOAHConsoleObject = value; }
        }
        public string GroupCaption => GetText("HIPAALog.Tab.Log");

        public void AddTrayMenu(System.Windows.Forms.MenuItem itm)
        {
        }

        /// <summary>
        /// The console lists the plug-ins in the order of NoahConsole.PluginOrder.
        /// </summary>
        public int Group
        {
            get { return (int)NOAHConsoleLib.NoahConsole.PluginOrder.HIPAALogPlugin; }
        }

        public List<SubItem> SubItems
        {
            get { return null; }
        }

        public void ActivateSubItem(Guid guid)
        {
        }

        /// <summary>
        /// Always reports success, so the host never sees an initialization failure from this
        /// plugin.
        /// </summary>
        public bool Initialize()
        {
            return (true);
        }

        public PluginType Plugin
        {
            // Identifies this plugin to the host as the activity log plugin.
            get { return PluginType.HIPAALog; }
        }

        /// <summary>
        /// Every message gets a null reply.
        /// </summary>
        public object SendMessage(PluginMsg Msg)
        {
            return null;
        }
        /// <summary>
        /// This private wrapper is the only accessor for the flag; CanClose does not consult it.
        /// </summary>
        private bool HasUnsavedChanges
        {
            get { return _hasUnsavedChanges; }
            set { _hasUnsavedChanges = value; }
        }

        private void MainGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void TabControlLog_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }


        string _yearAgo;
        string _yearsAgo;
        string _messageBoxTextDelete;
        string _captionDeleteRecords;
        string _recordsDeleted;
        string _noRecordsDeleted;

        string _messageBoxTextArchiveCreated;
        string _messageBoxTextNoArchiveCreated;


        private void TabItemLogUserCtrl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Moves the records dated before the chosen day into an archive file on the server.
        /// </summary>
        private void ButtonArchiveNow_OnClick(object sender, RoutedEventArgs e)
        {
            DateTime priorTo = PriorToDate(ComboBoxArchive);
            if (MessageBox.Show(string.Format(_areYouSureArchive, priorTo.ToShortDateString()), _captionArchiveActivityLog, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            int count = CallServer(server => server.HIPAALogArchiveRecords(priorTo));
            MessageBox.Show(count > 0 ? string.Format(_messageBoxTextArchiveCreated, count) : _messageBoxTextNoArchiveCreated, _captionArchiveActivityLog, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private string _areYouSureArchive;
        private string _captionArchiveActivityLog;
        private string _errorSavingThePath;
        private string _pathDoesNotExist;
        private void ButtonArchivePath_OnClick(object sender, RoutedEventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = TextBoxArchivePath.Text })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    TextBoxArchivePath.Text = GetUncPath(dialog.SelectedPath);
                }
            }
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);

        /// <summary>
        /// The server service does not see the user's mapped drives: a path on a network drive
        /// becomes its UNC path. Any other path, or one that cannot be resolved, stays as it is.
        /// </summary>
        private string GetUncPath(string dbToRestore)
        {
            try
            {
                string root = Path.GetPathRoot(dbToRestore);
                if (root == null || root.Length < 2 || root[1] != ':' || new DriveInfo(root).DriveType != DriveType.Network)
                {
                    return dbToRestore;
                }
                StringBuilder remote = new StringBuilder(512);
                int length = remote.Capacity;
                if (WNetGetConnection(root.Substring(0, 2), remote, ref length) == 0)
                {
                    return Path.Combine(remote.ToString(), dbToRestore.Substring(root.Length));
                }
            }
            catch (Exception ex)
            {
                _log.Warn("LogCtrl.GetUncPath: " + dbToRestore, ex);
            }
            return dbToRestore;
        }

        /// <summary>
        /// Deletes the records dated before the chosen day from the log, without archiving them.
        /// </summary>
        private void ButtonDeleteArchive_OnClick(object sender, RoutedEventArgs e)
        {
            DateTime priorTo = PriorToDate(ComboBoxDelete);
            if (MessageBox.Show(string.Format(_messageBoxTextDelete, priorTo.ToShortDateString()), _captionDeleteRecords, MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                return;
            }
            int count = CallServer(server => server.HIPAALogDeleteRecords(priorTo));
            MessageBox.Show(count > 0 ? string.Format(_recordsDeleted, count) : _noRecordsDeleted, _captionDeleteRecords, MessageBoxButton.OK, MessageBoxImage.Information);
        }

  

        private void ButtonSavePath_OnClick(object sender, RoutedEventArgs e)
        {
            string path = TextBoxArchivePath.Text;
            if (!path.StartsWith(@"\\") && !Directory.Exists(path))
            {
                MessageBox.Show(string.Format(_pathDoesNotExist, path), _captionArchiveActivityLog, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (!CallServer(server => server.HIPAALogSaveArchivedPath(path)))
            {
                MessageBox.Show(string.Format(_errorSavingThePath, path), _captionArchiveActivityLog, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            HasUnsavedChanges = false;
            ButtonSavePath.IsEnabled = false;
        }

        private void TextBoxArchivePath_TextChanged(object sender, TextChangedEventArgs e)
        {
            HasUnsavedChanges = true;
            ButtonSavePath.IsEnabled = true;
        }

        private void ButtonResetPath_OnClick(object sender, RoutedEventArgs e)
        {
            ResetPathToDefault();
        }

        /// <summary>
        /// The activity log plug-in's own folder (ActivityLogArchives in the common application
        /// data of the server's machine, which this page runs on); Save stores it.
        /// </summary>
        private void ResetPathToDefault()
        {
            TextBoxArchivePath.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ActivityLogArchives");
        }

        #region Support Archiving
        /// <summary>
        /// Whether the server's activity log plug-in can archive; asked once and kept in
        /// _archivingSupported.
        /// </summary>
        private bool ArchivingSupported
        {
            get
            {
                if (_archivingSupported == null)
                {
                    _archivingSupported = (CallServer(server => server.HIPAALogGetCapabilties()) & HIPAALogCapabilities.Archive) != 0;
                }
                return _archivingSupported.Value;
            }
        }

        /// <summary>
        /// Archiving and deleting are offered only on the server's machine and when the log plug-in
        /// archives; otherwise a note says why, and the log view offers no archives.
        /// </summary>
        private void ShowOrHideArchiveFeature()
        {
            bool archiving = !IsNoahClientConnectedRemoteServer && ArchivingSupported;
            GrpArchivingDisabled.Visibility = archiving ? Visibility.Collapsed : Visibility.Visible;
            GrpArchivedRecords.Visibility = archiving ? Visibility.Visible : Visibility.Collapsed;
            GrpDeleteRecords.Visibility = archiving ? Visibility.Visible : Visibility.Collapsed;
            if (!archiving)
            {
                ActivityLogViewControlMain.HideArchiveFuncionality();
                return;
            }
            TextBoxArchivePath.Text = CallServer(server => server.HIPAALogGetArchivedPath());
            HasUnsavedChanges = false;
            ButtonSavePath.IsEnabled = false;
        }
        #endregion Support Archiving

        private void ComboBoxDelete_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxDelete.SelectedItem != null)
            {
                LabelDeleteAllPriorToDate.Content = PriorToDate(ComboBoxDelete).ToShortDateString();
            }
        }

        private void ComboBoxArchive_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
