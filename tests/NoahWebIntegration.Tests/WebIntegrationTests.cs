using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using NoahSystemCS_SharedLib;
using NoahWeb;
using NOAHBSIntegServerDBCore;
using Xunit;

namespace NoahWebIntegration.Tests
{
    public class WebIntegrationTests : IntegrationTestBase
    {
        private readonly FakeDatabase db = new FakeDatabase();
        private readonly int servicePort = FreePort();
        private readonly int businessSystemPort = FreePort();
        private NoahWebIntegrationManager manager;

        public override void Dispose()
        {
            if (manager != null)
                manager.Dispose();
            base.Dispose();
        }

        private static Noah4Patient Patient(string first, string last, string bespid)
        {
            return new Noah4Patient { FirstName = first, LastName = last, BackEndSystemPatientId = bespid, PatientNo = "P-" + bespid, BirthDate = new DateTime(1950, 3, 5), PatientGUID = Guid.NewGuid() };
        }

        /// <summary>
        /// The web integration as the database plug-in starts it, configured to serve on loopback and to
        /// send to a business system on loopback.
        /// </summary>
        private void StartManager()
        {
            var layer = new NoahBSIntegServerDblayer();
            layer.PutConfiguration(ConfigurationType.WebService, new ConfigurationSettings
            {
                NoahWebServiceId = "127.0.0.1",
                NoahWebServicePort = servicePort,
                ServiceEndpoints = new List<ConfigurationSettingsEndPoint>
                {
                    new ConfigurationSettingsEndPoint { Address = servicePort.ToString(), Binding = BindingTypes.BasicHttpBinding, BindingConfiguration = new List<ConfigurationSettingsBinding> { new ConfigurationSettingsBinding() } }
                }
            });
            layer.PutConfiguration(ConfigurationType.Export, new ExportConfigurationSettings { BusinessSystemWebServiceUrl = "http://127.0.0.1:" + businessSystemPort + "/bs", NoahSiteID = "SITE", EnablePatientExport = true });
            manager = new NoahWebIntegrationManager(db);
        }

