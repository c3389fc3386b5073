using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using NOAHConsoleLib;
using NOAHConsoleLib.Common;
using Privevex.Noah.ClientIF;
using WinForms = System.Windows.Forms;

namespace NOAHConsole
{
    /// <summary>
    /// The NOAH Console: lists the plug-ins by group (with their sub-items), shows the chosen
    /// plug-in's page, keeps a tray icon with the plug-ins' tray menus, and opens the page another
    /// program asks for. The plug-ins reach it as their INOAHConsoleObject.
    /// </summary>
    public partial class NOAHConsoleWindow : Window, INOAHConsoleObject
    {
        private readonly PluginHost _host = new PluginHost();
        private WinForms.NotifyIcon _notifyIcon;
        private WinForms.MenuItem _mnuShowMessages;

        public NOAHConsoleWindow()
        {
            InitializeComponent();
        }

        #region INOAHConsoleObject
        public INOAHEngineObject NOAHEngineObject
        {
            get { return _host.EngineObject; }
        }

        public StatusBar StatusBar
        {
            get { return statusBar; }
        }

        /// <summary>
        /// Selects the list entry of the sub-item, which shows its plug-in and activates it there.
        /// </summary>
        public void SetActiveItem(Guid guid)
        {
            TreeViewItem item = FindItem(tvPlugins.Items, i => i.Tag is SubItem && ((SubItem)i.Tag).Guid == guid);
            if (item != null)
                item.IsSelected = true;
        }

        public void ShowBalloonTip(int timeout, string tipTitle, string tipText, BalloonTipIcon tipIcon)
        {
            _notifyIcon.ShowBalloonTip(timeout, tipTitle, tipText, (WinForms.ToolTipIcon)tipIcon);
        }

        public void CheckShowHideMessagesMenuItem(bool Check)
        {
            _mnuShowMessages.Checked = Check;
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _notifyIcon = new WinForms.NotifyIcon { Icon = new Icon(GetType().Assembly.GetManifestResourceStream("NOAHConsole.Noah_blue_icon_all6.ico")), Text = Title, Visible = true };
            _notifyIcon.DoubleClick += (s, a) => ShowConsole();

            _host.LoadPlugins(AppDomain.CurrentDomain.BaseDirectory, this);
            BuildList();
            BuildTrayMenu();

            TreeViewItem first = FindItem(tvPlugins.Items, i => i.Tag is PluginControl);
            if (first != null)
                first.IsSelected = true;

            _host.StartActionWatch((action, icon, text, timeout) =>
                Dispatcher.BeginInvoke(new System.Action(() => OnConsoleAction(action, icon, text, timeout))));
        }

        /// <summary>
        /// One entry per group (its first plug-in's GroupCaption), the group's plug-ins under it and
        /// their sub-items under them.
        /// </summary>
        private void BuildList()
        {
            TreeViewItem group = null;
            foreach (PluginControl pc in _host.Plugins)
            {
                if (group == null || (int)group.Tag != pc.Group)
                {
                    group = new TreeViewItem { Header = pc.GroupCaption, Tag = pc.Group, IsExpanded = true };
                    tvPlugins.Items.Add(group);
                }
                TreeViewItem item = new TreeViewItem { Header = pc.Caption, Tag = pc, IsExpanded = true };
                AddSubItems(item, ((IPlugin)pc.Ctrl).SubItems);
                group.Items.Add(item);
            }
        }

        private static void AddSubItems(TreeViewItem parent, List<SubItem> subItems)
        {
            if (subItems == null)
                return;
            foreach (SubItem si in subItems)
            {
                TreeViewItem item = new TreeViewItem { Header = si.Text, Tag = si };
                AddSubItems(item, si.SubItems);
                parent.Items.Add(item);
            }
        }

        private static TreeViewItem FindItem(ItemCollection items, Predicate<TreeViewItem> match)
        {
            foreach (TreeViewItem item in items)
            {
                if (match(item))
                    return item;
                TreeViewItem found = FindItem(item.Items, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// A plug-in with a tray menu fills its item; an item it leaves empty opens its page.
        /// </summary>
        private void BuildTrayMenu()
        {
            WinForms.ContextMenu menu = new WinForms.ContextMenu();
            menu.MenuItems.Add("Open NOAH Console", (s, a) => ShowConsole());
            foreach (PluginControl pc in _host.Plugins)
            {
                IPlugin plugin = (IPlugin)pc.Ctrl;
                if (!plugin.HasTrayMenu)
                    continue;
                TaggedMenuItem itm = new TaggedMenuItem(pc.Caption) { Tag = pc };
                plugin.AddTrayMenu(itm);
                if (itm.MenuItems.Count == 0)
                    itm.Click += (s, a) => OpenPage((PluginControl)((TaggedMenuItem)s).Tag);
                menu.MenuItems.Add(itm);
            }
            _mnuShowMessages = new WinForms.MenuItem("Show messages", (s, a) =>
            {
                CheckShowHideMessagesMenuItem(!_mnuShowMessages.Checked);
                _host.SendMessage(new PluginMsg(PluginMsgType.NetworkConfigSetShowMsg, _mnuShowMessages.Checked));
            });
            _mnuShowMessages.Checked = _host.GetShowMessages();
            menu.MenuItems.Add("-");
            menu.MenuItems.Add(_mnuShowMessages);
            menu.MenuItems.Add("Exit", (s, a) => Close());
            _notifyIcon.ContextMenu = menu;
        }

        private void tvPlugins_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem item = e.NewValue as TreeViewItem;
            if (item == null)
                return;
            SubItem si = item.Tag as SubItem;
            PluginControl pc = si != null ? _host.FindOwner(si.Guid) : item.Tag as PluginControl;
            if (pc == null)
                return;
            pluginPage.Content = pc.Ctrl;
            statusText.Content = pc.Caption;
            if (si != null)
                ((IPlugin)pc.Ctrl).ActivateSubItem(si.Guid);
        }

        private void OpenPage(PluginControl pc)
        {
            ShowConsole();
            TreeViewItem item = FindItem(tvPlugins.Items, i => i.Tag == pc);
            if (item != null)
                item.IsSelected = true;
        }

        private void ShowConsole()
        {
            Show();
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            Activate();
        }

        /// <summary>
        /// Another program asked for a page: the console comes to the front on it, and the request's
        /// text shows as a balloon tip while messages are on.
        /// </summary>
        private void OnConsoleAction(NoahConsoleAction action, NoahConsoleActionIcon icon, string text, int timeout)
        {
            PluginControl pc = _host.Find(action);
            if (pc != null)
                OpenPage(pc);
            else
                ShowConsole();
            if (!String.IsNullOrEmpty(text) && _mnuShowMessages.Checked)
                ShowBalloonTip(timeout > 0 ? timeout : 10000, Title, text, (BalloonTipIcon)icon);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !_host.CanClose();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            _host.StopActionWatch();
            if (_notifyIcon != null)
                _notifyIcon.Dispose();
        }

        private void mnuExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void mnuAbout_Click(object sender, RoutedEventArgs e)
        {
            frmAbout about = new frmAbout { Owner = this };
            about.SetFileInfo(_host.Plugins);
            about.ShowDialog();
        }
    }
}
