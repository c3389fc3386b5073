using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CoreUtil;
using NoahDataInterfaces;
using NoahDataObjects;
using Xunit;
using ActivityLogClass = Privevex.Noah.ActivityLog.ActivityLog;
using HIPAALogClass = Privevex.Noah.HIPAALog.HIPAALog;

namespace ActivityLog.Tests
{
    /// <summary>
    /// Mono fixes the common application data folder, so every file of the logs and the server
    /// settings is pointed at a temp folder of the test.
    /// </summary>
    public abstract class LogTestBase : IDisposable
    {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "ActivityLogTests" + Guid.NewGuid().ToString("N"));
        protected string DbFile { get { return Path.Combine(folder, "ActivityLog.sdf"); } }
        protected string DatFile { get { return Path.Combine(folder, "HIPAALog.dat"); } }
        protected string ArchiveFolder { get { return Path.Combine(folder, "ActivityLogArchives"); } }

        protected LogTestBase()
        {
            Directory.CreateDirectory(folder);
            Set(typeof(ServerSettings), "SettingsPath", folder);
            Set(typeof(ServerSettings), "instance", null);
            Set(typeof(ActivityLogClass), "_hipaaLogFileName", DbFile);
            Set(typeof(ActivityLogClass), "_defaulArchivedPath", ArchiveFolder);
            Set(typeof(ActivityLogClass), "LogTempPath", Path.Combine(folder, "Temp"));
            Set(typeof(HIPAALogClass), "LogFileName", DatFile);
        }

        protected static void Set(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        protected static HIPAALogRec Rec(DateTime date, string lastName)
        {
            return new HIPAALogRec { Date = date, UserID = "ann", Computer = "pc1", PatientNo = "17", FirstName = "Eva", MiddleName = "M", LastName = lastName, Activity = "Open", Version = "4.12", Notes = "n", Association = "a" };
        }

        /// <summary>
        /// Every record of the log, read page by page as the server does.
        /// </summary>
        protected static List<HIPAALogRec> ReadAll(INoah4HIPAALog log, string archiveFile = null)
        {
            List<HIPAALogRec> all = new List<HIPAALogRec>();
            object next = null;
            do
            {
                all.AddRange(archiveFile == null ? log.HIPAALogRetrieveRecs(ref next, DateTime.MinValue, DateTime.MaxValue, null)
                                                 : log.HIPAALogRetrieveArchivedRecords(ref next, DateTime.MinValue, DateTime.MaxValue, archiveFile, null));
            }
            while (next != null);
            return all;
        }

        public void Dispose()
        {
            using (new ActivityLogClass()) { }   // closes the connections, which are shared
            Set(typeof(ServerSettings), "instance", null);
            Directory.Delete(folder, true);
        }
    }

    [Collection("logs")]
    public class HIPAALogTests : LogTestBase
    {
        [Fact]
        public void AppendsAndReadsBackItsFileInPages()
        {
            HIPAALogClass log = new HIPAALogClass();
            for (int i = 0; i < 501; i++)
                log.HIPAALogAddRec(Rec(new DateTime(2019, 1, 1).AddHours(i), "Berg" + i), null);

            object next = null;
            List<HIPAALogRec> page = log.HIPAALogRetrieveRecs(ref next, DateTime.MinValue, DateTime.MaxValue, null);
            Assert.Equal(500, page.Count);
            Assert.Equal("Berg0", page[0].LastName);
            Assert.NotNull(next);
            page = log.HIPAALogRetrieveRecs(ref next, DateTime.MinValue, DateTime.MaxValue, null);
            Assert.Equal("Berg500", page.Single().LastName);
            Assert.Equal(501, page[0].ID);
            Assert.Null(next);

            next = null;
            page = log.HIPAALogRetrieveRecs(ref next, new DateTime(2019, 1, 1, 2, 0, 0), new DateTime(2019, 1, 1, 3, 0, 0), null);
            Assert.Equal(new[] { "Berg2", "Berg3" }, page.Select(r => r.LastName));
            Assert.Equal("pc1", page[0].Computer);
            Assert.Equal(log.HIPAALogSize(), new FileInfo(DatFile).Length);
        }

        [Fact]
        public void RecordsAreScrambledInTheFileAndUnscrambledAgain()
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes("Berglund, Eva; patient 17");
            Assert.NotEqual(data, HIPAALogClass.CheckData(data));
            Assert.Equal(data, HIPAALogClass.CheckData(HIPAALogClass.CheckData(data)));