        private void Import(params PatientSessionActions[] patients)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(List<PatientSessionActions>)).Serialize(writer, patients.ToList());
            Service(service => service.ImportPatients("Clinic", "bsuser", writer.ToString()));
        }

        // One call of the business system to the web service.
        private void Service(Action<INoahBusinessIntegrationWebInterface> call)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 16777216 };
            binding.ReaderQuotas.MaxStringContentLength = 16777216;
            var factory = new ChannelFactory<INoahBusinessIntegrationWebInterface>(binding, new EndpointAddress("http://127.0.0.1:" + servicePort + "/noahbsinteg"));
            call(factory.CreateChannel());
            factory.Close();
        }

        private static DataRow[] InboxLog()
        {
            return new NoahBSIntegServerDblayer().GetRows(NoahBSIntegServerDblayer.InboxLogTable, DateTime.MinValue, DateTime.MaxValue).Rows.Cast<DataRow>().ToArray();
        }

        [Fact]
        public void Export_WritesTheSignedPatientMessage_AndSendsItToTheBusinessSystem()
        {
            db.PutNoah4Patient(Patient("Ada", "Lovelace", "B-1"));
            string first, last, middle, patientNo;
            string xml = ExportXmlCreator.CreateExportXml(db, 1, new[] { 5 }, "SITE", "USER", "BSUSER", null, out first, out last, out middle, out patientNo);

            Assert.Equal("Ada", first);
            Assert.Equal("P-B-1", patientNo);
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("x", "urn:NewPatientDataEntryEvent");
            ns.AddNamespace("dsig", "http://www.w3.org/2000/09/xmldsig#");
            ns.AddNamespace("npi", "urn:NewPatientInfo");
            var patient = (XmlElement)doc.SelectSingleNode("/x:noah/x:NoahPatient", ns);
            Assert.Equal("SITE", patient.GetAttribute("SITE_ID"));
            Assert.Equal("1", patient.GetAttribute("PATIENT_KEY"));
            Assert.Equal("3", patient.GetAttribute("REINIT_COUNTER"));
            Assert.Equal("USER", ((XmlElement)patient.SelectSingleNode("npi:NoahData", ns)).GetAttribute("CREATOR"));
            Assert.NotEmpty(patient.SelectSingleNode("dsig:Signature/dsig:KeyInfo/dsig:KeyValue/dsig:RSAKeyValue/dsig:Modulus", ns).InnerText);

            // The patient travels DES-encrypted under a key made from its ID.
            byte[] hash = MD5.Create().ComputeHash(Encoding.BigEndianUnicode.GetBytes("1"));
            var des = DES.Create();
            des.Key = hash.Take(8).ToArray();
            des.IV = hash.Skip(8).ToArray();
            byte[] encrypted = Convert.FromBase64String(patient.SelectSingleNode("npi:NoahData/npi:EncryptedData", ns).InnerText);
            string patientXml = Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length));
            Assert.Contains("<FN>Ada</FN>", patientXml);
            Assert.Contains("<BESPI>B-1</BESPI>", patientXml);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + businessSystemPort + "/");
            listener.Start();
            Task<string[]> received = Task.Run(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><DataFromNoahResponse xmlns=\"http://privevex.org\"/></s:Body></s:Envelope>");
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
                return new[] { ctx.Request.Headers["SOAPAction"], body };
            });
            using (var transmitter = new WebTransmitter("http://127.0.0.1:" + businessSystemPort + "/bs"))
                Assert.True(transmitter.Send("SITE", "USER", "BSUSER", xml));
            listener.Stop();

            Assert.Equal("\"http://privevex.org/INoahBusinessIntegrationWebOtherSideInterface/DataFromNoah\"", received.Result[0]);
            var envelope = new XmlDocument();
            envelope.LoadXml(received.Result[1]);
            ns.AddNamespace("p", "http://privevex.org");
            Assert.Equal("SITE", envelope.SelectSingleNode("//p:DataFromNoah/p:NoahLocation", ns).InnerText);
            Assert.Equal("BSUSER", envelope.SelectSingleNode("//p:DataFromNoah/p:BusinessSystemUser", ns).InnerText);
            Assert.Equal(xml.Replace("\r\n", "\n"), envelope.SelectSingleNode("//p:DataFromNoah/p:data", ns).InnerText);
        }

        [Fact]
        public void Export_KeepsTheRootAttributes()
        {
            db.PutNoah4Patient(Patient("Ada", "Lovelace", "B-1"));
            string first, last, middle, patientNo;
            var doc = new XmlDocument();
            doc.LoadXml(ExportXmlCreator.CreateExportXml(db, 1, new[] { 5 }, "SITE", "USER", "BSUSER", null, out first, out last, out middle, out patientNo));

            Assert.Equal("1", doc.DocumentElement.GetAttribute("transaction_type"));
            Assert.Equal("Noah", doc.DocumentElement.GetAttribute("generator"));
            Assert.NotEmpty(doc.DocumentElement.GetAttribute("noahexportdate"));
        }

        [Fact]
        public void Export_WithoutTheWelvoliaLicence_SendsNothing()
        {
            db.PutNoah4Patient(Patient("Ada", "Lovelace", "B-1"));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + businessSystemPort + "/");
            listener.Start();
            IAsyncResult request = listener.BeginGetContext(null, null);
            StartManager();

            Assert.False(manager.IsValidLicense);
            manager.ExportPatientActions(1, new int[0], "SITE", "USER", "BSUSER");

            Assert.False(request.AsyncWaitHandle.WaitOne(500));
            listener.Close();
        }

        [Fact]
        public void Import_TakesTheBusinessSystemsPatientWithSessionAndActionsIn()
        {
            StartManager();
            var action = new Noah4Action { Description = "Audiogram", DataTypeCode = 1, CreateDate = new DateTime(2024, 1, 2), PublicBlob = new byte[] { 1, 2 } };
            Import(new PatientSessionActions { Patient = Patient("Grace", "Hopper", "B-9"), Actions = new List<Noah4Action> { action }, Session = new Noah4Session { CreateDate = new DateTime(2024, 1, 2) } });

            Noah4Patient stored = db.Patients.Values.Single();
            Assert.Equal("B-9", stored.BackEndSystemPatientId);
            Assert.Equal(new DateTime(1950, 3, 5), stored.BirthDate);
            Noah4Session session = db.Sessions.Single();
            Assert.Equal(stored.ID, session.PatientID);
            Noah4Action imported = db.Actions.Single();
            Assert.Equal(session.ID, imported.SessionID);
            Assert.Equal("Audiogram", imported.Description);
            Assert.Equal(new byte[] { 1, 2 }, imported.PublicBlob);

            // The inbox row is done and logged.
            string[] types, importTypes, data; int[] transmissions, ids; DateTime[] times; bool[] triggers;
            new NoahBSIntegServerDblayer().GetINBOXData("PATIENT", out types, out transmissions, out times, out triggers, out importTypes, out ids, out data);
            Assert.Empty(ids);
            Assert.Equal("Insert", new NoahBSIntegServerDblayer().GetRows(NoahBSIntegServerDblayer.InboxLogTable, DateTime.MinValue, DateTime.MaxValue).Rows[0]["STATUS"]);
        }

        [Fact]
        public void Import_UpdatesKnownPatients_LinksASafeMatch_AndLeavesAmbiguousOnesToResolve()
        {
            db.PutNoah4Patient(Patient("Ada", "Lovelace", "B-1"));
            db.PutNoah4Patient(Patient("John", "Smith", null));
            db.PutNoah4Patient(Patient("John", "Smith", null));
            Noah4Patient mary = Patient("Mary", "Major", null);
            mary.HomePhone = "555-1";
            int maryId = db.PutNoah4Patient(mary);
            StartManager();

            Noah4Patient ada = Patient("Ada", "Lovelace", "B-1");
            ada.HomePhone = "555-9";
            Noah4Patient maryAgain = Patient("Mary", "Major", "B-3");
            maryAgain.HomePhone = "555-1";
            Import(new PatientSessionActions { Patient = ada }, new PatientSessionActions { Patient = Patient("John", "Smith", "B-2") }, new PatientSessionActions { Patient = maryAgain });

            Assert.Equal(5, db.Patients.Count);
            Assert.Equal("555-9", db.Patients[1].HomePhone);
            Assert.Equal("B-3", db.Patients[maryId].BackEndSystemPatientId);
            Assert.True(manager.IsResolveNeeded());
            Noah4WELVOLIAPatientActions waiting = manager.GetPatientsToResolve().Single();
            Assert.Equal("B-2", waiting.Noah4Patient.BackEndSystemPatientId);
            Assert.True(waiting.Noah4Patient.IsHighLight);
            // A waiting patient deleted meanwhile drops out of the list.
            db.DeletePatient(waiting.Noah4Patient.ID);
            Assert.Empty(manager.GetPatientsToResolve());

            Assert.Equal(1, manager.UpdateResolvedPatientInWELVOLIA(waiting.Noah4Patient.ID));
            Assert.False(manager.IsResolveNeeded());
        }
    
        [Fact]
        public void Start_OnAPortInUse_FailsToTheCaller()
        {
            var taken = new System.Net.Sockets.TcpListener(IPAddress.Loopback, servicePort);
            taken.Start();
            var settings = new ConfigurationSettings
            {
                NoahWebServiceId = "127.0.0.1",
                NoahWebServicePort = servicePort,
                ServiceEndpoints = new List<ConfigurationSettingsEndPoint>
                {
                    new ConfigurationSettingsEndPoint { Address = servicePort.ToString(), Binding = BindingTypes.BasicHttpBinding, BindingConfiguration = new List<ConfigurationSettingsBinding> { new ConfigurationSettingsBinding() } }
                }
            };
            Assert.ThrowsAny<Exception>(() => new NOAHBSIntegHost(null).Open(settings, new PatientRecordTransferSettings()));
            taken.Stop();
        }

        [Fact]
        public void Import_RefusesDataThatIsNoImport_OrNamesABackEndPatientTwice()
        {
            StartManager();
            Service(service => service.ImportPatients("Clinic", "bsuser", "<ArrayOfPatientSessionActions><PatientSessionActions>"));
            Import(new PatientSessionActions { Patient = Patient("Ada", "Lovelace", "B-1") }, new PatientSessionActions { Patient = Patient("Ann", "Lovelace", "B-1") });

            Assert.Empty(db.Patients);
            Assert.Equal(new object[] { "Invalid", 101, "Invalid", 101 }, InboxLog().SelectMany(row => new[] { row["STATUS"], Convert.ToInt32(row["RETURNCODE"]) }).ToArray());
            Assert.Contains("PatientSessionActions", (string)InboxLog()[0]["EXCEPTION"]);
        }

        [Fact]
        public void Query_RunsAsAJob_ThatIsListedCancelledOrEndsWithoutTheLicence()
        {
            db.PutNoah4Patient(Patient("Ada", "Lovelace", "B-1"));
            db.BesQueryAnswer.Reset();
            StartManager();
            string query = "<BesQuery WelvoliaConformance=\"2\"><StartDate>2024-01-02T00:00:00</StartDate><DataType>LabData</DataType><DataType>5</DataType><BusinessSystemPatientID>B-1</BusinessSystemPatientID></BesQuery>";

            string job = null;
            Service(service => job = service.DoQuery("bsuser", query));
            Assert.True(db.BesQueries.Wait(5000));
            Assert.Equal(new object[] { new DateTime(2024, 1, 2), null, new[] { 0x81, 130, 5 }, new[] { "B-1" } }, db.LastBesQuery);
            JobStatus[] listed = null;
            bool cancelled = false, again = true;
            Service(service => { listed = service.Status(null); cancelled = service.CancelJob(job); again = service.CancelJob(job); });
            Assert.Equal(new object[] { job, 1 }, new object[] { listed.Single().jobid, listed.Single().pending });
            Assert.True(cancelled);
            Assert.False(again);
            Service(service => listed = service.Status(job));
            Assert.Empty(listed);

            // Without the licence the job ends with the patient it found unsent; it can be sent again.
            db.BesQueryAnswer.Set();
            Service(service => job = service.DoQuery("bsuser", query));
            Assert.True(db.BesQueries.Wait(5000));
            for (int i = 0; i < 50 && listed.All(status => status.pending != 0); i++)
            {
                System.Threading.Thread.Sleep(100);
                Service(service => listed = service.Status(job));
            }
            Assert.Equal(new[] { 0, 1 }, new[] { listed.Single().pending, listed.Single().queued });
            bool resent = false;
            Service(service => resent = service.Resend(job));
            Assert.True(resent);
        }
    }
}
