using System;
using System.IO;
using System.Text;
using DrameFen;
using NOAHBSIntegServerDBCore;
using velnelin.thickclient.integrationserver;
using Xunit;

namespace NoahWebIntegration.Tests
{
    public class DrameFenTests : IntegrationTestBase
    {
        [Fact]
        public void Configuration_TheToolStoresIt_AndTheServiceReadsIt()
        {
            new Preferences().SaveConfigurationToDataBase(ConfigurationType.Export, new ExportConfigurationSettings { BusinessSystemWebServiceUrl = "http://127.0.0.1:1/bs", NoahSiteID = "SITE", ValidWebExportDataTypes = new[] { 1, 3 } });
            new Preferences().SaveConfigurationToDataBase(ConfigurationType.CustomMetaData, Encoding.UTF8.GetBytes(
                "<CustomMetaData><AssemblyName>Z4.dll</AssemblyName><ControlName>Ctrl</ControlName><Version>1.0</Version><RawAssembly>AQI=</RawAssembly></CustomMetaData>"));

            var read = (ExportConfigurationSettings)new Preferences().GetConfigurationFromDataBase(ConfigurationType.Export);
            Assert.Equal("http://127.0.0.1:1/bs", read.BusinessSystemWebServiceUrl);
            Assert.Equal(new[] { 1, 3 }, read.ValidWebExportDataTypes);
            var service = new ExportConfigurationSettings();
            service.UpdateExportSettings();
            Assert.Equal("SITE", service.NoahSiteID);
            var customMetaData = (CustomMetaData)new Preferences().GetConfigurationFromDataBase(ConfigurationType.CustomMetaData);
            Assert.Equal("Ctrl", customMetaData[0].ControlName);

            // Nothing stored: the web integration's settings start from their defaults, the custom metadata is absent.
            Assert.Equal(25, ((EmailConfigurationSettings)new Preferences().GetConfigurationFromDataBase(ConfigurationType.Email)).EMailServerPort);
            Assert.Null(new Preferences().GetConfigurationFromDataBase(ConfigurationType.CustomMetaDataControl));
        }

        [Fact]
        public void ArchivedInboxRow_IsRestoredFromItsLineAsItWas()
        {
            var row = new Inbox(4, "user", 7, new DateTime(2020, 5, 6, 7, 8, 9), true, "XML", "<a b=\"c\">1, 2</a>");

            // The restore splits each line of the archive file at every comma.
            var back = new Inbox(row.GetDataInCSVFormat().Split(','));

            Assert.Equal(new[] { "user", "XML", "<a b=\"c\">1, 2</a>" }, new[] { back.BusinessSystemUserID, back.Import_Type, back.Data });
        }

        [Fact]
        public void Licence_TheLicenceLibraryRefusesTheLicenceFile_TheToolStaysUnlicensed()
        {
            string licenceFolder = Path.Combine(dir, "Licence");
            Directory.CreateDirectory(licenceFolder);
            File.WriteAllText(Path.Combine(licenceFolder, "Z8.lic"), "SPassword=secret\n");
            Globals.LicenseLocation = Path.Combine(licenceFolder, "Licence.dat");

            Exception e = Assert.Throws<Exception>(() => new LicensMgr().Initialize());

            Assert.Equal("No licence", e.Message);
            Assert.False(MainForm.isLicensed);
            Assert.False(File.Exists(LicensMgr.lfPath));
        }
    }
}
