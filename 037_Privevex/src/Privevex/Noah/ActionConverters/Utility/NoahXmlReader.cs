using System;
using System.Globalization;
using System.Xml;

namespace Privevex.Noah.ActionConverters.Utility
{
    /// <summary>
    /// The reader counterpart of NoahXmlWriter: reads the text of a child element (an XPath
    /// relative to the node) back into the values the binary formats hold. A missing node or
    /// element, or text that does not parse, gives the default.
    /// </summary>
    public static class NoahXmlReader
    {
        private static XmlNode Find(XmlNode node, string name, XmlNamespaceManager nsmgr)
        {
            return node == null ? null : node.SelectSingleNode(name, nsmgr);
        }

        /// <summary>
        /// The element's text, or an empty string when it is missing.
        /// </summary>
        public static string getElementData(this XmlNode node, string name, XmlNamespaceManager nsmgr)
        {
            XmlNode n = Find(node, name, nsmgr);
            return n == null ? "" : n.InnerText;
        }

        /// <summary>
        /// The number times scale, rounded: with scale 10 the text 65.3 gives 653 (the writer
        /// wrote tenths with one decimal). A value outside the 16-bit range gives the default.
        /// </summary>
        public static short getShortElement(this XmlNode node, string name, XmlNamespaceManager nsmgr, int def, int scale = 1)
        {
            double d;
            if (!TryGetNumber(node, name, nsmgr, scale, out d) || d < short.MinValue || d > short.MaxValue)
                return (short)def;
            return (short)d;
        }

        public static ushort getUShortElement(this XmlNode node, string name, XmlNamespaceManager nsmgr, int def, int scale = 1)
        {
            double d;
            if (!TryGetNumber(node, name, nsmgr, scale, out d) || d < ushort.MinValue || d > ushort.MaxValue)
                return (ushort)def;
            return (ushort)d;
        }

        private static bool TryGetNumber(XmlNode node, string name, XmlNamespaceManager nsmgr, int scale, out double d)
        {
            if (!double.TryParse(getElementData(node, name, nsmgr).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return false;
            d = Math.Round(d * scale, MidpointRounding.AwayFromZero);
            return true;
        }

        /// <summary>
        /// "true" or "1" give true, "false" or "0" false; anything else the default.
        /// </summary>
        public static bool getBooleanElement(this XmlNode node, string name, XmlNamespaceManager nsmgr, bool def = false)
        {
            switch (getElementData(node, name, nsmgr).Trim())
            {
                case "true":
                case "1":
                    return true;
                case "false":
                case "0":
                    return false;
            }
            return def;
        }

        /// <summary>
        /// An XML date (yyyy-MM-dd, with or without a time), or DateTime.MinValue.
        /// </summary>
        public static DateTime getDateElement(this XmlNode node, string name, XmlNamespaceManager nsmgr)
        {
            DateTime d;
            if (DateTime.TryParse(getElementData(node, name, nsmgr).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return d;
            return DateTime.MinValue;
        }

        /// <summary>
        /// The base64 content written by WriteBase64Element, or null when it is missing or empty.
        /// </summary>
        public static byte[] GetBlobData(this XmlNode node, string name, XmlNamespaceManager nsmgr)
        {
            string text = getElementData(node, name, nsmgr);
            return String.IsNullOrWhiteSpace(text) ? null : Convert.FromBase64String(text);
        }
    }
}
