using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using NoahServerPublic.Model;

namespace NoahServerCloudProvisioning
{
    /// <summary>
    /// Writes and reads one object of type T as an XML file.
    /// </summary>
    public class XmlHelper<T>
    {
        private readonly XmlSerializer serializer = new XmlSerializer(typeof(T));

        public void Serialize(T obj, string filePath)
        {
            using (var stream = File.Create(filePath))
                serializer.Serialize(stream, obj);
        }

        public T Deserialize(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
                return (T)serializer.Deserialize(stream);
        }
    }

    /// <summary>
    /// The stored remote-host configurations.
    /// </summary>
    public class Settings : List<SettingsEntry>
    {
        public void Add(RemoteHostConfig hostConfig)
        {
            Add(new SettingsEntry { HostConfig = hostConfig });
        }
    }

    public class SettingsEntry
    {
        public RemoteHostConfig HostConfig { get; set; }
    }
}
