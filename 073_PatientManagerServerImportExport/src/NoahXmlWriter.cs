/*
 * Wraps an XmlWriter over a caller's stream with UTF-8 output, and adds helpers that skip missing
 * values. String attributes and elements are written only when non-empty, and dates only when not
 * DateTime.MinValue, so a missing value leaves out the attribute or element instead of writing an
 * empty one. Dates are formatted with the invariant culture, so the output does not depend on the
 * server's locale. Start and end calls pass straight through, and the caller must balance them as
 * with any XmlWriter.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace PatientManagerServer.ImportExport {
  internal class NoahXmlWriter : IDisposable {
    private XmlWriter output;
    #region IDisposable Members
    private bool _disposed;

    internal NoahXmlWriter(Stream stream) {
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Encoding = Encoding.UTF8;
      // CloseOutput stays at its default of false, so Close and Dispose close the XmlWriter but
      // leave the caller's stream open.
      output = XmlWriter.Create(stream, settings);
    }

    /// <summary>
    /// Close flushes and closes the writer, then clears it, so a later Dispose finds nothing more
    /// to close.
    /// </summary>
    internal void Close() {
      if (output != null) {
        output.Flush();
        output.Close();
        output = null;
      }
    }

    public void Dispose() {
      InternalDispose(true);
    }

    void InternalDispose(bool disposing) {
      if (!_disposed) {
        if (disposing) {
          GC.SuppressFinalize(this);
          if (output != null) {
            output.Close();
            output = null;
          }
        }
        _disposed = true;
      }
    }
    #endregion

    internal void WriteAttributeString(string attributename, string value) {
      if (!String.IsNullOrEmpty(value))
        output.WriteAttributeString(attributename, value);
    }

    internal void WriteAttributeString(string attributename, string value, string value1) {
      if (!String.IsNullOrEmpty(value))
        output.WriteAttributeString(attributename, value);
    }
    internal void WriteAttributeString(string attributename, DateTime value, bool bIncludeTime, bool AsNoah3) {
      if (value != DateTime.MinValue) {
        // The time form writes seconds with no fraction; the Noah3 variant only drops the hyphens,
        // giving yyyyMMdd instead of yyyy-MM-dd, and leaves the time part as it is.
        string[] ISOformats = new string[] { "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd", "dd.MM.yy", "yyyy-MM-ddTHH:mm:ss:fff" };
        if (AsNoah3) ISOformats = new string[] { "yyyyMMddTHH:mm:ss", "yyyyMMdd", "dd.MM.yy", "yyyyMMddTHH:mm:ss:fff" };
        if (bIncludeTime) {
          WriteAttributeString(attributename, value.ToString(ISOformats[0], CultureInfo.InvariantCulture));
        } else {
          WriteAttributeString(attributename, value.ToString(ISOformats[1], CultureInfo.InvariantCulture));
        }
      }
    }

    internal void WriteActionGroupAttributeString(string attributename, DateTime value) {
      if (value != DateTime.MinValue) {
        // Quoted literals fix the separators. FFFFFFF drops trailing zero digits of the fraction,
        // and the dot too when the fraction is zero. K adds "Z" for UTC, the offset for local
        // times and nothing for Unspecified.
        output.WriteAttributeString(attributename, value.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK", CultureInfo.InvariantCulture));
      }
    }

    internal void WriteAttributeString(string attributename, DateTime value, bool AsNoah3) {
      WriteAttributeString(attributename, value, true, AsNoah3);
    }

    internal void WriteAttributeString(string attributename, bool value) {
      // A boolean is always written, since "true" and "false" are never empty.
      WriteAttributeString(attributename, value ? "true" : "false");
    }

    internal void WriteElementString(string elementname, string value) {
      if (!String.IsNullOrEmpty(value)) {
        output.WriteElementString(elementname, value);
      }
    }

    /// <summary>
    /// Element dates have no Noah3 variant and always use the hyphenated forms.
    /// </summary>
    internal void WriteElementString(string elementname, DateTime value, bool bIncludeTime) {
      if (value != DateTime.MinValue) {
        string[] ISOformats = new string[] { "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd", "dd.MM.yy", "yyyy-MM-ddTHH:mm:ss:fff" };
        if (bIncludeTime) {
          WriteElementString(elementname, value.ToString(ISOformats[0], CultureInfo.InvariantCulture));
        } else {
          WriteElementString(elementname, value.ToString(ISOformats[1], CultureInfo.InvariantCulture));
        }
      }
    }

    internal void WriteElementString(string elementname, DateTime value) {
      // Includes the time by default.
      WriteElementString(elementname, value, true);
    }

    internal void WriteStartElement(string name) {
      output.WriteStartElement(name);
    }

    internal void WriteEndElement() {
      output.WriteEndElement();
    }

    internal void WriteStartDocument() {
      output.WriteStartDocument();
    }

    internal void WriteEndDocument() {
      output.WriteEndDocument();
    }

    /// <summary>
    /// Writes raw content into the current element, so a start element must already be open.
    /// </summary>
    internal void WriteBinHex(byte[] data, int offset, int length) {
      output.WriteBinHex(data, offset, length);
    }

    internal void WriteBase64(byte[] data, int offset, int length) {
      output.WriteBase64(data, offset, length);
    }

    /// <summary>
    /// Unlike the other element helpers, this writes the element even for an empty array, and a
    /// null array throws at data.Length.
    /// </summary>
    internal void WriteBase64Element(string name, byte[] data) {
      output.WriteStartElement(name);
      output.WriteBase64(data, 0, data.Length);
      output.WriteEndElement();
    }
  }
}
