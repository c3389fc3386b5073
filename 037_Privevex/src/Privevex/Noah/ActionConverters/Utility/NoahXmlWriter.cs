/*
 * Wraps an XmlTextWriter over a UTF-8 stream and adds nested output segments that can be kept or
 * thrown away. Begin pushes a MyWriter that buffers XML in a string, and every write goes through
 * the output property to the innermost open segment, or to the base writer when none is open.
 * Commit copies the innermost segment's text as raw XML into the next outer target and pops it,
 * Rollback pops it without writing, and EndBegin picks between the two. Value writers replace
 * characters XML disallows, skip empty values, and qualify names with Prefix and DefaultNameSpace
 * when a namespace is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;

namespace Privevex.Noah.ActionConverters.Utility
{
    public class NoahXmlWriter : IDisposable
    {
        /// <summary>
        /// A StringWriter that reports the encoding it was given instead of its default, for the
        /// XmlTextWriter built on it.
        /// </summary>
        public class StringWriterWithEncoding : StringWriter
        {
            private readonly Encoding encoding;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public StringWriterWithEncoding(StringBuilder builder, Encoding encoding)
                : base(builder)
            {
                this.encoding = encoding;
            }

            public override Encoding Encoding
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this.encoding;
                }
            }
        }

        /// <summary>
        /// One buffered segment: an XmlTextWriter writing into an in-memory string, whose text
        /// Commit reads back with ToString.
        /// </summary>
        public class MyWriter : IDisposable
        {
            private bool disposed;
            private readonly StringWriterWithEncoding stringWriter;

            private XmlTextWriter _outputter;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                this.InternalDispose(true);
                GC.SuppressFinalize(this);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected virtual void InternalDispose(bool disposing)
            {
                // The outputter is closed only on the Dispose path, not from the finalizer;
                // disposed is set either way, so later calls do nothing.
                if (!this.disposed)
                {
                    if (disposing && this.outputter != null)
                    {
                        this.outputter.Close();
                    }
                }

                this.disposed = true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            ~MyWriter()
            {
                this.InternalDispose(false);
            }

            public XmlTextWriter outputter
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this._outputter;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                    this._outputter = value;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MyWriter()
            {
                this.stringWriter = new StringWriterWithEncoding(new StringBuilder(), Encoding.UTF8);
                this.outputter = new XmlTextWriter(this.stringWriter);
            }

            /// <summary>
            /// Commit calls this through a MyWriter reference, so this method, which hides rather
            /// than overrides object.ToString, returns the buffered XML.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public String ToString()
            {
                return this.stringWriter.ToString();
            }
        }

        /// <summary>
        /// Stack of open segments, innermost last; when it is empty, writes go to baseoutput.
        /// </summary>
        private readonly List<MyWriter> writers;
        private XmlTextWriter baseoutput;
        private bool _disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Begin()
        {
            var w = new MyWriter();
            writers.Add(w);
        }

        /// <summary>
        /// The target of every write: the innermost open segment, or else the base writer, which is
        /// null after Close or Dispose.
        /// </summary>
        XmlTextWriter output
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (writers.Count > 0)
                    return writers[writers.Count - 1].outputter;
                return baseoutput;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Commit()
        {
            // With no open segment Commit does nothing. Example: after Begin, Begin, the first
            // Commit copies the second segment into the first, and the next copies that combined
            // text into baseoutput.
            if (writers.Count > 0)
            {
                if (writers.Count > 1)
                    writers[writers.Count - 2].outputter.WriteRaw(writers[writers.Count - 1].ToString());
                else
                    baseoutput.WriteRaw(writers[writers.Count - 1].ToString());

                // The segment is disposed only after its text has been taken, which closes its
                // XmlTextWriter.
                writers[writers.Count - 1].Dispose();
                writers.RemoveAt(writers.Count - 1);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Rollback()
        {
            if (writers.Count > 0)
            {
                writers[writers.Count - 1].Dispose();
                writers.RemoveAt(writers.Count - 1);
            }
        }

        /// <summary>
        /// Keeps the segment when bCommit is true (the default) or stripping is turned off, and returns whether
        /// it was kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool EndBegin(bool bCommit = true)
        {
            // Definitions.bDontStripUnusedData forces the segment to be kept; e.g. EndBegin(false)
            // with it set commits and returns true.
            if (bCommit || Definitions.bDontStripUnusedData)
                Commit();
            else
                Rollback();
            return bCommit || Definitions.bDontStripUnusedData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahXmlWriter(Stream stream)
        {
            this.writers = new List<MyWriter>();
            this.baseoutput = new XmlTextWriter(stream, Encoding.UTF8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            // Flushes and closes the base writer once; a second Close, or Dispose afterwards,
            // finds it null and leaves it alone.
            if (this.baseoutput != null)
            {
                this.baseoutput.Flush();
                this.baseoutput.Close();
                this.baseoutput = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.publicDispose(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void publicDispose(bool disposing)
        {
            if (!this._disposed && disposing)
            {
                GC.SuppressFinalize(this);
                if (this.baseoutput != null)
                {
                    this.baseoutput.Close();
                    this.baseoutput = null;
                }
            }
            this._disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteComment(String comment)
        {
            this.output.WriteComment(comment);
        }

        private string _defaultNameSpace;

        public String DefaultNameSpace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._defaultNameSpace; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._defaultNameSpace = value; }
        }

        private string _prefix;

        public String Prefix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._prefix; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._prefix = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteNS(String prefix, String ns)
        {
            // The prefix argument becomes the attribute's local name, with a null namespace URI
            // and ns as its value.
            this.output.WriteAttributeString(prefix, null, ns);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteAttributeString(String attributename, String value)
        {
            // Null or empty values write no attribute.
            if (!String.IsNullOrEmpty(value))
            {
                bool bXmlCleanupDone;
                value = CleanInvalidXmlChars(value, out bXmlCleanupDone);
                // Invalid characters were replaced by '?', so a comment marking the change goes
                // into the output when no start tag is open.
                if (bXmlCleanupDone && this.output.WriteState != WriteState.Element) WriteComment(9968.GetString());

                // A blank DefaultNameSpace writes an unqualified name; otherwise Prefix and
                // DefaultNameSpace qualify it.
                if (String.IsNullOrWhiteSpace(this.DefaultNameSpace))
                    this.output.WriteAttributeString(attributename, value);
                else
                    this.output.WriteAttributeString(this.Prefix, attributename, this.DefaultNameSpace, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteAttributeString(String attributename, DateTime value, Boolean bIncludeTime, Boolean AsNoah3)
        {
            // DateTime.MinValue counts as no date and writes nothing. Only the first two formats
            // of either set are used, index 0 with the time and index 1 without; AsNoah3 only
            // picks which set.
            if (value != DateTime.MinValue)
            {
                var formats = new[]
                {
                    7796.GetString(), 7838.GetString(), 7730.GetString(), 7862.GetString(),
                };
                if (AsNoah3)
                    formats = new[]
                    {
                        7672.GetString(), 7710.GetString(), 7730.GetString(), 7750.GetString(),
                    };

                if (bIncludeTime)
                    WriteAttributeString(attributename, value.ToString(formats[0], CultureInfo.InvariantCulture));
                else
                    WriteAttributeString(attributename, value.ToString(formats[1], CultureInfo.InvariantCulture));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteAttributeString(String attributename, DateTime value, Boolean AsNoah3)
        {
            WriteAttributeString(attributename, value, true, AsNoah3);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteAttributeString(String attributename, Boolean value)
        {
            // The two strings for true and false go through the string overload, so they are
            // cleaned and qualified like any other value.
            WriteAttributeString(attributename, value ? 3156.GetString() : 3168.GetString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteAttributeString(String attributename, Int32 value)
        {
            WriteAttributeString(attributename, value.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteElementString(String elementname, String value, Boolean evennull = false)
        {
            // Non-short-circuit |: a null or empty value is written only when evennull is set, and
            // null becomes an empty element. Empty strings skip cleaning.
            if (!String.IsNullOrEmpty(value) | evennull)
            {
                if (value == null)
                    value = "";
                else
                {
                    bool bXmlCleanupDone;
                    value = CleanInvalidXmlChars(value, out bXmlCleanupDone);
                    // No write-state check is made here, because the comment is written before
                    // this element's start tag.
                    if (bXmlCleanupDone) WriteComment(9968.GetString());
                }
                if (String.IsNullOrWhiteSpace(this.DefaultNameSpace))
                    this.output.WriteElementString(elementname, value);
                else
                    this.output.WriteElementString(this.Prefix, elementname, this.DefaultNameSpace, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteElementString(String elementname, DateTime value, Boolean bIncludeTime = true,
            Boolean evennull = false)
        {
            // MinValue writes an empty element only when evennull is set; a real date is
            // formatted, and evennull is not passed on.
            if (value != DateTime.MinValue)
            {
                var formats = new[]
                {
                    7796.GetString(), 7838.GetString(), 7730.GetString(), 7862.GetString(),
                };

                if (bIncludeTime)
                    WriteElementString(elementname, value.ToString(formats[0], CultureInfo.InvariantCulture));
                else
                    WriteElementString(elementname, value.ToString(formats[1], CultureInfo.InvariantCulture));
            }
            else
                WriteElementString(elementname, "", evennull);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteElementString(String elementname, DateTime value, Boolean evennull = false)
        {
            WriteElementString(elementname, value, true, evennull);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteElementString(String elementname, int value, bool bOmmitUndefIntValues = false)
        {
            // -32767 is Definitions.NOT_AVAILABLE_INT16. With bOmmitUndefIntValues true it is
            // dropped unless bDontStripUndefinedData is set. Every other value is written as
            // decimal text.
            if (bOmmitUndefIntValues && value == -32767 && !Definitions.bDontStripUndefinedData)
                return;
            WriteElementString(elementname, value.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteElementString(String elementname, double value, int decimals)
        {
            // decimals zeros are padded into the format template, e.g. decimals 2 supplies "00";
            // formatting uses the invariant culture.
            WriteElementString(elementname,
                value.ToString(String.Format(10036.GetString(), "".PadLeft(decimals, '0')),
                    CultureInfo.InvariantCulture));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteStartElement(String name)
        {
            if (String.IsNullOrWhiteSpace(this.DefaultNameSpace))
                this.output.WriteStartElement(name);
            else
                this.output.WriteStartElement(this.Prefix, name, this.DefaultNameSpace);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteEndElement()
        {
            this.output.WriteEndElement();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteStartDocument()
        {
            this.output.WriteStartDocument();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteEndDocument()
        {
            this.output.WriteEndDocument();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteBinHex(byte[] data, int offset, int length)
        {
            this.output.WriteBinHex(data, offset, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteBase64(byte[] data, int offset, int length)
        {
            this.output.WriteBase64(data, offset, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteBase64Element(String name, byte[] data)
        {
            // data must be non-null since data.Length is read; an empty array gives an empty
            // element.
            if (String.IsNullOrWhiteSpace(this.DefaultNameSpace))
                this.output.WriteStartElement(name);
            else
                this.output.WriteStartElement(this.Prefix, name, this.DefaultNameSpace);
            output.WriteBase64(data, 0, data.Length);
            output.WriteEndElement();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String CleanInvalidXmlChars(String Xml, out Boolean bHadInvalid)
        {
            bHadInvalid = false;
            if (Xml == null)
                return null;
            var MyString = new StringBuilder();
            foreach (var MyChar in Xml)
            {
                if ((MyChar >= 0x0020 && MyChar <= 0xD7FF) ||
                    (MyChar >= 0xE000 && MyChar <= 0xFFFD) ||
                    MyChar == 0x0009 ||
                    MyChar == 0x000A ||
                    MyChar == 0x000D)
                {
                    MyString.Append(MyChar);
                }
                else
                {
                    MyString.Append('?');
                    bHadInvalid = true;
                }
            }
            return MyString.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MemoryStream Reformat(Stream input)
        {
            // MoveToContent skips any leading declaration, comments and whitespace, and the rest
            // is copied with indentation into a new MemoryStream.
            var xmlReader = XmlReader.Create(input);
            xmlReader.MoveToContent();
            var settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = 10050.GetString();
            settings.Encoding = System.Text.Encoding.UTF8;
            var mem = new MemoryStream();
            var writer = XmlWriter.Create(mem, settings);
            writer.WriteNode(xmlReader, true);
            // Close flushes the output but leaves mem open, since CloseOutput is off by default.
            // The returned stream is positioned at its end, so callers must rewind it before
            // reading.
            writer.Close();
            return mem;
        }
    }
}
