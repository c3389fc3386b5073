/*
 * Holds an open-ear curve and an occluded-ear curve of 169 points each, taken under one set of
 * measurement conditions, and converts them to and from a binary blob and XML. The binary encoding
 * writes the conditions, then all open-ear points, then all occluded-ear points. The XML encoding
 * writes each curve up to its first point with Freq -32767, and makes sure each curve's element
 * name appears at least once. XML decoding marks the end of each curve with that same value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TOcclMeas
    {
        public TRHMeasCond MeasCond;
        public TFreqMeasPoint[] OpenEarCrv;
        public TFreqMeasPoint[] OcclEarCrv;

        private List<string> parseerrors; //Tõlkevead

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TOcclMeas()
        {
            MeasCond = new TRHMeasCond();
            OpenEarCrv = new TFreqMeasPoint[169];
            OcclEarCrv = new TFreqMeasPoint[169];
            parseerrors = new List<string>();

            for (int i = 0; i < OpenEarCrv.Length; i++)
                OpenEarCrv[i] = new TFreqMeasPoint();
            for (int i = 0; i < OcclEarCrv.Length; i++)
                OcclEarCrv[i] = new TFreqMeasPoint();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            // The open-ear curve is read in full before the occluded one, and Encode(BlobWriter)
            // follows the same order.
            MeasCond.Decode(br);
            for (int i = 0; i < OpenEarCrv.Length; i++)
                OpenEarCrv[i].Decode(br);
            for (int i = 0; i < OcclEarCrv.Length; i++)
                OcclEarCrv[i].Decode(br);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(BlobWriter bw)
        {
            MeasCond.Encode(bw);
            for (int i = 0; i < OpenEarCrv.Length; i++)
                OpenEarCrv[i].Encode(bw);
            for (int i = 0; i < OcclEarCrv.Length; i++)
                OcclEarCrv[i].Encode(bw);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(NoahXmlWriter stream)
        {
            bool completeOutput = false;
            // completeOutput covers the whole element, while completeCurveOutput tracks only the
            // curve currently being written.
            bool completeCurveOutput = false;

            stream.Begin();

            stream.WriteStartElement("MeasCond");
            MeasCond.Encode(stream);
            stream.WriteEndElement();
            for (int i = 0; i < OpenEarCrv.Length; i++)
            {
                if (OpenEarCrv[i].Freq == -32767)
                    break;
                stream.WriteStartElement("OpenEarPoint");
                if (OpenEarCrv[i].Encode(stream))
                {
                    completeOutput = true;
                    completeCurveOutput = true;
                }
                stream.WriteEndElement();
            }
            // If no open-ear point reported complete output, slot 0 is written again as an extra
            // OpenEarPoint. For an empty curve this is the only OpenEarPoint, and it carries
            // -32767 values. If two points were written and neither returned true, the output
            // holds three OpenEarPoint elements, with slot 0 appearing twice.
            if (!completeCurveOutput)
            {
                stream.WriteStartElement("OpenEarPoint");
                OpenEarCrv[0].Encode(stream);
                stream.WriteEndElement();
            }
            // Reset so that the occluded curve's fallback depends only on its own points.
            completeCurveOutput = false;
            for (int i = 0; i < OcclEarCrv.Length; i++)
            {
                if (OcclEarCrv[i].Freq == -32767)
                    break;
                stream.WriteStartElement("OccludedEarPoint");
                if (OcclEarCrv[i].Encode(stream))
                {
                    completeOutput = true;
                    completeCurveOutput = true;
                }
                stream.WriteEndElement();
            }
            // The same fallback applies to the occluded curve. Its Encode result does not change
            // completeOutput.
            if (!completeCurveOutput)
            {
                stream.WriteStartElement("OccludedEarPoint");
                OcclEarCrv[0].Encode(stream);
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
            // A null node list skips the curve and leaves its slots as they were.
            var l = n.SelectNodes("OpenEarPoint", nsmgr);
            if (l != null)
            {
                int ix = 0;
                foreach (XmlNode nn in l)
                {
                    if (ix >= OpenEarCrv.Length)
                        break;
                    OpenEarCrv[ix++].Decode(nn, nsmgr);
                }
                // Marks the end of the open-ear curve after the last element read. The two curves
                // are counted separately, so they can end at different lengths.
                if (ix < OpenEarCrv.Length)
                    OpenEarCrv[ix].Freq = -32767;
            }
            l = n.SelectNodes("OccludedEarPoint", nsmgr);
            if (l != null)
            {
                int ix = 0;
                foreach (XmlNode nn in l)
                {
                    if (ix >= OcclEarCrv.Length)
                        break;
                    OcclEarCrv[ix++].Decode(nn, nsmgr);
                }
                if (ix < OcclEarCrv.Length)
                    OcclEarCrv[ix].Freq = -32767;
            }
        }
    }
}
