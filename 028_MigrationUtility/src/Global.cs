using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using MigrationLogic;
using NoahDatabaseCommon;
using Noah4SqlCEReader;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.BusinessAPI._Classes._Util;
using Privevex.Noah.ClientIF;

namespace MigrationUtility
{
    /// <summary>
    /// What the pages share: the local installation's folders, the connection to the Noah 4
    /// server the data goes to (made on first use) and the migration's progress.
    /// </summary>
    public class Global
    {
        private static readonly log4net.ILog log = log4net.l.log;
        private static readonly Global instance = new Global();

        private BusinessAPI m_BusinessAPI;

        public static Global Instance { get { return instance; } }

        public event EventHandler<ProgressEventArgs> evProgressUpdate;

        public string NOAHRootDirectory { get { return Noah4Migration.RootDirectory; } }

        public string NOAHProgramDataDirectory { get { return Noah4Migration.DataSource; } }

        internal BusinessAPI BusinessAPI
        {
            get
            {
                if (m_BusinessAPI == null)
                {
                    BusinessAPI businessAPI = new BusinessAPI();
                    businessAPI.Initialize(null, NoahAppType.CLIENT);
                    m_BusinessAPI = businessAPI;
                }
                return m_BusinessAPI;
            }
        }

        internal void OnProgress(ProgressEventArgs e)
        {
            EventHandler<ProgressEventArgs> handler = evProgressUpdate;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Moves a local patient database into the server: bLocal, the database in the source
        /// folder; else the source is a backup of such a database, read from a copy so the
        /// original stays as it is. False when not all was moved (the log says why).
        /// </summary>
        public bool PatientDataMigration(string source, bool bLocal)
        {
            string copy = null;
            try
            {
                OnProgress(new ProgressEventArgs(ProgressEventArgs.migrationState.migrateDatabaseState, source, 0, 0));
                if (!bLocal)
                {
                    copy = Path.Combine(Path.GetTempPath(), "NoahMigration" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(copy);
                    File.Copy(source, Path.Combine(copy, SqlCEReader.DatabaseFileName));
                }
                Noah4Migration migration = new Noah4Migration(new SqlCEReader(copy ?? source), new BusinessAPIWriter(BusinessAPI));
                migration.Progress += (sender, e) => OnProgress(e);
                RetVal result = migration.Migrate();
                log.InfoFormat("Migration of {0}: {1}", source, result);
                return result == RetVal.Ok;
            }
            catch (Exception e)
            {
                log.ErrorFormat("Migration of {0} failed: {1}", source, e);
                return false;
            }
            finally
            {
                if (copy != null)
                    Directory.Delete(copy, true);
            }
        }

        /// <summary>
        /// Where the users' local databases go: beside the installation's databases.
        /// </summary>
        public LocalDBInfo GetNewLocalDBInfo()
        {
            return new LocalDBInfo { DataPath = NOAHProgramDataDirectory };
        }

        /// <summary>
        /// Copies the users' local databases (the .sdf files of the local data folder) to the new
        /// folder; one that is there already is kept. Returns a line a database, null when there is
        /// none; historyMigLog is the file the caller writes the lines to.
        /// </summary>
        public List<string> MigrateLocalHistoryDBs(LocalDBInfo from, LocalDBInfo to, out string historyMigLog)
        {
            historyMigLog = Path.Combine(to.DataPath, "HistoryMigration.log");
            string[] files = Directory.Exists(from.DataPath) ? Directory.GetFiles(from.DataPath, "*.sdf") : new string[0];
            if (files.Length == 0)
                return null;
            List<string> lines = new List<string>();
            Directory.CreateDirectory(to.DataPath);
            foreach (string file in files)
            {
                string target = Path.Combine(to.DataPath, Path.GetFileName(file));
                try
                {
                    if (File.Exists(target))
                    {
                        lines.Add(Path.GetFileName(file) + ": already there, kept");
                        continue;
                    }
                    File.Copy(file, target);
                    lines.Add(Path.GetFileName(file) + ": migrated");
                }
                catch (Exception e)
                {
                    lines.Add(Path.GetFileName(file) + ": not migrated: " + e.Message);
                }
            }
            return lines;
        }
    }

    public static class GlobalProcessController
    {
        private static readonly ProcessController processController = new ProcessController();

        public static ProcessController ProcessController { get { return processController; } }
    }

    /// <summary>
    /// The local installation's programs that hold its files: its service (noahService.exe in
    /// the root folder) and the widget and dashboard hosts (in their deployed folders). Disable
    /// ends a running one, Enable starts it again if it ran, Start starts it if it does not run.
    /// A program that is not there is left alone.
    /// </summary>
    public class ProcessController
    {
        private class HostProcess
        {
            private readonly string m_Name;
            private readonly Func<string> m_Path;
            private string m_RunningPath;

            public HostProcess(string name, Func<string> path)
            {
                m_Name = name;
                m_Path = path;
            }

            public void Disable()
            {
                foreach (Process p in Process.GetProcessesByName(m_Name))
                {
                    try
                    {
                        m_RunningPath = p.MainModule.FileName;
                        p.Kill();
                        p.WaitForExit(60000);
                    }
                    catch (Exception e)
                    {
                        log4net.l.log.ErrorFormat("{0} not stopped: {1}", m_Name, e.Message);
                    }
                }
            }

            public void Enable()
            {
                if (m_RunningPath != null)
                    Start();
            }

            public void Start()
            {
                string path = m_RunningPath ?? m_Path();
                if (Process.GetProcessesByName(m_Name).Length == 0 && File.Exists(path))
                    Process.Start(new ProcessStartInfo(path) { WorkingDirectory = Path.GetDirectoryName(path) });
                m_RunningPath = null;
            }
        }

        private static readonly WidgetDashboardDeployment.WidgetDashboardDeploymentController wc = new WidgetDashboardDeployment.WidgetDashboardDeploymentController();
        private readonly HostProcess noahService = new HostProcess("noahService", () => Path.Combine(Global.Instance.NOAHRootDirectory, "noahService.exe"));
        private readonly HostProcess widgetHost = new HostProcess("WidgetHost", () => Path.Combine(wc.DeployedWidgetsDirectory(Global.Instance.NOAHRootDirectory), "WidgetHost.exe"));
        private readonly HostProcess dashboardHost = new HostProcess("DashboardHost", () => Path.Combine(wc.DeployedDashboardsDirectory(Global.Instance.NOAHRootDirectory), "DashboardHost.exe"));

        public void DisableNoahService() { noahService.Disable(); }
        public void EnableNoahService() { noahService.Enable(); }
        public void StartNoahService() { noahService.Start(); }
        public void DisableWidgetHost() { widgetHost.Disable(); }
        public void EnableWidgetHost() { widgetHost.Enable(); }
        public void StartWidgetHost() { widgetHost.Start(); }
        public void DisableDashboardHost() { dashboardHost.Disable(); }
        public void EnableDashboardHost() { dashboardHost.Enable(); }
        public void StartDashboardHost() { dashboardHost.Start(); }
    }
}

namespace WidgetDashboardDeployment
{
    using System.IO;

    /// <summary>
    /// The module folders under the installation's root: the local installation keeps its widgets,
    /// dashboards, modules and staging files in Widgets, Dashboards, Widgets\Modules and Staging;
    /// the deployed ones are the same below NOAH.
    /// </summary>
    public class WidgetDashboardDeploymentController
    {
        public string LocalWidgetStagingDirectory(string root) { return Path.Combine(root, "Widgets"); }
        public string LocalDashboardStagingDirectory(string root) { return Path.Combine(root, "Dashboards"); }
        public string LocalModulesDirectory(string root) { return Path.Combine(root, "Widgets", "Modules"); }
        public string LocalStagingDirectory(string root) { return Path.Combine(root, "Staging"); }
        public string DeployedWidgetsDirectory(string root) { return Path.Combine(root, "NOAH", "Widgets"); }
        public string DeployedDashboardsDirectory(string root) { return Path.Combine(root, "NOAH", "Dashboards"); }
        public string DeployedModulesDirectory(string root) { return Path.Combine(root, "NOAH", "Modules"); }
        public string DeployedStagngDirectory(string root) { return Path.Combine(root, "NOAH", "Staging"); }
    }
}
