using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using NOAHConsoleLib;
using NOAHConsoleLib.Common;
using Privevex.Noah.ClientIF;

namespace NOAHConsole
{
    /// <summary>
    /// The console's work behind its window: loads the plug-ins NoahConsole.FindPlugins finds in the
    /// console's folder, hands each the console object, keeps them in list order (Group, then
    /// SubIndex), routes messages to them and waits for the pages other programs ask the console to
    /// open (NoahClientConnect.NoahConsoleActionRequestNoConnectCall).
    /// </summary>
    public class PluginHost
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PluginHost));
        private ManualResetEvent _stop;
        private EventWaitHandle _actionEvent;
        private Thread _actionThread;

        public PluginHost()
        {
            Plugins = new List<PluginControl>();
        }

        /// <summary>
        /// The plug-ins that initialised, sorted; Ctrl holds the IPlugin (its page).
        /// </summary>
        public List<PluginControl> Plugins { get; private set; }

        /// <summary>
        /// The first loaded object that implements INOAHEngineObject; null when there is none.
        /// </summary>
        public INOAHEngineObject EngineObject { get; private set; }

        /// <summary>
        /// Creates every plug-in first (so EngineObject is known), then sets NOAHConsoleObject and
        /// calls Initialize; a plug-in that fails or returns false is logged and left out.
        /// </summary>
        public void LoadPlugins(string path, INOAHConsoleObject console)
        {
            List<Tuple<string, IPlugin>> created = new List<Tuple<string, IPlugin>>();
            foreach (AvailablePlugin ap in NoahConsole.FindPlugins(path, "IPlugin"))
            {
                try
                {
                    object obj = Assembly.LoadFrom(ap.AssemblyPath).CreateInstance(ap.ClassName);
                    if (ap.HasINOAHEngineObject && EngineObject == null)
                        EngineObject = (INOAHEngineObject)obj;
                    if (ap.HasIPlugin)
                        created.Add(Tuple.Create(ap.AssemblyPath, (IPlugin)obj));
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("PluginHost.LoadPlugins: {0} not created: {1}", ap.ClassName, ex);
                }
            }

            foreach (Tuple<string, IPlugin> p in created)
            {
                try
                {
                    IPlugin plugin = p.Item2;
                    plugin.NOAHConsoleObject = console;
                    if (!plugin.Initialize())
                    {
                        _log.WarnFormat("PluginHost.LoadPlugins: {0} did not initialise", p.Item1);
                        continue;
                    }
                    Plugins.Add(new PluginControl(plugin.Caption) { AssemblyFile = p.Item1, GroupCaption = plugin.GroupCaption, Group = plugin.Group, SubIndex = plugin.SubIndex, Ctrl = plugin });
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("PluginHost.LoadPlugins: {0} failed: {1}", p.Item1, ex);
                }
            }
            Plugins.Sort();
        }

        /// <summary>
        /// The page a console action opens; null when the console only comes to the front
        /// (GeneralSystemAndPlugin, WebIntegration) or no loaded plug-in is of that kind.
        /// </summary>
        public PluginControl Find(NoahConsoleAction action)
        {
            PluginType type;
            switch (action)
            {
                case NoahConsoleAction.UserAdmin: type = PluginType.UserAdministration; break;
                case NoahConsoleAction.DatabaseBackup: type = PluginType.Backup; break;
                case NoahConsoleAction.MessageBoard: type = PluginType.NoahMessage; break;
                case NoahConsoleAction.LogViewer: type = PluginType.LogUtility; break;
                case NoahConsoleAction.NetworkDiagnostic: type = PluginType.NetworkToolConfig; break;
                case NoahConsoleAction.NoahMobileConfiguration:
                case NoahConsoleAction.NoahMobileSync: type = PluginType.NoahMobilePlugin; break;
                default: return null;
            }
            return Plugins.FirstOrDefault(pc => ((IPlugin)pc.Ctrl).Plugin == type);
        }

        /// <summary>
        /// The plug-in whose sub-items (at any depth) hold guid; null when none does.
        /// </summary>
        public PluginControl FindOwner(Guid guid)
        {
            return Plugins.FirstOrDefault(pc => Holds(((IPlugin)pc.Ctrl).SubItems, guid));
        }

        private static bool Holds(List<SubItem> items, Guid guid)
        {
            return items != null && items.Any(i => i.Guid == guid || Holds(i.SubItems, guid));
        }

        /// <summary>
        /// Sends Msg to every plug-in in list order; the answers that are not null. A plug-in that
        /// throws is logged and passed over.
        /// </summary>
        public List<object> SendMessage(PluginMsg Msg)
        {
            List<object> answers = new List<object>();
            foreach (PluginControl pc in Plugins)
            {
                try
                {
                    object answer = ((IPlugin)pc.Ctrl).SendMessage(Msg);
                    if (answer != null)
                        answers.Add(answer);
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("PluginHost.SendMessage: {0} failed on {1}: {2}", pc.AssemblyFile, Msg.Msg, ex);
                }
            }
            return answers;
        }

        /// <summary>
        /// Whether the console shows messages: the first plug-in that answers
        /// NetworkConfigGetShowMsg with a bool decides; true when none does.
        /// </summary>
        public bool GetShowMessages()
        {
            return SendMessage(new PluginMsg(PluginMsgType.NetworkConfigGetShowMsg, null)).OfType<bool>().DefaultIfEmpty(true).First();
        }

        /// <summary>
        /// The plug-ins are asked in list order; the first that refuses keeps the console open.
        /// </summary>
        public bool CanClose()
        {
            return Plugins.All(pc => ((IPlugin)pc.Ctrl).CanClose());
        }

        /// <summary>
        /// Calls onAction, on a background thread, for the request waiting now and for each one
        /// signalled later through the named event, until StopActionWatch.
        /// </summary>
        public void StartActionWatch(Action<NoahConsoleAction, NoahConsoleActionIcon, string, int> onAction)
        {
            _stop = new ManualResetEvent(false);
            _actionEvent = new EventWaitHandle(false, EventResetMode.AutoReset, Privevex.Noah.ClientIF.Common.MakeWaitHandleName(NoahConsoleActionCommunication.ActionEventName));
            _actionThread = new Thread(() =>
            {
                do
                {
                    RetrieveActions(onAction);
                }
                while (WaitHandle.WaitAny(new WaitHandle[] { _stop, _actionEvent }) == 1);
            }) { IsBackground = true, Name = "NOAHConsole actions" };
            _actionThread.Start();
        }

        public void StopActionWatch()
        {
            if (_actionThread == null)
                return;
            _stop.Set();
            _actionThread.Join();
            _actionThread = null;
            _actionEvent.Close();
            _stop.Close();
        }

        private static void RetrieveActions(Action<NoahConsoleAction, NoahConsoleActionIcon, string, int> onAction)
        {
            try
            {
                NoahClientConnect cc = new NoahClientConnect();
                bool more = true;
                while (more)
                {
                    NoahConsoleAction action;
                    NoahConsoleActionIcon icon;
                    string text;
                    int timeout;
                    cc.NoahConsoleActionRetrieveNoConnectCall(out action, out icon, out text, out timeout, out more);
                    if (action != NoahConsoleAction.None)
                        onAction(action, icon, text, timeout);
                }
            }
            catch (Exception ex)
            {
                _log.Error("PluginHost.RetrieveActions: ", ex);
            }
        }
    }
}
