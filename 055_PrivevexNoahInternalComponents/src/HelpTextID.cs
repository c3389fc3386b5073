namespace Privevex.Noah.InternalComponents
{
    /// <summary>
    /// Enumeration defining the Noah help text identifiers.
    /// </summary>
    public enum HelpTextID
    {
        /// <summary>
        /// Help id = 1
        /// </summary>
        IDH_Welcome = 1,
        /// <summary>
        /// Help id = 2
        /// </summary>
        IDH_PatientBrowser = 2,
        /// <summary>
        /// Help id = 4
        /// </summary>
        IDH_ImportingPatients = 4,
        /// <summary>
        /// Help id = 5
        /// </summary>
		IDH_ExportingPatients = 5,
        /// <summary>
        /// Help id = 13
        /// </summary>
        IDH_UserAdministration = 13,
        /// <summary>
        /// Help id = 15
        /// </summary>
        IDH_ConfiguringPatients = 15,
        /// <summary>
        /// Help id = 16
        /// </summary>
        IDH_Modules = 16,
        /// <summary>
        /// Help id = 18
        /// </summary>
        IDH_UserAdministration_CreatingUsers = 18,
        /// <summary>
        /// Help id = 19
        /// </summary>
        IDH_UserAdministration_SettingLogin = 19,
        /// <summary>
        /// Help id = 20
        /// </summary>
        IDH_UserAdministration_SettingUserLevels = 20,
        /// <summary>
        /// Help id = 14
        /// </summary>
        IDH_NoahDatabaseProperties = 14,
        /// <summary>
        /// Help id = 17
        /// </summary>
        IDH_PatientDetails = 17,
        /// <summary>
        /// Help id = 6
        /// </summary>
        IDH_ConfigurationWizard = 6,
        /// <summary>
        /// Help id = 7
        /// </summary>
        IDH_HIPAALog = 7,
        /// <summary>
        /// Help id = 8
        /// </summary>
		IDH_DBMaintainTips = 8,
        /// <summary>
        /// Help id = 9
        /// </summary>
        IDH_NoahConsole = 9,
        /// <summary>
        /// Help id = 10
        /// </summary>
        IDH_NoahServerSetup = 10,
        /// <summary>
        /// Help id = 3
        /// </summary>
        IDH_AddingConfiguringPatient = 3,
        /// <summary>
        /// Help id = 11
        /// </summary>
        IDH_Information = 11,
        /// <summary>
        /// Help id = 12
        /// </summary>
        IDH_LogUtility_NWConfig_PatientNumbering = 12,
        /// <summary>
        /// Help id = 21
        /// </summary>
        IDH_SearchingForPatients = 21,
        /// <summary>
        /// Help id = 22
        /// </summary>
        IDH_Printing = 22,
        /// <summary>
        /// Help id = 23
        /// </summary>
        IDH_SoftwareUpdates = 23,
        /// <summary>
        /// Help id = 24
        /// </summary>
        IDH_AdvancedTopics = 24,
        /// <summary>
        /// Help id = 25
        /// </summary>
        IDH_Troubleshooting = 25,
        /// <summary>
        /// Help id = 26
        /// </summary>
        IDH_Login = 26,
        /// <summary>
        /// Help id = 27
        /// </summary>
        IDH_ChangePassword = 27,
        /// <summary>
        /// Help id = 28
        /// </summary>
        IDH_ModuleInstall = 28,
        /// <summary>
        /// Help id = 29
        /// </summary>
        IDH_ModuleConfigure = 29,
        /// <summary>
        /// Help id = 30
        /// </summary>
        IDH_TorreRexUtility = 30,
        /// <summary>
        /// Help id = 31
        /// </summary>
        IDH_NoahNetworkPerformanceTests = 31,
        /// <summary>
        /// Help id = 32
        /// </summary>
        IDH_PatientNumberingTool = 32,
        /// <summary>
        /// Help id = 33
        /// </summary>
        IDH_ServerProfiles = 33,
        /// <summary>
        /// Help id = 34
        /// </summary>
        IDH_InternetUpdate = 34,
        /// <summary>
        /// Help id = 35
        /// </summary>
        IDH_ServerAdministration = 35,
    }
}
