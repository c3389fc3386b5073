/*
 * Implements the console's plug-in contract for this control with fixed answers: the caption and
 * group caption are "Noah Mobile", there is no icon and no sub-items, and the group number comes
 * from the console's plug-in order. The methods the console calls to initialize, close, activate a
 * sub-item, add tray entries or send a message do no work and report success, null or nothing. The
 * console object setter only stores the value in a field declared in the partial part that holds
 * the business logic.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using NOAHConsoleLib.Common;

namespace NoahMobilePlugin
{
    /// <summary>
    /// Interaction logic for NoahMobileCtrl.xaml
    /// </summary>
    public partial class NoahMobileCtrl : UserControl, IPlugin
    {
        #region IPlugin
        public string Caption
        {
            get
            {
                return "Noah Mobile";
            }
        }

        public System.Drawing.Icon CaptionIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The console lists the plug-ins in the order of NoahConsole.PluginOrder.
        /// </summary>
        public int Group
        {
            get
            {
                return (int)NOAHConsoleLib.NoahConsole.PluginOrder.NoahMobilePlugin;
            }
        }

        public string GroupCaption
        {
            get
            {
                return "Noah Mobile";
            }
        }

        public bool HasTrayMenu
        {
            get
            {
                return true;
            }
        }

        public INOAHConsoleObject NOAHConsoleObject
        {
            get
            {
                return _NOAHConsoleObject;
            }

            set
            {
                _NOAHConsoleObject = value;
            }
        }

        public PluginType Plugin
        {
            get
            {
                return PluginType.NoahMobilePlugin;
            }
        }

        public int SubIndex
        {
            get
            {
                return 0;
            }
        }

        public List<SubItem> SubItems
        {
            get
            {
                // Null rather than an empty list, so the plug-in has no sub-items.
                return null;
            }
        }

        /// <summary>
        /// Returns at once, since there are no sub-items to activate.
        /// </summary>
        public void ActivateSubItem(Guid guid)
        {
            return;
        }

        public void AddTrayMenu(System.Windows.Forms.MenuItem itm)
        {
            return;
        }

        /// <summary>
        /// The plug-in never refuses to close.
        /// </summary>
        public bool CanClose()
        {
            return true;
        }

        public bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// Every message gets a null answer, whatever its kind.
        /// </summary>
        public object SendMessage(PluginMsg Msg)
        {
            return null;
        }
        #endregion
    }
}
