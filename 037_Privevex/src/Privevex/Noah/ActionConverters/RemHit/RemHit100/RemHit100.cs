/*
 * Converts fitting-target and measurement records between a fixed-layout binary blob and XML: a
 * 24-point target curve, harmonic and intermodulation distortion measurements of 161 points each
 * with their measurement conditions, and an input/output level pair. Each class has a binary
 * Decode/Encode pair that reads or writes every field in one fixed order, all array slots
 * included, and an XML pair that writes only set values and reads them back. Int16 fields use
 * -32767 as the unset marker, and level values are stored in tenths (percentages in hundredths)
 * and divided for XML output. Arrays are written to XML up to the first slot whose frequency holds
 * the marker, and XML decode places that marker after the last slot it fills, so both sides agree
 * on the curve length.
 */
using Privevex.Noah.ActionConverters.Utility;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit100
{
    /// <summary>
    /// One target curve: device and coupling settings plus up to 24 target points and a rule name.
    /// Each Int16 field keeps -32767 until decoded, and enum fields keep Undefined.
    /// </summary>
    public class TTargetCurve
    {
        public Int16 ManufCode;
        public Int16 DevTypeCode;
        public TFittingRule FittingRule;
        public THIType HIType;
        public Int16 VentDiam;
        public Int16 VentLen;
        public Int16 ResGain;
        public TCouplerType CouplerType;
        public Int16 SignalLevel;
        public TTargetPoint[] Target;
        public string RuleName;

        /// <summary>
        /// Collects messages from enum parsing during binary decode; the XML Encode writes them out
        /// as comments.
        /// </summary>
        private List<String> parseerrors;

        public TTargetCurve()
        {
            ManufCode = -32767;
            DevTypeCode = -32767;
            FittingRule = TFittingRule.Undefined;
            HIType = THIType.Undefined;
            VentDiam = -32767;
            VentLen = -32767;
            ResGain = -32767;
            CouplerType = TCouplerType.Undefined;
            SignalLevel = -32767;
            // Empty, as a blank binary name reads back, so a curve absent from the XML still encodes.
            RuleName = "";
            // All 24 slots are created at once and filled on the next line, so both Decode methods
            // can index any slot without a null check.
            Target = new TTargetPoint[24];
            parseerrors = new List<string>();
            for (int i = 0; i < Target.Length; i++) Target[i] = new TTargetPoint();
        }
        /// <summary>
        /// The read order must match the binary Encode field for field, or every later value
        /// shifts. For each enum field, Undefined is passed as the default and parseerrors is
        /// passed by ref.
        /// </summary>
        internal void Decode(BlobReader br)
        {
            ManufCode = br.ReadInt16();
            DevTypeCode = br.ReadInt16();
            FittingRule = Utils.TryParseEnumWithDefault(br.ReadInt16(), TFittingRule.Undefined, ref parseerrors);
            HIType = Utils.TryParseEnumWithDefault(br.ReadInt16(), THIType.Undefined, ref parseerrors);
            VentDiam = br.ReadInt16();
            VentLen = br.ReadInt16();
            ResGain = br.ReadInt16();
            CouplerType = Utils.TryParseEnumWithDefault(br.ReadInt16(), TCouplerType.Undefined, ref parseerrors);
            SignalLevel = br.ReadInt16();
            // All 24 points are read whatever their content, because the binary layout has a fixed
            // count; the end marker matters only for XML.
            for (int i = 0; i < Target.Length; i++) Target[i].Decode(br);
            // The name has a fixed width of 51, and the same width is passed to WriteStringBytes,
            // which keeps Decode and Encode aligned.
            RuleName = br.ReadStringBytes(51);
        }
        internal void Encode(BlobWriter bw)
        {
            bw.Write(ManufCode);
            bw.Write(DevTypeCode);
            bw.Write((Int16)FittingRule);
            bw.Write((Int16)HIType);
            bw.Write(VentDiam);
            bw.Write(VentLen);
            bw.Write(ResGain);
            bw.Write((Int16)CouplerType);
            bw.Write(SignalLevel);
            for (int i = 0; i < Target.Length; i++) Target[i].Encode(bw);
            bw.WriteStringBytes(RuleName, 51);
        }
        /// <summary>
        /// Only a target point whose Encode reports data sets stored; the scalar fields alone never
        /// do. The method returns whatever EndBegin yields for that flag.
        /// </summary>
        internal bool Encode(NoahXmlWriter stream)		// returns true if some data are stored
        {
            bool stored = false;
            stream.Begin();
            stream.WriteElementString(Strings.RHM3_ManufCode, ManufCode, true);
            stream.WriteElementString(Strings.RHM3_DevTypeCode, DevTypeCode, true);
            stream.WriteElementString(Strings.RHM3_FittingRule, FittingRule.ToString(), false);
            if (HIType != THIType.Undefined) stream.WriteElementString(Strings.COM_HIType, HIType.ToString(), false);
            // Tenths become one decimal place: a stored VentDiam of 35 is written as 3.5, and the
            // marker value skips the element.
            if (VentDiam != -32767) stream.WriteElementString(Strings.RHM3_VentDiam, (double)VentDiam / 10.0, 1);
            if (VentLen != -32767) stream.WriteElementString(Strings.RHM3_VentLen, (double)VentLen / 10.0, 1);
            if (ResGain != -32767) stream.WriteElementString(Strings.RHM3_ResGain, (double)ResGain / 10.0, 1);
            // FittingRule and CouplerType are written even when Undefined, unlike HIType, which is
            // omitted in that case.
            stream.WriteElementString(Strings.RHM3_CouplerType, CouplerType.ToString(), false);
            if (SignalLevel != -32767) stream.WriteElementString(Strings.COM_SignalLevel, (double)SignalLevel / 10.0, 1);
            for (int i = 0; i < Target.Length; i++)
            {
                // Writing stops at the first slot marked unset, so any later slots are not written
                // even if they hold values.
                if (Target[i].TargetFreq == -32767) break;
                stream.WriteStartElement(Strings.RHM3_Target);
                if (Target[i].Encode(stream)) stored = true;
                stream.WriteEndElement();
            }
            stream.WriteElementString(Strings.RHM3_RuleName, RuleName, false);
            foreach (string msg in parseerrors) stream.WriteComment(msg);
            return stream.EndBegin(stored);
        }
        /// <summary>
        /// A scalar element that is absent decodes as -32767. The last argument is 1 for codes and
        /// 10 for the values Encode divides by 10, so 3.5 in the XML is meant to round-trip to 35.
        /// </summary>
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;
            ManufCode = n.getShortElement(Strings.RHM3_ManufCode, nsmgr, -32767, 1);
            DevTypeCode = n.getShortElement(Strings.RHM3_DevTypeCode, nsmgr, -32767, 1);
            Utils.Try2Parse(FittingRule, n.getElementData(Strings.RHM3_FittingRule, nsmgr), out FittingRule);
            Utils.Try2Parse(HIType, n.getElementData(Strings.COM_HIType, nsmgr), out HIType);
            VentDiam = n.getShortElement(Strings.RHM3_VentDiam, nsmgr, -32767, 10);
            VentLen = n.getShortElement(Strings.RHM3_VentLen, nsmgr, -32767, 10);
            ResGain = n.getShortElement(Strings.RHM3_ResGain, nsmgr, -32767, 10);
            Utils.Try2Parse(CouplerType, n.getElementData(Strings.RHM3_CouplerType, nsmgr), out CouplerType);
            SignalLevel = n.getShortElement(Strings.COM_SignalLevel, nsmgr, -32767, 10);
            // Target elements fill slots from 0 in document order. With three elements, slots 0 to
            // 2 are decoded and slot 3 gets the marker, so Encode writes three targets again. With
            // none, slot 0 is marked and no targets are written.
            XmlNodeList nl = n.SelectNodes(Strings.RHM3_Target, nsmgr);
            if (nl != null)
            {
                int i = 0;
                foreach (XmlNode cn in nl) Target[i++].Decode(cn, nsmgr);
                if (i < Target.Length) Target[i].TargetFreq = -32767;
            }
            RuleName = n.getElementData(Strings.RHM3_RuleName, nsmgr);
        }
    }

    /// <summary>
    /// One point of a harmonic distortion curve: a frequency, an input level, three harmonic output
    /// levels and the total distortion percentage.
    /// </summary>
    public class TTHDDistMeasPoint
    {
        public Int16 Freq;
        public Int16 Input;
        public Int16 Output1Harm;
        public Int16 Output2Harm;
        public Int16 Output3Harm;
        public Int16 THDPct;

        private List<String> parseerrors;

        public TTHDDistMeasPoint()
        {
            Freq = -32767;
            Input = -32767;
            Output1Harm = -32767;
            Output2Harm = -32767;
            Output3Harm = -32767;
            THDPct = -32767;
            parseerrors = new List<string>();
            Freq = -32767;
            Input = -32767;
        }
        internal void Decode(BlobReader br)
        {
            Freq = br.ReadInt16();
            Input = br.ReadInt16();
            Output1Harm = br.ReadInt16();
            Output2Harm = br.ReadInt16();
            Output3Harm = br.ReadInt16();
            THDPct = br.ReadInt16();
        }
        internal void Encode(BlobWriter bw)
        {
            bw.Write(Freq);
            bw.Write(Input);
            bw.Write(Output1Harm);
            bw.Write(Output2Harm);
            bw.Write(Output3Harm);
            bw.Write(THDPct);
        }
        /// <summary>
        /// Freq is always written. The method returns true for every point, so a parent counts any
        /// written point as stored data.
        /// </summary>
        internal bool Encode(NoahXmlWriter stream)
        {
            stream.WriteElementString(Strings.COM_Freq, Freq, true);
            if (Input != -32767) stream.WriteElementString(Strings.COM_Input, (double)Input / 10.0, 1);
            if (Output1Harm != -32767) stream.WriteElementString(Strings.RHM3_Output1Harm, (double)Output1Harm / 10.0, 1);
            if (Output2Harm != -32767) stream.WriteElementString(Strings.RHM3_Output2Harm, (double)Output2Harm / 10.0, 1);
            if (Output3Harm != -32767) stream.WriteElementString(Strings.RHM3_Output3Harm, (double)Output3Harm / 10.0, 1);
            // The percentage is kept in hundredths: 1234 is written as 12.34 with two decimals.
            if (THDPct != -32767) stream.WriteElementString(Strings.RHM3_THDPct, (double)THDPct / 100.0, 2);
            foreach (string msg in parseerrors) stream.WriteComment(msg);
            return true;
        }
        /// <summary>
        /// An element that is absent decodes as the unset marker, except Freq, which decodes as 0.
        /// </summary>
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;
            Freq = n.getShortElement(Strings.COM_Freq, nsmgr, 0, 1);
            Input = n.getShortElement(Strings.COM_Input, nsmgr, -32767, 10);
            Output1Harm = n.getShortElement(Strings.RHM3_Output1Harm, nsmgr, -32767, 10);
            Output2Harm = n.getShortElement(Strings.RHM3_Output2Harm, nsmgr, -32767, 10);
            Output3Harm = n.getShortElement(Strings.RHM3_Output3Harm, nsmgr, -32767, 10);
            THDPct = n.getShortElement(Strings.RHM3_THDPct, nsmgr, -32767, 100);
        }
    }
    /// <summary>
    /// A harmonic distortion measurement: its conditions and a curve of up to 161 points whose end
    /// is marked by a Freq of -32767.
    /// </summary>
    public class TTHDDistMeas
    {
        public TRHMeasCond MeasCond;
        public TTHDDistMeasPoint[] DistCrv;

        private List<String> parseerrors;

        public TTHDDistMeas()
        {
            MeasCond = new TRHMeasCond();
            DistCrv = new TTHDDistMeasPoint[161];
            parseerrors = new List<string>();
            for (int i = 0; i < DistCrv.Length; i++) DistCrv[i] = new TTHDDistMeasPoint();
        }
        /// <summary>
        /// Conditions come first, then all 161 points in slot order. Encode writes the same
        /// sequence.
        /// </summary>
        internal void Decode(BlobReader br)
        {
            MeasCond.Decode(br);
            for (int i = 0; i < DistCrv.Length; i++) DistCrv[i].Decode(br);
        }
        internal void Encode(BlobWriter bw)
        {
            MeasCond.Encode(bw);
            for (int i = 0; i < DistCrv.Length; i++) DistCrv[i].Encode(bw);
        }
        internal bool Encode(NoahXmlWriter stream)		// returns true if some data are stored
        {
            bool stored = false;
            stream.Begin();
            // The conditions element is written before any curve points, even when the curve is
            // empty.
            stream.WriteStartElement(Strings.RHM3_MeasCond);
            MeasCond.Encode(stream);
            stream.WriteEndElement();
            for (int i = 0; i < DistCrv.Length; i++)
            {
                // Points after the first marked Freq are never written, so the XML curve ends
                // there.
                if (DistCrv[i].Freq == -32767) break;
                stream.WriteStartElement(Strings.RHM3_DistCrv);
                if (DistCrv[i].Encode(stream)) stored = true;
                stream.WriteEndElement();
            }
            foreach (string msg in parseerrors) stream.WriteComment(msg);
            return stream.EndBegin(stored);
        }
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;
            // The conditions node is passed as found, which is null when the element is missing.
            MeasCond.Decode(n.SelectSingleNode(Strings.RHM3_MeasCond, nsmgr), nsmgr);
            XmlNodeList nl = n.SelectNodes(Strings.RHM3_DistCrv, nsmgr);
            if (nl != null)
            {
                int i = 0;
                foreach (XmlNode cn in nl) DistCrv[i++].Decode(cn, nsmgr);
                // Marks the slot after the last decoded point, so a shorter XML curve does not
                // pick up values left in later slots.
                if (i < DistCrv.Length) DistCrv[i].Freq = -32767;
            }
        }
    }

    /// <summary>
    /// One two-tone intermodulation point: two frequencies, two input and two output levels, two
    /// difference-tone outputs and a percentage.
    /// </summary>
    public class TTIMDistMeasPoint
    {
        public Int16 Freq1;
        public Int16 Freq2;
        public Int16 Input1;
        public Int16 Input2;
        public Int16 Output1;
        public Int16 Output2;
        public Int16 OutputDif1;
        public Int16 OutputDif2;
        public Int16 TIMPct;

        private List<String> parseerrors;

        internal void Decode(BlobReader br)
        {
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
        internal void Encode(BlobWriter bw)
        {
            bw.Write(Freq1);
            bw.Write(Freq2);
            bw.Write(Input1);
            bw.Write(Input2);
            bw.Write(Output1);
            bw.Write(Output2);
            bw.Write(OutputDif1);
            bw.Write(OutputDif2);
            bw.Write(TIMPct);
        }
        internal bool Encode(NoahXmlWriter stream)
        {
            // Both frequencies are always written. Only Freq1 decides where the parent's curve
            // ends.
            stream.WriteElementString(Strings.RHM3_Freq1, Freq1, true);
            stream.WriteElementString(Strings.RHM3_Freq2, Freq2, true);
            if (Input1 != -32767) stream.WriteElementString(Strings.RHM3_Input1, (double)Input1 / 10.0, 1);
            if (Input2 != -32767) stream.WriteElementString(Strings.RHM3_Input2, (double)Input2 / 10.0, 1);
            if (Output1 != -32767) stream.WriteElementString(Strings.RHM3_Output1, (double)Output1 / 10.0, 1);
            if (Output2 != -32767) stream.WriteElementString(Strings.RHM3_Output2, (double)Output2 / 10.0, 1);
            if (OutputDif1 != -32767) stream.WriteElementString(Strings.RHM3_OutputDif1, (double)OutputDif1 / 10.0, 1);
            if (OutputDif2 != -32767) stream.WriteElementString(Strings.RHM3_OutputDif2, (double)OutputDif2 / 10.0, 1);
            if (TIMPct != -32767) stream.WriteElementString(Strings.RHM3_TIMPct, (double)TIMPct / 100.0, 2);
            foreach (string msg in parseerrors) stream.WriteComment(msg);
            return true;
        }
        /// <summary>
        /// Unlike the constructor and the other point classes, absent elements here decode as 0
        /// instead of -32767. A point read from XML therefore writes those fields back as 0.0
        /// rather than omitting them, and a missing Freq1 does not end the curve.
        /// </summary>
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;
            Freq1 = n.getShortElement(Strings.RHM3_Freq1, nsmgr, 0, 1);
            Freq2 = n.getShortElement(Strings.RHM3_Freq2, nsmgr, 0, 1);
            Input1 = n.getShortElement(Strings.RHM3_Input1, nsmgr, 0, 10);
            Input2 = n.getShortElement(Strings.RHM3_Input2, nsmgr, 0, 10);
            Output1 = n.getShortElement(Strings.RHM3_Output1, nsmgr, 0, 10);
            Output2 = n.getShortElement(Strings.RHM3_Output2, nsmgr, 0, 10);
            OutputDif1 = n.getShortElement(Strings.RHM3_OutputDif1, nsmgr, 0, 10);
            OutputDif2 = n.getShortElement(Strings.RHM3_OutputDif2, nsmgr, 0, 10);
            TIMPct = n.getShortElement(Strings.RHM3_TIMPct, nsmgr, 0, 100);
        }
        public TTIMDistMeasPoint()
        {
            Freq1 = -32767;
            Freq2 = -32767;
            Input1 = -32767;
            Input2 = -32767;
            Output1 = -32767;
            Output2 = -32767;
            OutputDif1 = -32767;
            OutputDif2 = -32767;
            TIMPct = -32767;
            parseerrors = new List<string>();
        }
    }
    /// <summary>
    /// An intermodulation measurement: its conditions and up to 161 points, with a Freq1 of -32767
    /// marking the end.
    /// </summary>
    public class TTIMDistMeas
    {
        public TRHMeasCond MeasCond;
        public TTIMDistMeasPoint[] DistCrv;

        private List<String> parseerrors;

        public TTIMDistMeas()
        {
            MeasCond = new TRHMeasCond();
            DistCrv = new TTIMDistMeasPoint[161];
            parseerrors = new List<string>();
            for (int i = 0; i < DistCrv.Length; i++) DistCrv[i] = new TTIMDistMeasPoint();
        }
        /// <summary>
        /// Same layout as the harmonic measurement: conditions first, then every slot in order,
        /// matched by Encode.
        /// </summary>
        internal void Decode(BlobReader br)
        {
            MeasCond.Decode(br);
            for (int i = 0; i < DistCrv.Length; i++) DistCrv[i].Decode(br);
        }
        internal void Encode(BlobWriter bw)
        {
            MeasCond.Encode(bw);
            for (int i = 0; i < DistCrv.Length; i++) DistCrv[i].Encode(bw);
        }
        internal bool Encode(NoahXmlWriter stream)		// returns true if some data are stored
        {
            bool stored = false;
            stream.Begin();
            stream.WriteStartElement(Strings.RHM3_MeasCond);
            MeasCond.Encode(stream);
            stream.WriteEndElement();
            for (int i = 0; i < DistCrv.Length; i++)
            {
                // The curve ends at the first Freq1 marker, which the constructor sets on every
                // slot and XML decode sets after the last point.
                if (DistCrv[i].Freq1 == -32767) break;
                stream.WriteStartElement(Strings.RHM3_DistCrv);
                if (DistCrv[i].Encode(stream)) stored = true;
                stream.WriteEndElement();
            }
            foreach (string msg in parseerrors) stream.WriteComment(msg);
            return stream.EndBegin(stored);
        }
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;
            MeasCond.Decode(n.SelectSingleNode(Strings.RHM3_MeasCond, nsmgr), nsmgr);
            XmlNodeList nl = n.SelectNodes(Strings.RHM3_DistCrv, nsmgr);
            if (nl != null)
            {
                int i = 0;
                foreach (XmlNode cn in nl) DistCrv[i++].Decode(cn, nsmgr);
                // After XML decode, the slot following the last read point is marked, so Encode
                // stops exactly there.
                if (i < DistCrv.Length) DistCrv[i].Freq1 = -32767;
            }
        }
    }

    /// <summary>
    /// An input/output level pair held in tenths, with -32767 meaning unset.
    /// </summary>
    public class TIOMeasPoint
    {
        public Int16 Input;
        public Int16 Output;

        private List<String> parseerrors;

        internal void Decode(BlobReader br)
        {
            Input = br.ReadInt16();
            Output = br.ReadInt16();
        }
        internal void Encode(BlobWriter bw)
        {
            bw.Write(Input);
            bw.Write(Output);
        }
        /// <summary>
        /// Each level is written only when set, but the method returns true even when neither one
        /// is written.
        /// </summary>
        internal bool Encode(NoahXmlWriter stream)
        {
            if (Input != -32767) stream.WriteElementString(Strings.COM_Input, (double)Input / 10.0, 1);
            if (Output != -32767) stream.WriteElementString(Strings.COM_Output, (double)Output / 10.0, 1);
            foreach (string msg in parseerrors) stream.WriteComment(msg);
            return true;
        }
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;
            // An absent element decodes as the unset marker.
            Input = n.getShortElement(Strings.COM_Input, nsmgr, -32767, 10);
            Output = n.getShortElement(Strings.COM_Output, nsmgr, -32767, 10);
        }
        public TIOMeasPoint()
        {
            Input = -32767;
            Output = -32767;
            parseerrors = new List<string>();
        }
    }
}
