/*
 * Hosts the TorreRex page inside the NOAH console as an IPlugin and sends its three buttons to the
 * log tools. button2 opens the log viewer as a separate window, button3 opens the debug level
 * dialog and waits for it, and button4 gathers and zips the logs and offers to save the zip. The
 * IPlugin members mostly return constants. Only NOAHConsoleObject keeps state, holding whatever
 * object the host assigns to it. Initialize and CanClose both return true, so the page never
 * blocks its own start or closing.
 */
namespace PRIVEVEX.Noah.TorreRexUtil
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using Button = System.Windows.Controls.Button;
    using log4net;
    using NOAHConsoleLib;
    using NOAHConsoleLib.Common;
    using System.Drawing;

    /// <summary>
    /// This class represents the plugin page
    /// which is shown when clicking the plugins tab.
    /// </summary>
    public partial class MainWindow : UserControl, NOAHConsoleLib.Common.IPlugin
    {
        #region " Variablen "
        private NOAHConsoleLib.Common.INOAHConsoleObject _NOAHConsoleObject;
        private System.Windows.Forms.ContextMenu _pluginMenu;
        string ClientPathLogFile;
        string ServerPathLogFile;
        #endregion

        #region Logger
        private ILog _log;
        #endregion

        #region " Konstruktor "
        public MainWindow()
        {
            InitializeComponent();

        }

        #endregion

        /// <summary>
        /// Show returns at once, so several viewer windows can be open side by side, each with its
        /// own tabs and its own live timer.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            new logViewerGUI().Show();
        }

        /// <summary>
        /// ShowDialog blocks until the window closes. The dialog writes the chosen levels itself
        /// when OK is pressed, so nothing is read back here.
        /// </summary>
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            new setDebugLevel().ShowDialog();
        }

        /// <summary>
        /// Any exception from gathering, zipping or copying ends in a message box showing only the
        /// exception's message, and the page stays usable.
        /// </summary>
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new zipper().zipAndSave();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The host receives null here instead of an icon.
        /// </summary>
        public Icon CaptionIcon
        {
            get { return null; }
        }

        #region " Eigenschaften "
        public string Caption
        {
            get
            {
                return "TorreRex Viewer";
            }
        }

        /// <summary>
        /// Returned as 0, with an empty SubItems list.
        /// </summary>
        public int SubIndex
        {
            get
            {
                return 0;
            }
        }

        public bool HasTrayMenu
        {
            get
            {
                return true;
            }
        }

        public bool CanClose()
        {
            return true;

        }

        public INOAHConsoleObject NOAHConsoleObject
        {
            get
            {
                return this._NOAHConsoleObject;
            }
            set
            {
                this._NOAHConsoleObject = value;
            }
        }

        public string GroupCaption
        {
            get { return "TorreRex Viewer"; }
        }

        public void AddTrayMenu(System.Windows.Forms.MenuItem itm)
        {
        }

        /// <summary>
        /// The console lists the plug-ins in the order of NoahConsole.PluginOrder.
        /// </summary>
        public int Group
        {
            get { return (int)NoahConsole.PluginOrder.TorreRexUtil; }
        }
        /// <summary>
        /// A new empty list is built on each get, so adding to the returned list changes nothing
        /// for the next caller.
        /// </summary>
        public List<SubItem> SubItems
        {
            get 
            {
                
                List<SubItem> listSubItems = new List<SubItem>();
                return listSubItems;
            }
        }

        public void ActivateSubItem(System.Guid guid)
        {

        }

        #endregion
        #region " Methoden "
        public bool Initialize()
        {
            return true;
        }


        /// <summary>
        /// LogUtility: the page a Log Viewer request of the console opens.
        /// </summary>
        public PluginType Plugin
        {
            get
            {
                return PluginType.LogUtility;
            }
        }
        /// <summary>
        /// Every message gets null as its answer, whatever its kind.
        /// </summary>
        public object SendMessage(PluginMsg Msg)
        {

            object objRetValue = null;


            return objRetValue;
        }
        #endregion
    }
}
