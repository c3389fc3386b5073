/*
 * Holds one curve point of three short values and converts it to and from the binary blob and XML.
 * Input and Output are kept in tenths and written to XML with one decimal, while Freq is written
 * as stored. -32767 marks a value as unset.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TFreqMeasPoint
    {
        public short Freq;
        public short Input;
        public short Output;

        private List<string> parseerrors; //Tõlkevead

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TFreqMeasPoint()
        {
            Freq = -32767;
            Input = -32767;
            Output = -32767;
            parseerrors = new List<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            // The read order Freq, Input, Output must match Encode(BlobWriter).
            Freq = br.ReadInt16();
            Input = br.ReadInt16();
            Output = br.ReadInt16();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(BlobWriter bw)
        {
            bw.Write(Freq);
            bw.Write(Input);
            bw.Write(Output);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(NoahXmlWriter stream)
        {
            stream.Begin();

            stream.WriteElementString("Freq", Freq);
            // A stored 253 is written as 25.3. The unset -32767 is written raw with no decimals,
            // so it is not scaled to -3276.7.
            if (Input != -32767)
                stream.WriteElementString("Input", Input / 10.0, 1);
            else
                stream.WriteElementString("Input", Input, 0);
            if (Output != -32767)
                stream.WriteElementString("Output", Output / 10.0, 1);
            else
                stream.WriteElementString("Output", Output, 0);

            foreach (string s in parseerrors)
                stream.WriteComment(s);
            return stream.EndBegin();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;

            Freq = n.getShortElement("Freq", nsmgr, -32767);
            // Passes 10 to match the tenths written by Encode, with -32767 given as the fallback
            // value.
            Input = n.getShortElement("Input", nsmgr, -32767, 10);
            Output = n.getShortElement("Output", nsmgr, -32767, 10);
        }
    }
}
