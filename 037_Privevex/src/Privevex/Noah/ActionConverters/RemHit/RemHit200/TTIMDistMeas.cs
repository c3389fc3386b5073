/*
 * Models a two-tone intermodulation distortion measurement: measurement conditions plus a fixed
 * table of 161 points. Each point has two tone frequencies, their input and output levels, two
 * output differences and a TIM percentage. Binary conversion reads or writes every slot in field
 * order. XML conversion writes only the points before the first slot whose Freq1 is
 * NOT_AVAILABLE_INT16, and XML decoding places that sentinel after the last decoded point. Levels
 * use 0.1 dB units and TIM uses 0.01 %, and both are turned into decimals in XML.
 */
using Privevex.Noah.ActionConverters.Utility;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TTIMDistMeasPoint
    {
        public Int16 Freq1;			        // First tone frequency
        public Int16 Freq2;			        // Second tone frequency
        public Int16 Input1;		        // Input of first tone
        public Int16 Input2;		        // Input of second tone
        public Int16 Output1;		        // Output of first tone
        public Int16 Output2;		        // Output of second tone
        public Int16 OutputDif1;	        // Vout1 - Vout2
        public Int16 OutputDif2;	        // Vout2 - Vout1
        public Int16 TIMPct;		        // Percent of TIM

        private List<string> parseerrors;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            // Each point is nine Int16 values, and this order has to stay identical to
            // Encode(BlobWriter) for a blob to round-trip.
            Freq1 = br.ReadInt16();
            Freq2 = br.ReadInt16();
            Input1 = br.ReadInt16();
            Input2 = br.ReadInt16();
            Output1 = br.ReadInt16();
            Output2 = br.ReadInt16();
            OutputDif1 = br.ReadInt16();
            OutputDif2 = br.ReadInt16();
            TIMPct = br.ReadInt16();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw)
        {
            bw.Write(this.Freq1);
            bw.Write(this.Freq2);
            bw.Write(this.Input1);
            bw.Write(this.Input2);
            bw.Write(this.Output1);
            bw.Write(this.Output2);
            bw.Write(this.OutputDif1);
            bw.Write(this.OutputDif2);
            bw.Write(this.TIMPct);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream)
        {
            stream.Begin();

            // Both frequencies are always written as integers; only the level and percentage
            // fields are skipped when they are NOT_AVAILABLE_INT16.
            stream.WriteElementString(Resources.TAG_Freq1, (int)Freq1, true);
            stream.WriteElementString(Resources.TAG_Freq2, (int)Freq2, true);
            if (Input1 != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_Input1, (double)Input1 / 10, 1);
            if (Input2 != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_Input2, (double)Input2 / 10, 1);
            if (Output1 != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_Output1, (double)Output1 / 10, 1);
            if (Output2 != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_Output2, (double)Output2 / 10, 1);
            // The two differences are stored independently, so each is written from its own field
            // rather than worked out from Output1 and Output2.
            if (OutputDif1 != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_OutputDif1, (double)OutputDif1 / 10, 1);
            if (OutputDif2 != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_OutputDif2, (double)OutputDif2 / 10, 1);
            // Example: a TIMPct of 1234 is written as 12.34, with two decimals.
            if (TIMPct != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_TIMPct, (double)TIMPct / 100, 2);

            foreach (string e in parseerrors) stream.WriteComment(e);

            return stream.EndBegin(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;

            // The scale factors match Encode's divisors (1, 10 and 100), and any missing element
            // falls back to NOT_AVAILABLE_INT16. A curve node without Freq1 therefore ends the
            // list when the parent encodes.
            Freq1 = NoahXmlReader.getShortElement(n, Resources.TAG_Freq1, nsmgr, Definitions.NOT_AVAILABLE_INT16, 1);
            Freq2 = NoahXmlReader.getShortElement(n, Resources.TAG_Freq2, nsmgr, Definitions.NOT_AVAILABLE_INT16, 1);
            Input1 = NoahXmlReader.getShortElement(n, Resources.TAG_Input1, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            Input2 = NoahXmlReader.getShortElement(n, Resources.TAG_Input2, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            Output1 = NoahXmlReader.getShortElement(n, Resources.TAG_Output1, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            Output2 = NoahXmlReader.getShortElement(n, Resources.TAG_Output2, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            OutputDif1 = NoahXmlReader.getShortElement(n, Resources.TAG_OutputDif1, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            OutputDif2 = NoahXmlReader.getShortElement(n, Resources.TAG_OutputDif2, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            TIMPct = NoahXmlReader.getShortElement(n, Resources.TAG_TIMPct, nsmgr, Definitions.NOT_AVAILABLE_INT16, 100);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TTIMDistMeasPoint()
        {
            // All fields start at NOT_AVAILABLE_INT16, so an untouched slot reads as absent and,
            // through Freq1, as the end of the list.
            Freq1 = Definitions.NOT_AVAILABLE_INT16;
            Freq2 = Definitions.NOT_AVAILABLE_INT16;
            Input1 = Definitions.NOT_AVAILABLE_INT16;
            Input2 = Definitions.NOT_AVAILABLE_INT16;
            Output1 = Definitions.NOT_AVAILABLE_INT16;
            Output2 = Definitions.NOT_AVAILABLE_INT16;
            OutputDif1 = Definitions.NOT_AVAILABLE_INT16;
            OutputDif2 = Definitions.NOT_AVAILABLE_INT16;
            TIMPct = Definitions.NOT_AVAILABLE_INT16;
            parseerrors = new List<string>();
        }
    }

    public class TTIMDistMeas
    {
        public TRHMeasCond MeasCond;
        public TTIMDistMeasPoint[] DistCrv;		// Distortion curve endpoint in REIG
        private List<string> parseerrors;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TTIMDistMeas()
        {
            MeasCond = new TRHMeasCond();
            this.DistCrv = new TTIMDistMeasPoint[160 + 1];    // plus one for termination
            parseerrors = new List<string>();
            // Filling every slot avoids null entries for the loops in Decode and Encode, which
            // walk the whole array.
            for (int i = 0; i < DistCrv.Length; i++)
            {
                DistCrv[i] = new TTIMDistMeasPoint();
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(BlobReader br)
        {
            this.MeasCond.Decode(br);
            // Reads all 161 points after MeasCond, which gives a fixed section of 161 × 9 = 1449
            // Int16 values.
            for (int i = 0; i < DistCrv.Length; i++) DistCrv[i].Decode(br);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw)
        {
            this.MeasCond.Encode(bw);
            for (int i = 0; i < DistCrv.Length; i++) DistCrv[i].Encode(bw);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream)
        {
            // This is set only when some point's Encode returns true, and it is passed to EndBegin
            // as the result for the whole measurement.
            bool xmlwritten = false;
                        
            stream.Begin();

            stream.WriteStartElement(Resources.TAG_Cond);
            MeasCond.Encode(stream);
            stream.WriteEndElement();
            for (int i = 0; i < DistCrv.Length; i++)
            {
                // The loop stops at the first slot with an unset Freq1; a slot where only Freq2 is
                // unset is still written.
                if (DistCrv[i].Freq1 == Definitions.NOT_AVAILABLE_INT16) break;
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
                // Example: two DistCurve nodes fill slots 0 and 1, and slot 2 gets the
                // NOT_AVAILABLE_INT16 Freq1, so Encode(NoahXmlWriter) writes two points.
                foreach (XmlNode t in m) DistCrv[cnt++].Decode(t, nsmgr);
                // When all 161 slots are filled there is no spare slot, so no sentinel is written
                // and the encoder runs to the end of the array.
                if (cnt < DistCrv.Length) DistCrv[cnt].Freq1 = Definitions.NOT_AVAILABLE_INT16;
            }
        }
    }
}
