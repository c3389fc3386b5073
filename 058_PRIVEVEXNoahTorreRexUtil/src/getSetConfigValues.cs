using System;
using System.Linq;
using System.Windows;
using System.Xml;

namespace PRIVEVEX.Noah.TorreRexUtil
{
    using System.Windows;
    using System.Xml;

    /// <summary>
    /// Reader and writer methods for the appSettings section of a config file.
    /// </summary>
    class getSetConfigValues
    {
        /// <summary>
        /// Gets the debug level config value.
        /// </summary>
        /// <param name="configFile">The config file.</param>
        /// <returns>The value string of the first "debugLevel" element</returns>
        public string getConfigValue(string configFile)
        {
            // Both getters and the setter load the file again on each call.
            XmlDocument doc = new XmlDocument();
            doc.Load(configFile);
            // The first debugLevel element anywhere in the file is used; if there is none, or it
            // has no value attribute, a NullReferenceException is thrown.
            XmlNode node2 = doc.SelectSingleNode("//debugLevel");
            string parameter = node2.Attributes["value"].InnerText;
            return parameter;
        }

        /// <summary>
        /// Gets the name of the log file from the filepath.
        /// </summary>
        /// <param name="configFile">The name of the config file.</param>
        /// <returns>the log file name</returns>
        public string getlogfileName(string configFile)
        {

            XmlDocument doc = new XmlDocument();
            doc.Load(configFile);
            // Takes the first element named file anywhere in the document, with the same null rule
            // as getConfigValue.
            XmlNode node2 = doc.SelectSingleNode("//file");
            string logfilename = node2.Attributes["value"].InnerText;
            return logfilename;
        }

        /// <summary>
        /// Sets the config value by writing the value in the config file.
        /// </summary>
        /// <param name="configFile">The config file name.</param>
        /// <param name="debugLevel">The debug level.</param>
        /// <exception cref="System.ApplicationException">No configuration handler found for debugLevel</exception>
        public void setConfigValue(string configFile, string debugLevel)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(configFile);

            // Errors from the lookup are shown in a message box and not rethrown, so callers
            // cannot tell that the write failed.
            try
            {
                XmlNode debugLevelNode = doc.SelectSingleNode("//debugLevel");
               

                if (debugLevelNode != null)
                {
                   debugLevelNode.Attributes["value"].Value = debugLevel;

                  
                }

                else
                {
                    throw new ApplicationException("No configuration handler found for debugLevel");
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Runs even after a failed lookup, so the file is saved again unchanged.
            doc.Save(configFile);
        }
    }
}
