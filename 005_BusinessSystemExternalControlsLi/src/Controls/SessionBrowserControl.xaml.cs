/*
 * Builds and drives a WPF session browser. For the session bound to a tree view, it groups the
 * visible actions into tree nodes, and each node is tagged with its action list and given a
 * context menu to delete and print. After loading, a one-shot timer starts a fast-view check whose
 * slow lookup runs on a worker thread; the dispatcher then writes the result to each node's Uid
 * string and applies the highlight backgrounds. Clicking a fast-view icon writes that action's
 * fast view to a temp file and shows it in a window owned by the host window. Launch requests pass
 * through a debounce thread and a static event, so quick repeats become one launch on the UI
 * thread.
 */
using Privevex.Noah.GuiElements.Utillities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using log4net;
using System.Windows.Threading;
using Privevex.Noah.BusinessAPI;
using BusinessSystemExternalControlsLibrary.Model;
using BusinessSystemExternalControlsLibrary.Converters;
using Action = Privevex.Noah.BusinessAPI.Action;
using Privevex.Noah.Exceptions;
using Binding = System.Windows.Data.Binding;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataType = Privevex.Noah.BusinessAPI.DataType;
using FastViewDataFormat = Privevex.Noah.Common.FastViewDataFormat;
using Manufacturer = Privevex.Noah.Common.Manufacturer;
using MobileAppType = Privevex.Noah.Common.MobileAppType;
using MenuItem = System.Windows.Controls.MenuItem;
using UserControl = System.Windows.Controls.UserControl;
using BusinessSystemExternalControlsLibrary.Implementation;

