using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using CommonControlsLibrary.ViewModel;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Xunit;

namespace CommonControlsLibrary.Tests
{
    public class ConfigurationAndDialogTests
    {
        // A layout kept per data type, user and locale, as the field setups and UI settings keep
        // theirs (their own classes hold WPF types, which Mono cannot load).
        private class Layout : ConfigurationBase
        {
            public Layout(BusinessAPI api) : base(api, "PFS", 3, 1033) { }
            public byte[] Read(string defaultData) { return GetConfigData(defaultData); }
        }

        private static FakeServer ConfigStore(Dictionary<string, byte[]> store)
        {
            FakeServer server = new FakeServer();
            server.Answer = cmd =>
            {
                Noah4ConfigData key = (Noah4ConfigData)cmd.Data;
                string id = key.DataType + "/" + key.Key1 + "/" + key.Key2;
                if (cmd.Command == Noah4SystemCommandEnum.PutConfigurationData)
                    store[id] = key.Data;
                byte[] data;
                return cmd.Command == Noah4SystemCommandEnum.GetConfigurationData && store.TryGetValue(id, out data) ? data : null;
            };
            return server;
        }

        private const string Default = "<Patients><Patient><Fields><Field ID='City' Active='True' Customizable='False' /></Fields></Patient></Patients>";

        [Fact]
        public void ALayoutNotYetStoredIsStoredFromTheDefaultForThatUserAndLocale()
        {
            var store = new Dictionary<string, byte[]>();
            FakeServer server = ConfigStore(store);

            byte[] data = new Layout(server.Api).Read(Default);

            Assert.Equal(Default, Encoding.ASCII.GetString(data));
            Assert.Equal(new[] { "PFS/3/1033" }, store.Keys.ToArray());
            Assert.Equal(new[] { Noah4SystemCommandEnum.GetConfigurationData, Noah4SystemCommandEnum.PutConfigurationData, Noah4SystemCommandEnum.GetConfigurationData },
                server.Sent.Select(c => c.Command).ToArray());
        }

        [Fact]
        public void AStoredLayoutGetsTheCustomizableMarksAndKeepsItsFields()
        {
            var store = new Dictionary<string, byte[]>
            {
                ["PFS/3/1033"] = Encoding.ASCII.GetBytes("<Patients><Patient><Fields><Field ID='Other1' Active='False' /><Field ID='City' Active='False' /></Fields></Patient></Patients>")
            };
            FakeServer server = ConfigStore(store);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.ASCII.GetString(new Layout(server.Api).Read(Default)));

            var fields = doc.GetElementsByTagName("Field").Cast<XmlElement>().ToArray();
            Assert.Equal(new[] { "Other1", "City" }, fields.Select(f => f.GetAttribute("ID")).ToArray());
            // A user-definable field ("Other") becomes customizable and always active.
            Assert.Equal(new[] { "True", "False" }, fields.Select(f => f.GetAttribute("Customizable")).ToArray());
            Assert.Equal(new[] { "True", "False" }, fields.Select(f => f.GetAttribute("Active")).ToArray());
            Assert.Equal(doc.OuterXml, Encoding.ASCII.GetString(store["PFS/3/1033"]).Replace('\'', '"'));
        }

        [Fact]
        public void APatientNumberIsTakenOnlyWhenNoOtherPatientHasIt()
        {
            FakeServer server = new FakeServer();
            server.Answer = cmd => (string)cmd.Data == "B2" ? 9 : (string)cmd.Data == "A1" ? 5 : 0;
            Noah4Patient patient = new Noah4Patient { ID = 5, PatientNo = "A1" };
            var vm = new PatientNoInputControlViewModel(server.Api, patient);
            // The OK command as its button runs it (the command object itself needs WPF).
            System.Action ok = () => typeof(PatientNoInputControlViewModel).GetMethod("OnOkCommand", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, new object[] { null });

            vm.PatientNo = "B2";
            ok();
            Assert.True(vm.IsErrorVisible);
            Assert.Equal("A1", patient.PatientNo);
            Assert.Equal(Noah4SystemCommandEnum.CheckUniquepatientNo, server.Sent.Single().Command);

            vm.PatientNo = "C3";
            ok();
            Assert.Equal("C3", patient.PatientNo);

            // The patient's own number counts as free.
            vm.PatientNo = "A1";
            ok();
            Assert.Equal("A1", patient.PatientNo);

            vm.PatientNo = " ";
            ok();
            Assert.Equal(3, server.Sent.Count);
        }

        [Fact]
        public void OnlyUnicodeCommentsAreRead()
        {
            FakeServer server = new FakeServer();
            server.Answer = cmd => new Noah4PatientComment { PatientID = 4, Comment = Encoding.Unicode.GetBytes("hard of hearing") };
            var vm = new MergeControlViewModel(server.Api);

            Assert.Equal("hard of hearing", vm.GetPatientComments(server.Api, 4, 1));
            Assert.Equal("", vm.GetPatientComments(server.Api, 4, 2));
            Assert.Equal(4, ((Noah4PatientComment)server.Sent[0].Data).PatientID);
        }
    }
}
