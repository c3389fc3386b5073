/*
 * A console plugin control that lists the PCs connected to the server and edits two server-wide
 * settings: patient numbering mode and whether old actions may be edited. The Loaded handler
 * creates and initialises the BusinessAPI, sets the current user, fills the client list, and binds
 * a PNViewModel as DataContext before syncing its radio buttons from the database. The Unloaded
 * handler clears the list and disposes the API. GetConnectedClients, SendMessage and both button
 * handlers rely on _businessAPI and pnvm, which only the Loaded handler assigns. Tab items get
 * GUID tags in the constructor, and SubItems and ActivateSubItem use those tags to identify tabs
 * to the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using NOAHConsoleLib.Common;
using System.Reflection;
using System.IO;
using System.Drawing;
using Forms = System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Windows;
using log4net;
using log4net.Config;
using BusinessAPI = Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using UserManager;
using NoahServerAdministration.ViewModel;
using BusinessSystemExternalControlsLibrary;
using NoahSystemCS_SharedLib;
using PRIVEVEX.Noah.CommonUtil;

namespace NoahServerAdministration
{
    /// <summary>
    /// Interaction logic for NoahServerAdministrationCtrl.xaml
    /// </summary>

    public partial class NoahServerAdministrationCtrl : UserControl, IPlugin
    {
        private Forms.ContextMenu _pluginMenu;
        private ILog _log;
        private INOAHConsoleObject _NOAHConsoleObject;
        private BusinessAPI.BusinessAPI _businessAPI;
        /// <summary>
        /// View model bound as DataContext. It stays null until the Loaded handler succeeds, so
        /// both button handlers return early while it is null.
        /// </summary>
        private PNViewModel pnvm;


        public NoahServerAdministrationCtrl()
        {
            InitializeComponent();
            InitLogging();
            Loaded += NoahServerAdministrationCtrl_Loaded;
            Unloaded += NoahServerAdministrationCtrl_Unloaded;
            // Each tab gets a fresh Guid tag so that SubItems can report it and ActivateSubItem
            // can find the tab again; the tags change every time the control is constructed.
            foreach (TabItem tb in TabControl_ServerAdmin.Items)
            {
                tb.Tag = Guid.NewGuid(); 
                }
        }

        /// <summary>
        /// Looks for "&lt;assembly file&gt;.config" under
        /// CommonApplicationData\PRIVEVEX\Noah\ConfigFiles first, then beside the assembly. For
        /// "X.dll" that is "X.dll.config". If neither exists, log4net stays unconfigured. If one
        /// does, ConfigureAndWatch reloads it when the file changes.
        /// </summary>
        private void InitLogging()
        {
            var logCfg = Assembly.GetExecutingAssembly().Location;
            logCfg = logCfg + ".config";
            var fi = new FileInfo(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                                               string.Format("PRIVEVEX{0}Noah{0}ConfigFiles{0}{1}", Path.DirectorySeparatorChar,
                                                                                                 Path.GetFileName(logCfg))
                                               ));
            if (!fi.Exists)
            {
                fi = new FileInfo(logCfg);
            }
            if (fi.Exists)
            {
                XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), fi);
            }
            // The logger is fetched even when no config file was found, so _log is non-null after
            // construction and the catch blocks below can always log.
            _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// Runs only if Loaded created an API. The list is cleared before disposal, and the field
        /// is reset to null so a later Loaded starts with a new instance.
        /// </summary>
        private void NoahServerAdministrationCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_businessAPI != null)
            {
                ClearItems();
                _businessAPI.Dispose();
                _businessAPI = null;
            }

        }
        /// <summary>
        /// The order matters. The API must be initialised before UserManager and
        /// GetConnectedClients use it, and the view model must exist before updateRadioButton reads
        /// the numbering mode. Any exception stops the sequence part-way, is shown to the user, and
        /// can leave pnvm null.
        /// </summary>
        private void NoahServerAdministrationCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _businessAPI = new BusinessAPI.BusinessAPI();
                _businessAPI.Initialize(null, NoahAppType.NoahConsoleOptional);
                UserRole role;
                UserManager.UserManager um = new UserManager.UserManager(_businessAPI, null);
                um.SetCurrentUserUM(out role);
                GetConnectedClients();
                pnvm = new PNViewModel(_businessAPI);
                DataContext = pnvm;
                pnvm.updateRadioButton();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        #region IPlugin Members
        public INOAHConsoleObject NOAHConsoleObject
        {
            get { return _NOAHConsoleObject; }
            set { _NOAHConsoleObject = value; }
        }

        public string GroupCaption
        {
            // Caption texts are looked up by resource key at each access, so they follow whatever
            // Text.Get returns at that moment.
            get { return Text.Get("NoahServerAdministrationRes:GroupCaption"); }
        }

        public string Caption
        {
            get
            {
                return Text.Get("NoahServerAdministrationRes:Caption");
            }
        }

        public int Group
        {
            get
            {
                return (int)NOAHConsoleLib.Common.TrayGroup.Scheduling;
            }
        }

        public int SubIndex
        {
            get
            {
                return 0;
            }
        }


        public Icon CaptionIcon
        {
            get
            {
                try
                {
                    // Returns null when the embedded resource is absent or the icon cannot be
                    // built; in the second case the error is logged.
                    var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("NoahServerAdministration.Plugin.ico");
                    if (stream != null)
                    {
                        var icon = new Icon(stream);
                        stream.Close();
                        return icon;
                    }
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("NoahServerAdministrationCtrl.CaptionIcon: " + ex);
                }
                return null;
            }
        }

        public bool HasTrayMenu
        {
            get
            {
                return false;
            }
        }

        public void AddTrayMenu(Forms.MenuItem itm)
        {
            try
            {
                itm.Text = Caption;
                // Menu items are cloned in only when the target item is empty, so calling this
                // again on the same item adds no duplicates; failures are logged, not rethrown.
                if (itm.MenuItems.Count == 0)
                {
                    foreach (Forms.MenuItem item in _pluginMenu.MenuItems)
                    {
                        itm.MenuItems.Add(item.CloneMenu());
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("NoahServerAdministrationCtrl.AddTrayMenu: " + ex);
            }
        }

        public PluginType Plugin => PluginType.NoahServerAdministration;

        public List<SubItem> SubItems
        {
            get
            {
                try
                {
                    var itms = new List<NOAHConsoleLib.Common.SubItem>();

                    // One SubItem per tab, pairing the header text with the Guid tag set in the
                    // constructor; errors are logged and rethrown to the host.
                    foreach (TabItem itm in TabControl_ServerAdmin.Items)
                    {
                        var subItem = new NOAHConsoleLib.Common.SubItem(itm.Header.ToString(), (Guid)itm.Tag);
                        itms.Add(subItem);
                    }

                    return itms;
                }
                catch (Exception ex)
                {
                    _log.Error("NoahServerAdministrationCtrl.SubItems: " + ex);
                    throw;
                }
            }
        }

        public void ActivateSubItem(System.Guid guid)
        {
            try
            {

                foreach (System.Windows.Controls.TabItem itm in TabControl_ServerAdmin.Items)
                {
                    // Guid.CompareTo(object) returns 0 only for an equal Guid, so an unknown guid
                    // selects nothing; every matching tab is checked, and the last match wins.
                    if (guid.CompareTo(itm.Tag) == 0)
                    {
                        TabControl_ServerAdmin.SelectedItem = itm;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("NoahServerAdministrationCtrl.ActivateSubItem: " + ex);
                throw;
            }
        }

        public bool CanClose()
        {
            return true;
        }

        public bool Initialize()
        {
            return true;
        }
        #endregion

        #region IMessageSender Members

        /// <summary>
        /// Any message from the host is treated as a refresh request: the client list is rebuilt,
        /// and null is always returned.
        /// </summary>
        public object SendMessage(NOAHConsoleLib.Common.PluginMsg Msg)
        {
            GetConnectedClients();
            return null;
        }
        /// <summary>
        /// Applies the patient-numbering radio choice. getDBValue returns true for automatic
        /// numbering in the database, as in updateRadioButton. If the selected radio already
        /// matches the database, nothing happens. A change needs a Yes on the warning and an
        /// Administrator role; otherwise updateRadioButton resets the radios to the database value.
        /// Each getDBValue call is a separate database read, so one click can query up to three
        /// times.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (pnvm == null)
            {
                return;
            }
            if (pnvm.PatientNumberingAutoSelected && pnvm.getDBValue())
            {
                return;
            }
            else if (pnvm.PatientNumberingManuallySelected && !pnvm.getDBValue())
            {
                return;
            }
            else if (!pnvm.getDBValue() && pnvm.PatientNumberingAutoSelected == true)
            {
                // The database holds manual numbering and Automatic is selected, so this asks to
                // confirm the switch to automatic.
                if (MessageBox.Show(Text.Get("NumberingManagerRes:nmAutoNumberWarning"), Text.Get("NumberingManagerRes:nmWarning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // The role is read again at click time rather than reused from Loaded, so the
                    // check reflects the current user.
                    UserRole role;
                    UserManager.UserManager um = new UserManager.UserManager(_businessAPI, null);
                    um.SetCurrentUserUM(out role);

                    if (role.RoleID == RoleID.Administrator)
                    {
                        pnvm.changepatientNumbering(true);
                        if (_businessAPI.HIPAALogEnabled)
                        {
                            _businessAPI.HIPAALogSystemActivity(BusinessAPI.HIPAASystemActivityInf.NoahAdministration, "Patient numbering set to Automatic");
                        }

                        return;
                    }
                    else
                    {
                        MessageBox.Show(Text.Get("NumberingManagerRes:nmYouNeedAdmin"), Text.Get("NumberingManagerRes:nmInfo"), MessageBoxButton.OK, MessageBoxImage.Information);
                        // Puts the radios back to the stored mode, because the user's selection
                        // was not saved.
                        pnvm.updateRadioButton();
                        return;
                    }
                }
                else
                {
                    pnvm.updateRadioButton();
                    return;
                }
            }
            else if (pnvm.getDBValue() && pnvm.PatientNumberingManuallySelected == true)
            {
                // The mirror case: the database holds automatic numbering and Manual is selected.
                if (MessageBox.Show(Text.Get("NumberingManagerRes:nmManualNumberWarning"), Text.Get("NumberingManagerRes:nmWarning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    UserRole role;
                    UserManager.UserManager um = new UserManager.UserManager(_businessAPI, null);
                    um.SetCurrentUserUM(out role);
                    if (role.RoleID == RoleID.Administrator)
                    {
                        pnvm.changepatientNumbering(false);
                        if (_businessAPI.HIPAALogEnabled)
                        {
                            _businessAPI.HIPAALogSystemActivity(BusinessAPI.HIPAASystemActivityInf.NoahAdministration, "Patient numbering set to Manual");
                        }
                        return;
                    }
                    else
                    {
                        MessageBox.Show(Text.Get("NumberingManagerRes:nmYouNeedAdmin"), Text.Get("NumberingManagerRes:nmInfo"), MessageBoxButton.OK, MessageBoxImage.Information);
                        pnvm.updateRadioButton();
                        return;
                    }
                }
                else
                {
                    pnvm.updateRadioButton();
                }

            }
        }
        /// <summary>
        /// Clearing goes through the list's Dispatcher via InvokeIfRequired, so this is safe to
        /// call from a thread other than the UI thread.
        /// </summary>
        private void ClearItems()
        {
            ClientsConnected.Dispatcher.InvokeIfRequired(() =>
                {
                    ClientsConnected.Items.Clear();
                }
                , System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Builds "FirstName LastName" from a GetPatient command. It returns an empty string when
        /// there is no API or the result is not a Noah4Patient. For example, a patient with first
        /// name Ann and last name Lee gives "Ann Lee".
        /// </summary>
        private string GetPatientName(int id)
        {
            string ret = string.Empty;
            var res = DatabaseCommandHandler(new Noah4SystemCommand
                                                 {
                                                     Command = Noah4SystemCommandEnum.GetPatient,
                                                     Data = id
                                                 }) as Noah4Patient;
            if(res != null)
            {
                ret = res.FirstName + " " + res.LastName;
            }
            return ret;
        }

        /// <summary>
        /// The command is passed by ref, and the result comes back in that same variable, so the
        /// returned object is whatever HandleNoahDataWrapper left in it. It returns null when no
        /// API exists.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessAPI != null)
            {
                object c = cmd;
                _businessAPI.HandleNoahDataWrapper(ref c);
                return c;
            }

            return null;
        }
        /// <summary>
        /// Reads client data locally through NoahClientConnect without a connect call and returns
        /// the value written to the Device out parameter. Any exception yields an empty string.
        /// </summary>
        private string GetLocalCurrentPatientName()
        {
            string r = "";
            string test = "";
            string Device = "";

            try
            {
                int timer, digestion, SessionClockTimer;
                bool? ApplicationSelectedTimedOn;
                NoahClientConnect ncc = new NoahClientConnect();
                ncc.GetNoahClientDataNoConnectCall(out timer, out test, out digestion, out Device, out r, false, out ApplicationSelectedTimedOn, out SessionClockTimer);


                return Device;
            }
            catch (Exception)
            {

            }
            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the list from scratch. It clears first, then adds one row per client reported
        /// by the API, with the patient name filled in only for clients that have a patient id.
        /// </summary>
        void GetConnectedClients()
        {
            ClearItems();
            var lst = _businessAPI.GetListOfConnectedPcClients();
            var pcInfoList = new List<ConnectedClientPc>(lst.Count);
            string patientName = string.Empty;
            var localComputerName = System.Environment.MachineName;

            if (_log.IsDebugEnabled)
                _log.DebugFormat("Number of Clients connected: {0}", lst.Count);

            foreach (var pcInfo in lst)
            {
                patientName = string.Empty;
                // A PatientId of -1 or below leaves the patient name empty.
                if (pcInfo.PatientId > -1)
                {
                    // Machine names are compared after upper-casing both. For the local PC the
                    // name comes from local client data; for any other PC it comes from a database
                    // lookup by patient id.
                    if (localComputerName.ToUpper() == pcInfo.ComputerName.ToUpper())
                    {
                        patientName = GetLocalCurrentPatientName();
                    }
                    else
                    {
                        patientName = GetPatientName(pcInfo.PatientId);
                    }
                }

                var ClientPc = new ConnectedClientPc
                {
                    ActivePatient = patientName,
                    ComputerName = pcInfo.ComputerName,
                    IpAddress = pcInfo.IpAddress,
                    ProcessId = pcInfo.ProcessId
                };

                pcInfoList.Add(ClientPc);
                // Each row is added through the Dispatcher, like ClearItems, so the list is only
                // touched on its own thread.
                ClientsConnected.Dispatcher.InvokeIfRequired(() =>
                                                                 {
                                                                     ClientsConnected.Items.Add(ClientPc);
                                                                 }
                    , System.Windows.Threading.DispatcherPriority.Normal);

            }

        }
        /// <summary>
        /// Writes the edit-old-actions setting from the Yes radio to the API.
        /// </summary>
        private void Button2_OnClick(object sender, RoutedEventArgs e)
        {
            if (pnvm == null)
            {
                return;
            }
            // Skipping an unchanged value avoids a redundant write and an audit entry that would
            // record no change.
            if(_businessAPI.EditOldActionsAllowed == pnvm.AllowEditActionYes)
            {
                // No change in value
                return;
            }
            _businessAPI.EditOldActionsAllowed = pnvm.AllowEditActionYes;
            if (_businessAPI.HIPAALogEnabled)
            {
                _businessAPI.HIPAALogSystemActivity(BusinessAPI.HIPAASystemActivityInf.NoahAdministration, $"EditOldActionsAllowed set to {pnvm.AllowEditActionYes}");
            }
        }

        #endregion
    }
}
