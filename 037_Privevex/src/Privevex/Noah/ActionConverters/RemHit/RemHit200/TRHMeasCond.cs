/*
 * Holds the conditions a measurement was taken under (device codes, signal, battery and mode
 * settings) and converts them to and from a binary blob and XML. The binary form is thirteen
 * values read and written in one fixed order. Enum values are passed through a check that falls
 * back to Undefined and receives parseerrors by reference. Whatever parseerrors holds is written
 * out as XML comments. Unset numbers hold -32767, except the two unsigned battery fields, which
 * use 32769.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TRHMeasCond
    {
        public short ManufCode;
        public short DevTypeCode;
        public TSignalType SignalType;
        public TSignalOutput SignalOutput;
        public short SignalLevel;
        public short SignalFreq;
        public TBattType BattType;
        public TBattPill BattPill;
        /// <summary>
        /// Unsigned, so its unset value is 32769, which the XML encoder checks for.
        /// </summary>
        public UInt16 BattVoltage;
        public UInt16 BattImp;
        /// <summary>
        /// Treated as a flag, since the XML encoder writes true only when the value is 1.
        /// </summary>
        public short UseRECoupler;
        public TMeasMode MeasMode;
        public TMeasurement Measurement;

        private List<string> parseerrors; //Tõlkevead

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRHMeasCond()
        {
            ManufCode = -32767;
            DevTypeCode = -32767;
            SignalType = TSignalType.Undefined;
            SignalOutput = TSignalOutput.Undefined;
            SignalLevel = -32767;
            SignalFreq = -32767;
            BattType = TBattType.Undefined;
            BattPill = TBattPill.Undefined;
            BattVoltage = 32769;
            BattImp = 32769;
            UseRECoupler = -32767;
            MeasMode = TMeasMode.Undefined;
            Measurement = TMeasurement.Undefined;
            parseerrors = new List<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            ManufCode = br.ReadInt16();
            DevTypeCode = br.ReadInt16();
            // Each enum goes through TryParseEnumWithDefault with Undefined as the fallback. The
            // field order here must match Encode(BlobWriter) exactly.
            SignalType = (TSignalType)Utils.TryParseEnumWithDefault(br.ReadInt16(), TSignalType.Undefined, ref parseerrors);
            SignalOutput = (TSignalOutput)Utils.TryParseEnumWithDefault(br.ReadInt16(), TSignalOutput.Undefined, ref parseerrors);
            SignalLevel = br.ReadInt16();
            SignalFreq = br.ReadInt16();
            BattType = (TBattType)Utils.TryParseEnumWithDefault(br.ReadInt16(), TBattType.Undefined, ref parseerrors);
            BattPill = (TBattPill)Utils.TryParseEnumWithDefault(br.ReadInt16(), TBattPill.Undefined, ref parseerrors);
            BattVoltage = br.ReadUInt16();
            BattImp = br.ReadUInt16();
            UseRECoupler = br.ReadInt16();
            MeasMode = (TMeasMode)Utils.TryParseEnumWithDefault(br.ReadInt16(), TMeasMode.Undefined, ref parseerrors);
            Measurement = (TMeasurement)Utils.TryParseEnumWithDefault(br.ReadInt16(), TMeasurement.Undefined, ref parseerrors);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(BlobWriter bw)
        {
            bw.Write(ManufCode);
            bw.Write(DevTypeCode);
            // Enums are cast to short, the same type Decode reads before casting back.
            bw.Write((short)SignalType);
            bw.Write((short)SignalOutput);
            bw.Write(SignalLevel);
            bw.Write(SignalFreq);
            bw.Write((short)BattType);
            bw.Write((short)BattPill);
            bw.Write(BattVoltage);
            bw.Write(BattImp);
            bw.Write(UseRECoupler);
            bw.Write((short)MeasMode);
            bw.Write((short)Measurement);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(NoahXmlWriter stream)
        {
            stream.Begin();

            stream.WriteElementString("ManufCode", ManufCode);
            stream.WriteElementString("DevTypeCode", DevTypeCode);
            // Enum fields are written by name, including Undefined, so Decode can parse them back
            // from their text.
            stream.WriteElementString("SignalType", SignalType.ToString(), false);
            stream.WriteElementString("SignalOutput", SignalOutput.ToString(), false);
            // SignalLevel is in tenths and is written with one decimal, so 125 becomes 12.5; it is
            // omitted when unset. SignalFreq, ManufCode and DevTypeCode are written even when they
            // hold -32767.
            if (SignalLevel != -32767)
                stream.WriteElementString("SignalLevel", SignalLevel / 10.0, 1);
            stream.WriteElementString("SignalFreq", SignalFreq);
            stream.WriteElementString("BattType", BattType.ToString(), false);
            stream.WriteElementString("BattPill", BattPill.ToString(), false);
            // The battery values are omitted when they hold the unset value 32769.
            if (BattVoltage != 32769)
                stream.WriteElementString("BattVoltage", BattVoltage, 3);
            if (BattImp != 32769)
                stream.WriteElementString("BattImp", BattImp, 3);
            // Any value other than 1, including the unset -32767, is written as false.
            stream.WriteElementString("UseRECoupler", UseRECoupler == 1 ? "true" : "false", false);
            // MeasMode is the only enum left out when it is Undefined.
            if (MeasMode != TMeasMode.Undefined)
                stream.WriteElementString("MeasMode", MeasMode.ToString(), false);
            stream.WriteElementString("Measurement", Measurement.ToString(), false);

            foreach(string s in parseerrors)
                stream.WriteComment(s);
            return stream.EndBegin();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;

            ManufCode = n.getShortElement("ManufCode", nsmgr, -32767);
            DevTypeCode = n.getShortElement("DevTypeCode", nsmgr, -32767);
            // Try2Parse receives the field's current value along with the element text, and writes
            // its result back into the same field.
            Utils.Try2Parse(SignalType, n.getElementData("SignalType", nsmgr), out SignalType);
            Utils.Try2Parse(SignalOutput, n.getElementData("SignalOutput", nsmgr), out SignalOutput);
            SignalLevel = n.getShortElement("SignalLevel", nsmgr, -32767, 10);
            SignalFreq = n.getShortElement("SignalFreq", nsmgr, -32767);
            Utils.Try2Parse(BattType, n.getElementData("BattType", nsmgr), out BattType);
            Utils.Try2Parse(BattPill, n.getElementData("BattPill", nsmgr), out BattPill);
            // 32769 is passed as the fallback, matching the unset value the encoder checks for.
            BattVoltage = n.getUShortElement("BattVoltage", nsmgr, 32769);
            BattImp = n.getUShortElement("BattImp", nsmgr, 32769);
            // Always stores 1 or 0, so an unset -32767 from the blob becomes 0 after an XML round
            // trip.
            UseRECoupler = (short)(n.getBooleanElement("UseRECoupler", nsmgr) ? 1 : 0);
            Utils.Try2Parse(MeasMode, n.getElementData("MeasMode", nsmgr), out MeasMode);
            Utils.Try2Parse(Measurement, n.getElementData("Measurement", nsmgr), out Measurement);
        }
    }
}
