/*
 * Holds one frequency measurement, made of its measurement conditions and a fixed curve of 169
 * points, and converts it to and from a binary blob and XML. The binary form carries the
 * conditions followed by all 169 points. The XML form stops at the first point whose Freq is
 * -32767, the value constructors use for unset fields. Decoding XML writes that value into the
 * slot after the last point read, so a later XML encode ends at the same place.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TFreqMeas
    {
        public TRHMeasCond MeasCond;
        public TFreqMeasPoint[] FreqCrv;

        private List<string> parseerrors; //Tõlkevead

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TFreqMeas()
        {
            MeasCond = new TRHMeasCond();
            // Every slot gets a point whose fields start at -32767, so an untouched curve encodes
            // to XML with no FreqPoint elements.
            FreqCrv = new TFreqMeasPoint[169];
            parseerrors = new List<string>();

            for (int i = 0; i < FreqCrv.Length; i++)
                FreqCrv[i] = new TFreqMeasPoint();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            // The conditions come first and the points follow in index order. Encode(BlobWriter)
            // writes in the same order, so changing one without the other shifts every later
            // value.
            MeasCond.Decode(br);
            for (int i = 0; i < FreqCrv.Length; i++)
                FreqCrv[i].Decode(br);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(BlobWriter bw)
        {
            MeasCond.Encode(bw);
            for (int i = 0; i < FreqCrv.Length; i++)
                FreqCrv[i].Encode(bw);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(NoahXmlWriter stream)
        {
            bool completeOutput = false;

            stream.Begin();

            stream.WriteStartElement("MeasCond");
            MeasCond.Encode(stream);
            stream.WriteEndElement();
            for (int i = 0; i < FreqCrv.Length; i++)
            {
                if (FreqCrv[i].Freq == -32767)
                    break;
                stream.WriteStartElement("FreqPoint");
                // The element counts as complete if at least one point reports complete output.
                // That flag is passed to EndBegin.
                if (FreqCrv[i].Encode(stream))
                    completeOutput = true;
                stream.WriteEndElement();
            }

            foreach (string s in parseerrors)
                stream.WriteComment(s);
            return stream.EndBegin(completeOutput);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;

            MeasCond.Decode(n.SelectSingleNode("MeasCond", nsmgr), nsmgr);
            var l = n.SelectNodes("FreqPoint", nsmgr);
            if (l != null)
            {
                int ix = 0;
                foreach (XmlNode nn in l)
                {
                    if (ix >= FreqCrv.Length)
                        break;
                    FreqCrv[ix++].Decode(nn, nsmgr);
                }
                // With 3 FreqPoint elements, slots 0 to 2 are filled and slot 3 gets Freq -32767.
                // When 169 or more are present, no marker is written and the check above drops the
                // extras.
                if (ix < FreqCrv.Length)
                    FreqCrv[ix].Freq = -32767;
            }
        }
    }
}
