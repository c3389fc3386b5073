using System;
using System.IO;
using System.Linq;
using NoahDataInterfaces;
using NoahSystemCS_SharedLib;
using PatientManagerServer;
using PatientManagerServer.ImportExport;
using Xunit;

namespace PatientManagerServerImportExport.Tests
{
    /// <summary>
    /// A patient exported from one server and imported into another, as the patient manager's
    /// export and import do it, through each file format.
    /// </summary>
    public class ImportExportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "PatientManagerServerImportExport.Tests." + Guid.NewGuid().ToString("N"));
        private readonly Server source = new Server();
        private readonly Server target = new Server();

        public ImportExportTests()
        {
            Directory.CreateDirectory(folder);
            source.AddPatient();
            Noah4Patient p = (Noah4Patient)Handle(source, Noah4SystemCommandEnum.GetPatient, 1);
            p.PatientNo = "P1";
            p.Address1 = "Main St 1";
            p.City = "Oslo";
            p.HomePhone = "555";
            p.SSNumber = "123";
            Handle(source, Noah4SystemCommandEnum.PutPatient, p);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The imported patient (numbered by his ID, as automatic numbering does, with his address and
        /// phone), his user (added inactive), session and actions with their data and their
        /// reference mapped to the new action IDs.
        /// </summary>
        private void AssertImported(int patientID)
        {
            Noah4Patient p = (Noah4Patient)Handle(target, Noah4SystemCommandEnum.GetPatient, patientID);
            Assert.Equal(new object[] { "Anna", "M", "Larsen", (short)2, new DateTime(1950, 3, 4) }, new object[] { p.FirstName, p.MiddleName, p.LastName, p.Gender, p.BirthDate });
            Assert.Equal(new[] { patientID.ToString("D7"), "Main St 1", "Oslo", "555", "123" }, new[] { p.PatientNo, p.Address1, p.City, p.HomePhone, p.SSNumber });
            Noah4User user = target.Users.Single();
            Assert.Equal(new object[] { "AB", false, user.ID }, new object[] { user.Initials, user.UserActive, p.UserID });
            Assert.Equal(patientID, target.Sessions.Single().PatientId);
            Assert.Equal(new[] { "Audiogram", "Selection" }, target.Actions.Select(a => a.name));
            Assert.Equal(new byte[] { 1, 2, 3 }, target.Actions[0].publicData);
            Assert.Equal(new byte[] { 9 }, target.Actions[0].privateData);
            Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), target.Actions[0].actionDate);
            Assert.Equal(new[] { target.Actions[0].actionId }, target.References[target.Actions[1].actionId]);
        }

        private static object Handle(Server server, Noah4SystemCommandEnum command, object data)
        {
            object o = new Noah4SystemCommand { Command = command, Data = data };
            server.Api.HandleNoahDataWrapper(ref o);
            return o;
        }

        [Fact]
        public void ANhaFileCarriesThePatientHisSessionsActionsAndUsers()
        {
            string file = Path.Combine(folder, "p.nha");
            using (NHA_Writer writer = new NHA_Writer(file, 1033, 1033, source.Api, false))
            {
                PatientSectionClientInfo[] dir = writer.InitalizeNhaFile(1);
                dir[0].PatientNo = "P1";
                dir[0].FirstName = "Anna";
                dir[0].LastName = "Larsen";
                dir[0].BirthDay = "19500304";
                dir[0].FileOffset = (int)writer.ExportPatient(1);
                writer.rootsection.UserOffset = (int)writer.ExportUsers();
                writer.WriteClientInfo(dir);
                writer.NHA_WriterFinalize();
            }

            using (NHA_Import import = new NHA_Import(file, target.Api, true))
            {
                Assert.Equal("Larsen", import.GetPatientInfo().Single().LastName);
                import.NHA_ImportUserSection();
                Noah4PatientDirectory pd = import.GetNoah4PatientDirectory(1033, 1033, null).Single();
                Assert.Equal(new[] { "Anna", "Larsen" }, new[] { pd.FirstName, pd.LastName });
                import.ImportPatient(pd, 1033, 1033);
                import.NHA_ImportFinalize(true, new[] { 1 });
            }
            AssertImported(target.Patients.Single().patientID);
        }

        [Fact]
        public void AnNhaActionWithoutADateTakesItsSessionsDate()
        {
            source.Sessions[0].CreateDate = new DateTime(2020, 5, 1);
            source.Actions[1].actionDate = DateTime.MinValue;
            string file = Path.Combine(folder, "p.nha");
            using (NHA_Writer writer = new NHA_Writer(file, 1033, 1033, source.Api, false))
            {
                PatientSectionClientInfo[] dir = writer.InitalizeNhaFile(1);
                dir[0].FileOffset = (int)writer.ExportPatient(1);
                writer.rootsection.UserOffset = (int)writer.ExportUsers();
                writer.WriteClientInfo(dir);
                writer.NHA_WriterFinalize();
            }

            using (NHA_Import import = new NHA_Import(file, target.Api, true))
            {
                import.NHA_ImportUserSection();
                import.ImportPatient(import.GetNoah4PatientDirectory(1033, 1033, null).Single(), 1033, 1033);
            }
            Assert.Equal(new[] { new DateTime(2020, 5, 6, 7, 8, 9), new DateTime(2020, 5, 1) }, target.Actions.Select(a => a.actionDate));
        }

        [Fact]
        public void AnEncryptedNhaxFileCarriesThePatientWithHisGuidAndModuleSetups()
        {
            source.Setups.Add(new NoahDataObjects.PatientSetup { PatientId = 1, ModuleId = 7, Setup = new byte[] { 42 } });
            string file = Path.Combine(folder, "p.enhax");
            using (Nhax_Export export = new Nhax_Export(file, source.Api, "pass word", true))
            {
                export.ExportPatient(1);
                export.ExportUsers();
                export.NHAX_ExportFinalize();
            }

            using (Nhax_Import wrong = new Nhax_Import(file, target.Api, true, "wrong"))
            {
                Assert.Equal("ErrorMessagesRes:tbInvalidPasswordForDecryption", Assert.Throws<ArgumentException>(() => wrong.GetPatientDirectory()).Message);
            }
            using (Nhax_Import import = new Nhax_Import(file, target.Api, true, "pass word"))
            {
                import.NHAx_ImportUserSection();
                Noah4PatientDirectory pd = import.GetPatientDirectory().Single();
                Assert.Equal(source.Patients[0].patientGuid, pd.PatientGUID);
                int id = import.ImportPatient(pd);
                import.NHAX_ImportFinalize(true, new[] { id });
                AssertImported(id);
                Assert.Equal(source.Patients[0].patientGuid, target.Patients.Single().patientGuid);
                Assert.Equal(new byte[] { 42 }, target.Setups.Single(s => s.PatientId == id && s.ModuleId == 7).Setup);
            }
        }

        [Fact]
        public void ACsvFileCarriesThePatientAndHisUser()
        {
            target.Users.Add(new Noah4User { ID = 3, Initials = "AB", UserName = "ann" });
            string file = Path.Combine(folder, "p.csv");
            using (CSV_Export export = new CSV_Export(source.Api))
            {
                export.CSV_Initialize(file, false, true);
                export.ExportPatient(1);
                export.CSV_ExportFinalize();
            }

            using (CSV_Import import = new CSV_Import(file, target.Api, false))
            {
                Noah4PatientDirectory pd = import.readCSV().Single();
                int id = import.ImportPatient(pd);
                import.CSV_ImportFinalize();
                Noah4Patient p = (Noah4Patient)Handle(target, Noah4SystemCommandEnum.GetPatient, id);
                Assert.Equal(new object[] { "Anna", "M", "Larsen", (short)2, new DateTime(1950, 3, 4), 3, "P1", "Oslo" }, new object[] { p.FirstName, p.MiddleName, p.LastName, p.Gender, p.BirthDate, p.UserID, p.PatientNo, p.City });
            }
        }

        [Fact]
        public void ACsvFieldWithQuotesIsQuoted()
        {
            Noah4Patient p = (Noah4Patient)Handle(source, Noah4SystemCommandEnum.GetPatient, 1);
            p.Address1 = "Flat \"B\"";
            Handle(source, Noah4SystemCommandEnum.PutPatient, p);
            string file = Path.Combine(folder, "p.csv");
            using (CSV_Export export = new CSV_Export(source.Api))
            {
                export.CSV_Initialize(file, false, true);
                export.ExportPatient(1);
                export.CSV_ExportFinalize();
            }

            Assert.Contains(",\"Flat \"\"B\"\"\",", File.ReadAllText(file));
        }

        [Fact]
        public void ACsvLineWithAnotherFieldCountThanTheHeaderIsSkipped()
        {
            string file = Path.Combine(folder, "p.csv");
            File.WriteAllLines(file, new[] { "FirstName,LastName,UserID", "Anna,Larsen,3", "Bad,Row", "Per,Berg,3" });
            using (CSV_Import import = new CSV_Import(file, target.Api, false))
            {
                Assert.Equal(new[] { "Anna Larsen 3", "Per Berg 3" }, import.readCSV().Select(p => p.FirstName + " " + p.LastName + " " + p.UserID));
            }
        }

        [Fact]
        public void AMissingCsvFileIsReportedAndNotReadAsEmpty()
        {
            using (CSV_Import import = new CSV_Import(Path.Combine(folder, "none.csv"), target.Api, false))
            {
                Assert.Throws<FileNotFoundException>(() => import.readCSV());
            }
        }

        [Fact]
        public void ACsvPatientWithAFieldTooLongForTheDatabaseIsRefused()
        {
            using (CSV_Import import = new CSV_Import(Path.Combine(folder, "none.csv"), target.Api, false))
            {
                var pd = new Noah4PatientDirectory { FirstName = new string('a', 30), LastName = "Larsen", Zip = "123456789012345678901" };
                NoahExceptionEx e = Assert.Throws<NoahExceptionEx>(() => import.ImportPatient(pd));
                Assert.Equal(NoahExceptionType.StringTooLongForDBField, e.Type);
                Assert.Equal("Zip,20", e.Message);
                Assert.Empty(target.Patients);
            }
        }

        [Fact]
        public void AFileThatIsNoNhaOrNhaxFileIsRefused()
        {
            string file = Path.Combine(folder, "p.nhax");
            // A block of 20 bytes announced, 2 there.
            File.WriteAllBytes(file, new byte[] { 20, 0, 0, 0, 1, 0, 0, 0, 1, 2 });
            Assert.Equal("ErrorMessagesRes:tbInvalidImportFile", Assert.Throws<ArgumentException>(() => new NHA_Import(file, target.Api, true)).Message);
            Assert.Equal("ErrorMessagesRes:tbInvalidImportFile", Assert.Throws<ArgumentException>(() => new Nhax_Import(file, target.Api, true, null)).Message);

            // An NHA file is no NHAX file.
            using (NHA_Writer writer = new NHA_Writer(file, 1033, 1033, source.Api, false))
            {
                writer.NHA_WriterFinalize();
            }
            Assert.Throws<ArgumentException>(() => new Nhax_Import(file, target.Api, true, null));
        }

        [Fact]
        public void ThePatientListHandsOnThePatientsPageByPage()
        {
            for (int i = 0; i < 4; i++)
                source.Patients.Add(new NoahDataObjects.Patient(i + 2, "P" + i, null, "Q" + i));
            PatientManager manager = new PatientManager { PatientListPageSize = 2 };
            manager.Init(source.Api, new System.Collections.Generic.Dictionary<int, string> { { 1, "Ann Berg" } });

            PatientList list = manager.GetPatientList(100, "ID,FirstName", "LastName ASC, FirstName DESC", false, 0);
            Assert.Equal(new[] { "Anna", "P0" }, list.patientsToAdd.Select(p => p.FirstName));
            Assert.Equal("Ann Berg", list.patientsToAdd[0].CreatedBy);
            list.LoadFromBuffer(3);
            Assert.Equal(new[] { "P1", "P2", "P3" }, list.patientsToAdd.Select(p => p.FirstName));
            list.LoadFromBuffer(2);
            Assert.Empty(list.patientsToAdd);
        }

        [Fact]
        public void ASearchAmongIDsSortedByRecentActionFindsOnlyTheMatchingPatients()
        {
            for (int i = 0; i < 2; i++)
                source.Patients.Add(new NoahDataObjects.Patient(i + 2, "P" + i, null, "Q" + i));
            PatientManager manager = new PatientManager { PatientListPageSize = 2 };
            manager.Init(source.Api, new System.Collections.Generic.Dictionary<int, string> { { 1, "Ann Berg" } });

            manager.GetPatientBySearchField("ID,FirstName", "PatientNo", "Q1", "", out var patients, true, 0, new[] { 1, 2, 3 });
            Assert.Equal(new[] { "P1" }, patients.Select(p => p.FirstName));
        }
    }
}
