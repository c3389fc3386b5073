namespace Privevex.Noah.DataStandard.ResourceUtils
{
    /// <summary>
    /// Names of the impedance XML documents that XDocumentUtils makes (the resource table they came
    /// from is absent): version 500 is the GMSData document the impedance converter writes and
    /// reads, later versions a NOAH root in a namespace that ends with the version.
    /// </summary>
    internal static class ManageXmlResources
    {
        internal const string Xmlns = "http://www.evrovex.com/schemas/GMSData";
        internal const string XmlnsWithVersion = Xmlns + "/";
        internal const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        internal const string Xsd = "http://www.w3.org/2001/XMLSchema";
        internal const string NameSpaceXsi = "xsi";
        internal const string NameSpaceXsd = "xsd";
        internal const string HermesData = "GMSData";
        internal const string NOAH = "NOAH";
        internal const string Version = "VersionNo";
        internal const string ConvertedFromAttribute = "ConversionFromVersionNo";
    }
}
