/*
 * Holds a target curve with manufacturer, device, vent, coupler and rule settings, a signal level,
 * 24 target points and a rule name, and converts it between a fixed-layout binary blob and XML.
 * Binary decoding turns the three enum codes into enum values, with Undefined as the fallback, and
 * hands parseerrors to the enum parser. The XML encoder emits the contents of parseerrors as
 * comments. XML encoding writes target points up to the first one whose TargetFreq is
 * NOT_AVAILABLE_INT16, and XML decoding marks the slot after the last decoded point with that
 * value.
 */
using System;
using System.Collections.Generic;
using Privevex.Noah.ActionConverters.Utility;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    public class TTargetCurve
    {
        public Int16 ManufCode;				// Code value for maker
        public Int16 DevTypeCode;			// Code value for model
        public TFittingRule FittingRule;    // Selected rule 9=USdefault, 8=NALdefault
        public THIType HIType;				// HI Type
        public Int16 VentDiam;				// Diameter of Vent in 0.1mmm (0 if not known)
        public Int16 VentLen;				// Length of Vent in 0.1mmm (0 if not known) (-9999 if no vent)
        public Int16 ResGain;				// Estimated gain for transducer resonance (or other protocol-independent difference)
        public TCouplerType CouplerType;	// Coupler type used for RECD, if device is BTE type
        public Int16 SignalLevel;			// 0.1ai input for 1v output; If not -32767 then this is a linear amp and you need no RECD/RECIC data
        public TTargetPoint[] Target;		// List of target REIGs
        public string RuleName;				// Name of the rule if the fitting rule is unique to a fitting software.

        private List<string> parseerrors;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TTargetCurve()
        {
            ManufCode = Definitions.NOT_AVAILABLE_INT16;
            DevTypeCode = Definitions.NOT_AVAILABLE_INT16;
            FittingRule = TFittingRule.Undefined;
            HIType = THIType.Undefined;
            VentDiam = Definitions.NOT_AVAILABLE_INT16;
            VentLen = Definitions.NOT_AVAILABLE_INT16;
            ResGain = Definitions.NOT_AVAILABLE_INT16;
            CouplerType = TCouplerType.Undefined;
            SignalLevel = Definitions.NOT_AVAILABLE_INT16;
            // Empty, as a blank binary name reads back, so a curve absent from the XML still encodes.
            RuleName = "";
            // There are 24 slots and no extra terminator slot: when all 24 are decoded from XML,
            // no sentinel is set and the encoder stops at the end of the array.
            Target = new TTargetPoint[24];
            parseerrors = new List<string>();
            for (int i = 0; i < Target.Length; i++)
            {
                Target[i] = new TTargetPoint();
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(BlobReader br)
        {
            this.ManufCode = br.ReadInt16();
            this.DevTypeCode = br.ReadInt16();
            // Unrecognised codes become Undefined rather than failing. parseerrors is passed by
            // reference so the parser can record messages, which Encode(NoahXmlWriter) later
            // writes as comments.
            this.FittingRule = Utils.TryParseEnumWithDefault<TFittingRule>((Int16)br.ReadInt16(), TFittingRule.Undefined, ref parseerrors);
            this.HIType = Utils.TryParseEnumWithDefault<THIType>((Int16)br.ReadInt16(), THIType.Undefined, ref parseerrors);
            this.VentDiam = br.ReadInt16();
            this.VentLen = br.ReadInt16();
            this.ResGain = br.ReadInt16();
            this.CouplerType = Utils.TryParseEnumWithDefault<TCouplerType>((Int16)br.ReadInt16(), TCouplerType.Undefined, ref parseerrors);
            this.SignalLevel = br.ReadInt16();
            // The 24 target points come after the nine header values and before the name, matching
            // the write order in Encode(BlobWriter).
            for (int i = 0; i < Target.Length; i++)
            {
                Target[i].Decode(br);
            }
            // The name takes a fixed field of width 51 at the end of the record, and
            // Encode(BlobWriter) writes the same width.
            this.RuleName = br.ReadStringBytes(51);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw)
        {
            bw.Write(this.ManufCode);
            bw.Write(this.DevTypeCode);
            bw.Write((Int16)this.FittingRule);
            bw.Write((Int16)this.HIType);
            bw.Write(this.VentDiam);
            bw.Write(this.VentLen);
            bw.Write(this.ResGain);
            bw.Write((Int16)this.CouplerType);
            bw.Write(this.SignalLevel);
            for (int i = 0; i < this.Target.Length; i++)
            {
                Target[i].Encode(bw);
            }
            bw.WriteStringBytes(this.RuleName, 51);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream)
        {
            bool xmlwritten = false;

            stream.Begin();

            stream.WriteElementString(Resources.TAG_ManufCode, (int)ManufCode, true);
            stream.WriteElementString(Resources.TAG_DevTypeCode, (int)DevTypeCode, true);
            // FittingRule and CouplerType are always written, even when Undefined, whereas HIType
            // is left out when it is Undefined.
            stream.WriteElementString(Resources.TAG_FittingRule, FittingRule.ToString(), false);
            if (HIType != THIType.Undefined) stream.WriteElementString(Resources.TAG_HIType, HIType.ToString(), false);
            if (VentDiam != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_VentDiam, (double)VentDiam / 10, 1);
            if (VentLen != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_VentLen, (double)VentLen / 10, 1);
            if (ResGain != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_ResGain, (double)ResGain / 10, 1);
            stream.WriteElementString(Resources.TAG_CouplerType, CouplerType.ToString(), false);
            // SignalLevel is stored under the ExtraGain tag, and Decode(XmlNode) reads it back
            // from that same tag.
            if (SignalLevel != Definitions.NOT_AVAILABLE_INT16) stream.WriteElementString(Resources.TAG_ExtraGain, (double)SignalLevel / 10, 1);
            for (int i = 0; i < Target.Length; i++)
            {
                // Example: with targets decoded for 10 frequencies, slot 10 holds
                // NOT_AVAILABLE_INT16 and only points 0 to 9 are written.
                if (Target[i].TargetFreq == Definitions.NOT_AVAILABLE_INT16) break;
                stream.WriteStartElement(Resources.TAG_Target);
                if (Target[i].Encode(stream)) xmlwritten = true;
                stream.WriteEndElement();
            }

            // The rule name is written even when it is empty, and it comes after the target list.
            stream.WriteElementString(Resources.TAG_FittingRuleName, RuleName, false);

            foreach (string e in parseerrors) stream.WriteComment(e);

            return stream.EndBegin(xmlwritten);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;

            ManufCode = NoahXmlReader.getShortElement(n, Resources.TAG_ManufCode, nsmgr, Definitions.NOT_AVAILABLE_INT16, 1);
            DevTypeCode = NoahXmlReader.getShortElement(n, Resources.TAG_DevTypeCode, nsmgr, Definitions.NOT_AVAILABLE_INT16, 1);
            // The current field value, Undefined from the constructor, is passed in along with the
            // element text, and the result goes back into the same field through out.
            Utils.Try2Parse<TFittingRule>(FittingRule, NoahXmlReader.getElementData(n, Resources.TAG_FittingRule, nsmgr), out FittingRule);
            Utils.Try2Parse<THIType>(HIType, NoahXmlReader.getElementData(n, Resources.TAG_HIType, nsmgr), out HIType);
            // The factor 10 matches the division in Encode(NoahXmlWriter), and NOT_AVAILABLE_INT16
            // is the fallback for an absent element.
            VentDiam = NoahXmlReader.getShortElement(n, Resources.TAG_VentDiam, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            VentLen = NoahXmlReader.getShortElement(n, Resources.TAG_VentLen, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            ResGain = NoahXmlReader.getShortElement(n, Resources.TAG_ResGain, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            Utils.Try2Parse<TCouplerType>(CouplerType, NoahXmlReader.getElementData(n, Resources.TAG_CouplerType, nsmgr), out CouplerType);
            SignalLevel = NoahXmlReader.getShortElement(n, Resources.TAG_ExtraGain, nsmgr, Definitions.NOT_AVAILABLE_INT16, 10);
            // Target elements are taken in document order into slots 0, 1, 2 and onward.
            XmlNodeList m = n.SelectNodes(Resources.TAG_Target, nsmgr);
            if (m != null)
            {
                int cnt = 0;
                foreach (XmlNode t in m) Target[cnt++].Decode(t, nsmgr);
                if (cnt < Target.Length) Target[cnt].TargetFreq = Definitions.NOT_AVAILABLE_INT16;
            }
            // The rule name is read last, mirroring the order in which it is written.
            RuleName = NoahXmlReader.getElementData(n, Resources.TAG_FittingRuleName, nsmgr);
        }
    }
}
