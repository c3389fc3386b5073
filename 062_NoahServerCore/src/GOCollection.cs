using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using NoahGlobalObjects;

namespace NoahCore
{
    /// <summary>
    /// The global objects as a storage file (.stg) holds them: an XML document with the storage's
    /// version and the manufacturers, module and action categories, protocols and data types.
    /// </summary>
    [XmlRoot("GlobalObjects")]
    public class GOCollection
    {
        public StgVersion StgVersion { get; set; } = new StgVersion();
        public List<Manufacturer> Manufacturers { get; set; } = new List<Manufacturer>();
        public List<ModuleCategory> ModuleCategories { get; set; } = new List<ModuleCategory>();
        public List<ActionCategory> ActionCategories { get; set; } = new List<ActionCategory>();
        public List<Protocol> Protocols { get; set; } = new List<Protocol>();
        public List<DataType> DataTypes { get; set; } = new List<DataType>();

        public static GOCollection Load(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
                return (GOCollection)new XmlSerializer(typeof(GOCollection)).Deserialize(stream);
        }
    }
}
