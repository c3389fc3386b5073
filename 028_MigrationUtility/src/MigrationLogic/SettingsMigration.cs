using System;
using System.IO;
using System.Linq;
using NoahDatabaseCommon;
using NoahSystemCS_SharedLib;
using Noah4SqlCEReader;
using Privevex.Noah.BusinessAPI;
using MigrationUtility;
using Patient = Noah4DataObjects.Patient;
using UserRole = Noah4DataObjects.UserRole;

namespace MigrationLogic
{
    /// <summary>
    /// The settings of the local installation's database that the server keeps: its user levels
    /// (names and rights) and whether patient numbers are given automatically.
    /// </summary>
    public static class SettingsMigration
    {
        private static readonly log4net.ILog log = log4net.l.log;

        public static bool CanMigrateSettings()
        {
            return File.Exists(Path.Combine(Global.Instance.NOAHProgramDataDirectory, SqlCEReader.DatabaseFileName));
        }

        /// <summary>
        /// False when the settings could not be read or written (logged).
        /// </summary>
        public static bool ConvertSettings()
        {
            Global.Instance.OnProgress(new ProgressEventArgs(ProgressEventArgs.migrationState.migratePreviousSettingsState, "Settings", 0, 0));
            SqlCEReader reader = new SqlCEReader(Global.Instance.NOAHProgramDataDirectory);
            try
            {
                reader.Initialize();
                UserRole[] roles = null;
                reader.GetUserRoles(ref roles);
                Patient[] patients = null;
                reader.GetPatients(ref patients, 0);

                UserSettings settings = new UserSettings();
                if (roles.Length > 0)
                    settings.UserRoles = roles.Select(r => new Noah4UserRole { RoleID = (RoleID)r.RoleID, Name = r.RoleName, Rights = (UserRights)r.Rights }).ToArray();
                settings.ClientNumbering(settings.ClientNumberFromNoah3(patients.Select(p => p.ID).ToArray(), patients.Select(p => p.PatientNo).ToArray()) ? Result.True : Result.False);
                new BusinessAPIWriter(Global.Instance.BusinessAPI).PutMigrationData(settings);
                return true;
            }
            catch (Exception e)
            {
                log.ErrorFormat("Settings migration: {0}", e);
                return false;
            }
            finally
            {
                reader.Uninitialize();
            }
        }
    }

    /// <summary>
    /// The database server the migration writes to: the Noah 4 server the client reaches, at
    /// version 4 or later.
    /// </summary>
    public static class SqlServerDetection
    {
        public static bool IsVersionOk()
        {
            try
            {
                BusinessAPI businessAPI = Global.Instance.BusinessAPI;
                Privevex.Noah.ClientIF.NoahVersion version = BusinessAPI.GetNoahProperties().ServerVersion;
                return version != null && version.FileMajorPart >= 4;
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("No Noah 4 server: {0}", e);
                return false;
            }
        }
    }
}
