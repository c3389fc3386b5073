using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text.RegularExpressions;
using MigrationLogic;
using MigrationUtility;
using NoahDatabaseCommon;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.BusinessAPI._Classes._Util;
using Privevex.Noah.ClientIF;
using Xunit;

namespace MigrationUtility.Tests
{
    /// <summary>
    /// The migration's jobs as the pages run them: the local installation's database (a SQL
    /// Server Compact database the test makes in the server settings' database folder, a temp
    /// folder here) goes to the server through BusinessAPI, whose NOAH client the test answers:
    /// every data command is kept, Put commands get new IDs.
    /// </summary>
    public class MigrationTests : IDisposable
    {
        private static readonly FieldInfo SettingsPath = typeof(CoreUtil.ServerSettings).GetField("SettingsPath", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo Instance = typeof(CoreUtil.ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MigrationTests" + Guid.NewGuid().ToString("N"));
        private readonly object settingsPath = SettingsPath.GetValue(null);
        private readonly List<Noah4SystemCommand> sent = new List<Noah4SystemCommand>();
        private readonly List<ProgressEventArgs> progress = new List<ProgressEventArgs>();
        private readonly string database;

        private class FakeNoahClient : RealProxy
        {
            private readonly Func<Noah4SystemCommand, object> answer;

            public FakeNoahClient(Func<Noah4SystemCommand, object> answer) : base(typeof(INoahClient)) { this.answer = answer; }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage m = (IMethodCallMessage)msg;
                object[] args = (object[])m.Args.Clone();
                if (m.MethodName == "HandleNoahDataWrapper")
                    args[1] = answer((Noah4SystemCommand)args[1]);
                return new ReturnMessage(null, args, args.Length, m.LogicalCallContext, m);
            }
        }

        public MigrationTests()
        {
            Directory.CreateDirectory(folder);
            SettingsPath.SetValue(null, folder);
            Instance.SetValue(null, null);
            Noah4Migration.ReadDataSource();
            database = Path.Combine(Global.Instance.NOAHProgramDataDirectory, "NOAHDatabaseCoreSqlCompact.sdf");

            BusinessAPI ba = new BusinessAPI();
            typeof(BusinessAPI).GetField("m_Client", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ba, new FakeNoahClient(Answer).GetTransparentProxy());
            typeof(Global).GetField("m_BusinessAPI", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Global.Instance, ba);
            Global.Instance.evProgressUpdate += OnProgress;
        }

        public void Dispose()
        {
            Global.Instance.evProgressUpdate -= OnProgress;
            SettingsPath.SetValue(null, settingsPath);
            Instance.SetValue(null, null);
            Directory.Delete(folder, true);
        }

        private void OnProgress(object sender, ProgressEventArgs e)
        {
            progress.Add(e);
        }

        private object Answer(Noah4SystemCommand cmd)
        {
            sent.Add(cmd);
            int n = sent.Count;
            switch (cmd.Command)
            {
                case Noah4SystemCommandEnum.PutUser: return 100 + n;
                case Noah4SystemCommandEnum.PutPatient: ((Noah4Patient)cmd.Data).ID = 500 + n; return cmd.Data;
                case Noah4SystemCommandEnum.GetPutNoah4Session: ((Noah4Session)cmd.Data).ID = 600 + n; return cmd.Data;
                case Noah4SystemCommandEnum.PutNoah4Action: ((Noah4Action)cmd.Data).ID = 700 + n; return cmd.Data;
                default: return null;
            }
        }

        private T[] Sent<T>(Noah4SystemCommandEnum command)
        {
            return sent.Where(c => c.Command == command).Select(c => (T)c.Data).ToArray();
        }

        /// <summary>
        /// A local database: user 7 (Anna Berg, AB), patient 3 with a session 4, actions 10 (data
        /// compressed) and 11 (referring to 10), a module setup and the user levels.
        /// </summary>
        private void MakeDatabase(int actionSession = 4)
        {
            string connection = "Data Source=" + database;
            new SqlCeEngine(connection).CreateDatabase();
            string script;
            using (StreamReader r = new StreamReader(typeof(MigrationTests).Assembly.GetManifestResourceStream("NoahDatabaseCe.sql")))
                script = r.ReadToEnd();
            using (SqlCeConnection c = new SqlCeConnection(connection))
            {
                c.Open();
                foreach (string statement in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline).Where(s => s.Trim().Length > 0))
                    new SqlCeCommand(statement, c).ExecuteNonQuery();
                Execute(c, "INSERT INTO [Users] ([ID], [Initials], [Name], [UserName], [Rights], [UserActive]) VALUES (7, 'AB', 'Anna Berg', 'anna', 0, 1)");
                Execute(c, "INSERT INTO [UserRole] ([RoleID], [RoleName], [Rights]) VALUES (0, 'Audiologist', 1)");
                Execute(c, "INSERT INTO [Patients] ([ID], [PatientGUID], [PatientNo], [FirstName], [LastName], [Gender], [BirthDate], [UserID], [ActivePatient]) "
                    + "VALUES (3, @Guid, 'P-1', 'Carl', 'Dahl', 1, @Birth, 7, 1)", "@Guid", Guid.NewGuid(), "@Birth", new DateTime(1950, 3, 4));
                Execute(c, "INSERT INTO [Session] ([ID], [PatientID], [CreateDate]) VALUES (4, 3, @Date)", "@Date", new DateTime(2020, 2, 2));
                Execute(c, "INSERT INTO [Actions] ([ID], [SessionID], [UserID], [ModuleID], [DataTypeCode], [Description], [PublicData], [CompressedPublicBlob]) "
                    + "VALUES (10, @Session, 7, 5, 1, 'Audiogram', @Data, 1)", "@Session", actionSession, "@Data", Utility.Compress(new byte[] { 1, 2, 3 }));
                Execute(c, "INSERT INTO [Actions] ([ID], [SessionID], [UserID], [ModuleID], [DataTypeCode], [Description]) VALUES (11, 4, 7, 5, 50, 'Note')");
                Execute(c, "INSERT INTO [ActionReferences] ([ActionID], [Reference]) VALUES (11, 10)");
                Execute(c, "INSERT INTO [PatientSetup] ([PatientID], [ModuleID], [SetupData]) VALUES (3, 5, @Data)", "@Data", new byte[] { 9 });
            }
        }

