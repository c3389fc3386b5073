/*
 * Saves one RemoteHostConfig to an XML file and loads it back, wrapped in a Settings collection
 * that XmlHelper serializes.
 */
using System.Xml.Serialization;
using NoahServerPublic.Model;

namespace NoahServerCloudProvisioning
{
    public class XmlConfigHelper
    {
        public void SaveRemoteHostConfig(RemoteHostConfig hostConfig, string filePath)
        {
            var xmlHelper = new XmlHelper<Settings>();

            // The collection initializer adds hostConfig as the only element, so the file holds a
            // single entry.
            xmlHelper.Serialize(new Settings
                    {
                hostConfig
            }, filePath);
        }

        public RemoteHostConfig GetRemoteHostConfig(string filePath)
        {
            var xmlHelper = new XmlHelper<Settings>();
            var result = xmlHelper.Deserialize(filePath);
            // Only the first entry's HostConfig is returned, and an empty Settings gives null.
            if (result.Count > 0)
                return result[0].HostConfig;
            return null;
        }

    }
}
