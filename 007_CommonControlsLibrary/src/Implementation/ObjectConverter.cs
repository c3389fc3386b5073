using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// To convert an objet from one type to another
    /// </summary>
    public static class ObjectConverter
    {
        /// <summary>
        /// Convert the byte Array to Xml Document
        /// </summary>
        /// <param name="data">byte array</param>
        /// <returns>Xml Document of the byte array</returns>
        public static XmlDocument GetXmlDocument(byte[] data)
        {
            if (data != null && data.Length > 0)
            {
                // Create xml document
                var reportXmlDocument = new XmlDocument();
                // With no resolver, external entities and DTDs that the document refers to are not
                // fetched.
                reportXmlDocument.XmlResolver = null;
                var ms = new MemoryStream(data);

                // Load xml document
                reportXmlDocument.Load(ms);

                return reportXmlDocument;
            }
            else
                return null;
        }

        /// <summary>
        /// Convert the byte Array to Xml Document
        /// </summary>
        /// <param name="byteArray">byte array</param>
        /// <returns>Xml Document of the byte array</returns>
        public static XDocument GetXDocument(byte[] byteArray)
        {
            // Load xml document
            return XDocument.Parse(ByteArrayToStr(byteArray));
        }

        private static string ByteArrayToStr(byte[] byteArray)
        {
            // Latin-1 decoding maps each byte to the char of the same code, matching ConvertToByeArray.
            var enc = System.Text.Encoding.GetEncoding("iso-8859-1");
            return enc.GetString(byteArray);
        }

        /// <summary>
        /// Convert string to byteArray of the string data
        /// </summary>
        /// <param name="strXmlData">a string XmlData</param>
        /// <returns>a byteArray of the string</returns>
        public static byte[] ConvertToByeArray(string strXmlData)
        {
            int i = 0;
            // One byte per char; Convert.ToByte throws OverflowException for any char above 255.
            byte[] sendBytes = new byte[strXmlData.Length];
            foreach (char c in strXmlData)
            {
                sendBytes[i] = Convert.ToByte(c);
                i++;
            }
            return sendBytes;
        }

        public static byte[] ConvertToByeArray(bool value)
        {
            return BitConverter.GetBytes(value);
        }

    }
}