        private static void Execute(SqlCeConnection c, string sql, params object[] args)
        {
            SqlCeCommand cmd = new SqlCeCommand(sql, c);
            for (int i = 0; i < args.Length; i += 2)
                cmd.Parameters.AddWithValue((string)args[i], args[i + 1]);
            cmd.ExecuteNonQuery();
        }

        [Fact]
        public void TheLocalDatabaseGoesToTheServerWithTheNewIDs()
        {
            MakeDatabase();

            Assert.True(Global.Instance.PatientDataMigration(Global.Instance.NOAHProgramDataDirectory, true));

            int user = 101;
            Assert.Equal("anna", Sent<Noah4User>(Noah4SystemCommandEnum.PutUser).Single().UserName);
            Noah4Patient patient = Sent<Noah4Patient>(Noah4SystemCommandEnum.PutPatient).Single();
            Assert.Equal(new object[] { "P-1", "Carl", "Dahl", (short)1, new DateTime(1950, 3, 4), user }, new object[] { patient.PatientNo, patient.FirstName, patient.LastName, patient.Gender, patient.BirthDate, patient.UserID });
            Noah4Session session = Sent<Noah4Session>(Noah4SystemCommandEnum.GetPutNoah4Session).Single();
            Assert.Equal(patient.ID, session.PatientID);
            Noah4Action[] actions = Sent<Noah4Action>(Noah4SystemCommandEnum.PutNoah4Action);
            Assert.Equal(new[] { "Audiogram", "Note" }, actions.Select(a => a.Description));
            Assert.All(actions, a => Assert.Equal(new[] { session.ID, user }, new[] { a.SessionID, a.UserID }));
            Assert.Equal(new byte[] { 1, 2, 3 }, actions[0].PublicBlob);
            Noah4ActionRefs refs = Sent<Noah4ActionRefs>(Noah4SystemCommandEnum.PutActionRefsForAction).Single();
            Assert.Equal(new[] { actions[1].ID, actions[0].ID }, new[] { refs.ActionID, refs.ActionRefs.Single() });
            Assert.Equal(patient.ID, Sent<Noah4PatientModuleSetupData>(Noah4SystemCommandEnum.PutPatientModuleSetupData).Single().PatientID);
            Assert.Equal(Noah4NotificationTypeEnum.UpdatePatientList, Sent<Noah4Notification>(Noah4SystemCommandEnum.SendNotificationToAll).Single().NotificationType);
            Assert.Equal(ProgressEventArgs.migrationState.migrateDatabaseState, progress.First().operation);
            Assert.Contains(progress, p => p.operation == ProgressEventArgs.migrationState.migrationHead && p.progress == "Patients");
        }

