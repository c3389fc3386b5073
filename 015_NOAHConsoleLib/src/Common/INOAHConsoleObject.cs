using System.Windows.Controls.Primitives;
using System.Windows;
using System;

namespace NOAHConsoleLib.Common
{
    /// <summary>
    /// The console's side of the contract, handed to each plugin through IPlugin.NOAHConsoleObject.
    /// </summary>
    public interface INOAHConsoleObject
    {
        /// <summary>
        /// Kopie des NOAHEngineObject Objekts
        /// </summary>
        INOAHEngineObject NOAHEngineObject { get; }
        /// <summary>
        /// Kopie des StatusBar Elements
        /// </summary>
        StatusBar StatusBar { get; }
        // gibt NoahViewManager::SetActiveItem(Guid) weiter, da das Plugin dies nicht in ganzem Umfang benutzen kann
        void SetActiveItem(Guid guid);
        /// <summary>
        /// Zeigt eine Taskleistenbenachrichtigung an.
        /// </summary>
        /// <param name="timeout">Anzeigedauer in Millisekunden zwischen 10 und 30000 (einschließlich).</param>
        /// <param name="tipTitle">Text mit einer Länge von bis zu 63 Zeichen (ausschließlich), der als Titel des Benachrichtigung angezeigt wird.</param>
        /// <param name="tipText">Text mit einer Länge von bis zu 255 (ausschließlich), der im Hinweisbereich angezeigt wird </param>
        /// <param name="tipIcon">Das Symbol, das gemeinsam mit dem Hinweis angezeigt wird.</param>
        void ShowBalloonTip(int timeout, string tipTitle, string tipText, BalloonTipIcon tipIcon);

        /// <summary>
        /// Check sets the checked state of the console's messages menu item.
        /// </summary>
        void CheckShowHideMessagesMenuItem(bool Check);
    }
}
