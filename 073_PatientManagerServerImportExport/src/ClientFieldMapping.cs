using System.Xml.Serialization;

namespace PatientManagerServer.ImportExport
{
    /// <summary>
    /// The field map ClientFieldMapper.xml (read by ClientFields): groups of converters, each for
    /// one locale id (0: the fallback), each field naming an NHA client attribute (Source) and the
    /// patient field it fills (Destination).
    /// </summary>
    [XmlRoot("ClientFieldMapping")]
    public class ClientFieldMapping
    {
        [XmlElement("Converters")]
        public ClientFieldMappingConverters[] Items;
    }

    public class ClientFieldMappingConverters
    {
        [XmlElement("Converter")]
        public ClientFieldMappingConvertersConverter[] Converter;
    }

    public class ClientFieldMappingConvertersConverter
    {
        [XmlElement("Field")]
        public ClientFieldMappingConvertersConverterField[] Field;

        [XmlAttribute]
        public string LCID;
    }

    public class ClientFieldMappingConvertersConverterField
    {
        [XmlAttribute]
        public string Source;

        [XmlAttribute]
        public string Destination;
    }
}