            new HIPAALogClass().HIPAALogAddRec(Rec(DateTime.Now, "Berglund"), null);
            string raw = System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(DatFile));
            Assert.DoesNotContain("Berglund", raw);
            Assert.DoesNotContain("HIPAALogRec", raw);
        }
    }

    [Collection("logs")]
    public class ActivityLogTests : LogTestBase
    {
        [Fact]
        public void AddsRecordsAndReadsThemInPages()
        {
            using (ActivityLogClass log = new ActivityLogClass())
            {
                HIPAALogRec first = Rec(new DateTime(2020, 3, 4, 5, 6, 7), new string('x', 150));
                log.HIPAALogAddRec(first, null);
                for (int i = 1; i < 501; i++)
                    log.HIPAALogAddRec(Rec(new DateTime(2020, 3, 5).AddMinutes(i), "Berg" + i), null);

                object next = null;
                List<HIPAALogRec> page = log.HIPAALogRetrieveRecs(ref next, DateTime.MinValue, DateTime.MaxValue, null);
                Assert.Equal(500, page.Count);
                Assert.Equal("Activity log created", page[0].Activity);   // the log's own first record
                Assert.Equal(502, ((Privevex.Noah.ActivityLog.ActivityLogNextRec)next).TotalRecords);
                HIPAALogRec back = page[1];
                Assert.Equal(first.Date, back.Date);
                Assert.Equal(new string('x', 100), back.LastName);   // cut to the column's length
                Assert.Equal(new object[] { "ann", "pc1", "17", "Eva", "M", "Open", "4.12", "n", "a" },
                             new object[] { back.UserID, back.Computer, back.PatientNo, back.FirstName, back.MiddleName, back.Activity, back.Version, back.Notes, back.Association });
                page = log.HIPAALogRetrieveRecs(ref next, DateTime.MinValue, DateTime.MaxValue, null);
                Assert.Equal(new[] { "Berg499", "Berg500" }, page.Select(r => r.LastName));
                Assert.Null(next);

                Assert.Single(ReadAll(log).Where(r => r.Date >= new DateTime(2020, 3, 5, 0, 2, 0) && r.Date <= new DateTime(2020, 3, 5, 0, 2, 0)));
                Assert.Equal(new FileInfo(DbFile).Length, log.HIPAALogSize());
            }
        }

        [Fact]
        public void ArchivesOldRecordsToAFileAndReadsTheArchive()
        {
            using (ActivityLogClass log = new ActivityLogClass())
            {
                log.HIPAALogAddRec(Rec(new DateTime(2020, 1, 5), "Old1"), null);
                log.HIPAALogAddRec(Rec(new DateTime(2020, 2, 10), "Old2"), null);
                log.HIPAALogAddRec(Rec(new DateTime(2030, 1, 1), "New"), null);

                Assert.Equal(2, log.HIPAALogArchiveRecords(new DateTime(2021, 1, 1), null));
                FieldInfo running = typeof(ActivityLogClass).GetField("ArchiveRecordsRunning", BindingFlags.NonPublic | BindingFlags.Static);
                for (int i = 0; i < 600 && (bool)running.GetValue(null); i++)
                    Thread.Sleep(50);

                Assert.Equal(ArchiveFolder, log.HIPAALogGetArchivedPath(null));
                Assert.Equal(new[] { "ActivityLog_20200105_20200210.sdf" }, log.HIPAALogGetArchivedFiles(null));
                Assert.Equal(new[] { "Old1", "Old2" }, ReadAll(log, "ActivityLog_20200105_20200210.sdf").Select(r => r.LastName));
                List<HIPAALogRec> left = ReadAll(log);
                Assert.DoesNotContain(left, r => r.LastName != null && r.LastName.StartsWith("Old"));
                Assert.Contains(left, r => r.LastName == "New");
                Assert.Contains(left, r => r.Activity == "Activity log archived");
                Assert.Throws<FileNotFoundException>(() => ReadAll(log, "ActivityLog_19990101_19990101.sdf"));
            }
        }

        [Fact]
        public void AFullLogFileMovesToTheArchive()
        {
            ServerSettings.Instance.HipaaLogMaxFileSizeKb = 64;
            ServerSettings.Instance.HipaaLogFileSizeCheckCounter = 1;
            using (ActivityLogClass log = new ActivityLogClass())
            {
                for (int i = 0; i < 20 && log.HIPAALogGetArchivedFiles(null).Length == 0; i++)
                {
                    HIPAALogRec rec = Rec(new DateTime(2020, 6, 1).AddDays(i), "Before");
                    rec.Notes = new string('n', 8000);
                    log.HIPAALogAddRec(rec, null);
                }
                string archive = Assert.Single(log.HIPAALogGetArchivedFiles(null));
                Assert.StartsWith("ActivityLog_", archive);
                Assert.Contains(ReadAll(log, archive), r => r.LastName == "Before" && r.Notes.Length == 8000);
                Assert.DoesNotContain(ReadAll(log), r => r.LastName == "Before");
                Assert.True(log.HIPAALogSize() < 64 * 1024);
            }
        }

        [Fact]
        public void SavedArchivePathIsKeptInTheServerSettings()
        {
            string path = Path.Combine(folder, "Elsewhere");
            using (ActivityLogClass log = new ActivityLogClass())
                Assert.True(log.HIPAALogSaveArchivedPath(path, null));
            Set(typeof(ServerSettings), "instance", null);
            using (ActivityLogClass log = new ActivityLogClass())
                Assert.Equal(path, log.HIPAALogGetArchivedPath(null));
        }

        [Fact]
        public void DeletesRecordsBeforeADate()
        {
            using (ActivityLogClass log = new ActivityLogClass())
            {
                log.HIPAALogAddRec(Rec(new DateTime(2020, 1, 5), "Old1"), null);
                log.HIPAALogAddRec(Rec(new DateTime(2020, 2, 10), "Old2"), null);
                log.HIPAALogAddRec(Rec(new DateTime(2030, 1, 1), "New"), null);

                Assert.Equal(2, log.HIPAALogDeleteRecords(new DateTime(2021, 1, 1), null));
                List<HIPAALogRec> left = ReadAll(log);
                Assert.Equal(new[] { "New" }, left.Where(r => r.LastName != null).Select(r => r.LastName));
                Assert.Contains(left, r => r.Activity == "Activity log records deleted");
            }
        }

        [Fact]
        public void BacksUpAndRestores()
        {
            string backup = Path.Combine(folder, "Backup");
            using (ActivityLogClass log = new ActivityLogClass())
            {
                log.HIPAALogAddRec(Rec(DateTime.Now, "Kept"), null);
                Assert.Equal(true, log.HIPAALogBackupActivityLog(backup, null));
                Assert.True(File.Exists(Path.Combine(backup, "ActivityLog.sdf.zip")));
                log.HIPAALogAddRec(Rec(DateTime.Now, "Later"), null);

                Assert.Equal(true, log.HIPAALogRestoreActivityLog(backup, null));
                List<HIPAALogRec> recs = ReadAll(log);
                Assert.Contains(recs, r => r.LastName == "Kept");
                Assert.DoesNotContain(recs, r => r.LastName == "Later");
            }
        }

        [Fact]
        public void RestoreOfAFileThatIsNoActivityLogFailsAndKeepsTheLog()
        {
            string backup = Path.Combine(folder, "Backup");
            Directory.CreateDirectory(backup);
            File.WriteAllText(Path.Combine(backup, "ActivityLog.sdf"), "not a database");
            using (ActivityLogClass log = new ActivityLogClass())
            {
                log.HIPAALogAddRec(Rec(DateTime.Now, "Kept"), null);
                Assert.Equal(false, log.HIPAALogRestoreActivityLog(backup, null));
                Assert.Contains(ReadAll(log), r => r.LastName == "Kept");
            }
        }

        [Fact]
        public void ImportsTheHIPAALogFileOnce()
        {
            HIPAALogClass old = new HIPAALogClass();
            old.HIPAALogAddRec(Rec(new DateTime(2015, 5, 6, 7, 8, 9), "Legacy1"), null);
            old.HIPAALogAddRec(Rec(new DateTime(2016, 5, 6), "Legacy2"), null);

            using (ActivityLogClass log = new ActivityLogClass())
            {
                log.HIPAALogAddRec(Rec(DateTime.Now, "Current"), null);
                List<HIPAALogRec> recs = ReadAll(log);
                Assert.Equal(new DateTime(2015, 5, 6, 7, 8, 9), recs.Single(r => r.LastName == "Legacy1").Date);
                Assert.Contains(recs, r => r.LastName == "Legacy2");
                Assert.Contains(recs, r => r.Activity == "HIPAA log imported");
            }
            Assert.False(File.Exists(DatFile));

            // A new log file (after a lost one) does not import the same records again.
            File.Delete(DbFile);
            using (ActivityLogClass log = new ActivityLogClass())
            {
                log.HIPAALogAddRec(Rec(DateTime.Now, "Current"), null);
                Assert.DoesNotContain(ReadAll(log), r => r.LastName == "Legacy1");
            }
        }
    }
}
