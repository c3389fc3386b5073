using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using NoahDatabaseBackup;
using NoahDataInterfaces;
using NoahDataObjects;
using Xunit;
using NoahAppSettings = NoahServerLib.Properties.Settings;

namespace NoahDatabaseBackup.Tests
{
    /// <summary>
    /// A loopback SMTP server that takes every mail and keeps its subject.
    /// </summary>
    internal sealed class SmtpSink : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Subjects = new List<string>();

        public SmtpSink()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (StreamReader reader = new StreamReader(client.GetStream()))
                    using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                    {
                        writer.WriteLine("220 localhost");
                        string line;
                        while ((line = reader.ReadLine()) != null && !line.StartsWith("QUIT"))
                        {
                            if (line.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 go on");
                                string subject = "";
                                while ((line = reader.ReadLine()) != null && line != ".")
                                {
                                    if (line.StartsWith("Subject: "))
                                        subject = line.Substring(9);
                                }
                                lock (Subjects)
                                    Subjects.Add(subject);
                            }
                            writer.WriteLine("250 OK");
                        }
                        writer.WriteLine("221 bye");
                    }
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }

    /// <summary>
    /// The activity log the server hands the backup; only the records added are kept.
    /// </summary>
    internal sealed class RecordingLog : INoah4HIPAALog
    {
        public readonly List<HIPAALogRec> Records = new List<HIPAALogRec>();
        public void HIPAALogAddRec(HIPAALogRec hlr, object callContext) { Records.Add(hlr); }
        public List<HIPAALogRec> HIPAALogRetrieveRecs(ref object objNextRec, DateTime startDt, DateTime stopDt, object callContext) { throw new NotSupportedException(); }
        public List<HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref object objNextRec, DateTime startDt, DateTime stopDt, string archiveFile, object callContext) { throw new NotSupportedException(); }
        public long HIPAALogSize() { throw new NotSupportedException(); }
        public string HIPAALogGetArchivedPath(object callContext) { throw new NotSupportedException(); }
        public bool HIPAALogSaveArchivedPath(string path, object callContext) { throw new NotSupportedException(); }
        public string[] HIPAALogGetArchivedFiles(object callContext) { throw new NotSupportedException(); }
        public int HIPAALogArchiveRecords(DateTime priorToDate, object callContext) { throw new NotSupportedException(); }
        public int HIPAALogDeleteRecords(DateTime priorToDate, object callContext) { throw new NotSupportedException(); }
        public object HIPAALogBackupActivityLog(string backupPath, object callContext) { throw new NotSupportedException(); }
        public object HIPAALogRestoreActivityLog(string backupPath, object callContext) { throw new NotSupportedException(); }
        public HIPAALogCapabilities HIPAALogGetCapabilties(object callContext) { throw new NotSupportedException(); }
        public void Dispose() { }
    }

    /// <summary>
    /// The settings the backup saves go to a temp folder, one for the test run (the settings
    /// provider takes its folder once).
    /// </summary>
    public sealed class SettingsFolder : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "NoahDbBackupTests" + Guid.NewGuid().ToString("N"));
        private readonly string[] xdg = { "XDG_CONFIG_HOME", "XDG_DATA_HOME" };
        private readonly string[] xdgSaved;

        public SettingsFolder()
        {
            xdgSaved = xdg.Select(Environment.GetEnvironmentVariable).ToArray();
            foreach (string name in xdg)
                Environment.SetEnvironmentVariable(name, Folder);
        }

        public void Dispose()
        {
            for (int i = 0; i < xdg.Length; i++)
                Environment.SetEnvironmentVariable(xdg[i], xdgSaved[i]);
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// The database is a SQL Server Compact file of a size the test sets, its limit 1 MB
    /// ("Max Database Size"); this assembly's config reports at 50 %.
    /// </summary>
    public class NoahDbBackupTests : IClassFixture<SettingsFolder>, IDisposable
    {
        private readonly string folder;
        private readonly SmtpSink smtp = new SmtpSink();

        public NoahDbBackupTests(SettingsFolder settingsFolder)
        {
            folder = Path.Combine(settingsFolder.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            NoahAppSettings settings = NoahAppSettings.Default;
            settings.NOAH_DB_CS = "Data Source=" + Path.Combine(folder, "Noah.sdf") + ";Max Database Size=1";
            settings.m_EmailServer = IPAddress.Loopback.ToString();
            settings.m_EmailServerPort = smtp.Port.ToString();
            settings.m_EmailReciver = "admin@example.org";
            settings.SystemMsgList = null;
            settings.LastMailDate = new DateTime(2000, 1, 1);
            settings.DBEverChecked = true;
        }

        public void Dispose()
        {
            smtp.Dispose();
        }

        private void DatabaseSize(int bytes)
        {
            File.WriteAllBytes(Path.Combine(folder, "Noah.sdf"), new byte[bytes]);
        }

        [Fact]
        public void CapacityOverThresholdIsMailedOnceADay()
        {
            DatabaseSize(600000);
            NoahDbBackup backup = new NoahDbBackup(null, false);

            backup.DBCapacityCheck();
            Assert.Equal(new[] { "Severe" }, smtp.Subjects);
            Assert.Single(NoahAppSettings.Default.SystemMsgList);
            Assert.True(NoahAppSettings.Default.LastMailDate > DateTime.Now.AddMinutes(-1));

            backup.DBCapacityCheck();
            Assert.Single(smtp.Subjects);

            NoahAppSettings.Default.LastMailDate = DateTime.Now.AddDays(-2);
            backup.DBCapacityCheck();
            Assert.Equal(2, smtp.Subjects.Count);
        }

        [Fact]
        public void CapacityUnderThresholdIsReportedOnTheFirstCheckOnly()
        {
            DatabaseSize(100000);
            NoahAppSettings.Default.DBEverChecked = false;
            NoahDbBackup backup = new NoahDbBackup(null, false);

            backup.DBCapacityCheck();
            backup.DBCapacityCheck();

            Assert.Equal(new[] { "" }, smtp.Subjects);
            Assert.Null(NoahAppSettings.Default.SystemMsgList);
            Assert.True(NoahAppSettings.Default.DBEverChecked);
        }

        [Fact]
        public void BackupIsNamedByTimeAndLogged()
        {
            DatabaseSize(1000);
            Directory.CreateDirectory(Path.Combine(folder, "Noah", "Backup"));
            NoahAppSettings.Default.m_EmailServer = "";
            NoahAppSettings.Default.RLOGIN = "sa";
            NoahAppSettings.Default.RPASSW = "pw";
            NoahAppSettings.Default.SetupNewBackup = true;
            RecordingLog hipaaLog = new RecordingLog();
            NoahDatabaseBackupProperties properties = new NoahDatabaseBackupProperties { Location = folder + "\\Noah\\Backup" };

            string before = DateTime.Now.ToString("yyyy-MM-dd_hh-mm-tt");
            new NoahDbBackup(hipaaLog, true).DoBackUp(ref properties);
            string after = DateTime.Now.ToString("yyyy-MM-dd_hh-mm-tt");

            string[] files = Directory.GetFiles(Path.Combine(folder, "Noah", "Backup")).Select(Path.GetFileName).ToArray();
            Assert.Contains(files, f => f == "NoahBackup-" + before + ".sdf" || f == "NoahBackup-" + after + ".sdf");
            HIPAALogRec rec = Assert.Single(hipaaLog.Records);
            Assert.Equal("Database backup", rec.Activity);
            Assert.Equal(properties.Location, rec.Notes);
            Assert.False(NoahAppSettings.Default.SetupNewBackup);
        }

        [Fact]
        public void BackupToAFolderDirectlyBelowTheRootIsMade()
        {
            DatabaseSize(1000);
            Directory.CreateDirectory(Path.Combine(folder, "Backup"));
            NoahAppSettings.Default.RLOGIN = "sa";
            NoahAppSettings.Default.RPASSW = "pw";
            // the folder stands for the root: "<folder>\Backup" is what "C:\Backup" is on Windows
            NoahDatabaseBackupProperties properties = new NoahDatabaseBackupProperties { Location = folder + "\\Backup" };

            new NoahDbBackup(null, false).DoBackUp(ref properties);

            Assert.Single(Directory.GetFiles(Path.Combine(folder, "Backup"), "NoahBackup-*.sdf"));
        }

        [Fact]
        public void NetworkDriveOfAShareIsTheHostWithTwoBackslashes()
        {
            NoahAppSettings.Default.NOAH_APPL_DIR = @"\\srv\share\Noah";
            NoahDbBackup backup = new NoahDbBackup(null, false);

            backup.GetNetWorkDrive();
            NoahAppSettings.Default.NOAH_APPL_DIR = "";

            Assert.Equal(@"\\srv", backup.NetWorkDrive);
        }

        [Fact]
        public void BackupThatFailsIsLogged()
        {
            MemoryAppender appender = new MemoryAppender();
            BasicConfigurator.Configure(appender);
            // a location without a "\" stops the backup before it is made
            NoahDatabaseBackupProperties properties = new NoahDatabaseBackupProperties { Location = folder };

            new NoahDbBackup(null, false).DoBackUp(ref properties);

            Assert.Contains(appender.GetEvents(), e => e.Level == Level.Error);
        }
    }
}
