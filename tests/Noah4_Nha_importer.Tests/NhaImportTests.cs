using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NHAStructures;
using Noah4_Nha_importer;
using NoahSystemCS_SharedLib;
using Xunit;

namespace Noah4_Nha_importer.Tests
{
    /// <summary>
    /// The importer's job: an NHA file made with the part's NHA_Writer is read back with NHA_Reader
    /// and imported, as the window's Import does, into the server's SQL Server Compact database
    /// (the server settings point at a temp folder).
    /// </summary>
    public class NhaImportTests : IDisposable
    {
        private static readonly FieldInfo SettingsPath = typeof(CoreUtil.ServerSettings).GetField("SettingsPath", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo Instance = typeof(CoreUtil.ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "NhaImportTests" + Guid.NewGuid().ToString("N"));
        private readonly object settingsPath = SettingsPath.GetValue(null);

        public NhaImportTests()
        {
            Directory.CreateDirectory(folder);
            SettingsPath.SetValue(null, folder);
            Instance.SetValue(null, null);
        }

        public void Dispose()
        {
            SettingsPath.SetValue(null, settingsPath);
            Instance.SetValue(null, null);
            Directory.Delete(folder, true);
        }

        internal const string PatientXml =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><CLIENTS><CLIENT ClientNo=\"P-1\" FirstName=\"Anna\" LastName=\"Berg\" Sex=\"1\" "
            + "BirthDate=\"19500304\" CreateDate=\"20190101T10:00:00\" UserID=\"AB\" Alpha1=\"Ins&quot;123\" Address1=\"Main Street 1, a long address line that the column does not hold whole\">"
            + "<SESSIONS><SESSION CreateDate=\"20200202\">"
            + "<ACTION UserID=\"AB\" CreateDate=\"20200202T11:12:13\" ModuleID=\"7\" Description=\"Audiogram\" DataTypeCode=\"1\" DevTypeCode=\"705\" Removed=\"false\">"
            + "<PublicData>0A0B0C</PublicData><UNIQUEID>100</UNIQUEID><UNIQUEIDREF>200</UNIQUEIDREF></ACTION>"
            + "<ACTION UserID=\"CD\" CreateDate=\"20200202T11:20:00\" ModuleID=\"7\" Description=\"Note\" DataTypeCode=\"50\" Hidden=\"1\">"
            + "<PrivateData>FF</PrivateData><UNIQUEID>200</UNIQUEID></ACTION>"
            + "</SESSION></SESSIONS></CLIENT></CLIENTS>";

        /// <summary>
        /// One patient (compressed blob), a user section, the directory; as an exporter writes it.
        /// </summary>
        internal static void WriteNha(string file, string patientXml)
        {
            NHA_Writer w = new NHA_Writer(file);
            PatientSectionClientInfo[] infos = w.InitalizeNhaFile(1);
            infos[0].PatientNo = "P-1";
            infos[0].FirstName = "Anna";
            infos[0].LastName = "Berg";
            infos[0].FileOffset = (int)w.WriteBlob(Encoding.UTF8.GetBytes(patientXml), (uint)NHAFileSections.CLIENTSECTION, true);
            w.rootsection.UserOffset = (int)w.WriteBlob(Encoding.UTF8.GetBytes("<Users><UserID>AB</UserID><UserID>EF</UserID></Users>"), (uint)NHAFileSections.USERSECTION, false);
            w.WriteClientInfo(infos);
            w.NHA_Finalize();
        }

        [Fact]
        public void AnNhaFileIsImportedIntoTheSqlCompactDatabase()
        {
            string file = Path.Combine(folder, "export.nha");
            WriteNha(file, PatientXml);

            Assert.Equal(1, MainForm.ImportFile(file, new NoahDatabaseCe(), NativeImportOptions.New, false, null));

            NoahDatabaseCe db = new NoahDatabaseCe();
            db.Initialize();
            try
            {
                Noah4Patient p = db.GetPatients().Single();
                Assert.Equal(new[] { "P-1", "Anna", "Berg", "Ins123", "Main Street 1, a long address line that the column does not hold" }, new[] { p.PatientNo, p.FirstName, p.LastName, p.Insurance1, p.Address1 });
                Assert.Equal(64, p.Address1.Length);
                Assert.Equal(new DateTime(1950, 3, 4), p.BirthDate);
                Assert.Equal(1, p.Gender);
                Assert.True(db.HasUser("EF"));
                Assert.Equal(db.GetUserFromUserInitials("AB"), p.UserID);
                Noah4Session s = db.GetSessionsForPatient(p.ID).Single();
                Assert.Equal(new DateTime(2020, 2, 2), s.CreateDate);
                Noah4Action[] a = db.GetActionsForSession(s.ID).ToArray();
                Assert.Equal(new[] { "Audiogram", "Note" }, a.Select(x => x.Description).ToArray());
                Assert.Equal(new byte[] { 10, 11, 12 }, a[0].PublicData);
                Assert.Equal(new byte[] { 255 }, a[1].PrivateData);
                Assert.Equal(new DateTime(2020, 2, 2, 11, 12, 13), a[0].CreateDate);
                Assert.True(a[1].Hidden);
                Assert.Equal(db.GetUserFromUserInitials("CD"), a[1].UserID);
                Assert.Equal(new[] { a[1].ID }, db.GetActionReferences(a[0].ID).ToArray());
            }
            finally
            {
                db.Uninitialize();
            }
        }

        [Fact]
        public void APatientTheDatabaseHasIsMergedReplacedOrSkippedAsChosen()
        {
            string file = Path.Combine(folder, "export.nha");
            WriteNha(file, PatientXml);
            MainForm.ImportFile(file, new NoahDatabaseCe(), NativeImportOptions.New, false, null);
            NoahDatabaseCe db = new NoahDatabaseCe();
            Func<int[]> actionIDs = () =>
            {
                db.Initialize();
                try
                {
                    return db.GetPatients().SelectMany(p => db.GetSessionsForPatient(p.ID)).SelectMany(s => db.GetActionsForSession(s.ID)).Select(a => a.ID).ToArray();
                }
                finally
                {
                    db.Uninitialize();
                }
            };
            int[] first = actionIDs();

            // Merge: the same session and actions are found, nothing is added.
            MainForm.ImportFile(file, new NoahDatabaseCe(), NativeImportOptions.Merge, false, null);
            Assert.Equal(first, actionIDs());

            // Skip: the patient is left as it is.
            MainForm.ImportFile(file, new NoahDatabaseCe(), NativeImportOptions.Skip, false, null);
            Assert.Equal(first, actionIDs());

            // Replace: the patient keeps its ID, its actions are the file's, made anew.
            MainForm.ImportFile(file, new NoahDatabaseCe(), NativeImportOptions.Replace, false, null);
            int[] replaced = actionIDs();
            Assert.Equal(2, replaced.Length);
            Assert.Empty(replaced.Intersect(first));
            db.Initialize();
            Assert.Equal(1, db.GetPatients().Single().ID);
            Assert.Equal(new[] { replaced[1] }, db.GetActionReferences(replaced[0]).ToArray());
            db.Uninitialize();

            // New: a second patient; emptying the database first leaves only the file's.
            MainForm.ImportFile(file, new NoahDatabaseCe(), NativeImportOptions.New, false, null);
            Assert.Equal(4, actionIDs().Length);
            MainForm.ImportFile(file, new NoahDatabaseCe(), NativeImportOptions.New, true, null);
            Assert.Equal(2, actionIDs().Length);
        }

        [Fact]
        public void AFileThatIsNoNhaFileIsRefused()
        {
            string file = Path.Combine(folder, "other.nha");
            File.WriteAllText(file, "<CLIENTS/>");
            Assert.Throws<InvalidDataException>(() => MainForm.ImportFile(file, new NoahDatabaseCe(), NativeImportOptions.New, false, null));
        }

        [Fact]
        public void TheSqlCompactDatabaseIsReadIntoTheDataObjects()
        {
            string file = Path.Combine(folder, "export.nha");
            WriteNha(file, PatientXml);
            MainForm.ImportFile(file, new NoahDatabaseCe(), NativeImportOptions.New, false, null);

            Noah4SqlCEReader.SqlCEReader reader = new Noah4SqlCEReader.SqlCEReader();
            reader.Initialize();
            try
            {
                Noah4DataObjects.Version[] versions = null;
                reader.GetVersion(ref versions);
                Noah4DataObjects.Patient[] patients = null;
                reader.GetPatients(ref patients, versions[0].version);
                Noah4DataObjects.Patient p = patients.Single();
                Assert.Equal(new[] { "P-1", "Anna", "Ins123" }, new[] { p.PatientNo, p.FirstName, p.Insurance1 });
                Assert.Equal(new DateTime(1950, 3, 4), p.BirthDate);
                Assert.NotEqual(Guid.Empty, p.PatientGUID);
                Noah4DataObjects.Session[] sessions = null;
                reader.GetSessions(ref sessions);
                Assert.Equal(p.ID, sessions.Single().PatientID);
                Noah4DataObjects.Action[] actions = null;
                reader.GetActions(ref actions, 1, reader.GetMaxID("Actions", "ID"));
                Assert.Equal(new[] { "Audiogram", "Note" }, actions.Select(x => x.Description).ToArray());
                Assert.Equal(new byte[] { 10, 11, 12 }, actions[0].PublicData);
                Assert.True(actions[1].Hidden);
                Noah4DataObjects.ActionReference[] refs = null;
                reader.GetActionReferences(ref refs);
                Assert.Equal(actions[1].ID, refs.Single(r => r.ActionID == actions[0].ID).Reference);
                Noah4DataObjects.User[] users = null;
                reader.GetUser(ref users, versions[0].version);
                Assert.Equal(new[] { "AB", "CD", "EF" }, users.Select(u => u.Initials).OrderBy(i => i).ToArray());
                Assert.Contains("MobileApps", reader.GetTableNames());
            }
            finally
            {
                reader.Uninitialize();
            }
        }
    }
}
