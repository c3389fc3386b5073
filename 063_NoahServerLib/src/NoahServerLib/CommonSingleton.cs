using System;
using System.Threading.Tasks;
using System.Xml;

namespace Common
{
    /// <summary>
    /// Helpers ServerPrefs imports with "using static": the key-name markers, a logger that does not
    /// block the caller, and lookups in the remoting settings file.
    /// </summary>
    internal static class CommonSingleton
    {
        // Markers around an encoded key name; the name between them stays encoded.
        internal static class AESHelper
        {
            internal const string KEYNAME_START = "";
            internal const string KEYNAME_END = "";
        }

        /// <summary>
        /// Logs on a pool thread, so a caller such as a type initializer never waits for the logger.
        /// </summary>
        internal static class AsyncLogger
        {
            internal static void Debug(string message)
            {
                Task.Run(() => log4net.l.log.Debug(message));
            }

            internal static void Error(Exception ex, string message)
            {
                Task.Run(() => log4net.l.log.Error(message, ex));
            }
        }

        /// <summary>
        /// The first element called name whose "ref" attribute is refValue and which has the attribute
        /// attribute, e.g. &lt;channel ref="tcp" port="8200"&gt;; null when there is none.
        /// </summary>
        internal static XmlNode GetNodesByName(this XmlNode node, string name, string refValue, string attribute)
        {
            foreach (XmlNode n in node.SelectNodes("//" + name))
            {
                if (n.Attributes?["ref"]?.Value == refValue && n.Attributes[attribute] != null)
                    return n;
            }
            return null;
        }

        internal static int GetIntAttribute(this XmlNode node, string attribute, int defaultValue)
        {
            int value;
            return int.TryParse(node.Attributes?[attribute]?.Value, out value) ? value : defaultValue;
        }

        /// <summary>
        /// The value of &lt;add key="key" value="..."/&gt; anywhere under node; null when the key is absent.
        /// </summary>
        internal static string GetValueForKey(this XmlNode node, string key)
        {
            foreach (XmlNode n in node.SelectNodes("//add[@key]"))
            {
                if (n.Attributes["key"].Value == key)
                    return n.Attributes["value"]?.Value;
            }
            return null;
        }

        internal static bool GetBoolValueForKey(this XmlNode node, string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(node.GetValueForKey(key), out value) ? value : defaultValue;
        }
    }
}
