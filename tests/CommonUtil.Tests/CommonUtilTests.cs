using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using CommonUtil;
using PRIVEVEX.Noah.CommonUtil;
using PRIVEVEX.Noah.CommonUtil.Audiogram100;
using Privevex.Utility;
using Xunit;

namespace CommonUtil.Tests
{
    public class CommonUtilTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "CommonUtil.Tests." + Guid.NewGuid().ToString("N"));

        public CommonUtilTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void RetryRunsTheActionUntilItSucceedsAndGivesUpAfterItsCount()
        {
            int calls = 0;
            Assert.Equal("done", Retry.Do(() => ++calls < 3 ? throw new IOException("busy") : "done", TimeSpan.Zero));
            Assert.Equal(3, calls);

            calls = 0;
            var e = Assert.Throws<AggregateException>(() => Retry.Do(() => { calls++; throw new IOException("down"); }, TimeSpan.Zero, 2));
            Assert.Equal(2, calls);
            Assert.Equal(2, e.InnerExceptions.Count);
        }

        [Fact]
        public void JWTokenValidatesItsOwnTokenAndRejectsTamperedOrExpiredOnes()
        {
            JWTSignature signature;
            string token = JWToken.MakeToken("key", new JWTokenHeader(), new JWTokenPayload("anna", DateTime.Now.AddHours(1), 60), out signature);
            JWTokenPayload payload;

            Assert.True(JWToken.ValidateToken("key", token, out payload));
            Assert.Equal("anna", payload.UserName);

            string[] parts = token.Split('.');
            string forged = JWToken.MakeToken("other", new JWTokenHeader(), new JWTokenPayload("admin", DateTime.Now.AddHours(1), 60), out signature);
            Assert.False(JWToken.ValidateToken("key", parts[0] + "." + forged.Split('.')[1] + "." + parts[2], out payload));
            Assert.False(JWToken.ValidateToken("other", token, out payload));

            string expired = JWToken.MakeToken("key", new JWTokenHeader(), new JWTokenPayload("anna", DateTime.Now.AddMinutes(-1), 60), out signature);
            Assert.False(JWToken.ValidateToken("key", expired, out payload));
        }

        [Fact]
        public void LegacyFormatToJSONReadsALegacyRecordFromBytesAndFile()
        {
            byte[] record = new short[] { 250, -70, 500, -60, 1 }.SelectMany(BitConverter.GetBytes).ToArray();
            string file = Path.Combine(_dir, "tone.bin");
            File.WriteAllBytes(file, record);

            const string json = "{\"Freq1\":250,\"Intensity1\":-70,\"Freq2\":500,\"Intensity2\":-60,\"Status\":1}";
            Assert.Equal(json, LegacyFormatToJSON.ToJSON<TTonePoint>(record));
            Assert.Equal(json, LegacyFormatToJSON.ToJSON<TTonePoint>(file));
            Assert.Equal(10, Marshal.SizeOf(typeof(TTonePoint)));
        }

        [Fact]
        public void SmartFileSplitterSplitsIntoChunksThatJoinBack()
        {
            // 8 bytes split evenly into two chunks of 4; 10 bytes into 4, 4 and 2.
            foreach (int length in new[] { 8, 10 })
            {
                string file = Path.Combine(_dir, "data" + length);
                byte[] data = Enumerable.Range(1, length).Select(i => (byte)i).ToArray();
                File.WriteAllBytes(file, data);
                using (var splitter = new SmartFileSplitter())
                {
                    int count = splitter.GetNumberOfFileChunks(file);
                    splitter.SplitFile(file);

                    Assert.Equal((length + 3) / 4, count);
                    Assert.Equal(count, splitter._ListOfFileStreamObjects.Count);
                    Assert.Equal(data, splitter._ListOfFileStreamObjects.SelectMany(c => c).ToArray());
                    Assert.Equal(data.Skip(4).Take(4), splitter.GetFileChunk(file, 1));
                }
            }
        }

        [Fact]
        public void FastViewIsStoredEncryptedAndReadBack()
        {
            string file = Path.Combine(_dir, "fastview.dat");
            var created = new DateTime(2020, 1, 2, 3, 4, 5);
            byte[] data = Encoding.UTF8.GetBytes("<FastView>Audiogram</FastView>");

            FastViewSerializer.Serialize(file, created, data, 500, created.AddDays(1), 7);

            DateTime createDate, lastModified;
            byte[] read;
            int format, version;
            Assert.DoesNotContain("Audiogram", Encoding.UTF8.GetString(File.ReadAllBytes(file)));
            Assert.True(FastViewSerializer.Deserialize(file, out createDate, out read, out format, out lastModified, out version));
            Assert.Equal(new object[] { created, data, 500, created.AddDays(1), 7 }, new object[] { createDate, read, format, lastModified, version });
            Assert.False(FastViewSerializer.Deserialize(Path.Combine(_dir, "none.dat"), out createDate, out read, out format, out lastModified, out version));
        }

        [Fact]
        public void PublicBlobXmlMustBeUtf8WithoutPrefixedElements()
        {
            Assert.NotNull(ActionConverterHost.Instance);
            Assert.True(ActionConvert.IsPublicBlobXmlDataValid(Encoding.UTF8.GetBytes("<Audiogram xmlns=\"http://x\"><Tone>1</Tone></Audiogram>")));
            Assert.False(ActionConvert.IsPublicBlobXmlDataValid(Encoding.UTF8.GetBytes("<a:Audiogram xmlns:a=\"http://x\"/>")));
            Assert.False(ActionConvert.IsPublicBlobXmlDataValid(new byte[] { 0x3C, 0x61, 0xFF, 0x2F, 0x3E }));
        }

        [Fact]
        public void NetworkFindsTheLocalAddressTowardsAnEndpointWithoutIphlpapi()
        {
            Assert.Equal("127.0.0.1", Network.GetIPv4Address("127.0.0.1", false));
            // The second call for the same endpoint uses the cached address.
            Assert.Equal("127.0.0.1", Network.GetIPv4Address("127.0.0.1", false));
        }

        [Fact]
        public void TheWanThresholdStaysWithinThePredefinedLoads()
        {
            var network = new NetworkSettingCollections();
            // The default speed, 12000, is past the last predefined load.
            Assert.Equal(65000u, network.CalcThressHold(network.NetworkSpeed, 50, true));
            Assert.Equal(3500u, network.CalcThressHold(2000, 50, true));
        }

        [Fact]
        public void UtilFindsAHeldPortAndCopiesADirectoryTree()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            uint port = (uint)((IPEndPoint)listener.LocalEndpoint).Port;
            Assert.True(Util.IsPortInUse(port));
            listener.Stop();
            Assert.False(Util.IsPortInUse(port));

            string src = Path.Combine(_dir, "src"), dest = Path.Combine(_dir, "dest");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "a");
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "b");
            Util.CopyDirectory(dest, src, true);
            Assert.Equal("b", File.ReadAllText(Path.Combine(dest, "sub", "b.txt")));
            Assert.Equal("a", File.ReadAllText(Path.Combine(dest, "a.txt")));
        }

        [Fact]
        public void LicenceWithoutAKeyIsRefused()
        {
            var licence = new WELVOLIALicensMgr();
            Assert.NotEqual(0, licence.expired());
            Assert.NotEqual(0, licence.valdate());
            Assert.Equal(0, licence.daysleft());
            Assert.Null(licence.GetString(PP_VAR_CHAR.VAR_COMPANY));
            Assert.Equal(default(DateTime), licence.GetDate(PP_VAR_DATE.VAR_EXP_DATE_SOFT));
        }

        [Fact]
        public void Licence_TheFileIsOpenedThroughTheLicenceLibrary_WhichRefusesIt()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WELVOLIA.lic");
            File.WriteAllText(file, "SPassword=secret\n");
            try
            {
                var licence = new WELVOLIALicensMgr();
                Assert.Null(licence.licenseinfo);
                Assert.Equal("The licence library refused " + file + " (result 1, error 1)", Assert.Throws<Exception>(() => licence.Initialize()).Message);
            }
            finally
            {
                File.Delete(file);
            }
            Assert.Equal("No licence", Assert.Throws<Exception>(() => new WELVOLIALicensMgr().Initialize()).Message);
        }

        [Fact]
        public void TextReadsItsResourceWithoutAMessageBox()
        {
            // A failed lookup would show a WinForms box and hand back the key.
            Assert.Equal("This user name is already in use.", Text.Get("UserAdministrationRes:txtUserNameInUse"));
            Assert.Equal("Noah server ", Text.Get("ConfigWizardRes:noahServer"));
            Assert.Null(Text.Get("UserAdministrationRes:txtNoSuchText"));

            int id;
            string title, msg;
            Text.GetError("tbPatientLockedByUser", out id, out title, out msg);
            Assert.Equal(new object[] { 8, "PrivevexErrorINtbPatientLockedByUserET", "The patient is in use by the user {0}." }, new object[] { id, title, msg });
            Text.GetError("NoSuchError;3", out id, out title, out msg);
            Assert.Equal(new object[] { 0, "PrivevexErrorINNoSuchErrorE3T", "PrivevexErrorINNoSuchErrorE3M" }, new object[] { id, title, msg });
        }

        [Fact]
        public void AHelpLookupReadsTheTextOfItsId()
        {
            Assert.Equal("NoahHelp", Text.Get("HelpString;FileName"));
            Assert.Equal("IDH_Welcome", Text.Get("HelpIDs;IDH_Welcome"));
            // A topic without a text of its own gets none, not another topic's.
            Assert.Null(Text.Get("HelpIDs;IDH_PatientBrowser"));
        }

        [Fact]
        public void AnAdvancedSearchIsFilledThroughItsSectionsAndCrossesRemoting()
        {
            // As 007's search form fills it: nested initializers, then the other sections' members.
            var data = new AdvancedSearchData { PersonalData = { Name = "Lee", Gender = 2 }, AddressData = { City = "Oslo" }, OtherData = { } };
            data.SessionsData.LastActionType = LastActionType.Audiogram;
            data.Devices.AidName = "X1";
            data.JournalData.Subject = "visit";

            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, data);
            stream.Position = 0;
            var sent = (AdvancedSearchData)formatter.Deserialize(stream);
            Assert.Equal(new object[] { "Lee", 2, "Oslo", LastActionType.Audiogram, "X1", "visit", null },
                new object[] { sent.PersonalData.Name, sent.PersonalData.Gender, sent.AddressData.City, sent.SessionsData.LastActionType, sent.Devices.AidName, sent.JournalData.Subject, sent.HearingLossData.AC });
        }

        [Fact]
        public void AnActionIsValidatedAgainstTheSchemaOfItsDataTypeAndFormat()
        {
            string xsd = Path.Combine(Path.GetDirectoryName(typeof(NoahValidateXMLFormat).Assembly.Location), "77_500.xsd");
            File.WriteAllText(xsd, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" targetNamespace=\"urn:t\" elementFormDefault=\"qualified\"><xs:element name=\"Level\" type=\"xs:int\"/></xs:schema>");
            try
            {
                string code = null;
                Assert.True(NoahValidateXMLFormat.ValidateActionBlob(Encoding.UTF8.GetBytes("<Level xmlns=\"urn:t\">40</Level>"), 77, 500, ref code));
                Assert.Equal("OK", code);
                Assert.False(NoahValidateXMLFormat.ValidateActionBlob(Encoding.UTF8.GetBytes("<Level xmlns=\"urn:t\">loud</Level>"), 77, 500, ref code));
                Assert.StartsWith("E_", code);
                Assert.False(NoahValidateXMLFormat.ValidateActionBlob(Encoding.UTF8.GetBytes("<Level>40</Level>"), 77, 500, ref code));
                Assert.Equal("CS", code);
                // No schema for the format: not validated.
                Assert.True(NoahValidateXMLFormat.ValidateActionBlob(new byte[] { 1, 2 }, 77, 100, ref code));
                Assert.Equal("NV", code);
            }
            finally
            {
                File.Delete(xsd);
            }
        }

        [Fact]
        public void LegacyValidationUncheckedDTIsSavedForTheNextLoad()
        {
            PropertyInfo settings = typeof(NoahSettings).GetProperty("Settings", BindingFlags.NonPublic | BindingFlags.Static);
            object machineSettings = settings.GetValue(null);
            try
            {
                settings.SetValue(null, new SettingsCollection(Path.Combine(_dir, "a.cfg"), "Noah"));
                NoahSettings.LegacyValidationUncheckedDT = "5,6,15,16";
                settings.SetValue(null, new SettingsCollection(Path.Combine(_dir, "b.cfg"), "Noah"));
                NoahSettings.LegacyValidationUncheckedDT = "";

                // NoahConfig -lv has exited; the next program loads the first file.
                settings.SetValue(null, new SettingsCollection(Path.Combine(_dir, "a.cfg"), "Noah"));
                typeof(NoahSettings).GetMethod("LoadSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                Assert.Equal(new[] { 5, 6, 15, 16 }, NoahSettings.GetLegacyValidationUncheckedDT());
            }
            finally
            {
                settings.SetValue(null, machineSettings);
            }
        }
    }
}
