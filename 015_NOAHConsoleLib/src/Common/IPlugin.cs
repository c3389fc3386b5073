using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace NOAHConsoleLib.Common
{
    /// <summary>
    /// FindPlugins matches this interface by the name the caller passes in. The console sets
    /// NOAHConsoleObject before calling Initialize.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Set Main
        /// </summary>
        INOAHConsoleObject NOAHConsoleObject{ set;}

        /// <summary>
        /// GroupCaption, Group and SubIndex are copied into PluginControl to place the plugin in
        /// the console list.
        /// </summary>
        string GroupCaption { get; }
        string Caption { get; }
        int Group { get; }
        int SubIndex { get; }
        Icon CaptionIcon { get; }
        /// <summary>
        /// AddTrayMenu is meant to be used only when HasTrayMenu is true. The plugin adds its
        /// entries to the given item.
        /// </summary>
        bool HasTrayMenu { get; }
        void AddTrayMenu(MenuItem itm);
        List<SubItem> SubItems { get; }
        PluginType Plugin { get; }
        void ActivateSubItem(Guid guid);
        /// <summary>
        /// Returning false keeps the console from closing the plugin.
        /// </summary>
        bool CanClose();
        /// <summary>
        /// Einmalige Initialisierung nach dem Laden des Plugins durch die Konsole
        /// </summary>
        bool Initialize();
        /// <summary>
        /// Sendet an das Plugin eine Message (L2003/8.42)
        /// </summary>
        /// <param name="Msg">Message</param>
        /// <returns>Der Resultatswert hängt von der Message ab</returns>
        object SendMessage(PluginMsg Msg);


    }
}
