/*
 * Defines RemHit 200 measurement structures: a battery curve of frequency and current points, and
 * a curve of output values with three summary fields, each with binary and XML Decode/Encode. The
 * value -32767 marks an unset field: constructors preset it, and the curve encoders stop at the
 * first point holding it. The XML decoders fill curves from index 0 and set the marker after the
 * last point read, so a later XML Encode stops after those points. Binary encoding always covers
 * every array slot, so array sizes fix the blob layout.
 */
using System;
using System.Xml;
using Privevex.Noah.ActionConverters.Utility;
using log4net;
namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TBatMeasPoint
    {
        public Int16 Freq;
        public Int16 Current;

        public TBatMeasPoint()
        {
            Freq = -32767;
            Current = -32767;
        }

        internal void Decode(BlobReader br)
        {
            Freq = br.ReadInt16();
            Current = br.ReadInt16();
        }

        internal void Encode(BlobWriter bw)
        {
            bw.Write(Freq);
            bw.Write(Current);
        }

        /// <summary>
        /// CURRENT is written only when FREQUENCY is. A point with Freq -32767 writes nothing and
        /// reports no data, whatever Current holds.
        /// </summary>
        internal bool Encode(NoahXmlWriter stream)
        {
            bool bHasData = false;


            stream.Begin();

            if (Freq != -32767)
            {
                bHasData = true;
                stream.WriteElementString("FREQUENCY", (Int32)Freq, false);
                if (Current != -32767)
                {
                    stream.WriteElementString("CURRENT", (double)Current, 2);
                }
            }

            return stream.EndBegin(bHasData);
        }

        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;
            Freq = NoahXmlReader.getShortElement(n, "FREQUENCY", nsmgr, -32767, 1);
            Current = NoahXmlReader.getShortElement(n, "CURRENT", nsmgr, -32767, 1);

        }
    }

    public class TBatMeas
    {
        public TRHMeasCond MeasCond;
        public TBatMeasPoint[] BatCrv;

        public TBatMeas()
        {
            MeasCond = new TRHMeasCond();
            // 169 slots: binary Decode and Encode always cover all 169, used or not.
            BatCrv = new TBatMeasPoint[169];

            for (int i = 0; i < BatCrv.Length; i++)
            {
                BatCrv[i] = new TBatMeasPoint();
            }
        }

        internal void Decode(BlobReader br)
        {
            MeasCond.Decode(br);
            for (int i = 0; i < BatCrv.Length; i++)
            {
                BatCrv[i].Decode(br);
            }
        }

        internal void Encode(BlobWriter bw)
        {
            MeasCond.Encode(bw);
            for (int i = 0; i < BatCrv.Length; i++)
            {
                BatCrv[i].Encode(bw);
            }
        }

        /// <summary>
        /// Emits BATPOINT elements up to the first point whose Freq is -32767. With
        /// Definitions.bDontStripUnusedData set, every written point counts as data even if its own
        /// Encode reported none; MeasCond's result never counts.
        /// </summary>
        internal bool Encode(NoahXmlWriter stream)
        {
            bool bHasData = false;
            stream.Begin();

            stream.WriteStartElement("MEASCOND");
            MeasCond.Encode(stream);
            stream.WriteEndElement();
            for (int i = 0; i < BatCrv.Length; i++)
            {
                if (BatCrv[i].Freq == -32767) break;
                stream.WriteStartElement("BATPOINT");
                if (BatCrv[i].Encode(stream) || Definitions.bDontStripUnusedData) bHasData = true;
                stream.WriteEndElement();

            }

            return stream.EndBegin(bHasData);
        }

        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;
            MeasCond.Decode(n.SelectSingleNode("MEASCOND", nsmgr), nsmgr);

            var points = n.SelectNodes("BATPOINT", nsmgr);
            if (points != null)
            {
                int i = 0;
                foreach (XmlNode point in points)
                {
                    BatCrv[i++].Decode(point, nsmgr);
                }
                // With 12 BATPOINT nodes, slots 0 to 11 are filled and BatCrv[12].Freq is set to
                // -32767; with 169 nodes nothing is marked. The index is not bounded, so at most
                // 169 nodes may appear.
                if (i < BatCrv.Length) BatCrv[i].Freq = -32767;
            }
        }
    }

    public class TARMeasPoint
    {
        public Int16 Output;

        public TARMeasPoint()
        {
            Output = -32767;
        }

        internal void Decode(BlobReader br)
        {
            Output = br.ReadInt16();
        }

        internal void Encode(BlobWriter bw)
        {
            bw.Write(Output);
        }

        /// <summary>
        /// Output holds tenths: a stored 235 is written as 23.5, and Decode passes 10 as
        /// getShortElement's last argument, the same factor.
        /// </summary>
        internal bool Encode(NoahXmlWriter stream)
        {
            bool bHasData = false;

            stream.Begin();

            if (Output != -32767)
            {
                bHasData = true;

                stream.WriteElementString("OUTPUT", Output / 10.0, 1);
            }

            return stream.EndBegin(bHasData);
        }

        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;
            // n is the OUTPUT element itself, as TARCurve writes a point, or a node holding one.
            Output = NoahXmlReader.getShortElement(n, "self::OUTPUT | OUTPUT", nsmgr, -32767, 10);
        }
    }

    /// <summary>
    /// 256 output points followed by Result, Resolution and Predelay; in binary this is 259 Int16
    /// values in that order.
    /// </summary>
    public class TARCurve
    {
        public TARMeasPoint[] Curve;
        public Int16 Result;
        public Int16 Resolution;
        public Int16 Predelay;

        public TARCurve()
        {
            Curve = new TARMeasPoint[256];
            Result = -32767;
            Resolution = -32767;
            Predelay = -32767;

            for (int i = 0; i < Curve.Length; i++)
            {
                Curve[i] = new TARMeasPoint();
            }
        }

        internal void Decode(BlobReader br)
        {
            for (int i = 0; i < Curve.Length; i++)
            {
                Curve[i].Decode(br);
            }

            Result = br.ReadInt16();
            Resolution = br.ReadInt16();
            Predelay = br.ReadInt16();
        }

        internal void Encode(BlobWriter bw)
        {
            for (int i = 0; i < Curve.Length; i++)
            {
                Curve[i].Encode(bw);
            }
            bw.Write(Result);
            bw.Write(Resolution);
            bw.Write(Predelay);
        }

        /// <summary>
        /// Points are written as bare OUTPUT elements inside one CURVE element, stopping at the
        /// first output of -32767. RESULT, RESOLUTION and PREDELAY are always passed to the writer,
        /// but only the curve points decide bHasData.
        /// </summary>
        internal bool Encode(NoahXmlWriter stream)
        {
            bool bHasData = false;

            stream.Begin();

            {
                stream.WriteStartElement("CURVE");
                for (int i = 0; i < Curve.Length; i++)
                {
                    if (Curve[i].Output == -32767) break;
                    if (Curve[i].Encode(stream)) bHasData = true;
                }
                stream.WriteEndElement();
            }

            stream.WriteElementString("RESULT", (Int32)Result, true);
            stream.WriteElementString("RESOLUTION", (Int32)Resolution, true);
            stream.WriteElementString("PREDELAY", (Int32)Predelay, true);

            return stream.EndBegin(bHasData);
        }

        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;


            // Reads the OUTPUT elements inside CURVE, where Encode writes the points, as well as
            // POINT nodes directly under n.
            var points = n.SelectNodes("CURVE/OUTPUT | POINT", nsmgr);
            if (points != null)
            {
                int i = 0;
                foreach (XmlNode point in points)
                {
                    Curve[i++].Decode(point, nsmgr);
                }
                // Marks the slot after the last point read; with 256 points nothing is marked. The
                // index is not bounded, so at most 256 nodes may match.
                if (i < Curve.Length) Curve[i].Output = -32767;
            }

            Result = NoahXmlReader.getShortElement(n, "RESULT", nsmgr, -32767, 1);
            Resolution = NoahXmlReader.getShortElement(n, "RESOLUTION", nsmgr, -32767, 1);
            Predelay = NoahXmlReader.getShortElement(n, "PREDELAY", nsmgr, -32767, 1);
        }

    }
}
