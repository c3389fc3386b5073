namespace NOAHConsoleLib.Common
{
    /// <summary>
    /// Kapselt den Message-Typ für die Kommunikation der Konsole
    /// mit den Plugins (L2003/8.42)
    /// </summary>
    public enum PluginMsgType
    {
        /// <summary>
        /// Wird gesendet, wenn Patienten- und/oder Benutzerdaten geändert
        /// wurden.
        /// </summary>
        PatientUserUpdated,
        /// <summary>
        /// Wird eingesetzt um zu erfragen, ob die Meldungen angezeigt werden sollen.
        /// Das Meldungsplugin setzt dazu in data die entsprechende Einstellung ein.
        /// true wenn die Meldungen angezeigt werden sollen.
        /// </summary>
        NetworkConfigGetShowMsg,

        /// <summary>
        /// Wird vom NetworkToolConfig-Plugin benutzt, wenn der Einstellungsbutton "OK" gedrückt wird.
        /// data enthält einen true wenn die Meldungen angezeigt werden sollen ansonsten false.
        /// </summary>
        NetworkConfigSetShowMsg,
    }
}
