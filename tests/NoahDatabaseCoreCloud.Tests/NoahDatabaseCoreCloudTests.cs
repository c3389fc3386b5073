using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using CoreUtil;
using Newtonsoft.Json.Linq;
using NoahDataInterfaces;
using NoahDataInterfacesExt;
using NoahDataObjects;
using NoahServerCore;
using NoahSystemCS_SharedLib;
using Xunit;
using CloudDatabase = global::NoahDatabaseCoreCloud.NoahDatabaseCoreCloud;
using CfgDatabase = global::NoahDatabaseCoreCloud.NoahCloudCfgDatabaseInterface;
using AudiogramConverter = global::NoahDatabaseCoreCloud.Helpers.ActionConverters.TempCopyFromNoahClient.AudiogramConverter500To502;

namespace NoahDatabaseCoreCloud.Tests
{
    /// <summary>
    /// The cloud database plug-in against a loopback stand-in of the tenant's cloud App API.
    /// </summary>
    public class NoahDatabaseCoreCloudTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "NoahDatabaseCoreCloud.Tests." + Guid.NewGuid().ToString("N"));
        private readonly LoopbackCloud cloud = new LoopbackCloud();

        public NoahDatabaseCoreCloudTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            cloud.Dispose();
            Directory.Delete(dir, true);
        }

        private CloudDatabase Database()
        {
            return new CloudDatabase(cloud.Host, cloud.Port, cloud.Tenant, cloud.Token, Guid.NewGuid());
        }

        [Fact]
        public void ThePluginTheServerLoadsByPathWritesAndReadsAPatientInTheCloud()
        {
            string config = Path.Combine(dir, "NoahDatabaseCoreCloud.dll.config");
            File.WriteAllText(config, "<configuration><NoahDatabaseCoreCloud><add key=\"ApiHost\" value=\"" + cloud.Host + "\"/><add key=\"ApiPort\" value=\"" + cloud.Port +
                "\"/><add key=\"TenantId\" value=\"" + cloud.Tenant + "\"/><add key=\"BpiToken\" value=\"" + cloud.Token + "\"/></NoahDatabaseCoreCloud></configuration>");
            typeof(CloudDatabase).Assembly.GetType("NoahDatabaseCoreCloud.CloudSettings").GetField("ConfigurationPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
            typeof(ServerSettings).GetField("SettingsPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dir);
            typeof(ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ServerSettings.Instance.ManagedDatabaseInterface = typeof(CloudDatabase).Assembly.Location;

            using (var dataManager = new NoahDataManager())
            {
                Assert.True(dataManager.Connect());
                INoah4Database db = dataManager.NoahDatabase;
                Assert.IsType<CloudDatabase>(db);

                var birthday = new DateTimeStamp { Type = DateTimeStamp.dtposType.Exact, Date = new DateTime(1815, 12, 10) };
                Patient stored = db.PutPatient(new Patient(0, "Ada", "A", "Lovelace") { birthday = birthday, sex = 2 }, null);
                Patient read = db.GetPatient(stored.patientID, null);

                Assert.Equal(101, stored.patientID);
                Assert.Equal("Lovelace", read.lastName);
                Assert.Equal(new DateTime(1815, 12, 10), read.birthday.Date);
                Assert.Equal(2, read.sex);
                Assert.Null(db.GetPatient(7, null));
                Assert.Equal(new[] { "PUT /app/v1/t/" + cloud.Tenant + "/patients/0/by-legacy-id " + cloud.Token }, cloud.CallsTo("PUT"));
            }
        }

        [Fact]
        public void ConfigurationOfAScopeIsReadAsPropertySets()
        {
            cloud.PutMetadata("preferences", Encoding.UTF8.GetBytes("<Preferences><CfgProperty Property=\"Language\" Value=\"de\"/><CfgProperty Property=\"Units\" Value=\"SI\"/></Preferences>"));
            var cfg = new CfgDatabase("Test", cloud.Tenant, cloud.Token, cloud.Host, cloud.Port, Guid.NewGuid());

            CfgProperty[] properties = cfg.GetConfigurationDataAsync("Preferences").Result;
            CfgScopeValues all;
            cfg.GetAllConfigurationDataByScope("Preferences", out all);
            CfgScopeValues unknown;
            cfg.GetAllConfigurationDataByScope("MachineCodes", out unknown);

            Assert.Equal(new[] { "Language=de", "Units=SI" }, properties.Select(p => p.Property + "=" + p.Value));
            Assert.Equal("SI", all.scopePropertyList.Single()[1].Value);
            Assert.Null(unknown);
            Assert.Null(cfg.GetConfigurationDataAsync("PatientCategories").Result);
        }

        [Fact]
        public void AnActionsPrivateDataIsKeptUnderTheIdTheCloudGaveIt()
        {
            CloudDatabase db = Database();
            var action = new NoahDataObjects.Action { sessionId = 3, patientId = 101, moduleId = 9, name = "Audiogram" };

            db.PutAction(ref action, new byte[] { 1, 2 }, new byte[] { 7 }, null, null);
            byte[] publicData, privateData;
            db.GetActionData(action.actionId, out publicData, out privateData, null);

            Assert.Equal(101, action.actionId);
            Assert.Equal(new byte[] { 1, 2 }, publicData);
            Assert.Equal(new byte[] { 7 }, privateData);
            Assert.Equal("PUT /app/v1/t/" + cloud.Tenant + "/metadata/action.101.private " + cloud.Token, cloud.CallsTo("PUT")[1]);
        }

        [Fact]
        public void ALoginNameFindsItsUserWhateverItsCase()
        {
            cloud.Users = JArray.Parse("[{\"LegacyId\":4,\"Name\":\"Admin\",\"Initials\":\"AD\"},{\"LegacyId\":5,\"Name\":\"Nurse\",\"Initials\":\"NU\"}]");
            CloudDatabase db = Database();

            var user = (Noah4User)db.DataAccessNoLogin(new Noah4ValidateUser { UserName = "nurse" });

            Assert.Equal(5, user.ID);
            Assert.Equal("NU", db.GetUser(5, null).UserInitials);
            Assert.Null(db.DataAccessNoLogin("not a login"));
        }

        [Fact]
        public void TheAudiogramConverterMarksFormat502AndExtendsTheMaskingPoints()
        {
            var source = Encoding.UTF8.GetBytes("<Audiogram FileFormat=\"500\" DataFormat=\"500\"><AdditionalMaskingPoint><AdditionalStimulusLevel>40</AdditionalStimulusLevel></AdditionalMaskingPoint><Other><AdditionalStimulusLevel>5</AdditionalStimulusLevel></Other></Audiogram>");
            var gzipped = new MemoryStream();
            using (var gzip = new GZipStream(gzipped, CompressionMode.Compress, true))
                gzip.Write(source, 0, source.Length);

            XDocument converted = XDocument.Load(new MemoryStream(new AudiogramConverter().Convert(gzipped.ToArray())));

            Assert.Equal("502", converted.Root.Attribute("FileFormat").Value);
            Assert.Equal("501", converted.Root.Attribute("DataFormat").Value);
            Assert.Equal(new[] { "AdditionalStimulusLevel=40", "AdditionalMaskingPointStatus=Present", "AdditionalMaskingLevel=-", "AdditionalStimulusLevel=-" },
                converted.Root.Element("AdditionalMaskingPoint").Elements().Select(e => e.Name + "=" + e.Value));
            Assert.Single(converted.Root.Element("Other").Elements());
        }
    }
}
