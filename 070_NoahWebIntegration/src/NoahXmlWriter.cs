/*
 * Wraps an XmlWriter opened on a caller's stream with helpers that turn dates, booleans, byte
 * arrays and serializable objects into XML text. Callers pair the start and end document and
 * element calls around attribute and element writes, in the order XmlWriter itself demands. Each
 * write helper checks the wrapped writer for null first, and disposal clears it, so writes after
 * Dispose do nothing rather than throw.
 */
namespace NoahWebIntegration
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    internal class NoahXmlWriter : IDisposable
    {
        private XmlWriter output;
        private bool _disposed;

        internal NoahXmlWriter(Stream stream)
        {
            // Default settings: UTF-8, no indentation, a single root element, and the stream is
            // left open when the writer closes, so the caller still owns it.
            this.output = XmlWriter.Create(stream);
        }

        internal void Close()
        {
            this.output.Close();
        }

        public void Dispose()
        {
            if (!this._disposed)
            {
                this.InternalDispose(true);
                GC.SuppressFinalize(this);
            }
        }

        private void InternalDispose(bool disposing)
        {
            // Only the disposing path releases the writer; a call with false changes nothing, and
            // the flag turns repeat calls into no-ops.
            if (!this._disposed && disposing)
            {
                if (this.output != null)
                {
                    this.output.Close();
                    this.output = null;
                }
                this._disposed = true;
            }
        }

        internal void WriteAttributeString(string attributename, string value)
        {
            if (this.output != null)
            {
                this.output.WriteAttributeString(attributename, value);
            }
        }

        internal void WriteAttributeString(string attributename, DateTime value, bool bIncludeTime, bool AsNoah3)
        {
            if (this.output != null)
            {
                string format;
                // Noah3 patterns put hyphens between date parts while the others run eight digits
                // together; invariant culture keeps the digits and calendar independent of machine
                // settings, and zzz adds the local time zone offset such as +01:00.
                if (AsNoah3)
                {
                    format = bIncludeTime ? "yyyy-MM-ddTHH:mm:sszzz" : "yyyy-MM-dd";
                }
                else
                {
                    format = bIncludeTime ? "yyyyMMddTHH:mm:sszzz" : "yyyyMMdd";
                }
                this.output.WriteAttributeString(attributename, value.ToString(format, CultureInfo.InvariantCulture));
            }
        }

        internal void WriteAttributeString(string attributename, DateTime value, bool AsNoah3)
        {
            this.WriteAttributeString(attributename, value, false, AsNoah3);
        }

        internal void WriteAttributeString(string attributename, bool value)
        {
            if (this.output != null)
            {
                // bool.ToString gives True or False, written here as TRUE or FALSE.
                this.output.WriteAttributeString(attributename, value.ToString().ToUpper());
            }
        }

        internal void WriteElementString(string elementname, string value)
        {
            if (this.output != null)
            {
                this.output.WriteElementString(elementname, value);
            }
        }

        internal void WriteElementString(string elementname, DateTime value, bool bIncludeTime)
        {
            if (this.output != null)
            {
                // Elements always use the hyphen-free patterns; there is no Noah3 form here.
                this.output.WriteElementString(elementname, value.ToString(bIncludeTime ? "yyyyMMddTHH:mm:sszzz" : "yyyyMMdd", CultureInfo.InvariantCulture));
            }
        }

        internal void WriteElementString(string elementname, DateTime value)
        {
            this.WriteElementString(elementname, value, false);
        }

        /// <summary>
        /// Writes the object in its XML serialization (the element names its type declares).
        /// </summary>
        internal void WriteObject(object value)
        {
            if (this.output != null)
            {
                // A serializer for the runtime type is built on each call and writes at the
                // writer's current position; a null value throws at GetType.
                new System.Xml.Serialization.XmlSerializer(value.GetType()).Serialize(this.output, value);
            }
        }

        internal void WriteStartElement(string name)
        {
            if (this.output != null)
            {
                this.output.WriteStartElement(name);
            }
        }

        internal void WriteEndElement()
        {
            if (this.output != null)
            {
                this.output.WriteEndElement();
            }
        }

        internal void WriteStartDocument()
        {
            if (this.output != null)
            {
                this.output.WriteStartDocument();
            }
        }

        internal void WriteEndDocument()
        {
            if (this.output != null)
            {
                this.output.WriteEndDocument();
            }
        }

        internal void WriteBinHex(byte[] data, int offset, int length)
        {
            if (this.output != null)
            {
                // Each byte becomes two hex digits, so 0x0A, 0xFF writes 0AFF.
                this.output.WriteBinHex(data, offset, length);
            }
        }

        internal void WriteBase64(byte[] data, int offset, int length)
        {
            if (this.output != null)
            {
                this.output.WriteBase64(data, offset, length);
            }
        }

        internal void WriteBase64Element(string name, byte[] data)
        {
            if (this.output != null)
            {
                this.output.WriteStartElement(name);
                // Always the whole array, so bytes 1, 2, 3 become AQID; a null array throws.
                this.output.WriteBase64(data, 0, data.Length);
                this.output.WriteEndElement();
            }
        }
    }
}
