using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using ActivityLogLib;
using Privevex.Noah.ClientIF;
using Privevex.Noah.CommonUtil;
using Privevex.Noah.Language;
using Privevex.Noah.RootSettings;
using Privevex.Noah.User;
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
using Noah.Data;
using Noah.Source.Shared;
using NOAHClientIF;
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
        /// The value -1 marks that no role has been determined yet; CheckUserRole itself returns 1.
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

        private void LogCtrl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void InitOnLoaded()
        {
            SetTextOnControls();
        }

        private void SetTextOnControls()
        {

        }

        private void FillComboBox()
        {
          
        }

        private void Enable_DisableControls(bool flag)
        {
            
        }

        private void LogCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// The setting is read from Local on every access rather than cached, so a changed value is
        /// picked up on the next read.
        /// </summary>
        private string NoahClientsServerName => Local.GetValue("NoahClient.ThisClients.MainServerName");
      

        /// <summary>
        /// IsLocalHost returns true for any name, so this property is always false.
        /// </summary>
        private bool IsNoahClientConnectedRemoteServer => !IsLocalHost(NoahClientsServerName);


        /// <summary>
        /// Returns true for every input, including null or empty names.
        /// </summary>
        private static bool IsLocalHost(string ServerName)
        {
            return true ;
        }

     
        public static ClientIF.INoahClient NoahClientConnect()
        {

            return null;
        }

        private void NoahClientDisconnect()
        {
         
        }

        /// <summary>
        /// Always returns 1, whatever the user.
        /// </summary>
        private int CheckUserRole()
        {
            return 1;
        }

        #region HIPAA Logging..
        public static void InitializeBusinessApi()
        {
         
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
            return string.Empty;
        }

        private void ShowMsg(string ResID, MessageBoxButton MsgBut = MessageBoxButton.OK, MessageBoxImage MsgImage = MessageBoxImage.Information)
        {
        
        }

        public void ShowErrorMsg(string ResID)
        {

        }
        public void ShowErrorMsg(string ResID, params object[] VarMsg)
        {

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
        /// <summary>
        /// The value looked up in Local is itself used as the resource ID handed to GetText.
        /// </summary>
        public string GroupCaption => GetText(Local.GetValue("HIPAALog.Tab.Log"));

        public void AddTrayMenu(System.Windows.Forms.MenuItem itm)
        {
        }

        public int Group
        {
            get { return 0; }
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
            // Identifies this plugin to the host as a NOAH client plugin.
            get { return PluginType.NOAHClient; }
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

        private void ButtonArchiveNow_OnClick(object sender, RoutedEventArgs e)
        {
         
        }

        private string _areYouSureArchive;
        private string _captionArchiveActivityLog;
        private string _errorSavingThePath;
        private string _pathDoesNotExist;
        private void ButtonArchivePath_OnClick(object sender, RoutedEventArgs e)
        {
          
        }

        private string GetUncPath(string dbToRestore)
        {
            return null;
        }

        private void ButtonDeleteArchive_OnClick(object sender, RoutedEventArgs e)
        {
         
        }

  

        private void ButtonSavePath_OnClick(object sender, RoutedEventArgs e)
        {
          
        }

        private void TextBoxArchivePath_TextChanged(object sender, TextChangedEventArgs e)
        {
        
        }

        private void ButtonResetPath_OnClick(object sender, RoutedEventArgs e)
        {
        
        }

        private void ResetPathToDefault()
        {

        }

        #region Support Archiving
        /// <summary>
        /// Always true, so the cached _archivingSupported field is not read by this getter.
        /// </summary>
        private bool ArchivingSupported
        {
            get
            {
                return true;
            }
        }

        private void ShowOrHideArchiveFeature()
        {
        
        }
        #endregion Support Archiving

        private void ComboBoxDelete_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
     
        }

        private void ComboBoxArchive_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
