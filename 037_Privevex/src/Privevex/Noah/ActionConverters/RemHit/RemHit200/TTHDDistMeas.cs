/*
 * Models a harmonic-distortion measurement: measurement conditions plus a fixed table of 161
 * points, each holding a tone frequency, an input level, three harmonic levels and a THD
 * percentage. Binary conversion reads or writes every slot in order. XML conversion emits only the
 * points before the first slot whose Freq is NOT_AVAILABLE_INT16. XML decoding fills slots from
 * the front and puts that sentinel in the next slot, so the encoder knows where the list ends.
 * Levels are kept in 0.1 dB and THD in 0.01 %, and both are scaled to decimals in XML.
 */
using Privevex.Noah.ActionConverters.Utility;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TTHDDistMeasPoint
    {
        public Int16 Freq;			        // Tone frequency in Hz
        public Int16 Input;			        // Input level in 0.1dB
        public Int16 Output1Harm;			// Level of first harmonic in 0.1dB
        public Int16 Output2Harm;			// Level of second harmonic in 0.1dB
        public Int16 Output3Harm;			// Level of third harmonic in 0.1dB
        public Int16 THDPct;				// THD percent in 0.01%

        private List<string> parseerrors;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(BlobReader br)
        {
            // Each point is six Int16 values, read in the same order that Encode(BlobWriter)
            // writes them.
            Freq = br.ReadInt16();
            Input = br.ReadInt16();
            Output1Harm = br.ReadInt16();
            Output2Harm = br.ReadInt16();
            Output3Harm = br.ReadInt16();
            THDPct = br.ReadInt16();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw)
        {
            bw.Write(this.Freq);
            bw.Write(this.Input);
            bw.Write(this.Output1Harm);
            bw.Write(this.Output2Harm);
            bw.Write(this.Output3Harm);
            bw.Write(this.THDPct);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream)
        {
            stream.Begin();

            // Freq is written without a NOT_AVAILABLE check, because the parent only encodes
            // points whose Freq is set.
            stream.WriteElementString(RemHit200.Resources.TAG_Freq, (int)Freq, true);
            if (Input != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(RemHit200.Resources.TAG_Input, (double)Input / 10, 1);
            if (Output1Harm != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(RemHit200.Resources.TAG_Output1Harm, (double)Output1Harm / 10, 1);
            if (Output2Harm != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(RemHit200.Resources.TAG_Output2Harm, (double)Output2Harm / 10, 1);
            if (Output3Harm != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(RemHit200.Resources.TAG_Output3Harm, (double)Output3Harm / 10, 1);
            // THD uses a factor of 100 and two decimals, so 345 becomes 3.45.
            if (THDPct != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(RemHit200.Resources.TAG_THDPct, (double)THDPct / 100, 2);

            foreach (string e in parseerrors) stream.WriteComment(e);

            return stream.EndBegin(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;

            Freq = NoahXmlReader.getShortElement(n, RemHit200.Resources.TAG_Freq, nsmgr, Definitions.NOT_AVAILABLE_INT16, 1);
            Input = NoahXmlReader.getShortElement(n, RemHit200.Resources.TAG_Input, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            Output1Harm = NoahXmlReader.getShortElement(n, RemHit200.Resources.TAG_Output1Harm, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            Output2Harm = NoahXmlReader.getShortElement(n, RemHit200.Resources.TAG_Output2Harm, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            Output3Harm = NoahXmlReader.getShortElement(n, RemHit200.Resources.TAG_Output3Harm, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            // Each scale factor passed here is the one Encode divides by: 1 for Freq, 10 for
            // levels and 100 for THD. Absent elements fall back to NOT_AVAILABLE_INT16.
            THDPct = NoahXmlReader.getShortElement(n, RemHit200.Resources.TAG_THDPct, nsmgr, Definitions.NOT_AVAILABLE_INT16, 100);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TTHDDistMeasPoint()
        {
            Freq = Definitions.NOT_AVAILABLE_INT16;
            Input = Definitions.NOT_AVAILABLE_INT16;
            Output1Harm = Definitions.NOT_AVAILABLE_INT16;
            Output2Harm = Definitions.NOT_AVAILABLE_INT16;
            Output3Harm = Definitions.NOT_AVAILABLE_INT16;
            THDPct = Definitions.NOT_AVAILABLE_INT16;
            parseerrors = new List<string>();
        }
    }

    public class TTHDDistMeas
    {
        public TRHMeasCond MeasCond;
        public TTHDDistMeasPoint[] DistCrv;		// Distortion curve endpoint in REIG

        private List<string> parseerrors;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TTHDDistMeas()
        {
            MeasCond = new TRHMeasCond();
            DistCrv = new TTHDDistMeasPoint[160 + 1];   // plus one for termination
            parseerrors = new List<string>();
            // Every slot gets its own point, so the loops in binary decode and XML encode never
            // meet a null entry.
            for (int i = 0; i < DistCrv.Length; i++){
                DistCrv[i] = new TTHDDistMeasPoint();
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(BlobReader br)
        {
            this.MeasCond.Decode(br);
            // All 161 points are read whatever they contain, so the blob section after MeasCond is
            // a fixed 161 × 6 = 966 Int16 values.
            for (int i = 0; i < DistCrv.Length; i++) DistCrv[i].Decode(br);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw)
        {
            this.MeasCond.Encode(bw);
            for (int i = 0; i < DistCrv.Length; i++)	DistCrv[i].Encode(bw);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream)
        {
            // This becomes true only if at least one point's Encode returns true; with no points
            // before the terminator, EndBegin receives false.
            bool xmlwritten = false;
            
            stream.Begin();

            stream.WriteStartElement(Resources.TAG_MeasCond);
            MeasCond.Encode(stream);
            stream.WriteEndElement();
            for (int i = 0; i < DistCrv.Length; i++)
            {
                // The first slot whose Freq is NOT_AVAILABLE_INT16 ends the list, and later slots
                // are ignored even if they hold data.
                if (DistCrv[i].Freq == Definitions.NOT_AVAILABLE_INT16) break;
                stream.WriteStartElement(Resources.TAG_DistCurve);
                if (DistCrv[i].Encode(stream)) xmlwritten = true;
                stream.WriteEndElement();
            }
            foreach (string e in parseerrors) stream.WriteComment(e);

            return stream.EndBegin(xmlwritten);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;

            MeasCond.Decode(n.SelectSingleNode(Resources.TAG_MeasCond, nsmgr), nsmgr);
            XmlNodeList m = n.SelectNodes(Resources.TAG_DistCurve, nsmgr);
            if (m != null)
            {
                int cnt = 0;
                // Example: three DistCurve nodes fill slots 0 to 2, and slot 3 then gets the
                // NOT_AVAILABLE_INT16 Freq, so the XML encoder writes exactly three points; slots
                // beyond 3 keep whatever they held.
                foreach (XmlNode t in m) DistCrv[cnt++].Decode(t, nsmgr);
                if (cnt < DistCrv.Length) DistCrv[cnt].Freq = Definitions.NOT_AVAILABLE_INT16;
            }
        }
    }
}