namespace BusinessSystemExternalControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for SessionBrowserControl.xaml
    /// </summary>
    public partial class SessionBrowserControl
    {
        /// <summary>
        /// Backing field for the view model. Many methods here read the business API, the
        /// permission flags and the fast view window through it, and it is reassigned in two
        /// places: from the tree view's Tag when the tree loads, and from DataContext just before
        /// each deferred launch.
        /// </summary>
        private ViewModel.SessionBrowserControlViewModel __ViewModel;
        /// <summary>
        /// Property wrapper over the backing field. Both names are in use, and the module-selection
        /// branch of DoLaunchAction reads the field directly, so the two must keep referring to the
        /// same storage.
        /// </summary>
        private ViewModel.SessionBrowserControlViewModel _ViewModel { get { return __ViewModel; } set { __ViewModel = value; } }
        /// <summary>
        /// Holds the result of the most recent one-second wait in the launch debounce loop. It is
        /// true while new launch requests keep arriving within each second, and false once a full
        /// second passes with no new request.
        /// </summary>
        private bool _isSignelled = false;

        // Marks fast view temp filenames so that old ones can be found and deleted
        private const string FastViewTempFileIdentifier = "FdvTmp";

        /// <summary>
        /// Reads the view model from DataContext before InitializeComponent, so it may be null at
        /// this point. OnSessionsTreeViewLoaded and DoLaunchAction reassign it later. The temp-file
        /// cleanup runs on its own thread so that scanning the temp folder does not delay
        /// construction.
        /// </summary>
        public SessionBrowserControl()
        {
            _ViewModel = DataContext as ViewModel.SessionBrowserControlViewModel;
            System.Threading.Thread CleanUpOldFastViewTempFilesThread = new System.Threading.Thread(CleanUpOldFastViewTempFiles);
            CleanUpOldFastViewTempFilesThread.Start();
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the expander header content with a plain string. Any header content set by the
        /// markup is discarded.
        /// </summary>
        public void HideHeader()
        {
            Expander.Header = "HideHeader";
        }

        /// <summary>
        /// WinForms timer, used as a one-shot delay: its Tick handler stops it before doing any
        /// work. OnSessionsTreeViewLoaded replaces it on each load, so at most one pending check
        /// exists at a time.
        /// </summary>
        private System.Windows.Forms.Timer IconUpdateTimer;

        /// <summary>
        /// Platform list of characters not allowed in file names. UpdateFastViewIconState uses it
        /// to skip descriptions that cannot be read as a file name before it asks Path.GetExtension
        /// for their extension.
        /// </summary>
        private char[] _InvalidFileChars = Path.GetInvalidFileNameChars();

        /// <summary>
        /// Full paths of temp files this control has written for the fast view window. OnFastView
        /// tries to delete them all before writing a new file, and keeps any path whose delete
        /// failed so that it is tried again next time.
        /// </summary>
        private List<string> _tempFilenames = new List<string>();

        // Used to keep track of last fast view shown, to toggle it off if the same icon is clicked again.
        private object _lastTag = null;
        // Used to iterate through actions with the same action group
        private Action _lastAction = null;

        // Used to highlight current visit data
        private int[] _highlightActionIDs = new int[] { };
        /// <summary>
        /// Sub-action IDs get a lighter highlight than action IDs. Both arrays start empty, so
        /// nothing is highlighted until HighLightActions(int[], int[]) is called.
        /// </summary>
        private int[] _highlightSubActionIDs = new int[] { };
        /// <summary>
        /// Only stores the ID sets. The backgrounds are applied later by the parameterless
        /// overload, which runs at the end of each fast-view availability pass. A null argument
        /// becomes an empty array, so the Contains checks never see null.
        /// </summary>
        public void HighLightActions(int[] actionIDs, int[] subActionIDs)
        {
            _highlightActionIDs = actionIDs ?? new int[] { };
            _highlightSubActionIDs = subActionIDs ?? new int[] { };
        }
        /// <summary>
        /// Runs synchronously on the application dispatcher at DataBind priority, so it is safe to
        /// call from the worker thread in UpdateFastViewIconStateTask. Every TreeViewItem under the
        /// session list is recoloured, including archived-action nodes, whose string Tag fails the
        /// IEnumerable&lt;Action&gt; test and so ends up transparent.
        /// </summary>
        private void HighLightActions()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
            {
                foreach (TreeViewItem tv in GetChildOfType<TreeViewItem>(SessionListItemsControl))
                {
                    bool isVisitAction = false;
                    bool isVisitSubAction = false;
                    // A group node matches if any one of its actions matches. The flags are OR-ed
                    // across the whole list, so one action in the group is enough to colour the
                    // node.
                    if (tv.Tag is IEnumerable<Action> tag)
                    {
                        foreach (var action in tag)
                        {
                            isVisitAction |= _highlightActionIDs.Contains(action.ID);
                            isVisitSubAction |= _highlightSubActionIDs.Contains(action.ID);
                        }
                    }
                    // An action-ID match takes priority over a sub-action match. A group
                    // containing both kinds is coloured plain orange.
                    if (isVisitAction)
                    {
                        tv.Background = Brushes.Orange;
                    }
                    else if (isVisitSubAction)
                    {
                        // Opaque light orange, ARGB (255, 255, 210, 128), a paler shade than the
                        // plain orange used for action matches.
                        tv.Background = new SolidColorBrush(Color.FromArgb(255, 255, 210, 128));
                    }
                    else
                    {
                        tv.Background = Brushes.Transparent;
                    }
                }

            }));
        }

        /// <summary>
        /// Deletes fast-view temp files left over from earlier runs. It matches the pattern
        /// "*.&lt;identifier&gt;.*" in the user's temp folder, which is the same suffix OnFastView
        /// puts in every name it writes.
        /// </summary>
        private void CleanUpOldFastViewTempFiles()
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(System.IO.Path.GetTempPath());

                var oldFastViewFiles = dir.EnumerateFiles(string.Format("*.{0}.*", FastViewTempFileIdentifier));

                foreach (FileInfo f in oldFastViewFiles)
                {
                    // A file that cannot be deleted, for example because it is still open in a
                    // viewer, is skipped silently, so that one locked file does not stop the rest
                    // of the cleanup.
                    try { f.Delete(); }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a failure to list the temp folder reaches this handler. It is logged as a
                // warning and not rethrown, because an unhandled exception on this thread would
                // end the process.
                log4net.l.log.WarnFormat("BusinessSystemControlsLibrary.Controls.SessionBrowserControl::CleanUpOldFastViewTempFiles " + ex);
            }
        }

        /// <summary>
        /// Fires once per session tree view as it loads. It builds that tree's nodes from the bound
        /// session, then schedules the deferred fast-view icon check.
        /// </summary>
        private void OnSessionsTreeViewLoaded(object sender, RoutedEventArgs e)
        {
            try
            {

                TreeView browser = sender as TreeView;
                if (browser != null)
                {
                    // A tree that already has items was built on an earlier Loaded event; Loaded
                    // can fire again when the element is re-attached. Returning here prevents
                    // duplicate nodes, and it also skips restarting the icon timer.
                    if (browser.Items.Count > 0)
                    {
                        return;
                    }

                    // The view model comes from the tree view's Tag, not from this control's
                    // DataContext. The browser's DataContext must be a Session; any other type
                    // makes the cast throw, and the exception is logged and rethrown.
                    _ViewModel = browser.Tag as ViewModel.SessionBrowserControlViewModel;
                    Actions actionList = ((Privevex.Noah.BusinessAPI.Session)browser.DataContext).Actions;

                    CreateTreeViewItems(browser, actionList);
                }
            }
            catch (Exception exp)
            {
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.SessionBrowserControl::OnSessionsTreeViewLoaded " + exp);
                throw;
            }
            // Stops and disposes any earlier timer before creating a new one, so that several
            // trees loading close together leave only one pending check, which fires 100 ms after
            // the last load.
            IconUpdateTimer?.Stop();
            IconUpdateTimer?.Dispose();

            IconUpdateTimer = new System.Windows.Forms.Timer();
            IconUpdateTimer.Interval = 100;
            IconUpdateTimer.Tick += new EventHandler(IconUpdateTimer_Tick);
            IconUpdateTimer.Start();

        }

        /// <summary>
        /// Stopping first turns the repeating WinForms timer into a one-shot, so the availability
        /// check runs once per load burst.
        /// </summary>
        private void IconUpdateTimer_Tick(object sender, EventArgs e)
        {
            IconUpdateTimer.Stop();
            UpdateFastViewIconState();
        }

        /// <summary>
        /// Turns the session's actions into one TreeViewItem per action group. Each item's Tag is
        /// the group's action list, which later drives highlighting, fast view, launching, printing
        /// and deletion. Any exception is logged and swallowed, and the nodes added so far stay in
        /// the tree.
        /// </summary>
        private void CreateTreeViewItems(TreeView tv, Actions actionList)
        {
            try
            {
                if (actionList == null)
                {
                    return;
                }
                List<Action> actionOrder = new List<Action>();
                // Removed and hidden actions are left out entirely, so they take no part in
                // grouping, headers or tooltips.
                foreach (Action a in actionList)
                {
                    if (a.Removed == false && a.Hidden == false)
                    {
                        actionOrder.Add(a);
                    }
                }
                // In ascending mode the collection's own order is kept. Otherwise actions are
                // sorted newest first, and ties on CreateDate are broken by higher ID first. For
                // example, IDs 7 and 9 created at the same moment come out as 9 then 7.
                if (!_ViewModel.IsSessionListAscending)
                {
                    actionOrder.Sort(delegate (Action s1, Action s2)
                    {
                        if (s1.CreateDate == s2.CreateDate)
                        {
                            return (s2.ID.CompareTo(s1.ID));
                        }

                        return (s2.CreateDate.CompareTo(s1.CreateDate));

                    });
                }
                // A list of pairs is used instead of a dictionary so that groups keep the order in
                // which their first action appeared in the sorted list.
                List<KeyValuePair<DateTime, List<Action>>> actionGroupsByCreateDate = new List<KeyValuePair<DateTime, List<Action>>>();
                foreach (Action a in actionOrder)
                {
                    bool foundCreateDate = false;
                    // Actions whose ActionGroup is DateTime.MinValue never match an existing pair,
                    // so each one gets a node of its own, even when several share that value.
                    if (a.ActionGroup != DateTime.MinValue)
                    {
                        foreach (var pair in actionGroupsByCreateDate)
                        {
                            if (pair.Key == a.ActionGroup)
                            {
                                foundCreateDate = true;
                            }
                        }
                    }
                    if (foundCreateDate)
                    {
                        // Appends to the first pair whose key equals the action's group. Because
                        // the search above only sets the flag when such a pair exists, Find cannot
                        // return the default pair here.
                        actionGroupsByCreateDate.Find(o => o.Key == a.ActionGroup).Value.Add(a);
                    }
                    else
                    {
                        var tmp = new KeyValuePair<DateTime, List<Action>>(a.ActionGroup, new List<Action>());
                        tmp.Value.Add(a);

                        actionGroupsByCreateDate.Add(tmp);
                    }
                }

                // Get access to archived actions
                Dictionary<int, List<ArchivedActionInfo>> archivedActions = null;
                // Archived action info is fetched once for the whole tree, and only when the view
                // model asks for archived actions. It is keyed by the ID of the live action it
                // belongs to.
                if (_ViewModel.ShowArchivedActions)
                {
                    archivedActions = _ViewModel.BusinessAPI.GetArchivedActionInfo();
                }

                foreach (var pair in actionGroupsByCreateDate)
                {
                    TreeViewItem aGroupNode = new TreeViewItem();
                    aGroupNode.Header = string.Empty;
                    foreach (Action a in pair.Value)
                    {
                        // The header is set from the first action in the group that produces a
                        // non-empty header string. Later actions in the same group do not change
                        // it.
                        if (aGroupNode.Header.ToString() == string.Empty)
                        {
                            // An action without a loaded Module may still map to an installed
                            // module directly or through an alias. AvaliableTest resolves this,
                            // and a match gives an "initials: manufacturer - module" header.
                            if (a.Module == null)
                            {
                                Module aval = AvaliableTest(a);
                                if (aval != null)
                                {
                                    aGroupNode.Header = string.Format(" {0}{1} - {2}", UserInitialsString(a.MobileApp, a.UserInitials, ":"), aval.Manufacturer.Name, aval.Name);
                                }
                                else
                                {
                                    // The initials are overwritten on the action object itself
                                    // with their formatted form. For a Document mobile app the
                                    // formatted form is empty; otherwise the empty separator
                                    // leaves them unchanged.
                                    a.UserInitials = UserInitialsString(a.MobileApp, a.UserInitials, "");

                                    if (a.MobileApp != null)
                                    {
                                        if (a.MobileApp.MobileAppType == MobileAppType.Document)
                                        {
                                            // A lone document action with a description and no
                                            // referenced actions is labelled by its description.
                                            // Otherwise the label shows the mobile app's
                                            // manufacturer and name.
                                            bool anagAlone = IsAloneInActionGroup(a, actionList);
                                            if (a.ReferencedActions.Count == 0 && a.Description.Length > 0 && anagAlone)
                                            {
                                                string txt = a.Description;
                                                // Long descriptions are cut to 30 characters and
                                                // marked with "...". A 45-character description
                                                // shows its first 30 characters followed by "...",
                                                // and a 30-character one is shown whole.
                                                if (txt.Length > 30)
                                                {
                                                    txt = txt.Substring(0, 30);
                                                    txt += "...";
                                                }
                                                aGroupNode.Header = string.Format("{0} {1}", UserInitialsString(a.MobileApp, a.UserInitials, ""), txt);
                                            }
                                            else
                                            {
                                                aGroupNode.Header = string.Format("{0}{1} - {2}", UserInitialsString(a.MobileApp, a.UserInitials, ":"), a.MobileApp.Manufacturer.Name, a.MobileApp.Name);
                                            }
                                        }
                                        else
                                        {
                                            aGroupNode.Header = string.Format("{0}{1} - {2}", UserInitialsString(a.MobileApp, a.UserInitials, ":"), a.MobileApp.Manufacturer.Name, a.MobileApp.Name);
                                        }
                                    }
                                    else if (a.ModuleID != 0)
                                    {
                                        // With no module and no mobile app, the manufacturer is
                                        // taken from the upper 16 bits of ModuleID. For example,
                                        // ModuleID 0x00050003 >> 16 gives 5, which is compared
                                        // with each Manufacturer.Code. If nothing matches, the
                                        // name stays empty.
                                        int manufCode = a.ModuleID >> 16;
                                        string manufName = "";
                                        foreach (Manufacturer m in _ViewModel.BusinessAPI.Manufactures)
                                        {
                                            if (m.Code == manufCode)
                                            {
                                                manufName = m.Name;
                                                break;
                                            }
                                        }

                                        aGroupNode.Header = string.Format(" {0}{1} ", UserInitialsString(a.MobileApp, a.UserInitials, ":"), manufName);
                                    }
                                    else
                                    {
                                        // With no module, no mobile app and ModuleID 0, the header
                                        // falls back to a localized resource string.
                                        aGroupNode.Header = string.Format(" {0}{1} ", UserInitialsString(a.MobileApp, a.UserInitials, ":"), DefaultConfigurationData.GetEmbeddedResourceByName("tbBusinessSystem"));
                                    }
                                }
                            }
                            else
                            {
                                // Same rule as the document branch: a lone action with a
                                // description and no referenced actions is labelled by its
                                // description, and any other action by its module's manufacturer
                                // and name.
                                bool anagAlone = IsAloneInActionGroup(a, actionList);
                                if (a.ReferencedActions.Count == 0 && a.Description.Length > 0 && anagAlone)
                                {
                                    string txt = a.Description;
                                    if (txt.Length > 30)
                                    {
                                        txt = txt.Substring(0, 30);
                                        txt += "...";
                                    }
                                    aGroupNode.Header = string.Format("{0} {1}", UserInitialsString(a.MobileApp, a.UserInitials, ""), txt);
                                }
                                else
                                {
                                    aGroupNode.Header = string.Format("{0}{1} - {2}", UserInitialsString(a.MobileApp, a.UserInitials, ":"), a.Module.Manufacturer.Name, a.Module.Name);
                                }
                            }
                        }
                        // Insert Archived Action
                        if (_ViewModel.ShowArchivedActions && archivedActions != null)
                        {
                            // Handle Archived Actions
                            List<ArchivedActionInfo> filteredArchivedActions;
                            // Archived entries are found by the live action's ID. Each one becomes
                            // a child node whose Tag is the string "ArchivedAction", which
                            // OnLaunchModuleWithAction checks to refuse a launch. Its right-click
                            // handler marks the event handled so that the group's context menu
                            // does not open for it.
                            if (archivedActions.TryGetValue(a.ID, out filteredArchivedActions))
                            {
                                if (filteredArchivedActions.Count > 0)
                                {
                                    foreach (ArchivedActionInfo archivedAction in filteredArchivedActions)
                                    {
                                        TreeViewItem archivedActionNode = new TreeViewItem();
                                        archivedActionNode.MouseRightButtonUp += new MouseButtonEventHandler(aActionNode_MouseRightButtonUp);
                                        archivedActionNode.Tag = "ArchivedAction";
                                        archivedActionNode.IsEnabled = true;
                                        archivedActionNode.IsExpanded = true;
                                        archivedActionNode.Header = string.Format("{0}{1} - {2}", new object[] { UserInitialsString(a.MobileApp, archivedAction.UserInitials, ":"), archivedAction.Description, archivedAction.LastModifiedDate });
                                        aGroupNode.Items.Add(archivedActionNode);
                                    }
                                }
                            }
                        }

                        // The tooltip, Tag and context menu are rebuilt for each action in the
                        // group, and the last pass's objects remain. Each ToList gives a new list,
                        // so the Tag, the tooltip data and the menu items do not share a list
                        // instance.
                        ToolTip toolTip = new ToolTip();
                        // Show duration is 100000 ms and the delay between tooltips is 1000 ms.
                        // Both are set on the group node through the ToolTipService attached
                        // properties.
                        ToolTipService.SetShowDuration(aGroupNode, 100000);
                        ToolTipService.SetBetweenShowDelay(aGroupNode, 1000);
                        toolTip.DataContext = pair.Value.ToList();
                        aGroupNode.ToolTip = toolTip;

                        aGroupNode.Tag = pair.Value.ToList();
                        aGroupNode.IsExpanded = true;

                        MenuItem menuAction = new MenuItem();
                        menuAction.Header = DefaultConfigurationData.GetEmbeddedResourceByName("tbDeleteAction");
                        // Menu entries are enabled from view-model permission flags. Each menu
                        // item carries the group's action list in its Tag, which the Click
                        // handlers cast back to List<Action>.
                        menuAction.IsEnabled = _ViewModel.CanDeleteData;
                        menuAction.Tag = aGroupNode.Tag;
                        menuAction.Click += new RoutedEventHandler(OnMenuDeleteActionCommand);
                        MenuItem printMenuAction = new MenuItem();
                        printMenuAction.Header = DefaultConfigurationData.GetEmbeddedResourceByName("tbPrint");
                        printMenuAction.IsEnabled = _ViewModel.CanPrintNoahRelatedActions;
                        printMenuAction.Tag = aGroupNode.Tag;
                        printMenuAction.Click += new RoutedEventHandler(OnMenuPrintActionCommand);

                        // The style is looked up by key in the application resources. If the key
                        // is missing, the as-cast gives null and the menu keeps its default style.
                        var contextMenu = new ContextMenu() { Style = Application.Current.Resources["ModuleBarButtonsContextMenuStyle"] as Style };
                        contextMenu.Items.Add(menuAction);
                        contextMenu.Items.Add(printMenuAction);

                        // The host can add its own menu items through this delegate. It receives
                        // the menu and the group's action list before the menu is attached to the
                        // node.
                        if (_ViewModel.AddCustomContextMenu != null)
                        {
                            var args = new ViewModel.SessionBrowserControlViewModel.AddCustomContextMenuEventArgs();
                            args.cm = contextMenu;
                            args.tag = aGroupNode.Tag;
                            _ViewModel.AddCustomContextMenu.Invoke(this, args);
                        }

                        aGroupNode.ContextMenu = contextMenu;
                    }


                    // The group node is added only after its header and children are complete.
                    tv.Items.Add(aGroupNode);
                }
            }
            catch (System.Exception exp)
            {
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.SessionBrowserControl.CreateTreeViewItems() {0}", exp);
            }

            // Every node starts as unavailable, including nodes built by earlier calls.
            // UpdateFastViewIconState and its worker pass later set the real state. Uid holds the
            // fast-view state string that the other methods here compare against.
            foreach (var treeViewItem in GetChildOfType<TreeViewItem>(SessionListItemsControl))
            {
                treeViewItem.Uid = "FastViewUnavailable";
            }
        }


        /// <summary>
        /// Document-type mobile apps show no initials at all. Otherwise the initials are followed
        /// by the separator, so "JD" with ":" gives "JD:", and null initials with ":" give ":".
        /// </summary>
        private string UserInitialsString(MobileApp mobileApp, string initials, string separator)
        {
            if (mobileApp!=null 
                && mobileApp.MobileAppType==MobileAppType.Document)
            {
                return string.Empty;
            }

            return initials + separator;
        }

        /// <summary>
        /// Decides whether an action has no companions in the given collection. The collection
        /// includes removed and hidden actions, so those still count as companions.
        /// </summary>
        private bool IsAloneInActionGroup(Action a, Actions acs)
        {
            // For an ungrouped action, any other action counts as a companion if its ActionGroup
            // equals this action's CreateDate or if it has the same CreateDate.
            if (a.ActionGroup == DateTime.MinValue)
            {
                foreach (Action action in acs)
                {
                    if (action.ActionGroup == a.CreateDate || action.CreateDate == a.CreateDate)
                    {
                        if (action.ID != a.ID)
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                // For a grouped action, any other action with the same ActionGroup value makes it
                // not alone. The ID comparison keeps the action from matching itself.
                foreach (Action action in acs)
                {
                    if (action.ActionGroup == a.ActionGroup && action.ID != a.ID)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Depth-first search of the visual tree for an element of the given type with the given
        /// Name. When the types match, the element is cast to Button, so targetType must be Button
        /// or a subclass. The result is the first match in child order, or null.
        /// </summary>
        private Button GetButtonWithParent(UIElement parent, Type targetType, string ButtonName)
        {
            if (parent.GetType() == targetType && ((Button)parent).Name == ButtonName)
            {
                return (Button)parent;
            }
            else
            {
                Button ret = null;
                int childCount = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < childCount; i++)
                {
                    var childFrameworkElement = (UIElement)VisualTreeHelper.GetChild(parent, i);
                    if (GetButtonWithParent(childFrameworkElement, targetType, ButtonName) != null)
                    {
                        ret = GetButtonWithParent(childFrameworkElement, targetType, ButtonName);
                        break;
                    }
                }
                return ret;
            }

        }

        /// <summary>
        /// Lazily yields matching descendants in pre-order. It only descends into children that
        /// pass the predicate, so a non-matching element hides its whole subtree. A null predicate
        /// yields nothing.
        /// </summary>
        private static IEnumerable<T> EnumerateVisualTree<T>(T start, Predicate<T> eval) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(start); i++)
            {
                var child = VisualTreeHelper.GetChild(start, i) as T;
                if (child != null && eval != null && eval(child))
                {
                    yield return child;

                    foreach (var v in EnumerateVisualTree(child, eval))
                        yield return v;
                }
            }
        }

        /*this function is used to disable the contextmenu when right clicked on an action itself (not the module)*/
        private void aActionNode_MouseRightButtonUp(Object sender, MouseButtonEventArgs e)
        {
            ((MouseButtonEventArgs)e).Handled = true;
        }

        /// <summary>
        /// The menu item's Tag is the group's action list. After the user confirms, the group's
        /// actions are removed first, then the actions that reference them, and the view model is
        /// told that the active patient changed so that the view reloads.
        /// </summary>
        private void OnMenuDeleteActionCommand(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem curMenu = sender as MenuItem;
                if (curMenu != null)
                {
                    List<Action> actionsToRemove = (List<Action>)curMenu.Tag;

                    List<Action> lstRefsToRmv = new List<Action>();
                    string strRefActions = "";
                    // GetResult fills lstRefsToRmv with the referencing actions while it builds
                    // the confirmation text. That list is therefore only complete after this call,
                    // which is why RemoveActions(lstRefsToRmv) must come after it.
                    if (GetResult(actionsToRemove, strRefActions, lstRefsToRmv) == MessageBoxResult.OK)
                    {
                        /*Remove the Action we wanted to remove*/
                        RemoveActions(actionsToRemove);
                        /*Remove the actions that reference us*/
                        RemoveActions(lstRefsToRmv);

                        _ViewModel.InvokeActivePatientChanged(new PatientManagerEventArgs(""));
                    }
                }
            }
            catch (Noah_E_Action_Already_RemovedException ex)
            {
                // Each removal exception type is logged and then shown to the user as its own
                // localized message. The last handler catches anything else with a generic
                // message.
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.SessionBrowserControl.OnMenuDeleteActionCommand {0}", ex);
                CustomMessageBox.Show(DefaultConfigurationData.GetEmbeddedResourceByName("noah4GuiActionAlreadyRemovedException"));
            }
            catch (Noah_E_Action_Not_RemovedException ex)
            {
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.SessionBrowserControl.OnMenuDeleteActionCommand {0}", ex);
                CustomMessageBox.Show(DefaultConfigurationData.GetEmbeddedResourceByName("noah4GuiActionNotRemovedException"));
            }
            catch (Noah_E_Action_Not_PurgedException ex)
            {
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.SessionBrowserControl.OnMenuDeleteActionCommand {0}", ex);
                CustomMessageBox.Show(DefaultConfigurationData.GetEmbeddedResourceByName("noah4GuiActionNotPurgedException"));
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.SessionBrowserControl.OnMenuDeleteActionCommand {0}", ex);
                CustomMessageBox.Show(DefaultConfigurationData.GetEmbeddedResourceByName("noah4GUIEncounteredAnException"));
            }
        }

        /// <summary>
        /// Prints the group from the node's context menu, using the first action in the group to
        /// choose the module.
        /// </summary>
        private void OnMenuPrintActionCommand(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem curMenu = sender as MenuItem;
                if (curMenu == null)
                {
                    return;
                }
                List<Action> actionsToPrint = (List<Action>)curMenu.Tag;
                // The Tag list is never empty, because CreateTreeViewItems always creates a group
                // with at least one action.
                Action a = actionsToPrint[0];
                Module m = AvaliableTest(a);
                if (m != null)
                {
                    // A module with no print handler gets a message and returns early, which also
                    // skips the activity log entry below.
                    if (m.PrintHandler == "" || m.PrintHandler == null)
                    {
                        CustomMessageBox.Show(DefaultConfigurationData.GetEmbeddedResourceByName("txtNoPrinthandlerForModule"));
                        return;
                    }
                    else
                    {
                        // One action is printed on its own; a group of several is printed as an
                        // action group, with the first action identifying it.
                        if (actionsToPrint.Count == 1)
                        {
                            m.LaunchWithPrintAction(a);
                        }
                        else
                        {
                            m.LaunchWithPrintActionGroup(a);
                        }
                    }
                }
                else
                {
                    // With no installed module matching, the user picks from the modules that can
                    // show the data type. Init receives mode 1 for a single action and 2 for a
                    // group. DoLaunchAction passes 0 for a plain launch.
                    Modules lstOfMMatched = CanShowList(a.DataType);
                    if (lstOfMMatched.Count == 0)
                    {
                        CustomMessageBox.Show(DefaultConfigurationData.GetEmbeddedResourceByName("tbCanShowModulesNotInstalled"));
                    }
                    else
                    {
                        ViewModel.SelectModuleViewModel rm = new ViewModel.SelectModuleViewModel();
                        if (actionsToPrint.Count == 1)
                        {
                            rm.Init((Modules)lstOfMMatched, a, 1, _ViewModel.BusinessAPI.LanguageID);
                            SelectModuleWindow smw = new SelectModuleWindow();
                            smw.DataContext = rm;
                            smw.ShowDialog();
                        }
                        else
                        {
                            rm.Init((Modules)lstOfMMatched, a, 2, _ViewModel.BusinessAPI.LanguageID);
                            SelectModuleWindow smw = new SelectModuleWindow();
                            smw.DataContext = rm;
                            smw.ShowDialog();
                        }
                    }
                }
                // The print is logged with the action's data type code whenever the activity log
                // is enabled, including when only the module selection dialog was shown.
                if (_ViewModel.BusinessAPI.HIPAALogEnabled)
                {
                    _ViewModel.BusinessAPI.HIPAALogActionActivity(HIPAActionActivityInf.Print, a.DataType.Code, "", null);
                }
            }
            catch (Noah_E_Module_Already_LaunchedException)
            {
                // A module that is already running is reported with the localized error title and
                // text for the current language, without writing to the log.
                int errorCode;
                string msg;
                string title;
                DefaultConfigurationData.GetEmbeddedError("Noah_E_Module_Already_LaunchedException", out errorCode, out title, out msg, _ViewModel.BusinessAPI.LanguageID);               
                CustomMessageBox.Show(msg, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.SessionBrowserControlOnMenuPrintActionCommand {0}", ex);
            }
        }

        /// <summary>
        /// Linear search by ID. It returns false for an empty list.
        /// </summary>
        private bool AreInActionList(List<Action> actionList, int idToMatch)
        {
            foreach (Action a in actionList)
            {
                if (a.ID == idToMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds and shows the delete confirmation, returning OK or Cancel. The deduplicated list
        /// is used only to collect the referencing actions, which are appended to
        /// refActionsToRemove.
        /// </summary>
        private MessageBoxResult GetResult(List<Action> actionsToRemove, string strRefActions, List<Action> refActionsToRemove)
        {
            string msg;

            string caption = DefaultConfigurationData.GetEmbeddedResourceByName("tbDeleteAction");
            actionsToRemove = ActionUtil.Deduplicate(actionsToRemove);
            GetActionsThatRefsUs2Remove(_ViewModel.BusinessAPI, actionsToRemove, refActionsToRemove, ref strRefActions);
            // The text listing referencing actions is built inside this method. If it is empty,
            // only the plain confirmation is shown; otherwise a warning line, the confirmation
            // line and the list are joined with newlines.
            if (string.IsNullOrEmpty(strRefActions))
            {
                msg = DefaultConfigurationData.GetEmbeddedResourceByName("tbConfirmDeleteAction");
            }
            else
            {
                msg = string.Format("{0}\n{1}\n\n{2}", DefaultConfigurationData.GetEmbeddedResourceByName("tbConfirmDeleteRefAction"), DefaultConfigurationData.GetEmbeddedResourceByName("tbConfirmDeleteAction"), strRefActions);
            }
            return CustomMessageBox.Show(msg, caption, MessageBoxButton.OKCancel, MessageBoxImage.Question);
        }


        /// <summary>
        /// Collects the actions that references us but is not in the actionsToRemove list
        /// </summary>
        public void GetActionsThatRefsUs2Remove(BusinessAPI businessserver, List<Action> actions2remove, List<Action> newactions2remove, ref string strRefActions)
        {
            // Calls AddRefs2Us once for each action being removed. The same newactions2remove list
            // is shared across the calls, so a referencing action found through two different
            // targets is added only once.
            foreach (Action us in actions2remove)
            {
                // Get all actions that references this action id                    
                AddRefs2Us(businessserver, us, actions2remove, newactions2remove, ref strRefActions);
            }
        }

        /// <summary>
        /// Scans every action in every session of the current patient for actions that reference
        /// usaction. Each one found is added, described in strRefActions, and then searched in
        /// turn, so chains are followed. If A is removed, B references A and C references B, both B
        /// and C are added.
        /// </summary>
        internal void AddRefs2Us(BusinessAPI businessserver, Action usaction, List<Action> actions2remove, List<Action> newactions2remove, ref string strRefActions)
        {
            foreach (Session session in businessserver.CurrentPatient.Sessions)
            {
                foreach (Action action in session.Actions)
                {
                    if (action.ReferencedActions != null)
                    {
                        var freq = (from a in action.ReferencedActions
                                    where (usaction.ID == a.ID)
                                    select a).Count();

                        // Skipping actions already in either list stops the recursion on reference
                        // cycles and avoids duplicates. ActionUtil.ContainsSameAction does the
                        // comparison.
                        if (freq > 0 && !ActionUtil.ContainsSameAction(actions2remove, action) && !ActionUtil.ContainsSameAction(newactions2remove, action))
                        {
                            newactions2remove.Add(action);
                            // Each line reads "Session: <session date> - <initials>: <action time>
                            // - <description>", using short date and time formats.
                            strRefActions = strRefActions + String.Format("\nSession: {0} - {1}: {2} - {3}", session.CreateDate.ToShortDateString(), action.UserInitials, action.CreateDate.ToShortTimeString(), action.Description);
                            AddRefs2Us(businessserver, action, actions2remove, newactions2remove, ref strRefActions);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Removes each listed action from whichever session of the current patient holds it. An
        /// empty list returns before any session is read.
        /// </summary>
        private void RemoveActions(List<Action> actions)
        {
            if (actions.Count == 0)
            {
                return;
            }

            foreach (Session session in _ViewModel.BusinessAPI.CurrentPatient.Sessions)
            {
                Actions acs = session.Actions;

                if (acs != null)
                {
                    // j tracks the position of the action in the session's collection, because
                    // CanPurge, Remove and Purge all work by index, not by action.
                    for (int i = 0; i < actions.Count; i++)
                    {
                        int j = 0;
                        foreach (Action a in acs)
                        {
                            if (a.ID == actions[i].ID)
                            {
                                // An action that cannot be purged is left in place without any
                                // message. One that can is removed and then purged at the same
                                // index.
                                if (acs.CanPurge(j))
                                {
                                    acs.Remove(j);
                                    acs.Purge(j);
                                }
                            }
                            j++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the installed module for an action. First, if the action has a loaded Module,
        /// it looks for an installed module with the same ID. Otherwise it looks for an alias that
        /// can replace the action's ModuleID and returns the installed module the alias points to.
        /// It returns null if neither is found.
        /// </summary>
        private Module AvaliableTest(Action act)
        {
            Module retVal = new Module();

            foreach (Module avaliableModule in _ViewModel.BusinessAPI.Modules)
            {
                if (act.Module != null && avaliableModule.ModuleID == act.ModuleID)
                {
                    return avaliableModule;
                }
            }

            // Aliases are checked in collection order. The first alias whose target module is
            // installed wins, even if later aliases also match.
            foreach (ModuleAlias moduleAlias in _ViewModel.BusinessAPI.ModuleAliases)
            {
                if (moduleAlias.CanReplaceModuleID == act.ModuleID)
                {
                    foreach (Module avaliableModule in _ViewModel.BusinessAPI.Modules)
                    {
                        if (avaliableModule.ModuleID == moduleAlias.ModuleID)
                        {
                            return avaliableModule;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects every installed module that lists a data type with the same Format and Code.
        /// The break stops a module from being added twice when it lists the same type more than
        /// once.
        /// </summary>
        private Modules CanShowList(DataType dt)
        {
            Modules ret = new Modules();
            foreach (Module m in _ViewModel.BusinessAPI.Modules)
            {
                foreach (DataType dataType in m.CanShow)
                {
                    if (dataType.Format == dt.Format && dataType.Code == dt.Code)
                    {
                        ret.Add(m);
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Launches the first action of a clicked group button. A button tagged "ArchivedAction" is
        /// ignored, so archived entries never launch.
        /// </summary>
        private void OnLaunchModuleWithAction(object sender)
        {
            Button curButton = sender as Button;
            if (curButton == null)
            {
                return;
            }
            // The Tag is either the archived marker string or a List<Action>. The list's ToString
            // gives its type name, so it never equals the marker.
            if (curButton.Tag.ToString() == "ArchivedAction")
            {
                return;
            }
            Action a = ((List<Action>)curButton.Tag)[0];
            LaunchAction(a);
        }

        /// <summary>
        /// The journal button's Tag is a single Action, not a list. A null sender or Tag passes
        /// null into LaunchAction, which then falls through to DoLaunchAction with module 65576.
        /// </summary>
        private void OnLaunchJournalModuleAction(object sender)
        {
            Button curButton = sender as Button;
            Action a = curButton.Tag as Action;
            LaunchAction(a);
        }

        /// <summary>
        /// Collects all descendants of type T in depth-first pre-order, including matches nested
        /// inside other matches. A null root gives an empty list, so callers can pass controls that
        /// are not yet loaded.
        /// </summary>
        public static List<T> GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            var returnVal = new List<T>();

            if (depObj == null) return returnVal;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child is T)
                    returnVal.Add(child as T);
                returnVal.AddRange(GetChildOfType<T>(child));
            }
            return returnVal;
        }

        /// <summary>
        /// Handles a click on a fast-view icon. The image's Tag is the group's action list. The
        /// method marks the clicked node, chooses which action to show, toggles or creates the fast
        /// view window, and writes the chosen data to a temp file for the window.
        /// </summary>
        private void OnFastView(object sender)
        {
            try
            {
                Image image = sender as Image;
                if (image == null)
                {
                    return;
                }

                var iconTag = image.Tag;

                // Only nodes already marked available change state. The node containing the
                // clicked image becomes selected and every other available node becomes available,
                // while unavailable nodes stay as they are.
                foreach (var treeViewItem in GetChildOfType<TreeViewItem>(SessionListItemsControl))
                {
                    var images = GetChildOfType<Image>(treeViewItem);
                    if (treeViewItem.Uid != "FastViewUnavailable")
                    {
                        treeViewItem.Uid = images.Contains(image) ? "FastViewSelected" : "FastViewAvailable";
                    }
                }

                if (iconTag == null)
                {
                    return;
                }

                byte[] fastViewData = null;
                string fastViewExtension = null;
                List<Action> validSqlActions = new List<Action>();
                Action validRtfAction = null;

                // Actions with fast view data are split into two kinds. Ordinary ones are kept in
                // order. Automatic journal RTF ones keep only the last one found, which is used
                // only when no ordinary one exists.
                foreach (Action action in (List<Action>)iconTag)
                {
                    bool isAutomaticFastViewForJournalData;
                    if (GetFastViewData(action, ref fastViewData, ref fastViewExtension, out isAutomaticFastViewForJournalData))
                    {
                        if (isAutomaticFastViewForJournalData)
                        {
                            validRtfAction = action;
                        }
                        else
                        {
                            validSqlActions.Add(action);
                        }
                    }
                }

                if (validSqlActions.Count == 0 && validRtfAction != null)
                {
                    validSqlActions.Add(validRtfAction);
                }

                // The first valid action is the default choice. It is null when no action in the
                // group has displayable data.
                Action actionToFastView = validSqlActions.FirstOrDefault();

                // Increments to next action with the same action group
                int lastActionIndex = validSqlActions.IndexOf(_lastAction);
                if (lastActionIndex >= 0)
                {
                    if (lastActionIndex + 1 < validSqlActions.Count)
                    {
                        actionToFastView = validSqlActions[lastActionIndex + 1];
                    }
                    else
                    {
                        actionToFastView = _lastAction;
                    }
                }

                // Close if shown, previous tag is still current, and we're still on the same action group index to fast view
                if (_lastTag == iconTag
                    && actionToFastView == _lastAction
                    && _ViewModel.FastViewWindow != null 
                    && !_ViewModel.FastViewWindow.IsClosed 
                    && _ViewModel.FastViewWindow.Window.Visibility == Visibility.Visible)
                {
                    _ViewModel.FastViewWindow.Window.Visibility = Visibility.Hidden;
                    actionToFastView = null;

                    // After hiding, no node is shown as selected. Available nodes are reset and
                    // unavailable ones are left as they are.
                    foreach (var treeViewItem in GetChildOfType<TreeViewItem>(SessionListItemsControl))
                    {
                        if (treeViewItem.Uid != "FastViewUnavailable")
                        {
                            treeViewItem.Uid = "FastViewAvailable";
                        }
                    }
                }
                else
                {
                    // An existing, unclosed window is made visible again. A minimized one is
                    // restored and activated later at Background priority, after the visibility
                    // change has been processed.
                    if (_ViewModel.FastViewWindow != null 
                        && !_ViewModel.FastViewWindow.IsClosed)
                    {
                        _ViewModel.FastViewWindow.Window.Visibility = Visibility.Visible;

                        if (_ViewModel.FastViewWindow.Window.WindowState == WindowState.Minimized)
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(delegate
                                                                                                          {
                                                                                                              _ViewModel.FastViewWindow.Window.WindowState = WindowState.Normal;
                                                                                                              _ViewModel.FastViewWindow.Window.Activate();
                                                                                                          }));
                        }
                        
                    }
                    else
                    {
                        // A new window is created through the view model's factory. It is owned by
                        // the host window and positioned next to this control. Resize, move and
                        // layout handlers on the owner keep it in place, and
                        // FastViewWindow_CloseEvent removes them when the window closes.
                        var owner = Window.GetWindow(sessionBrowserControl);

                        _ViewModel.FastViewWindow = _ViewModel.CreateFastViewWindowDelegate();
                        _ViewModel.FastViewWindow.Window.Owner = owner;
                        _ViewModel.FastViewWindow.Header = _ViewModel.ReportViewerHeader;
                        _ViewModel.FastViewWindow.CloseEvent += FastViewWindow_CloseEvent;
                        _ViewModel.FastViewWindow.PlaceFastViewWindow(sessionBrowserControl);

                        owner.SizeChanged += Window_SizeChanged;
                        owner.LocationChanged += Window_LocationChanged;
                        owner.LayoutUpdated += Window_LayoutUpdated;

                        _ViewModel.FastViewWindow.Window.Show();
                    }

                    // Only shown fast views are logged. A hide sets actionToFastView to null, and
                    // the log call sits in the non-hide branch anyway.
                    if (_ViewModel.BusinessAPI.HIPAALogEnabled && actionToFastView != null)
                    {
                        _ViewModel.BusinessAPI.HIPAALogActionActivity(HIPAActionActivityInf.FastView, actionToFastView.DataType.Code, "", null);
                    }
                }

                // _lastTag is compared by reference on the next click, so only the same Tag list
                // object counts as the same icon.
                _lastTag = iconTag;
                _lastAction = actionToFastView;

                // The file is only written while the window is visible, so a hide writes nothing.
                // The data is fetched again for the chosen action, because the loop above left the
                // ref parameters holding the last action's data.
                if (_ViewModel.FastViewWindow != null && !_ViewModel.FastViewWindow.IsClosed
                    && _ViewModel.FastViewWindow.Window.Visibility == Visibility.Visible)
                {
                    bool isAutomaticFastViewForJournalData;
                    bool viewResult = GetFastViewData(actionToFastView, ref fastViewData, ref fastViewExtension,
                                                      out isAutomaticFastViewForJournalData);
                    List<string> deletedFilenames = new List<string>();
                    // Previous temp files are deleted before the new one is written. Paths whose
                    // delete fails stay in _tempFilenames and are tried again on the next click.
                    foreach (var filename in _tempFilenames)
                    {
                        try
                        {
                            File.Delete(filename);
                            deletedFilenames.Add(filename);
                        }
                        catch { }
                    }
                    if (viewResult)
                    {
                        string fullName;
                        // Path.GetTempFileName creates an empty, uniquely named file. It is
                        // deleted and its name is reused with the identifier and extension
                        // appended, so the startup cleanup pattern matches it. The loop repeats
                        // until the extended name does not already exist.
                        do
                        {
                            fullName = Path.GetTempFileName();
                            File.Delete(fullName);
                            fullName = fullName + "." + FastViewTempFileIdentifier + "." + fastViewExtension;
                        } while (File.Exists(fullName));

                        File.WriteAllBytes(fullName, fastViewData);
                        // Deleted paths are dropped from the list, and the new path is added after
                        // the window receives it, so it will be deleted on the next click.
                        _tempFilenames = _tempFilenames.Where(x => !(deletedFilenames.Contains(x))).ToList();
                        _ViewModel.FastViewWindow.FileName = fullName;
                        _tempFilenames.Add(fullName);
                    }
                    else
                    {
                        // With no displayable data, the window is given a null file name.
                        _ViewModel.FastViewWindow.FileName = null;
                    }
                }
            }
            catch (Exception exception)
            {
                // Logged and rethrown, so a failure surfaces on the UI thread and is not
                // swallowed.
                log4net.l.log.ErrorFormat("BusinessSystemExternalControlsLibrary.OnFastView: Exception caught: {0}", exception);
                throw;
            }
        }


        #region Fastview Window Handling

        /// <summary>
        /// These three handlers keep the fast view window placed next to this control while the
        /// owner window changes layout, size or position. They are attached when the window is
        /// created and removed in FastViewWindow_CloseEvent.
        /// </summary>
        private void Window_LayoutUpdated(object sender, EventArgs e)
        {
            _ViewModel.FastViewWindow.PlaceFastViewWindow(this);
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            _ViewModel.FastViewWindow.PlaceFastViewWindow(this);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _ViewModel.FastViewWindow.PlaceFastViewWindow(this);
        }
        #endregion

        /// <summary>
        /// First pass of the availability check, run on the UI thread. It marks every node
        /// unavailable, gathers all action IDs and any locally known fast views, then hands the ID
        /// arrays to a worker thread for the view model's lookup.
        /// </summary>
        private void UpdateFastViewIconState()
        {
            List<int> actionIDs = new List<int>();
            List<int> fastViewsExistsForTheseActionIDs = new List<int>();

            foreach (TreeViewItem tv in GetChildOfType<TreeViewItem>(SessionListItemsControl))
            {
                tv.Uid = "FastViewUnavailable";
                if (tv.Tag is IEnumerable<Action> tag)
                {
                    actionIDs.AddRange(tag.Select(x => x.ID));
                    List<int> jstrings = new List<int>();
                    foreach (var action in tag)
                    {
                        // Data type code 256 with format 100 counts only when it is the only such
                        // action in its group. If there are two, neither one is marked from local
                        // data.
                        if (action.DataType.Code == 256
                            && action.DataType.Format == 100)
                        {
                            jstrings.Add(action.ID);
                        }
                        else if (action.DataType.Code == 260
                            && !string.IsNullOrEmpty(action.Description)
                            && action.Description.IndexOfAny(_InvalidFileChars) == -1)
                        {
                            string ext = Path.GetExtension(action.Description).ToLower();
                            if (ext == ".pdf" || ext == ".rtf" || ext == ".jpg")
                            {
                                fastViewsExistsForTheseActionIDs.Add(action.ID);
                            }
                        }
                    }
                    if (jstrings.Count == 1)
                    {
                        fastViewsExistsForTheseActionIDs.Add(jstrings.First());
                    }
                }
            }

            // The IDs are passed as two int arrays in an object array. UpdateFastViewIconStateTask
            // reads them back in the same order.
            Thread updateTask = new Thread(UpdateFastViewIconStateTask);
            updateTask.Start(new object[] { actionIDs.ToArray(), fastViewsExistsForTheseActionIDs.ToArray() });
        }

        /// <summary>
        /// Worker-thread pass. It calls the view model's delegate to get the IDs that have stored
        /// fast views, then sets each node's Uid on the dispatcher and reapplies the highlighting.
        /// </summary>
        private void UpdateFastViewIconStateTask(object obj)
        {
            // Without a delegate the method returns at once. Every node then stays unavailable,
            // and the highlight pass is skipped too.
            if (_ViewModel.GetIdsOfActionsWithFastViewDelegate == null)
            {
                return;
            }
            var arr = obj as object[];
            int[] actionIDs = arr[0] as int[] ?? new int[0];
            int[] fastViewsExistsForTheseActionIDs = arr[1] as int[] ?? new int[0];

            // This runs on the worker thread, so the delegate must not touch UI elements.
            var curIDs = _ViewModel.GetIdsOfActionsWithFastViewDelegate(actionIDs);

            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
            {
                foreach (TreeViewItem tv in GetChildOfType<TreeViewItem>(SessionListItemsControl))
                {
                    bool isFastViewAvailable = false;
                    if (tv.Tag is IEnumerable<Action> tag)
                    {
                        foreach (var action in tag)
                        {
                            // A group is available if any of its actions has a stored fast view or
                            // a locally known one.
                            isFastViewAvailable |= curIDs.Contains(action.ID) || fastViewsExistsForTheseActionIDs.Contains(action.ID);
                        }
                    }
                    if (isFastViewAvailable)
                    {
                        tv.Uid = "FastViewAvailable";
                    }
                    else
                    {
                        tv.Uid = "FastViewUnavailable";
                    }
                }
            }));

            // Runs after the synchronous Invoke above, so the highlight pass sees the updated
            // tree. It switches to the dispatcher itself.
            HighLightActions();
        }

        /// <summary>
        /// Runs when the fast view window closes. It removes the owner-window placement handlers
        /// added in OnFastView and clears the selected marking, leaving nodes available or
        /// unavailable as before.
        /// </summary>
        private void FastViewWindow_CloseEvent()
        {
            try
            {
                var owner = Window.GetWindow(sessionBrowserControl);
                owner.LayoutUpdated -= Window_LayoutUpdated;
                owner.SizeChanged -= Window_SizeChanged;
                owner.LocationChanged -= Window_LocationChanged;

                foreach (var treeViewItem in GetChildOfType<TreeViewItem>(SessionListItemsControl))
                {
                    if (treeViewItem.Uid != "FastViewUnavailable")
                    {
                        treeViewItem.Uid = "FastViewAvailable";
                    }
                }
            }
            catch (Exception exception)
            {
                log4net.l.log.ErrorFormat("BusinessSystemExternalControlsLibrary.FastViewWindow_CloseEvent: Exception caught: {0}", exception);
                throw;
            }
        }


        /// <summary>
        /// Finds displayable bytes and a file extension for one action. It prefers the action's own
        /// FastView in PDF, RTF or JPG format, then falls back to the public data for data type
        /// codes 256/100 and 260. It returns true only when both the data and the extension are
        /// non-empty.
        /// </summary>
        private bool GetFastViewData(Action action, ref byte[] fastViewData, ref string fastViewExtension,
                                     out bool isAutomaticFastViewForJournalData)
        {
            try
            {
                // All outputs are reset first, so a false result always leaves null data and a
                // null extension, whatever the caller passed in.
                isAutomaticFastViewForJournalData = false;
                fastViewData = null;
                fastViewExtension = null;

                if (action == null)
                {
                    return false;
                }

                if (action.FastView != null)
                {
                    fastViewData = action.FastView.Data;
                    // A FastView format other than these three leaves the extension null, which
                    // sends the method to the data-type fallback below.
                    switch (action.FastView.Format)
                    {
                        case FastViewDataFormat.PDF:
                            fastViewExtension = "pdf";
                            break;

                        case FastViewDataFormat.RTF:
                            fastViewExtension = "rtf";
                            break;

                        case FastViewDataFormat.JPG:
                            fastViewExtension = "jpg";
                            break;
                    }
                }

                if (fastViewData == null || fastViewData.Length == 0 || fastViewExtension == null)
                {
                    switch (action.DataType.Code)
                    {
                        // Code 256 is used only with format 100. It yields RTF and sets the
                        // journal flag that OnFastView uses to rank the action below ordinary fast
                        // views.
                        case 256:
                            if (action.DataType.Format == 100)
                            {
                                isAutomaticFastViewForJournalData = true;
                                fastViewData = action.PublicData;
                                fastViewExtension = "rtf";
                            }
                            break;
                        // For code 260 the extension comes from the description, so "scan.pdf"
                        // gives ".pdf", and a description with no extension gives an empty string,
                        // which makes the result false.
                        case 260:
                            fastViewData = action.PublicData;
                            fastViewExtension = Path.GetExtension(action.Description);
                            break;
                    }
                }

                return fastViewData != null && fastViewData.Length > 0 && !string.IsNullOrEmpty(fastViewExtension);
            }
            catch (Exception exception)
            {
                log4net.l.log.ErrorFormat("BusinessSystemExternalControlsLibrary.Controls.SessionBrowserControl::GetFastViewData: Exception caught: {0}", exception);
                throw;
            }
        }

        /// <summary>
        /// Data type code 303 with public data is read as an XML notification. It can open a web
        /// address, launch a target action, launch a module, or offer a choice between the web
        /// address and the module. Every other action goes straight to DoLaunchAction. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        public void LaunchAction(Action action, string customCmdLineArg = null)
        {
            try
            {
                if (action != null
                    && action.DataType.Code == 303
                    && action.PublicData != null)
                {
                    // Each byte becomes one char with the same numeric value, so only single-byte
                    // text survives this conversion unchanged.
                    var notificationAction = NotificationAction.FromXml(new string(action.PublicData.Select(x => Convert.ToChar(x)).ToArray()));

                    bool isUrl = !string.IsNullOrEmpty(notificationAction.Url);
                    bool isModuleAction = notificationAction.ActionGUID != null || notificationAction.ModuleID != null;

                    // When both a web address and a module target exist, the selection box shows
                    // both icons and sets the two flags from the user's choice.
                    if (isUrl && isModuleAction)
                    {
                        var icon = GetIcon(notificationAction.IconUrl, null, null);
                        var moduleIcon = GetIcon(null, notificationAction.ActionGUID, notificationAction.ModuleID);

                        NotificationSelectionBox.Show(icon, moduleIcon, out isUrl, out isModuleAction);
                    }

                    if (isUrl)
                    {
                        Uri notificationUri;
                        // Only absolute http or https addresses are opened with Process.Start. Any
                        // other address is ignored without a message.
                        if (Uri.TryCreate(notificationAction.Url, UriKind.Absolute, out notificationUri)
                            && (notificationUri.Scheme == Uri.UriSchemeHttp || notificationUri.Scheme == Uri.UriSchemeHttps))
                        {
                            Process.Start(notificationAction.Url);
                        }
                    }
                    else if (isModuleAction)
                    {
                        Action actionTarget = null;
                        // A target action found by GUID is launched recursively with the
                        // notification's module parameter. Otherwise the module ID is used, and
                        // with neither the notification action itself is launched.
                        if (notificationAction.ActionGUID != null)
                        {
                            actionTarget = _ViewModel.GetAction(notificationAction.ActionGUID.Value);
                        }

                        if (actionTarget != null)
                        {
                            LaunchAction(actionTarget, notificationAction.ModuleParameter);
                        }
                        else if (notificationAction.ModuleID != null)
                        {
                            LaunchModule(notificationAction.ModuleID.Value, notificationAction.ModuleParameter);
                        }
                        else
                        {
                            DoLaunchAction(action, 65576, customCmdLineArg);
                        }
                    }
                }
                else
                {
                    DoLaunchAction(action, 65576, customCmdLineArg);
                }
            }
            catch (Exception ee)
            {
                log4net.l.log.ErrorFormat("BusinessSystemExternalControlsLibrary.Controls.SessionBrowserControl::LaunchAction: {0}", ee);
            }
        }

        /// <summary>
        /// Chooses an icon in priority order: a non-blank URL string, then the logo of the module
        /// that the GUID's target action uses, then the logo of the given module ID. It returns
        /// null if none applies. A module ID of 0 is ignored.
        /// </summary>
        public object GetIcon(string url, Guid? actionGUID, int? moduleId)
        {
            object iconObject = null;

            if (!string.IsNullOrWhiteSpace(url)) // Prefer custom URL.
            {
                iconObject = url;
            }

            if (actionGUID != null && iconObject == null)
            {
                Action actionTarget = _ViewModel.GetAction(actionGUID.Value);
                if (actionTarget != null)
                {
                    var module = _ViewModel.BusinessAPI.Modules.FirstOrDefault(x => x.ModuleID == actionTarget.ModuleID);
                    if (module != null)
                    {
                        ModuleImageConverter mic = new ModuleImageConverter();
                        iconObject = mic.Convert(module.LogoDLLPath, null, null, null);
                    }
                }
            }

            if (moduleId != null && moduleId != 0 && iconObject == null)
            {
                var module = _ViewModel.BusinessAPI.Modules.FirstOrDefault(x => x.ModuleID == moduleId && moduleId != null);
                if (module != null)
                {
                    ModuleImageConverter mic = new ModuleImageConverter();
                    iconObject = mic.Convert(module.LogoDLLPath, null, null, null);
                }
            }

            return iconObject;
        }

        /// <summary>
        /// Launches by module ID with no action. The result is always true, because DoLaunchAction
        /// only schedules the launch.
        /// </summary>
        public bool LaunchModule(int moduleId, string customCmdLineArg = null)
        {
            return DoLaunchAction(null, moduleId, customCmdLineArg);
        }

        /// <summary>
        /// Static, so it is shared by every instance of this control. While it is non-null, a
        /// debounce thread is waiting, and any new launch request only signals it.
        /// </summary>
        private static AutoResetEvent _resetEvent = null;
        private static object _resetEventLock = new object();

        /// <summary>
        /// Defers a launch through a debounce. The first request creates the event and waits, and
        /// later requests within the window signal it and exit. Clicks at 0 s, 0.4 s and 0.9 s give
        /// a single launch of the first request's action at about 1.9 s, and the later requests'
        /// actions are never launched. The method always returns true at once.
        /// </summary>
        private bool DoLaunchAction(Action action, int defaultModuleId, string customCmdLineArg)
        {
            System.Threading.Thread t = new System.Threading.Thread(new ThreadStart(
                delegate
                {
                    lock (_resetEventLock)
                    {
                        if (_resetEvent == null)
                        {
                            _resetEvent = new AutoResetEvent(false);
                        }
                        else
                        {
                            // A request that finds a waiting thread only resets that thread's
                            // one-second timer and drops its own action and arguments.
                            _resetEvent.Set();
                            return;
                        }
                    }

                    do
                    {
                        // WaitOne returns true when signalled, so the loop exits only after a full
                        // second passes with no new request.
                        _isSignelled = _resetEvent.WaitOne(1000);
                    } while (_isSignelled);

                    // The event is cleared under the lock before launching, so the next request
                    // after this point starts a new debounce thread.
                    lock (_resetEventLock)
                    {
                        _resetEvent = null;
                    }

                    // The launch itself runs on the control's dispatcher, because it shows dialogs
                    // and reads UI-bound state. InvokeIfRequired is used because this code runs on
                    // the worker thread.
                    WPFControlThreadingExtensions.InvokeIfRequired(Dispatcher, new System.Action(() =>
                    {
                        try
                        {
                            // The view model is read again from DataContext. Launching stops here
                            // when it lacks permission to view the related actions.
                            _ViewModel = this.DataContext as ViewModel.SessionBrowserControlViewModel;
                            if (_ViewModel != null && !_ViewModel.CanViewNoahRelatedActions)
                            {
                                return;
                            }

                            // Same module resolution as printing: an installed or aliased module
                            // launches with the action. Otherwise the user picks from the modules
                            // that can show the data type, with Init mode 0.
                            if (action != null)
                            {
                                Module m = AvaliableTest(action);
                                if (m != null)
                                {
                                    m.LaunchWithAction(action, customCmdLineArg);
                                }
                                else
                                {
                                    Modules lstOfMMatched = CanShowList(action.DataType);
                                    if (lstOfMMatched.Count == 0)
                                    {
                                        CustomMessageBox.Show(DefaultConfigurationData.GetEmbeddedResourceByName("tbCanShowModulesNotInstalled"));
                                    }
                                    else
                                    {
                                        ViewModel.SelectModuleViewModel rm = new ViewModel.SelectModuleViewModel();
                                        rm.Init((Modules)lstOfMMatched, action, 0, __ViewModel.BusinessAPI.LanguageID);
                                        SelectModuleWindow smw = new SelectModuleWindow();
                                        smw.DataContext = rm;
                                        smw.ShowDialog();
                                    }
                                }
                            }
                            else
                            {
                                // With no action, every installed module whose ID equals
                                // defaultModuleId is launched without an action.
                                foreach (Module m in _ViewModel.BusinessAPI.Modules)
                                {
                                    if (m.ModuleID == defaultModuleId)
                                    {
                                        m.LaunchWithAction(null, null);
                                    }
                                }
                            }
                        }
                        catch (Noah_E_Module_Already_LaunchedException)
                        {
                            // Modules that are already running, or already running as the same
                            // type, are reported with their own localized error texts. Any other
                            // failure is only logged.
                            int errorCode;
                            string msg;
                            string title;
                            DefaultConfigurationData.GetEmbeddedError("Noah_E_Module_Already_LaunchedException", out errorCode, out title, out msg, _ViewModel.BusinessAPI.LanguageID);
                            CustomMessageBox.Show(msg, title, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        catch (Noah_E_Module_OfSameType_Already_LaunchedException)
                        {
                            int errorCode;
                            string msg;
                            string title;
                            DefaultConfigurationData.GetEmbeddedError("Noah_E_Module_OfSameType_Already_LaunchedException", out errorCode, out title, out msg, _ViewModel.BusinessAPI.LanguageID);
                            CustomMessageBox.Show(msg, title, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        catch (Exception ex)
                        {
                            log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.SessionBrowserControl.LaunchAction {0}", ex);
                        }
                    }), DispatcherPriority.Normal);
                }));
            // The debounce thread runs in the background, so the caller returns before the launch
            // happens.
            t.Start();

            return true;
        }

        /// <summary>
        /// When the tooltip's list is bound to an Actions collection, it is replaced with a
        /// distinct List&lt;Action&gt;, so an action that appears more than once is listed once.
        /// Distinct uses the Action type's equality.
        /// </summary>
        private void OnToolTipLoaded(object sender, RoutedEventArgs e)
        {
            ItemsControl lc = e.Source as ItemsControl;
            if (lc != null)
            {
                Actions a = lc.ItemsSource as Actions;
                if (a != null)
                {
                    List<Action> avActions = a.Select(x => x).Distinct().ToList();
                    lc.ItemsSource = avActions;
                }
            }
        }

        /// <summary>
        /// The Return key launches the focused group button just as a click does.
        /// </summary>
        private void OnLaunchModule_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                OnLaunchModuleWithAction(sender);                
            }
        }

        /// <summary>
        /// The launch only schedules a debounce thread, so the fast view window is closed before
        /// the module actually starts.
        /// </summary>
        private void OnLaunchModule_MouseClick(object sender, RoutedEventArgs e)
        {
            
            OnLaunchModuleWithAction(sender);

            if (_ViewModel.FastViewWindow != null && !_ViewModel.FastViewWindow.IsClosed)
            {
                _ViewModel.FastViewWindow.Window.Close();
            }
        }

        private void OnLaunchJournalModule_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                OnLaunchJournalModuleAction(sender);
            }
        }

        /// <summary>
        /// Closes an open fast view window, then launches the single action in the journal button's
        /// Tag.
        /// </summary>
        private void OnLaunchJournalModule_MouseClick(object sender, RoutedEventArgs e)
        {
            if (_ViewModel.FastViewWindow != null && !_ViewModel.FastViewWindow.IsClosed)
            {
                _ViewModel.FastViewWindow.Window.Close();
            }
            OnLaunchJournalModuleAction(sender);
        }

        private void OnWELVOLIA_Export_Clicked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A left click on a fast-view icon image runs OnFastView with that image as sender.
        /// </summary>
        private void FastView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnFastView(sender);
        }

        /// <summary>
        /// Closes the fast view window when this control unloads. The window has an owner, and the
        /// placement handlers assume this control is still present.
        /// </summary>
        private void sessionBrowserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if(_ViewModel?.FastViewWindow == null || _ViewModel.FastViewWindow.IsClosed)
            {
                return;
            }
            _ViewModel.FastViewWindow.Window?.Close();
        }

        /// <summary>
        /// Marking ToolTipOpening as handled keeps the image's tooltip from opening.
        /// </summary>
        private void _image_OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            e.Handled = true;
        }
    }
}
