/*
 * Holds one target point, a frequency and a gain, and converts it to and from the binary blob and
 * XML. -32767 marks either value as unset.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TTargetPoint
    {
        public short TargetFreq;
        public short TargetGain;

        private List<string> parseerrors; //Tõlkevead

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TTargetPoint()
        {
            TargetFreq = -32767;
            TargetGain = -32767;
            parseerrors = new List<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            // Frequency is read before gain, matching Encode(BlobWriter).
            TargetFreq = br.ReadInt16();
            TargetGain = br.ReadInt16();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(BlobWriter bw)
        {
            bw.Write(TargetFreq);
            bw.Write(TargetGain);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(NoahXmlWriter stream)
        {
            stream.Begin();

            stream.WriteElementString("TargetFreq", TargetFreq);
            // Gain is stored in tenths, so 205 is written as 20.5. When the gain is unset its
            // element is left out entirely, while TargetFreq is always written.
            if (TargetGain != -32767)
                stream.WriteElementString("Targetgain", TargetGain / 10.0, 1);

            foreach (string s in parseerrors)
                stream.WriteComment(s);
            return stream.EndBegin();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;

            TargetFreq = n.getShortElement("TargetFreq", nsmgr, -32767);
            // The element name is spelled Targetgain both here and in Encode, and the two must
            // stay identical or gains are lost on a round trip. The factor 10 matches the tenths
            // written by Encode.
            TargetGain = n.getShortElement("Targetgain", nsmgr, -32767, 10);
        }
    }
}
