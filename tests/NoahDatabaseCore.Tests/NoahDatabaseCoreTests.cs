using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using NOAHDatabaseCore;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using NoahWebIntegration;
using NOAHBSIntegServerDBCore;
using Xunit;
using Action = NoahDataObjects.Action;

namespace NoahDatabaseCore.Tests
{
    public class NoahDatabaseCoreTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "NoahDatabaseCoreTests" + Guid.NewGuid().ToString("N"));

        public NoahDatabaseCoreTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Settings.ConfigurationPath = typeof(Settings).Assembly.Location + ".config";
            Directory.Delete(_folder, true);
        }

        // The plug-in's settings file, in the test's folder.
        private void UseSettings(string entries)
        {
            string path = Path.Combine(_folder, "NoahDatabaseCore.dll.config");
            File.WriteAllText(path, "<configuration><NoahDatabaseCore>" + entries + "</NoahDatabaseCore></configuration>");
            Settings.ConfigurationPath = path;
        }

        // A SQL Server address on this machine where nothing listens.
        private void UseAbsentServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            UseSettings("<add key=\"Server\" value=\"127.0.0.1," + port + "\"/><add key=\"User\" value=\"noah\"/><add key=\"Password\" value=\"pw\"/><add key=\"ConnectTimeout\" value=\"1\"/>");
        }

        [Fact]
        public void Settings_BuildTheConnectionOrTakeTheSuppliedOne()
        {
            UseSettings("<add key=\"Server\" value=\"db1\\NOAH\"/><add key=\"Database\" value=\"Clinic\"/><add key=\"User\" value=\"noah\"/><add key=\"Password\" value=\"pw\"/><add key=\"CommandTimeout\" value=\"5\"/>");
            Settings.Load();
            SqlConnectionStringBuilder built = new SqlConnectionStringBuilder(Settings.ConnectionString);
            Assert.Equal("db1\\NOAH", built.DataSource);
            Assert.Equal("Clinic", built.InitialCatalog);
            Assert.Equal("noah", built.UserID);
            Assert.False(built.IntegratedSecurity);
            Assert.Equal(5, Settings.CommandTimeout);

            UseSettings("");
            Settings.Load();
            built = new SqlConnectionStringBuilder(Settings.ConnectionString);
            Assert.Equal("(local)", built.DataSource);
            Assert.Equal("Noah4", built.InitialCatalog);
            Assert.True(built.IntegratedSecurity);

            UseSettings("<add key=\"ConnectionString\" value=\"Data Source=x;Initial Catalog=y\"/>");
            Settings.Load();
            Assert.Equal("Data Source=x;Initial Catalog=y", Settings.ConnectionString);
        }

        [Fact]
        public void SingleSignOn_IsRefused()
        {
            UseAbsentServer();
            using (NoahSystemDatabase db = new NoahSystemDatabase())
            {
                Noah4ValidateUserReply reply;
                Assert.False(db.ValidateUserSingleSignOn(new Noah4ValidateUserSingleSignOn { UserName = "ADMIN", LoginProvider = LoginProvider.OpenID, ProviderKeys = new[] { "admin@id" } }, out reply));
                Assert.Equal(ValidateUserResult.Failure, reply.Result);
            }
        }

        [Fact]
        public void ServerAbsent_CallsAndLoginAreRefused()
        {
            UseAbsentServer();
            using (NoahSystemDatabase db = new NoahSystemDatabase())
            {
                NoaDatabaseCoreException ex = Assert.Throws<NoaDatabaseCoreException>(() => db.GetPatient(1, null));
                Assert.StartsWith("The Noah database could not be opened", ex.Message);
                Assert.Throws<NoaDatabaseCoreException>(() => db.GetPatient(1));
                int userID;
                string loginName;
                Assert.Throws<NoaDatabaseCoreException>(() => ((INoah4UserInfoDatabase)db).ValidateLogin("ADMIN", "", out userID, out loginName));
            }
        }

        [Fact]
        public void HybridLogin_WhenTheDirectoryRefuses_AsksTheNoahUsers()
        {
            UseAbsentServer();
            using (NoahSystemDatabase db = new NoahSystemDatabase())
            {
                object manager = typeof(NoahSystemDatabase).GetField("m_DataManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(db);
                manager.GetType().GetField("m_DatabaseId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, -38);
                AuditSettings.LoginProvider[-38] = LoginProvider.Hybrid;
                try
                {
                    int userID;
                    object callContext;
                    // The Noah users are asked, so the absent server shows.
                    Assert.Throws<NoaDatabaseCoreException>(() => db.ValidateLogin("ADMIN", "", null, out userID, out callContext));
                }
                finally
                {
                    LoginProvider removed;
                    AuditSettings.LoginProvider.TryRemove(-38, out removed);
                }
            }
        }

        [Fact]
        public void ChangeRequest_ServerAbsent_ReportsTheError()
        {
            UseAbsentServer();
            using (NoahSystemDatabase db = new NoahSystemDatabase())
            {
                object request = new NoahDataObjectWrapper { com = NoahDataObjectWrapper.SendSpecificDatabaseChanges, type = NoahDataObjectWrapper.Action, time = DateTime.Now };
                DatabaseNotification answer = db.HandleNoahDataObjectWrapper(ref request);
                Assert.True(answer.ErrorState);
                Assert.StartsWith("Core Database threw exception with message:", answer.ReturnMessage);

                object other = "not a request";
                answer = db.HandleNoahDataObjectWrapper(ref other);
                Assert.False(answer.ErrorState);
                Assert.Empty(answer.CoreSpecificNotifications);
            }
        }

        [Fact]
        public void PatientNotification_ReachesTheCallback()
        {
            UseAbsentServer();
            using (NoahSystemDatabase db = new NoahSystemDatabase())
            {
                DatabaseNotification got = null;
                db.SetNotificationCallback(n => got = n);
                Patient patient = new Patient(7, "Ann", "B", "Lee") { patientGuid = Guid.NewGuid(), sex = 2, userID = 3, moduleID = 4, canBeHearingAid = true,
                    birthday = new DateTimeStamp { Type = DateTimeStamp.dtposType.Exact, Date = new DateTime(1950, 2, 3) } };
                db.NotifyPatientChange(patient);

                Assert.True(got.HasCoreNotification);
                Assert.False(got.HasAppNotification);
                Assert.Null(got.coreNotificationAction);
                Assert.Equal(7, got.coreNotificationPatient.Objectkey);
                Assert.Equal(3, got.coreNotificationPatient.UserId);
                Assert.Equal(4, got.coreNotificationPatient.ModuleId);
                CoreDatabasePatient sent = got.coreNotificationPatient.patient;
                Assert.Equal(patient.patientGuid, sent.patientGuid);
                Assert.Equal("Lee", sent.lastName);
                Assert.Equal(new DateTime(1950, 2, 3), sent.birthday.Date);
                Assert.True(sent.canBeHearingAid);
                Assert.Null(sent.canBeTinnitusMaskerDevice);
            }
        }

        [Fact]
        public void ActionNotification_ReachesTheCallback_AndNeedsNone()
        {
            UseAbsentServer();
            using (NoahSystemDatabase db = new NoahSystemDatabase())
            {
                Action action = new Action { actionId = 11, sessionId = 12, patientId = 13, moduleId = 14, userId = 15, opcode = 621 };
                byte[] data = { 1, 2, 3 };
                db.NotifyActionChange(action, data);

                DatabaseNotification got = null;
                db.SetNotificationCallback(n => got = n);
                db.NotifyActionChange(action, data);
                CoreNotificationAction sent = got.coreNotificationAction;
                Assert.True(got.HasCoreNotification);
                Assert.Equal(new[] { 11, 12, 13, 14, 15, 621 }, new[] { sent.Objectkey, sent.SessionId, sent.PatientId, sent.ModuleId, sent.UserId, sent.Opcode });
                Assert.Same(data, sent.Data);
            }
        }

        [Fact]
        public void WebIntegration_WithoutALicenceIsOff()
        {
            UseAbsentServer();
            using (NoahSystemDatabase db = new NoahSystemDatabase())
                Assert.False(((INoah4WebIntegration)db).IsWELVOLIAEnabled);
        }

        [Fact]
        public void WebIntegration_AnImportReachesTheDataManager_AndWaitsInTheInboxWhileTheServerIsAbsent()
        {
            UseAbsentServer();
            FieldInfo databaseFile = typeof(NoahBSIntegServerDblayer).GetField("databaseFile", BindingFlags.NonPublic | BindingFlags.Static);
            databaseFile.SetValue(null, Path.Combine(_folder, "NOAHBSIntegServer.sdf"));
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            NoahBSIntegServerDblayer integration = new NoahBSIntegServerDblayer();
            integration.PutConfiguration(ConfigurationType.WebService, new ConfigurationSettings
            {
                NoahWebServiceId = "127.0.0.1", NoahWebServicePort = port,
                ServiceEndpoints = { new ConfigurationSettingsEndPoint { Address = port.ToString(), Binding = BindingTypes.BasicHttpBinding, BindingConfiguration = { new ConfigurationSettingsBinding() } } }
            });
            try
            {
                using (NoahSystemDatabase db = new NoahSystemDatabase())
                {
                    ChannelFactory<INoahBusinessIntegrationWebInterface> factory = new ChannelFactory<INoahBusinessIntegrationWebInterface>(new BasicHttpBinding(), "http://127.0.0.1:" + port + "/noahbsinteg");
                    factory.CreateChannel().ImportPatients("Clinic", "bsuser",
                        "<ArrayOfPatientSessionActions><PatientSessionActions><Patient><FN>Ada</FN><LN>Lovelace</LN><BESPI>B-1</BESPI></Patient></PatientSessionActions></ArrayOfPatientSessionActions>");
                    factory.Close();
                }
                DataRow log = integration.GetRows(NoahBSIntegServerDblayer.InboxLogTable, DateTime.MinValue, DateTime.MaxValue).Rows[0];
                Assert.Equal(new object[] { "Error", 100 }, new object[] { log["STATUS"], Convert.ToInt32(log["RETURNCODE"]) });
                Assert.StartsWith("The Noah database could not be opened", (string)log["EXCEPTION"]);
                string[] types, importTypes, data; int[] transmissions, ids; DateTime[] times; bool[] triggers;
                integration.GetINBOXData("PATIENT", out types, out transmissions, out times, out triggers, out importTypes, out ids, out data);
                Assert.Single(ids);
            }
            finally
            {
                databaseFile.SetValue(null, null);
            }
        }

        [Fact]
        public void Action_ConvertsToNoah4Action()
        {
            DateTime created = new DateTime(2020, 1, 2, 3, 4, 5);
            Action action = new Action { actionId = 5, sessionId = 6, userId = 7, moduleId = 8, opcode = 621, name = "Audiogram", actionDate = created,
                actionTime = created.AddHours(1), deleted = true, hidden = true, publicData = new byte[] { 9 } };
            Noah4Action n = MSSQL2000DataManager.ToNoah4Action(action);
            Assert.Equal(new[] { 5, 6, 7, 8, 621 }, new[] { n.ActionID, n.SessionID, n.UserID, n.ModuleID, (int)n.DataTypeCode });
            Assert.Equal("Audiogram", n.Description);
            Assert.Equal(created, n.CreateDate);
            Assert.Equal(created.AddHours(1), n.LastUpdate);
            Assert.True(n.Removed);
            Assert.True(n.Hidden);
            Assert.False(n.IsArchived);
            Assert.Same(action.publicData, n.PublicBlob);
            Assert.Null(n.PrivateBlob);
        }

        [Fact]
        public void Login_PasswordRules()
        {
            string stored = PasswordHash.CreateServerHash(PasswordHash.CreateClientHash("s3cret"));
            Assert.True(MSSQL2000DataManager.PasswordMatches("s3cret", stored));
            Assert.False(MSSQL2000DataManager.PasswordMatches("S3cret", stored));
            Assert.False(MSSQL2000DataManager.PasswordMatches(null, stored));
            // A user without a password signs in with an empty one only.
            Assert.True(MSSQL2000DataManager.PasswordMatches("", null));
            Assert.False(MSSQL2000DataManager.PasswordMatches("x", ""));
        }

        [Fact]
        public void CompressedBlob_IsUnpacked()
        {
            byte[] blob = Encoding.UTF8.GetBytes(new string('a', 5000) + "end");
            MemoryStream packed = new MemoryStream();
            using (ZipOutputStream zip = new ZipOutputStream(packed))
            {
                zip.PutNextEntry(new ZipEntry("blob"));
                zip.Write(blob, 0, blob.Length);
            }
            Assert.Equal(blob, BlobCompression.Unpack(packed.ToArray()));
            Assert.Null(BlobCompression.Unpack(null));
        }
    }
}
