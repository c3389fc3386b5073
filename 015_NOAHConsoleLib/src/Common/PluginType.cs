/*
 * Identifies which kind of console plugin an IPlugin reports through its Plugin property; Unknown
 * is the first value, 0.
 */
namespace NOAHConsoleLib.Common
{
    public enum PluginType
    {
        Unknown,
        HIPAALog,
        Backup,
        Information,
        UserAdministration,
        LogUtility,
        NetworkToolConfig,
        PatientNumbering,
        InternetUpdate,
        DuplicatePatientSearchPlugin,
        NoahServerAdministration,
        NoahMessage,
        NoahMobilePlugin,
    }
}
