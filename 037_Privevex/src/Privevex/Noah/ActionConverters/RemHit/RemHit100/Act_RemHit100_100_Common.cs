/*
 * Converts measurement-condition records and frequency-curve records between a fixed binary blob
 * layout and named XML elements. TRHMeasCond holds one set of measurement conditions and
 * TFreqMeasPoint holds one curve point. TFreqMeas, TOcclMeas and TRECMeas each combine one
 * condition block with fixed 169-point arrays and pass the same reader or writer down to their
 * parts in a set order. Binary decode and encode always cover every array slot. The XML side
 * writes only the points before the first one whose Freq equals Utils.eMeasParaf.Undefined, and
 * XML decode puts that marker back after the last node it reads.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.CompilerServices;

using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit100
{
    /// <summary> 図56　C025 測定器・測定環境条件</summary>
    public class TRHMeasCond
    {
        /// <summary>【入力】測定装置のメーカコード。※１</summary>
        public System.Int16 ManufCode;
        /// <summary>【入力】測定装置の機種コード。※１</summary>
        public System.Int16 DevTypeCode;

        /// <summary>信号音の波形。</summary>
        public TSignalType SignalType;
        /// <summary>音響出力の種類。</summary>
        public TSignalOutput SignalOutput;
        /// <summary>【入力】信号音のdB値（値は必ず３桁で相対音圧（dB））。</summary>
        public System.Int16 SignalLevel;
        /// <summary>【入力】信号音の周波数。（値は必ず４桁で単位はHz。）</summary>
        public System.Int16 SignalFreq;
        /// <summary>バッテリの種類。</summary>
        public TBattType BattType;
        /// <summary>内蔵バッテリの型式。</summary>
        public TBattPill BattPill;
        /// <summary>【入力】電池であればその電圧値。</summary>
        public System.UInt16 BattVoltage;
        /// <summary>
        /// Uses 32769 as its unset marker, like BattVoltage: the constructor and XML decode put it
        /// there, and XML encode leaves the element out when it holds that value.
        /// </summary>
        public System.UInt16 BattImp;

        /// <summary>RE Coupler（マイクロフォンにRE Coupler使用）。</summary>
        public System.Int16 UseRECoupler;

        /// <summary>測定方法。</summary>
        public TMeasMode MeasMode;
        /// <summary>測定結果。</summary>
        public TMeasurement Measurement;

        /// <summary>
        /// Messages from enum parsing in binary Decode gather here and are written out as XML
        /// comments by Encode(NoahXmlWriter), so a blob-to-XML conversion keeps a record of codes
        /// it could not map.
        /// </summary>
        private List<string> parseerrors;

        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRHMeasCond()
        {
            ManufCode = (System.Int16)Utils.eMeasParaf.Undefined;
            DevTypeCode = (System.Int16)Utils.eMeasParaf.Undefined;

            SignalType = TSignalType.Undefined;
            SignalOutput = TSignalOutput.Undefined;
            SignalLevel = (System.Int16)Utils.eMeasParaf.Undefined;
            SignalFreq = (System.Int16)Utils.eMeasParaf.Undefined;
            // BattVoltage and BattImp are unsigned and use 32769 as their marker, not
            // Utils.eMeasParaf.Undefined; the checks in XML encode and the defaults in XML decode
            // use the same number.
            BattVoltage = 32769;
            BattImp = 32769;

            UseRECoupler = (short)Utils.eMeasParaf.Undefined;

            MeasMode = TMeasMode.Undefined;
            Measurement = TMeasurement.Undefined;

            // データフォーマット異常の情報を収集
            parseerrors = new List<string>();
        }

        #endregion

        /// <summary>
        /// Reads 13 sixteen-bit values in the same order Encode(BlobWriter) writes them; changing
        /// the order or the count here shifts every field read after it, and every curve point that
        /// follows in the containing blob. Enum codes are passed to TryParseEnumWithDefault along
        /// with parseerrors by ref, so the helper can record a message in the list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(Utility.BlobReader br)
        {
            ManufCode = br.ReadInt16();
            DevTypeCode = br.ReadInt16();

            // ※C025　信号音の波形　値
            SignalType = Utils.TryParseEnumWithDefault(br.ReadInt16(), (TSignalType)Utils.eMeasParaf.Undefined, ref parseerrors);
            // ※C025　音響出力の種類　値
            SignalOutput = Utils.TryParseEnumWithDefault(br.ReadInt16(), (TSignalOutput)Utils.eMeasParaf.Undefined, ref parseerrors);
            // Level and frequency are kept as raw integers; the level is in tenths of a dB and is
            // scaled only when XML is written.
            SignalLevel = br.ReadInt16();
            SignalFreq = br.ReadInt16();

            // ※C025　バッテリの種類　値
            BattType = Utils.TryParseEnumWithDefault(br.ReadInt16(), (TBattType)Utils.eMeasParaf.Undefined, ref parseerrors);
            // ※C025　内蔵バッテリの型式　値
            BattPill = Utils.TryParseEnumWithDefault(br.ReadInt16(), (TBattPill)Utils.eMeasParaf.Undefined, ref parseerrors);
            // These two fields are the only unsigned ones in the layout, so the reader and writer
            // calls must stay ReadUInt16/Write(UInt16) to keep values above 32767, including the
            // 32769 marker.
            BattVoltage = br.ReadUInt16();
            BattImp = br.ReadUInt16();

            UseRECoupler = br.ReadInt16();

            // ※C025　測定方法　値
            MeasMode = Utils.TryParseEnumWithDefault(br.ReadInt16(), (TMeasMode)Utils.eMeasParaf.Undefined, ref parseerrors);
            // ※C025　測定結果　値
            Measurement = Utils.TryParseEnumWithDefault(br.ReadInt16(), (TMeasurement)Utils.eMeasParaf.Undefined, ref parseerrors);
        }

        /// <summary>
        /// Writes the fields in exactly the order Decode(BlobReader) reads them, casting each enum
        /// back to its Int16 code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(Utility.BlobWriter bw)
        {
            bw.Write(ManufCode);
            bw.Write(DevTypeCode);

            bw.Write((Int16)SignalType);
            bw.Write((Int16)SignalOutput);
            bw.Write(SignalLevel);
            bw.Write(SignalFreq);

            bw.Write((Int16)BattType);
            bw.Write((Int16)BattPill);
            bw.Write(BattVoltage);
            bw.Write(BattImp);

            bw.Write(UseRECoupler);

            bw.Write((Int16)MeasMode);
            bw.Write((Int16)Measurement);
        }

        /// <summary>
        /// Always returns true. Callers such as TFreqMeas read that value into their ack flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(Utility.NoahXmlWriter stream)
        {
            stream.WriteElementString("ManufCode", (int)ManufCode, true);
            stream.WriteElementString("DevTypeCode", (int)DevTypeCode, true);

            stream.WriteElementString(Literal.C025_信号音の波形, SignalType.ToString(), false);
            stream.WriteElementString(Literal.C025_音響出力の種類, SignalOutput.ToString(), false);
            // SignalLevel is stored in tenths of a dB; for example, 655 is written as 65.5 with
            // one decimal place. The unset marker is skipped so that it never shows up as a scaled
            // number.
            if (SignalLevel != (int)Utils.eMeasParaf.Undefined)
                stream.WriteElementString(Literal.dB, (SignalLevel / 10.0), 1);
            
            // Unlike the level, the frequency is written even when it holds the unset marker.
            stream.WriteElementString(Literal.Hz, (int)SignalFreq, true);
            
            stream.WriteElementString(Literal.C025_バッテリの種類, BattType.ToString(), false);
            stream.WriteElementString(Literal.C025_内蔵バッテリの型式, BattPill.ToString(), false);
            // A 32769 value is left out. Any other value is written with three decimals as a
            // double, with no scaling.
            if (BattVoltage != 32769)
                stream.WriteElementString(Literal.V, (double)BattVoltage, 3);
            if (BattImp != 32769)
                stream.WriteElementString(Literal.g, (double)BattImp, 3);

            // Only the value 1 writes the "use" literal; 0, the unset marker and any other value
            // all write "unuse".
            stream.WriteElementString("REC使用の有無", (UseRECoupler == 1 ? Literal.use : Literal.unuse), false);

            // MeasMode is left out when it is undefined, but Measurement on the next element is
            // always written, undefined or not.
            if (MeasMode != TMeasMode.Undefined)
                stream.WriteElementString(Literal.C025_測定方法, MeasMode.ToString(), false);
            stream.WriteElementString(Literal.C025_測定結果, Measurement.ToString(), false);

            // Writes the enum-parse messages from an earlier binary Decode as comments inside this
            // element.
            foreach (var msg in parseerrors)
                stream.WriteComment(msg);

            return true;
        }

        /// <summary>
        /// Fills the fields from child elements of n; a null n returns at once and leaves every
        /// field as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, System.Xml.XmlNamespaceManager nsmgr)
        {
            if (n == null)
                return;

            // The last argument of getShortElement is a scale factor: 1 here, and 10 for the dB
            // level, to match the divide by 10.0 in XML encode.
            ManufCode = NoahXmlReader.getShortElement(n, "ManufCode", nsmgr, (int)Utils.eMeasParaf.Undefined, 1);
            DevTypeCode = NoahXmlReader.getShortElement(n, "DevTypeCode", nsmgr, (int)Utils.eMeasParaf.Undefined, 1);

            Utils.Try2Parse(SignalType, NoahXmlReader.getElementData(n, Literal.C025_信号音の波形, nsmgr), out SignalType);
            Utils.Try2Parse(SignalOutput, NoahXmlReader.getElementData(n, Literal.C025_音響出力の種類, nsmgr), out SignalOutput);

            // A written 65.5 is read back at scale 10, which is meant to give the stored value 655
            // again.
            SignalLevel = NoahXmlReader.getShortElement(n, Literal.dB, nsmgr, (int)Utils.eMeasParaf.Undefined, 10);
            SignalFreq = NoahXmlReader.getShortElement(n, Literal.Hz, nsmgr, (int)Utils.eMeasParaf.Undefined, 1);

            Utils.Try2Parse(BattType, NoahXmlReader.getElementData(n, Literal.C025_バッテリの種類, nsmgr), out BattType);
            Utils.Try2Parse(BattPill, NoahXmlReader.getElementData(n, Literal.C025_内蔵バッテリの型式, nsmgr), out BattPill);
            // The defaults of 32769 match the markers that XML encode checks, so an absent element
            // comes back as "unset".
            BattVoltage = NoahXmlReader.getUShortElement(n, Literal.V, nsmgr, 32769, 1);
            BattImp = NoahXmlReader.getUShortElement(n, Literal.g, nsmgr, 32769, 1);

            // Only 1 or 0 can come out of this step; an absent element gives 0 because false is
            // the default, so the unset marker is not restored.
            UseRECoupler = NoahXmlReader.getBooleanElement(n, "REC使用の有無", nsmgr, false) ? (short)1 : (short)0;

            Utils.Try2Parse(MeasMode, NoahXmlReader.getElementData(n, Literal.C025_測定方法, nsmgr), out MeasMode);
            Utils.Try2Parse(Measurement, NoahXmlReader.getElementData(n, Literal.C025_測定結果, nsmgr), out Measurement);
        }
    }

    /// <summary>図59　C027-1 周波数特性測定データ構造体</summary>
    public class TFreqMeasPoint
    {
        /// <summary>周波数。単位 Hz。値は必ず４桁。</summary>
        public Int16 Freq;
        /// <summary>入力値。単位 dB(HL)。値は必ず３桁。※小数１位まであり。</summary>
        public Int16 Input;
        /// <summary>出力値。単位 dB(SPLまたはSL)。値は必ず３桁。※小数１位まであり。</summary>
        public Int16 Output;

        /// <summary>
        /// Nothing in this class adds to the list, so the comment loop in Encode(NoahXmlWriter)
        /// writes nothing unless another caller fills it.
        /// </summary>
        private readonly List<string> parseerrors;

        #region Constructor

        /// <summary>
        /// The unset Freq value also acts as the end-of-curve marker in the containing types' XML
        /// encode loops.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TFreqMeasPoint()
        {
            Freq = (System.Int16)Utils.eMeasParaf.Undefined;
            Input = (System.Int16)Utils.eMeasParaf.Undefined;
            Output = (System.Int16)Utils.eMeasParaf.Undefined;

            parseerrors = new List<string>();
        }

        #endregion

        /// <summary>
        /// Reads exactly three 16-bit values; container types call this once per slot for all 169
        /// slots in a row, so the blob layout has a fixed size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(Utility.BlobReader br)
        {
            Freq = br.ReadInt16();
            Input = br.ReadInt16();
            Output = br.ReadInt16();
        }

        /// <summary>
        /// Input and Output are both read from the element named Literal.dB using the same lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, System.Xml.XmlNamespaceManager nsmgr)
        {
            if (n == null)
                return;

            // Here an absent Hz element gives 0, not the unset marker, so a node with no frequency
            // does not end the curve when it is encoded again.
            Freq = NoahXmlReader.getShortElement(n, Literal.Hz, nsmgr, 0, 1);
            Input = NoahXmlReader.getShortElement(n, Literal.dB, nsmgr, (int)Utils.eMeasParaf.Undefined, 10);
            Output = NoahXmlReader.getShortElement(n, Literal.dB, nsmgr, (int)Utils.eMeasParaf.Undefined, 10);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(Utility.BlobWriter bw)
        {
            bw.Write(Freq);
            bw.Write(Input);
            bw.Write(Output);
        }

        /// <summary>
        /// Input and Output are tenths of a dB; for example, Input 123 is written as 12.3. Any
        /// field holding the unset marker is left out. Always returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(Utility.NoahXmlWriter stream)
        {
            stream.WriteElementString(Literal.Hz, (int)Freq, true);
            if (Input != (int)Utils.eMeasParaf.Undefined)
                stream.WriteElementString(Literal.dB, Input / 10.0, 1);
            if (Output != (int)Utils.eMeasParaf.Undefined)
                stream.WriteElementString(Literal.dB, Output / 10.0, 1);

            foreach (var msg in parseerrors)
                stream.WriteComment(msg);

            return true;
        }
    }

    /// <summary>図60　C027-0 周波数測定データ構造体</summary>
    public class TFreqMeas
    {
        /// <summary>図60　周波数測定データ構造体 C025</summary>
        public TRHMeasCond MeasCond;
        /// <summary>図60　周波数特性測定データ構造体 169個分固定。</summary>
        public TFreqMeasPoint[] FreqCrv;

        private List<string> parseerrors;

        #region Constructor

        /// <summary>
        /// Builds all 169 points at the start so that binary Decode and the XML loops can index any
        /// slot without null checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TFreqMeas()
        {
            MeasCond = new TRHMeasCond();
            FreqCrv = new TFreqMeasPoint[169];

            parseerrors = new List<string>();

            for (var i = 0; i < FreqCrv.Length; i++)
                FreqCrv[i] = new TFreqMeasPoint();
        }

        #endregion

        /// <summary>
        /// Binary layout: 13 condition values, then 169 × 3 point values, which is 520 sixteen-bit
        /// values in all.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(Utility.BlobReader br)
        {
            MeasCond.Decode(br);
            for (int i = 0; i < FreqCrv.Length; i++)
                FreqCrv[i].Decode(br);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(Utility.BlobWriter bw)
        {
            MeasCond.Encode(bw);
            for (int i = 0; i < FreqCrv.Length; i++)
                FreqCrv[i].Encode(bw);
        }

        /// <summary>
        /// Wraps the output in Begin/EndBegin. ack becomes true once any point is written; because
        /// TFreqMeasPoint.Encode always returns true, ack stays false only when the first point is
        /// already unset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(Utility.NoahXmlWriter stream)
        {
            bool ack = false;

            stream.Begin();

            stream.WriteStartElement(Literal.C025_周波数特性の測定条件);
            MeasCond.Encode(stream);
            stream.WriteEndElement();

            for (int i = 0; i < FreqCrv.Length; i++)
            {
                // Stops at the first unset frequency. With points 0–2 filled and point 3 unset,
                // three data elements are written and no later slot is checked.
                if (FreqCrv[i].Freq == (int)Utils.eMeasParaf.Undefined)
                    break;
                stream.WriteStartElement(Literal.C027_周波数特性のデータ);
                if (FreqCrv[i].Encode(stream))
                    ack = true;
                stream.WriteEndElement();
            }

            foreach (var msg in parseerrors)
                stream.WriteComment(msg);

            // Returns whatever EndBegin reports for this ack value.
            return stream.EndBegin(ack);
        }

        /// <summary>
        /// A null n leaves the object as it was. Otherwise the condition block and then each data
        /// node are read in document order into consecutive slots.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null)
                return;

            MeasCond.Decode(n.SelectSingleNode(Literal.C025_周波数特性の測定条件, nsmgr), nsmgr);

            // The list may hold at most 169 nodes, since i indexes the fixed array directly with
            // no bounds check.
            XmlNodeList nl = n.SelectNodes(Literal.C027_周波数特性のデータ, nsmgr);
            if (nl != null)
            {
                int i = 0;
                foreach (XmlNode nn in nl)
                    FreqCrv[i++].Decode(nn, nsmgr);
                // Marks the slot after the last decoded node as the end of the curve. For example,
                // 3 nodes leave slot 3 unset, and 0 nodes leave slot 0 unset, so XML encode writes
                // no points. With 169 nodes no marker is needed.
                if (i < FreqCrv.Length)
                    FreqCrv[i].Freq = (int)Utils.eMeasParaf.Undefined;
            }
        }
    }

    /// <summary>図61　C027-2 遮蔽測定データ構造体</summary>
    public class TOcclMeas
    {
        /// <summary>図61　遮蔽測定データ構造体 C025</summary>
        public TRHMeasCond MeasCond;
        /// <summary>開耳での周波数特性。169個分固定…ref. TFreqMeas</summary>
        public TFreqMeasPoint[] OpenEarCrv;
        /// <summary>遮蔽時の周波数特性。169個分固定…ref. TFreqMeas</summary>
        public TFreqMeasPoint[] OcclEarCrv;

        private List<string> parseerrors;

        #region Constructor

        /// <summary>
        /// Builds both 169-point arrays at the start, as TFreqMeas does, so every slot can be
        /// indexed safely.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TOcclMeas()
        {
            MeasCond = new TRHMeasCond();
            OpenEarCrv = new TFreqMeasPoint[169];
            OcclEarCrv = new TFreqMeasPoint[169];

            parseerrors = new List<string>();

            for (var i = 0; i < OpenEarCrv.Length; i++)
                OpenEarCrv[i] = new TFreqMeasPoint();
            for (var i = 0; i < OcclEarCrv.Length; i++)
                OcclEarCrv[i] = new TFreqMeasPoint();
        }

        #endregion

        /// <summary>
        /// Binary layout: 13 condition values, then all 169 open-ear points, then all 169 occluded
        /// points, which is 1027 sixteen-bit values; the two arrays must stay in this order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(Utility.BlobReader br)
        {
            MeasCond.Decode(br);
            for (int i = 0; i < OpenEarCrv.Length; i++)
                OpenEarCrv[i].Decode(br);
            for (int i = 0; i < OcclEarCrv.Length; i++)
                OcclEarCrv[i].Decode(br);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(Utility.BlobWriter bw)
        {
            MeasCond.Encode(bw);
            for (int i = 0; i < OpenEarCrv.Length; i++)
                OpenEarCrv[i].Encode(bw);
            for (int i = 0; i < OcclEarCrv.Length; i++)
                OcclEarCrv[i].Encode(bw);
        }

        /// <summary>
        /// ack1 and ack2 track each curve separately so that a missing curve can be filled in; ack
        /// tracks both together for EndBegin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(Utility.NoahXmlWriter stream)
        {
            bool ack = false;
            bool ack1 = false, ack2 = false;

            stream.Begin();

            stream.WriteStartElement(Literal.C025_周波数特性の測定条件);
            MeasCond.Encode(stream);
            stream.WriteEndElement();
            for (int i = 0; i < OpenEarCrv.Length; i++)
            {
                if (OpenEarCrv[i].Freq == (int)Utils.eMeasParaf.Undefined)
                {
                    break;
                }
                stream.WriteStartElement(Literal.C027_無負荷時の開耳による音響データ);
                if (OpenEarCrv[i].Encode(stream))
                    ack = ack1 = true;
                stream.WriteEndElement();
            }
            // When no open-ear point was written, because slot 0 is unset, one element is still
            // written from slot 0 so the element is always present. Only Hz is written for it,
            // since unset dB values are skipped. This fallback does not set ack.
            if (!ack1)
            {
                stream.WriteStartElement(Literal.C027_無負荷時の開耳による音響データ);
                OpenEarCrv[0].Encode(stream);
                stream.WriteEndElement();
            }
            for (int i = 0; i < OcclEarCrv.Length; i++)
            {
                if (OcclEarCrv[i].Freq == (int)Utils.eMeasParaf.Undefined)
                    break;
                stream.WriteStartElement(Literal.C027_無負荷時の遮蔽音響データ);
                if (OcclEarCrv[i].Encode(stream))
                    ack = ack2 = true;
                stream.WriteEndElement();
            }
            // The same fallback for the occluded curve: it writes a single element from slot 0
            // when the loop wrote none.
            if (!ack2)
            {
                stream.WriteStartElement(Literal.C027_無負荷時の遮蔽音響データ);
                OcclEarCrv[0].Encode(stream);
                stream.WriteEndElement();
            }

            foreach (var msg in parseerrors)
                stream.WriteComment(msg);

            return stream.EndBegin(ack);
        }

        /// <summary>
        /// Decodes the two curves from their own element names, each with its own end marker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null)
                return;

            MeasCond.Decode(n.SelectSingleNode(Literal.C025_周波数特性の測定条件, nsmgr), nsmgr);

            XmlNodeList nl = n.SelectNodes(Literal.C027_無負荷時の開耳による音響データ, nsmgr);
            if (nl != null)
            {
                int i = 0;
                foreach (XmlNode nn in nl)
                    OpenEarCrv[i++].Decode(nn, nsmgr);
                // Marks the end of the open-ear curve as in TFreqMeas. An empty list unsets slot
                // 0, so XML encode takes the fallback path.
                if (i < OpenEarCrv.Length)
                    OpenEarCrv[i].Freq = (int)Utils.eMeasParaf.Undefined;
            }
            nl = n.SelectNodes(Literal.C027_無負荷時の遮蔽音響データ, nsmgr);
            if (nl != null)
            {
                int i = 0;
                foreach (XmlNode nn in nl)
                    OcclEarCrv[i++].Decode(nn, nsmgr);
                if (i < OcclEarCrv.Length)
                    OcclEarCrv[i].Freq = (int)Utils.eMeasParaf.Undefined;
            }
        }
    }

    /// <summary>図62　C027-3 RECD測定データ構造体</summary>
    public class TRECMeas
    {
        /// <summary>図62　RECD測定データ構造体 C025</summary>
        public TRHMeasCond MeasCond;
        /// <summary>RECDの周波数特性の測定データ。169個分固定…ref. TFreqMeas</summary>
        public TFreqMeasPoint[] RECDCrv;

        private List<string> parseerrors;

        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRECMeas()
        {
            MeasCond = new TRHMeasCond();
            RECDCrv = new TFreqMeasPoint[169];

            parseerrors = new List<string>();

            for (var i = 0; i < RECDCrv.Length; i++)
                RECDCrv[i] = new TFreqMeasPoint();
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(Utility.BlobReader br)
        {
            MeasCond.Decode(br);
            for (int i = 0; i < RECDCrv.Length; i++)
                RECDCrv[i].Decode(br);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(Utility.BlobWriter bw)
        {
            MeasCond.Encode(bw);
            for (int i = 0; i < RECDCrv.Length; i++)
                RECDCrv[i].Encode(bw);
        }

        /// <summary>
        /// Works like TFreqMeas, with one data element per RECD point before the first unset
        /// frequency.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(Utility.NoahXmlWriter stream)
        {
            bool ack = false;

            stream.Begin();

            stream.WriteStartElement(Literal.C025_周波数特性の測定条件);
            MeasCond.Encode(stream);
            stream.WriteEndElement();

            for (int i = 0; i < RECDCrv.Length; i++)
            {
                if (RECDCrv[i].Freq == (int)Utils.eMeasParaf.Undefined)
                    break;
                stream.WriteStartElement(Literal.C027_RECDのデータ);
                if (RECDCrv[i].Encode(stream))
                    ack = true;
                stream.WriteEndElement();
            }

            foreach (var msg in parseerrors)
                stream.WriteComment(msg);

            // The result of EndBegin is discarded here, and the method returns ack, which is true
            // only if at least one point was written.
            stream.EndBegin(ack);
            return ack;
        }

        /// <summary>
        /// Reads the condition block and then the RECD nodes into consecutive slots; there may be
        /// at most 169 nodes, and the slot after the last one is marked unset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null)
                return;

            MeasCond.Decode(n.SelectSingleNode(Literal.C025_周波数特性の測定条件, nsmgr), nsmgr);

            XmlNodeList nl = n.SelectNodes(Literal.C027_RECDのデータ, nsmgr);
            if (nl != null)
            {
                int i = 0;
                foreach (XmlNode nn in nl)
                    RECDCrv[i++].Decode(nn, nsmgr);
                if (i < RECDCrv.Length)
                    RECDCrv[i].Freq = (int)Utils.eMeasParaf.Undefined;
            }
        }
    }

    /// <summary>図71　C036 目標利得作成条件</summary>
    public class TTargetPoint
    {
        /// <summary>【条件付】周波数。単位Hz。値は必ず４桁。</summary>
        public Int16 TargetFreq;
        /// <summary>目標ゲイン。単位dB。値は必ず３桁。※小数１位まであり。</summary>
        public Int16 TargetGain;

        private List<string> parseerrors;

        #region Constructor

        /// <summary>
        /// Both fields start at the unset marker; TargetGain uses it to decide whether the dB
        /// element is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TTargetPoint()
        {
            TargetFreq = (System.Int16)Utils.eMeasParaf.Undefined;
            TargetGain = (System.Int16)Utils.eMeasParaf.Undefined;

            parseerrors = new List<string>();
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(Utility.BlobReader br)
        {
            TargetFreq = br.ReadInt16();
            TargetGain = br.ReadInt16();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(Utility.BlobWriter bw)
        {
            bw.Write(TargetFreq);
            bw.Write(TargetGain);
        }

        /// <summary>
        /// Always writes the frequency, even when it is unset, and writes the gain in tenths of a
        /// dB, so 45 becomes 4.5. Always returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(Utility.NoahXmlWriter stream)
        {
            stream.WriteElementString(Literal.Hz, (int)TargetFreq, true);
            if (TargetGain != (int)Utils.eMeasParaf.Undefined)
                stream.WriteElementString(Literal.dB, TargetGain / 10.0, 1);

            foreach (var msg in parseerrors)
                stream.WriteComment(msg);

            return true;
        }

        /// <summary>
        /// An absent Hz or dB element gives the unset marker; the gain is read at scale 10 to match
        /// the divide by 10.0 in Encode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null)
                return;

            TargetFreq = NoahXmlReader.getShortElement(n, Literal.Hz, nsmgr, (int)Utils.eMeasParaf.Undefined, 1);
            TargetGain = NoahXmlReader.getShortElement(n, Literal.dB, nsmgr, (int)Utils.eMeasParaf.Undefined, 10);
        }
    }

}
