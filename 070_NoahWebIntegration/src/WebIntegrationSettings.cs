/*
 * Shares one export settings object and one global settings object across the assembly, created
 * when the class is first used; UpdateWebConfigSettings refreshes both in place, export first.
 */
namespace NoahWebIntegration
{
    using NOAHBSIntegServerDBCore;

    internal static class WebIntegrationSettings
    {
        internal static ExportConfigurationSettings WebExportSettings = new ExportConfigurationSettings();
        internal static ConfigurationSettings WebConfigSettings = new ConfigurationSettings();

        internal static void UpdateWebConfigSettings()
        {
            WebIntegrationSettings.WebExportSettings.UpdateExportSettings();
            WebIntegrationSettings.WebConfigSettings.UpdateGlobalSettings();
        }
    }
}
