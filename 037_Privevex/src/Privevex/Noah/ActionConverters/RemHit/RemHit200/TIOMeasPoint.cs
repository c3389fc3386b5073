/*
 * Holds one input/output level pair in 0.1 dB-SPL units and converts it between a binary blob and
 * XML. The binary form is the two Int16 values in field order. The XML form writes each value as a
 * decimal in dB with one fraction digit. It omits any field still at NOT_AVAILABLE_INT16, which is
 * also the constructor default and the fallback when decoding XML.
 */
using Privevex.Noah.ActionConverters.Utility;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TIOMeasPoint
    {
        public Int16 Input;				// Input [0.1dB-SPL]
        public Int16 Output;			// Output [0.1dB-SPL]

        private List<string> parseerrors;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            // The read order must mirror Encode(BlobWriter): Input, then Output.
            Input = br.ReadInt16();
            Output = br.ReadInt16();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw)
        {
            bw.Write(this.Input);
            bw.Write(this.Output);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream)
        {
            stream.Begin();

            // Example: 653 is written as 65.3, while a field equal to NOT_AVAILABLE_INT16 produces
            // no element at all.
            if (Input != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(RemHit200.Resources.TAG_Input, (double)Input / 10, 1);
            if (Output != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(RemHit200.Resources.TAG_Output, (double)Output / 10, 1);

            foreach (string e in parseerrors) stream.WriteComment(e);

            return stream.EndBegin(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;

            Input = NoahXmlReader.getShortElement(n, Resources.TAG_Input, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            Output = NoahXmlReader.getShortElement(n, Resources.TAG_Output, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TIOMeasPoint()
        {
            Input = Definitions.NOT_AVAILABLE_INT16;
            Output = Definitions.NOT_AVAILABLE_INT16;
            parseerrors = new List<string>();
        }
    }
}
