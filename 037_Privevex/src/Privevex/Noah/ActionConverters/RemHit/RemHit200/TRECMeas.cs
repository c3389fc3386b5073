/*
 * Holds one measurement made of a single 169-point curve, RECDCrv, plus its conditions, and
 * converts it to and from a binary blob and XML the same way TFreqMeas does. The binary form
 * writes the conditions and then all 169 points. The XML form writes FreqPoint elements up to the
 * first point with Freq -32767. Decoding XML sets that value after the last point read.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TRECMeas
    {
        public TRHMeasCond MeasCond;
        public TFreqMeasPoint[] RECDCrv;

        private List<string> parseerrors; //Tõlkevead

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRECMeas()
        {
            MeasCond = new TRHMeasCond();
            RECDCrv = new TFreqMeasPoint[169];
            parseerrors = new List<string>();

            for (int i = 0; i < RECDCrv.Length; i++)
                RECDCrv[i] = new TFreqMeasPoint();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            // Reads the conditions and then the points in index order, matching
            // Encode(BlobWriter).
            MeasCond.Decode(br);
            for (int i = 0; i < RECDCrv.Length; i++)
                RECDCrv[i].Decode(br);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(BlobWriter bw)
        {
            MeasCond.Encode(bw);
            for (int i = 0; i < RECDCrv.Length; i++)
                RECDCrv[i].Encode(bw);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(NoahXmlWriter stream)
        {
            bool completeOutput = false;
            stream.Begin();

            stream.WriteStartElement("MeasCond");
            MeasCond.Encode(stream);
            stream.WriteEndElement();
            for(int i=0;i<RECDCrv.Length;i++)
            {
                if (RECDCrv[i].Freq == -32767)
                    break;
                // Points are written as FreqPoint elements, the same name Decode reads back.
                stream.WriteStartElement("FreqPoint");
                if (RECDCrv[i].Encode(stream))
                    completeOutput = true;
                stream.WriteEndElement();
            }

            foreach (string s in parseerrors)
                stream.WriteComment(s);
            // The result of EndBegin is discarded. The method returns only the flag gathered from
            // the points, so an empty curve returns false.
            stream.EndBegin(completeOutput);
            return completeOutput;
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
                    if (ix >= RECDCrv.Length)
                        break;
                    RECDCrv[ix++].Decode(nn, nsmgr);
                }
                // With 5 elements, slots 0 to 4 are filled and slot 5 gets Freq -32767. Elements
                // beyond the 169th are dropped by the check above.
                if (ix < RECDCrv.Length)
                    RECDCrv[ix].Freq = -32767;
            }
        }
    }
}