        [Fact]
        public void ABackupIsReadFromACopyAndAFileOfAnotherKindFails()
        {
            MakeDatabase();
            string backup = Path.Combine(folder, "Noah.backup");
            File.Move(database, backup);

            Assert.True(Global.Instance.PatientDataMigration(backup, false));
            Assert.Single(Sent<Noah4Patient>(Noah4SystemCommandEnum.PutPatient));
            Assert.True(File.Exists(backup));

            string other = Path.Combine(folder, "other.backup");
            File.WriteAllText(other, "no database");
            Assert.False(Global.Instance.PatientDataMigration(other, false));
            Assert.True(File.Exists(other));
        }

        [Fact]
        public void ARecordThatCannotBeWrittenFailsTheMigrationButNotTheOthers()
        {
            // Action 10 names a session the database does not have.
            MakeDatabase(actionSession: 99);

            Assert.False(Global.Instance.PatientDataMigration(Global.Instance.NOAHProgramDataDirectory, true));
            Assert.Equal("Note", Sent<Noah4Action>(Noah4SystemCommandEnum.PutNoah4Action).Single().Description);
            Assert.Single(Sent<Noah4PatientModuleSetupData>(Noah4SystemCommandEnum.PutPatientModuleSetupData));
        }

        [Fact]
        public void TheUserLevelsAndThePatientNumberingAreMigrated()
        {
            Assert.False(SettingsMigration.CanMigrateSettings());
            MakeDatabase();
            Assert.True(SettingsMigration.CanMigrateSettings());

            Assert.True(SettingsMigration.ConvertSettings());

            Noah4UserRole role = Sent<Noah4UserRole[]>(Noah4SystemCommandEnum.PutRole).Single().Single();
            Assert.Equal(new object[] { RoleID.Administrator, "Audiologist" }, new object[] { role.RoleID, role.Name });
            // Patient 3 has the number P-1, so the numbering was not automatic.
            Assert.False(Sent<bool>(Noah4SystemCommandEnum.PutPatientNumbering).Single());
        }

        [Fact]
        public void TheUsersLocalDatabasesAreCopiedAndOnesThereAreKept()
        {
            LocalDBInfo from = new LocalDBInfo { DataPath = Path.Combine(folder, "Noah") };
            LocalDBInfo to = Global.Instance.GetNewLocalDBInfo();
            string log;
            Assert.Null(Global.Instance.MigrateLocalHistoryDBs(from, to, out log));

            Directory.CreateDirectory(from.DataPath);
            File.WriteAllText(Path.Combine(from.DataPath, "anna.sdf"), "old");
            File.WriteAllText(Path.Combine(from.DataPath, "carl.sdf"), "old");
            File.WriteAllText(Path.Combine(to.DataPath, "carl.sdf"), "new");

            List<string> lines = Global.Instance.MigrateLocalHistoryDBs(from, to, out log);

            Assert.Equal(new[] { "anna.sdf: migrated", "carl.sdf: already there, kept" }, lines.OrderBy(l => l));
            Assert.Equal("old", File.ReadAllText(Path.Combine(to.DataPath, "anna.sdf")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(to.DataPath, "carl.sdf")));
            Assert.Equal(to.DataPath, Path.GetDirectoryName(log));
        }
    }
}
