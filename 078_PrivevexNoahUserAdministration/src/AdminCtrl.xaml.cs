using System;
using System.Collections.Generic;
using System.Drawing;
using NOAHConsoleLib.Common;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using log4net;
using log4net.Config;
using System.IO;
using System.Windows;
using Privevex.Noah.ClientIF;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Controls;
using Privevex.Noah.BusinessAPI;
using System.Windows.Input;
using UserManager;
using Privevex.Noah.UserAdministration.ViewModel;
using PRIVEVEX.Noah.CommonUtil;
using ContextMenu = System.Windows.Forms.ContextMenu;
using MenuItem = System.Windows.Forms.MenuItem;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Privevex.Noah.UserAdministration
{
	/// <summary>
	/// Interaction logic for AdminCtrl.xaml
	/// </summary>
	public partial class AdminCtrl : UserControl, IPlugin
	{
		private INOAHConsoleObject _NOAHConsoleObject;
		private ContextMenu _pluginMenu;
		private MenuItem _mnuItem1;

		internal static ILog _log = null;
		private int LoadCalled = 0;

		private BusinessAPI.BusinessAPI _businessAPI = null;
		private UserRole _userRole;
		private AdminCtrlViewModel viewModel;


		/// <summary>
		/// Initializes a new instance of the <see cref="AdminCtrl"/> class.
		/// </summary>
		public AdminCtrl()
		{
			try
			{
				InitializeComponent();

				// The process ID goes into the log4net global context before logging is
				// configured, so layouts that reference it can resolve it from the first message
				// on.
				GlobalContext.Properties["ProcessID"] = Process.GetCurrentProcess().Id.ToString();
				// Logging is set up before anything else that can fail, because the catch block
				// below writes to _log.
				InitLogging();

				CreateMenu();


				// Each tab gets a fresh Guid as its Tag; SubItems and ActivateSubItem match tabs
				// by that Guid, so it must stay unique and must not change while the control
				// lives.
				for (int i = 0; i < tabControl.Items.Count; i++)
				{
					TabItem ti = (TabItem)tabControl.Items[i];
					ti.Loaded +=new RoutedEventHandler(ti_Loaded);
					ti.Unloaded +=new RoutedEventHandler(ti_Unloaded);
					ti.Tag = System.Guid.NewGuid();
				}

			
				bool success;
				NoahServerType serverType = new NoahClientConnect().GetNoahServerTypeNoConnectCall(out success);
			
				// When the server type cannot be read, the console falls back to the local layout,
				// the same as for a non-enterprise server.
				if ( success && serverType == NoahServerType.EnterpriseServer )
				{
					NoahESGroup.Visibility = Visibility.Visible;
					Noah4Group.Visibility = Visibility.Hidden;
				}
				else
				{
					NoahESGroup.Visibility = Visibility.Hidden;
					Noah4Group.Visibility = Visibility.Visible;
				}
			}
			catch (System.Exception ex)
			{
				_log.ErrorFormat("AdminCtrl: Exception caught {0}", ex.ToString());
				ShowErrorMsg("PluginInitError");
			}

		}


		/// <summary>
		/// Handles the RequestNavigate event of the Hyperlink control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RequestNavigateEventArgs"/> instance containing the event data.</param>
		private void NoahESUserMgmtLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			// The portal address is taken from the API server location by replacing "api" with
			// "portal", for example "api.example.org" becomes "portal.example.org". Replace
			// changes every match, not only the first one.
			string url = _businessAPI.ServerLocation.Replace("api", "portal");
			Process.Start(new ProcessStartInfo(String.Format("https://{0}", url)));
			e.Handled = true;
		}


		/// <summary>
		/// Saves the data.
		/// </summary>
		private void SaveData()
		{
			if ( viewModel != null && viewModel.UnsavedData() && MessageBox.Show(GetText("txtUnsavedData"), GetText("txtCaption"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes )
			{
				viewModel.SaveData();
			}
		}


		/// <summary>
		/// Handles the Loaded event of the ti control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		void ti_Loaded(object sender, RoutedEventArgs e)
		{
			// Loaded fires once for each tab, so a counter makes Init run only on the first load
			// and not once per tab.
			if ( LoadCalled++ == 0 )
			{
				Init();
			}
		}

		/// <summary>
		/// Handles the Unloaded event of the ti control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		void ti_Unloaded(object sender, RoutedEventArgs e)
		{
			// This mirrors the counter in ti_Loaded; UnInit runs only after the last loaded tab
			// unloads.
			if ( --LoadCalled == 0 )
			{
				UnInit();
			}
		}

		/// <summary>
		/// Set ctrl to no data.
		/// </summary>
		private void NoDataInView()
		{
			// A view model with no business API gives the bindings a context that shows no data.
			viewModel = new AdminCtrlViewModel(null);
			this.DataContext = viewModel;
		}


		/// <summary>
		/// Initializes logging.
		/// </summary>
		private void InitLogging()
		{
			FileInfo ConfigFile;
			string ConfigFileInDataPath;
			string ConfigPath = Assembly.GetExecutingAssembly().Location + ".config";

			// A config file under the common application data folder is preferred over the one
			// next to the assembly. Both have the same file name, so either can be edited without
			// rebuilding.
			ConfigFileInDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(@"PRIVEVEX{0}Noah{0}ConfigFiles{0}{1}", Path.DirectorySeparatorChar, Path.GetFileName(ConfigPath)));

			ConfigFile = new FileInfo(ConfigFileInDataPath);

			if (ConfigFile.Exists == false)
			{
				ConfigFile = new FileInfo(ConfigPath);
			}

			if ( ConfigFile.Exists )
			{
				// ConfigureAndWatch reloads logging settings whenever the file changes. With no
				// config file, log4net stays unconfigured, but _log is still assigned below.
				XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), ConfigFile);
			}
			_log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		}

		/// <summary>
		/// Initializes ctrl.
		/// </summary>
		private void Init()
		{
			try
			{
				_businessAPI = new BusinessAPI.BusinessAPI();
				_businessAPI.Initialize(null, NoahAppType.NAT_USERCONSOLE);
				Text.SetLanguage(_businessAPI.LanguageID);
				UserManager.UserManager um = new UserManager.UserManager(_businessAPI, _log);
				
				// Real data loads only when the current user can be resolved; any other outcome
				// shows the empty view.
				if ( um.SetCurrentUserUM(out _userRole) )
				{
					viewModel = new AdminCtrlViewModel(_businessAPI);
					this.DataContext = viewModel;
				}
				else
				{
					NoDataInView();
				}
			}
			catch ( System.Exception ex)
			{
				_log.ErrorFormat("AdminCtrl.Init: Exception caught: {0}", ex.ToString());
				ShowErrorMsg("PluginFailedToConnectToNoah");
				NoDataInView();
			}
		}

		/// <summary>
		/// Uninitializes this instance.
		/// </summary>
		private void UnInit()
		{
			// The prompt to save unsaved changes must come before Dispose, because saving needs
			// the live business API.
			if ( _businessAPI != null )
			{
			SaveData();
			_businessAPI.Dispose();
			viewModel = null;
			}
		}

		/// <summary>
		/// Shows the error MSG.
		/// </summary>
		/// <param name="ResID">The res ID.</param>
		public void ShowErrorMsg(string ResID)
		{
			// The error number and both text lines come from the resource table and are shown
			// together in one message box.
			int errNr;
			string errLine1;
			string errLine2;

			Text.GetError(ResID, out errNr, out errLine1, out errLine2);
			MessageBox.Show(string.Format("{0}: {1} \r\n\r\n{2}", errNr, errLine1, errLine2), GetText("txtCaption"), MessageBoxButton.OK);
		}

		/// <summary>
		/// Handles the SelectionChanged event of the tabControl control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
		private void tabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <param name="ResID">The res ID.</param>
		/// <returns></returns>
		private string GetText(string ResID)
		{
			return Text.Get(string.Format("{0}:{1}", "UserAdministrationRes", ResID));
		}

		#region IPLUGIN

		/// <summary>
		/// Gets the icon image that fits the caption
		/// </summary>
		/// <value></value>
		public Icon CaptionIcon
		{
			get
			{
				try
				{
					Icon ico = null;

					// A missing resource gives null and no icon rather than an exception.
					System.IO.Stream st = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("UserAdministration.Plugin.ico");
					if (st != null)
					{
						ico = new Icon(st);
						st.Close();
					}
					return ico;
				}
				catch (System.Exception ex)
				{
					_log.ErrorFormat("AdminCtrl.CaptionIcon: " + ex.Message);
					return null;
				}
			}
		}



		/// <summary>
		/// Gets the caption that will be shown in the tree control
		/// </summary>
		/// <value></value>
		public string Caption
		{
			get
			{
				return GetText("txtCaption");
			}
		}


		/// <summary>
		/// Gets the sub index - Not used.
		/// </summary>
		/// <value></value>
		public int SubIndex
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has tray menu.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance has tray menu; otherwise, <c>false</c>.
		/// </value>
		public bool HasTrayMenu
		{
			get { return false; }
		}

		/// <summary>
		/// Determines whether this instance can close.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can close; otherwise, <c>false</c>.
		/// </returns>
		public bool CanClose()
		{
			UnInit();
			return true;
		}

		/// <summary>
		/// Gets or sets the NOAHConsoleObject.
		/// </summary>
		/// <value>The NOAHConsoleObject.</value>
		public INOAHConsoleObject NOAHConsoleObject
		{
			get{return _NOAHConsoleObject;}
			set{_NOAHConsoleObject = value;}
		}

		/// <summary>
		/// Gets the group caption.
		/// </summary>
		/// <value>The group caption.</value>
		public string GroupCaption
		{
			get
			{
				return GetText("txtGroupCaption");
			}
		}

		/// <summary>
		/// Adds the tray menu.
		/// </summary>
		/// <param name="itm">The MenuItem.</param>
		public void AddTrayMenu(MenuItem itm)
		{
			try
			{
				itm.Text = Caption;

				// The plug-in items are cloned in only once, so repeated calls with the same menu
				// do not add duplicates.
				if (itm.MenuItems.Count == 0)
				{
					foreach (MenuItem mi in _pluginMenu.MenuItems)
					{
						itm.MenuItems.Add(mi.CloneMenu());
					}
				}
			}
			catch (System.Exception ex)
			{
				_log.ErrorFormat("AdminCtrl.AddTrayMenu: " + ex.Message);
			}
		}


		/// <summary>
		/// Gets the group.
		/// </summary>
		/// <value>The group.</value>
		public int Group
		{
			get { return 1; }
		}

		/// <summary>
		/// Gets the sub items.
		/// </summary>
		/// <value>The sub items.</value>
		public List<SubItem> SubItems
		{
			get
			{
				try
				{
					List<SubItem> subList = new List<SubItem>();

					bool success;
					NoahServerType serverType = new NoahClientConnect().GetNoahServerTypeNoConnectCall(out success);
					// Tabs are listed as sub items only for a local server; for an enterprise
					// server, or when the server type cannot be read, the list is empty.
					if ( !success || serverType != NoahServerType.EnterpriseServer )
					{
						for (int i = 0; i < tabControl.Items.Count; i++)
						{
							TabItem ti = (TabItem)tabControl.Items[i];
							SubItem si = new SubItem(ti.Header.ToString(), (System.Guid)ti.Tag);
							subList.Add(si);
						}
					}

					return subList;
				}
				catch (Exception ex)
				{
					_log.ErrorFormat("AdminCtrl.SubItems: " + ex.Message);
					throw ex;
				}
			}
		}


		/// <summary>
		/// Activates the sub item.
		/// </summary>
		/// <param name="guid">The GUID.</param>
		public void ActivateSubItem(System.Guid guid)
		{
			try
			{
				Trace.WriteLine("ActivateSubItem(" + guid.ToString() + ")");
				for (int i = 0; i < tabControl.Items.Count; i++)
				{
					TabItem ti = (TabItem)tabControl.Items[i];
					// Guid.CompareTo(object) gives 0 only when Tag holds an equal Guid.
					if (guid.CompareTo(ti.Tag) == 0)
					{
						tabControl.SelectedItem = ti;
					}
				}
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("AdminCtrl.ActivateSubItem: " + ex.Message);
				throw ex;
			}

		}


		/// <summary>
		/// Initialize... not used.
		/// </summary>
		/// <value></value>
		public bool Initialize()
		{
			return true;
		}

		/// <summary>
		/// Gets the plugin type.
		/// </summary>
		/// <value>The plugin.</value>
		public PluginType Plugin
		{
			get 
			{
				return PluginType.UserAdministration; 
			}
		}

		/// <summary>
		/// Sends the message.
		/// </summary>
		/// <param name="Msg">The message - not used.</param>
		/// <returns></returns>
		public object SendMessage(PluginMsg Msg)
		{
			return null;
		}

		/// <summary>
		/// Handles the Popup event of the _pluginMenu control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void PluginMenu_Popup(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Menus the item1_ click.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void mnuItem1_Click(object sender, EventArgs e)
		{
			try
			{
				System.Windows.MessageBox.Show("Not implemented.");
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("AdminCtrl.mnuItem1_Click: " + ex);
				throw ex;
			}
		}

		/// <summary>
		/// Creates the menu.
		/// </summary>
		private void CreateMenu()
		{
			try
			{
				_pluginMenu = new ContextMenu();
				_mnuItem1 = new MenuItem();

				_pluginMenu.MenuItems.AddRange(new MenuItem[] {	_mnuItem1});
				_pluginMenu.Popup += new System.EventHandler(PluginMenu_Popup);

				// _mnuItem1
				_mnuItem1.Index = 0;
				_mnuItem1.Text = "Operation";
				_mnuItem1.Click += new System.EventHandler(mnuItem1_Click);
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("AdminCtrl.CreateMenu: " + ex);
				System.Windows.MessageBox.Show("Error: " + ex.ToString(), "Error", System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}
		#endregion

		/// <summary>
		/// Preview event for LostKeyboardFocus, Checks that user entered value is valid
		/// when typing has ended
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BadLogonAttempts_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var target = e.Source as TextBox;
			try
			{
				// An empty value, a value of zero or less, and text that cannot be parsed (caught
				// below) all show the same message. Marking the event handled keeps focus in the
				// box until the value is valid.
				if (target.Text == null || target.Text.Length == 0 || Convert.ToInt32(target.Text) <= 0)
				{
					System.Windows.MessageBox.Show(GetText("txtNumberMustBeGreaterThanZero"));
					e.Handled = true;
				}
			}
			catch (System.Exception)
			{
				System.Windows.MessageBox.Show(GetText("txtNumberMustBeGreaterThanZero"));
				e.Handled = true;
			}
		}

		/// <summary>
		/// Preview event for LostKeyboardFocus, Checks that user entered value is valid
		/// when typing has ended
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PasswordExpires_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var target = e.Source as TextBox;
			try
			{
				// This uses the same rule as the bad logon attempts field: the number must be a
				// whole number greater than zero.
				if (target.Text == null || target.Text.Length == 0 || Convert.ToInt32(target.Text) <= 0)
				{
					System.Windows.MessageBox.Show(GetText("txtNumberMustBeGreaterThanZero"));
					e.Handled = true;
				}
			}
			catch (System.Exception)
			{
				System.Windows.MessageBox.Show(GetText("txtNumberMustBeGreaterThanZero"));
				e.Handled = true;
			}
		}



	}
}
