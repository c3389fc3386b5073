using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using Privevex.Noah.ExternalComponents;
using Privevex.Noah.InternalComponents;
using Xunit;

namespace NoahInternalComponents.Tests
{
    /// <summary>
    /// The non-WPF logic of the print configuration. PrintConfigurationData holds a WPF image and the
    /// assembly names its WPF theme, so the configuration itself and its texts are not loaded under
    /// Mono.
    /// </summary>
    public class PrintConfigurationTests
    {
        [Fact]
        public void RegionFieldOrderComesFromTheProfileAndUnknownRegionsHaveNone()
        {
            PatientMemberName[] canada, unknown;
            Assert.True(PrintConfigurationXML.ReadPrintConfiguration(4105, out canada));
            Assert.Equal(new[] { PatientMemberName.Address1, PatientMemberName.Address2, PatientMemberName.PostalCode, PatientMemberName.Province, PatientMemberName.BirthDate, PatientMemberName.SSNumber, PatientMemberName.None, PatientMemberName.Referral, PatientMemberName.None }, canada);
            Assert.False(PrintConfigurationXML.ReadPrintConfiguration(2057, out unknown));
            Assert.Null(unknown);
        }

        [Fact]
        public void ProfileWithAnUnknownFieldGivesNoOrder()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<PrintConfiguration><Region RegionID='7'><PatientMemberName>City</PatientMemberName><PatientMemberName>Shoe size</PatientMemberName></Region>"
                + "<Region RegionID='8'><PatientMemberName>City</PatientMemberName></Region></PrintConfiguration>");
            PatientMemberName[] selected;
            Assert.False(PrintConfigurationXML.ReadConfigurationXML(doc.DocumentElement, 7, out selected));
            Assert.True(PrintConfigurationXML.ReadConfigurationXML(doc.DocumentElement, 8, out selected));
            Assert.Equal(new[] { PatientMemberName.City, PatientMemberName.None }, selected.Take(2).ToArray());
        }

        [Fact]
        public void ComboboxesOfferEveryFieldButTheNameAndKeyFields()
        {
            PatientMemberName[] offered = ((PatientMemberName[])System.Enum.GetValues(typeof(PatientMemberName))).Where(PrintConfigurationXML.PatientMemberUsedInXML).ToArray();
            Assert.Equal(PrintConfigurationXML.NoPatientMemberUsedInComboBoxSelect, offered.Length);
            Assert.DoesNotContain(PatientMemberName.LastName, offered);
            Assert.Contains(PatientMemberName.None, offered);
        }

        [Fact]
        public void NameFormatLeavesOutEmptyPartsWithTheirSeparator()
        {
            PatientNameFormat format = PatientNameFormat.Default;
            Assert.Equal("Lee, Ann M", format.FormattedName("Ann", "M", "Lee"));
            Assert.Equal("Lee, Ann", format.FormattedName("Ann", "", "Lee"));
            Assert.Equal("Ann M", format.FormattedName("Ann", "M", null));
            Assert.Equal("Ann Lee", PatientNameFormat.Formats[3].FormattedName("Ann", "M", "Lee"));
        }

        [Fact]
        public void ManufacturerKeysJoinTypeComponentAndSubKeys()
        {
            Assert.Equal("UserSignature/AL", Util.MakeManufacturerSetupKey(ManufacturerDataType.UserSignature, null, new[] { "AL" }));
            Assert.Equal("PrintConfiguration/JournalModule/Default", Util.MakeManufacturerSetupKey(ManufacturerDataType.PrintConfiguration, ComponentName.JournalModule, new[] { "Default" }));
            Assert.Equal(GenderEnum.Female, Util.ToGenderEnum(2));
            Assert.Equal(GenderEnum.Unknown, Util.ToGenderEnum(7));
        }

        [Fact]
        public void LocaleKeyIsTranslatedFromTheAssemblysTextsElseShownAsItIs()
        {
            System.Reflection.Assembly texts = typeof(PrintConfigurationTests).Assembly;
            Assert.Equal("Date of birth", new LocaleKeyValue("BirthDate").GetLocaleKeyValue(texts, 1031));
            Assert.Equal("ShoeSize", new LocaleKeyValue("ShoeSize").GetLocaleKeyValue(texts, 1033));
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                Assert.Equal("Date of birth", new LocaleKeyValue("BirthDate").GetLocaleKeyValue(texts));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = ui;
            }
        }
    }
}
