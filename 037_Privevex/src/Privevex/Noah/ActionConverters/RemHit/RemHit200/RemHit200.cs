/*
 * Converts measurement records between a binary blob layout and XML in both directions. HitData200
 * holds fixed-size arrays of record objects, and each record type has a matching pair of Decode
 * and Encode methods for BlobReader and BlobWriter, plus another pair for XmlNode and
 * NoahXmlWriter. In the binary methods the fields are read and written in one fixed order, so each
 * Decode must stay the mirror of its Encode. The XML side brackets each element in stream.Begin
 * and stream.EndBegin, passing a flag that says whether any nested Encode reported data. Absent
 * 16-bit values are held as Definitions.INT16NULL, and scaled values are written divided by 10.
 */
using System;
using System.Xml;
using System.Runtime.CompilerServices;
using Privevex.Noah.ActionConverters.Utility;
namespace Privevex.Noah.ActionConverters.RemHit.RemHit200 {
	/// <summary>
	/// A record made of a measurement condition, a level step and an attack curve and a release
	/// curve; the binary layout is MeasCond, then LevelStep as an Int16, then AttackCrv, then
	/// ReleaseCrv.
	/// </summary>
	public class TARMeas {
		public TRHMeasCond MeasCond;
		public short LevelStep;
		public TARCurve AttackCrv;
		public TARCurve ReleaseCrv;


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(BlobReader br) {
			this.MeasCond.Decode(br);
			LevelStep = br.ReadInt16();
			AttackCrv.Decode(br);
			ReleaseCrv.Decode(br);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw) {
			this.MeasCond.Encode(bw);
			bw.Write(this.LevelStep);
			AttackCrv.Encode(bw);
			ReleaseCrv.Encode(bw);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream) {
			bool dataout = false;
			stream.Begin();
			stream.WriteStartElement(Noah.TRHMEASCOND); MeasCond.Encode(stream); stream.WriteEndElement();
			// LevelStep is stored in tenths: for example 25 is written as 2.5 with one decimal.
			// The element is omitted when the value is INT16NULL.
			if (LevelStep != Definitions.INT16NULL) { stream.WriteElementString(Noah.STEPSIZE, LevelStep / 10.0, 1); }
			stream.WriteStartElement(Noah.RHEVENT_ATkCRV); if (AttackCrv.Encode(stream)) { dataout = true; }; stream.WriteEndElement();
			stream.WriteStartElement(Noah.RHEVENT_RECCRV); if (ReleaseCrv.Encode(stream)) { dataout = true; }; stream.WriteEndElement();
			return stream.EndBegin(dataout);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(XmlNode n, XmlNamespaceManager nsmgr) {
			if (n == null) { return; }
			MeasCond.Decode(n.SelectSingleNode(Noah.TRHMEASCOND, nsmgr), nsmgr);
			// Uses INT16NULL as the fallback and 10 as the scale, mirroring the division by 10 in
			// the XML Encode.
			LevelStep = NoahXmlReader.getShortElement(n, Noah.STEPSIZE, nsmgr, Definitions.INT16NULL, 10);
			AttackCrv.Decode(n.SelectSingleNode(Noah.RHEVENT_ATkCRV, nsmgr), nsmgr);
			ReleaseCrv.Decode(n.SelectSingleNode(Noah.RHEVENT_RECCRV, nsmgr), nsmgr);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TARMeas()
		{
			this.MeasCond = new TRHMeasCond();
			this.LevelStep = Definitions.INT16NULL;
			this.AttackCrv = new TARCurve();
			this.ReleaseCrv = new TARCurve();
		}
	}

	/// <summary>
	/// A record made of a measurement condition, a curve of EINDATASIZE frequency points and an RMS
	/// value in tenths.
	/// </summary>
	public class EINMeas {
		public TRHMeasCond MeasCond;
		public TFreqMeasPoint[] EINCrv;
		public short EINRMS;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EINMeas()
		{
			this.MeasCond = new TRHMeasCond();
			// Every slot is filled in the loop below, so the binary methods always read and write
			// all EINDATASIZE points with no null checks.
			this.EINCrv = new TFreqMeasPoint[Definitions.EINDATASIZE];
			EINRMS = Definitions.INT16NULL;
			for (var i = 0; i < this.EINCrv.Length; i++) {
				this.EINCrv[i] = new TFreqMeasPoint();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(BlobReader br) {
			this.MeasCond.Decode(br);
			for (var i = 0; i < this.EINCrv.Length; i++) { this.EINCrv[i].Decode(br); }
			EINRMS = br.ReadInt16();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw) {
			this.MeasCond.Encode(bw);
			for (var i = 0; i < this.EINCrv.Length; i++) { this.EINCrv[i].Encode(bw); }
			bw.Write(this.EINRMS);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream) {
			bool dataout = false;
			stream.Begin();
			stream.WriteStartElement(Noah.TRHMEASCOND); MeasCond.Encode(stream); stream.WriteEndElement();
			// Writes points only up to the first one whose Freq is INT16NULL, which acts as an end
			// marker. For example, if points 0 to 2 are set and point 3 has Freq INT16NULL, three
			// EINPOINT elements are written and any later slots are ignored.
			for (var i = 0; i < EINCrv.Length; i++) {
				if (EINCrv[i].Freq == Definitions.INT16NULL) { break; }
				stream.WriteStartElement(Noah.EINPOINT); if (EINCrv[i].Encode(stream)) { dataout = true; }; stream.WriteEndElement();
			}
			if (EINRMS != Definitions.INT16NULL) { stream.WriteElementString(Noah.EINRMS, EINRMS / 10.0, 1); }
			return stream.EndBegin(dataout);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(XmlNode n, XmlNamespaceManager nsmgr) {
			if (n == null) { return; }
			MeasCond.Decode(n.SelectSingleNode(Noah.TRHMEASCOND, nsmgr), nsmgr);
			// Points are filled from index 0 in document order, so the number of EINPOINT nodes
			// must not exceed EINDATASIZE.
			XmlNodeList nl = n.SelectNodes(Noah.EINPOINT, nsmgr);
			if (nl != null) {
				int i = 0;
				foreach (XmlNode nc in nl) { EINCrv[i++].Decode(nc, nsmgr); }
				// Marks the slot after the last decoded point as the end marker so that the XML
				// Encode stops there; slots beyond it keep their old values. When every slot is
				// filled, no marker is set and Encode stops at the end of the array.
				if (i < EINCrv.Length) { EINCrv[i].Freq = Definitions.INT16NULL; }
			}
			EINRMS = NoahXmlReader.getShortElement(n, Noah.EINRMS, nsmgr, Definitions.INT16NULL, 10);
		}
	}

	/// <summary>
	/// Groups the measurement arrays, each sized NOOFTRANSDUCERS except AttackRecover, which is
	/// sized NOOFATTACKRECOVERS. Any bytes that follow the known fields are kept in extensiondata.
	/// </summary>
	public class HitData200 {

		public TFreqMeas[] SPL90;
		public TFreqMeas[] FullOnGain;
		public TFreqMeas[] FreqResp;
		public TBatMeas[] Battery;
		public TTHDDistMeas[] HarmDistortion;
		public TTIMDistMeas[] InterDistortion;
		public EINMeas[] EquivInputNoise;
		public TIOMeas[] IOMeas;
		public TARMeas[] AttackRecover;
		public TFreqMeas[] InductionCoil;
		/// <summary>
		/// Holds the bytes left after the known binary fields, or null; both encoders write these
		/// bytes back after their own output.
		/// </summary>
		public byte[] extensiondata;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HitData200()
		{
			// Each array is allocated and then fully populated below, because the Decode and
			// Encode loops call into every element without checking for null.
			this.SPL90 = new TFreqMeas[Definitions.NOOFTRANSDUCERS];
			this.FullOnGain = new TFreqMeas[Definitions.NOOFTRANSDUCERS];
			this.FreqResp = new TFreqMeas[Definitions.NOOFTRANSDUCERS];
			this.Battery = new TBatMeas[Definitions.NOOFTRANSDUCERS];
			this.HarmDistortion = new TTHDDistMeas[Definitions.NOOFTRANSDUCERS];
			this.InterDistortion = new TTIMDistMeas[Definitions.NOOFTRANSDUCERS];
			this.EquivInputNoise = new EINMeas[Definitions.NOOFTRANSDUCERS];
			this.IOMeas = new TIOMeas[Definitions.NOOFTRANSDUCERS];
			this.AttackRecover = new TARMeas[Definitions.NOOFATTACKRECOVERS];
			this.InductionCoil = new TFreqMeas[Definitions.NOOFTRANSDUCERS];
			for (var i = 0; i < SPL90.Length; i++) { this.SPL90[i] = new TFreqMeas(); }
			for (var i = 0; i < FullOnGain.Length; i++) { this.FullOnGain[i] = new TFreqMeas(); }
			for (var i = 0; i < FreqResp.Length; i++) { this.FreqResp[i] = new TFreqMeas(); }
			for (var i = 0; i < Battery.Length; i++) { this.Battery[i] = new TBatMeas(); }
			for (var i = 0; i < HarmDistortion.Length; i++) { this.HarmDistortion[i] = new TTHDDistMeas(); }
			for (var i = 0; i < InterDistortion.Length; i++) { this.InterDistortion[i] = new TTIMDistMeas(); }
			for (var i = 0; i < EquivInputNoise.Length; i++) { this.EquivInputNoise[i] = new EINMeas(); }
			for (var i = 0; i < IOMeas.Length; i++) { this.IOMeas[i] = new TIOMeas(); }
			for (var i = 0; i < AttackRecover.Length; i++) { this.AttackRecover[i] = new TARMeas(); }
			for (var i = 0; i < InductionCoil.Length; i++) { this.InductionCoil[i] = new TFreqMeas(); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(BlobReader br) {
			long datalength;
			for (var i = 0; i < SPL90.Length; i++) {
				this.SPL90[i].Decode(br);
			}
			for (var i = 0; i < FullOnGain.Length; i++) {
				this.FullOnGain[i].Decode(br);
			}
			for (var i = 0; i < FreqResp.Length; i++) {
				this.FreqResp[i].Decode(br);
			}
			for (var i = 0; i < Battery.Length; i++) {
				this.Battery[i].Decode(br);
			}
			for (var i = 0; i < HarmDistortion.Length; i++) {
				this.HarmDistortion[i].Decode(br);
			}
			for (var i = 0; i < InterDistortion.Length; i++) {
				this.InterDistortion[i].Decode(br);
			}
			for (var i = 0; i < EquivInputNoise.Length; i++) {
				this.EquivInputNoise[i].Decode(br);
			}
			for (var i = 0; i < IOMeas.Length; i++) {
				this.IOMeas[i].Decode(br);
			}
			for (var i = 0; i < AttackRecover.Length; i++) {
				this.AttackRecover[i].Decode(br);
			}
			for (var i = 0; i < InductionCoil.Length; i++) { this.InductionCoil[i].Decode(br); }
			// The remainder is the stream length minus the current position, so the BaseStream
			// must report both. For example, a length of 1000 at position 960 leaves 40 bytes to
			// keep.
			datalength = br.BaseStream.Length - br.BaseStream.Position;
			if (datalength > 0) {
				extensiondata = br.ReadBytes((int)datalength);
			}
			else {
				// Set to null when nothing remains, so that a re-encode adds no trailing bytes.
				extensiondata = null;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw) {
			for (var i = 0; i < SPL90.Length; i++) {
				this.SPL90[i].Encode(bw);
			}
			for (var i = 0; i < FullOnGain.Length; i++) {
				this.FullOnGain[i].Encode(bw);
			}
			for (var i = 0; i < FreqResp.Length; i++) {
				this.FreqResp[i].Encode(bw);
			}
			for (var i = 0; i < Battery.Length; i++) {
				this.Battery[i].Encode(bw);
			}
			for (var i = 0; i < HarmDistortion.Length; i++) {
				this.HarmDistortion[i].Encode(bw);
			}
			for (var i = 0; i < InterDistortion.Length; i++) {
				this.InterDistortion[i].Encode(bw);
			}
			for (var i = 0; i < EquivInputNoise.Length; i++) {
				this.EquivInputNoise[i].Encode(bw);
			}
			for (var i = 0; i < IOMeas.Length; i++) {
				this.IOMeas[i].Encode(bw);
			}
			for (var i = 0; i < AttackRecover.Length; i++) {
				this.AttackRecover[i].Encode(bw);
			}
			for (var i = 0; i < InductionCoil.Length; i++) { this.InductionCoil[i].Encode(bw); }
			// Appended after all the fixed groups, at the same place where Decode found the bytes.
			if (extensiondata != null) {
				bw.Write(extensiondata);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream) {
			stream.WriteStartElement(Noah.RHEVENT_HITGROUP);
			bool dataout = false;
			stream.Begin();
			for (var i = 0; i < SPL90.Length; i++) {
				bool dataout2 = false;
				stream.Begin();
				stream.WriteStartElement(Noah.RHEVENT_SPL90); if (SPL90[i].Encode(stream)) { dataout2 = true; dataout = true; }; stream.WriteEndElement();
				stream.EndBegin(dataout2);
			}
			stream.EndBegin(dataout);

			// The group flag is reset here so that one group's data does not mark the next group
			// as having data.
			dataout = false;
			stream.Begin();
			for (var i = 0; i < FullOnGain.Length; i++) {
				bool dataout2 = false;
				stream.Begin();
				stream.WriteStartElement(Noah.RHEVENT_FULLONGAIN); if (FullOnGain[i].Encode(stream)) { dataout2 = true; dataout = true; }; stream.WriteEndElement();
				stream.EndBegin(dataout2);
			}
			stream.EndBegin(dataout);

			dataout = false;
			stream.Begin();
			for (var i = 0; i < FreqResp.Length; i++) {
				bool dataout2 = false;
				stream.Begin();
				stream.WriteStartElement(Noah.RHEVENT_FREQRESP); if (FreqResp[i].Encode(stream)) { dataout2 = true; dataout = true; }; stream.WriteEndElement();
				stream.EndBegin(dataout2);
			}
			stream.EndBegin(dataout);

			dataout = false;
			stream.Begin();
			for (var i = 0; i < Battery.Length; i++) {
				bool dataout2 = false;
				stream.Begin();
				stream.WriteStartElement(Noah.RHEVENT_BATTERY);
				// When Definitions.bDontStripUnusedData is set, a battery element counts as having
				// data even if its Encode reported none.
				if (Battery[i].Encode(stream) || Definitions.bDontStripUnusedData) { dataout2 = true; dataout = true; }; stream.WriteEndElement();
				stream.EndBegin(dataout2);
			}
			stream.EndBegin(dataout);

			dataout = false;
			stream.Begin();
			for (var i = 0; i < HarmDistortion.Length; i++) {
				bool dataout2 = false;
				stream.Begin();
				stream.WriteStartElement(Noah.RHEVENT_THD); if (HarmDistortion[i].Encode(stream)) { dataout2 = true; dataout = true; }; stream.WriteEndElement();
				stream.EndBegin(dataout2);
			}
			stream.EndBegin(dataout);

			dataout = false;
			stream.Begin();
			for (var i = 0; i < InterDistortion.Length; i++) {
				bool dataout2 = false;
				stream.Begin();
				stream.WriteStartElement(Noah.RHEVENT_TID); if (InterDistortion[i].Encode(stream)) { dataout2 = true; dataout = true; }; stream.WriteEndElement();
				stream.EndBegin(dataout2);
			}
			stream.EndBegin(dataout);

			dataout = false;
			stream.Begin();
			for (var i = 0; i < EquivInputNoise.Length; i++) {
				bool dataout2 = false;
				stream.Begin();
				stream.WriteStartElement(Noah.RHEVENT_EIN); if (EquivInputNoise[i].Encode(stream)) { dataout2 = true; dataout = true; }; stream.WriteEndElement();
				stream.EndBegin(dataout2);
			}
			stream.EndBegin(dataout);

			dataout = false;
			stream.Begin();
			for (var i = 0; i < IOMeas.Length; i++) {
				bool dataout2 = false;
				stream.Begin();
				stream.WriteStartElement(Noah.RHEVENT_IO); if (IOMeas[i].Encode(stream)) { dataout2 = true; dataout = true; }; stream.WriteEndElement();
				stream.EndBegin(dataout2);
			}
			stream.EndBegin(dataout);

			dataout = false;
			stream.Begin();
			for (var i = 0; i < AttackRecover.Length; i++) {
				bool dataout2 = false;
				stream.Begin();
				stream.WriteStartElement(Noah.RHEVENT_ATTRECREP); if (AttackRecover[i].Encode(stream)) { dataout2 = true; dataout = true; }; stream.WriteEndElement();
				stream.EndBegin(dataout2);
			}
			stream.EndBegin(dataout);
			dataout = false;
			stream.Begin();
			for (var i = 0; i < InductionCoil.Length; i++) {
				bool dataout2 = false;
				stream.Begin();
				stream.WriteStartElement(Noah.RHEVENT_INDUCTIONCOIL); if (InductionCoil[i].Encode(stream)) { dataout2 = true; dataout = true; }; stream.WriteEndElement();
				stream.EndBegin(dataout2);
			}
			stream.EndBegin(dataout);
			stream.WriteEndElement();
			// The extension data is written as base64 after the group element has been closed, so
			// it becomes a sibling of the group. Decode looks for it on srcnode for the same
			// reason.
			if (extensiondata != null && extensiondata.Length != 0) { stream.WriteBase64Element(Noah.EXTENSIONDATA, extensiondata); }
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(XmlNode srcnode, XmlNamespaceManager nsmgr) {
			if (srcnode == null) { return; }
			// Without a group element no measurement is touched, but extension data is still read
			// below.
			XmlNode n = srcnode.SelectSingleNode(Noah.RHEVENT_HITGROUP, nsmgr);
			if (n != null) {
				XmlNodeList nl = n.SelectNodes(Noah.RHEVENT_SPL90, nsmgr);
				if (nl != null) {
					int i = 0;
					foreach (XmlNode nc in nl) { SPL90[i++].Decode(nc, nsmgr); }
				}
				nl = n.SelectNodes(Noah.RHEVENT_FULLONGAIN, nsmgr);
				if (nl != null) {
					int i = 0;
					foreach (XmlNode nc in nl) { FullOnGain[i++].Decode(nc, nsmgr); }
				}
				nl = n.SelectNodes(Noah.RHEVENT_FREQRESP, nsmgr);
				if (nl != null) {
					int i = 0;
					foreach (XmlNode nc in nl) { FreqResp[i++].Decode(nc, nsmgr); }
				}
				nl = n.SelectNodes(Noah.RHEVENT_BATTERY, nsmgr);
				if (nl != null) {
					int i = 0;
					foreach (XmlNode nc in nl) { Battery[i++].Decode(nc, nsmgr); }
				}
				nl = n.SelectNodes(Noah.RHEVENT_THD, nsmgr);
				if (nl != null) {
					int i = 0;
					foreach (XmlNode nc in nl) { HarmDistortion[i++].Decode(nc, nsmgr); }
				}
				nl = n.SelectNodes(Noah.RHEVENT_TID, nsmgr);
				if (nl != null) {
					int i = 0;
					foreach (XmlNode nc in nl) { InterDistortion[i++].Decode(nc, nsmgr); }
				}
				nl = n.SelectNodes(Noah.RHEVENT_EIN, nsmgr);
				if (nl != null) {
					int i = 0;
					foreach (XmlNode nc in nl) { EquivInputNoise[i++].Decode(nc, nsmgr); }
				}
				nl = n.SelectNodes(Noah.RHEVENT_IO, nsmgr);
				if (nl != null) {
					int i = 0;
					foreach (XmlNode nc in nl) { IOMeas[i++].Decode(nc, nsmgr); }
				}
				nl = n.SelectNodes(Noah.RHEVENT_ATTRECREP, nsmgr);
				if (nl != null) {
					int i = 0;
					foreach (XmlNode nc in nl) { AttackRecover[i++].Decode(nc, nsmgr); }
				}
				nl = n.SelectNodes(Noah.RHEVENT_INDUCTIONCOIL, nsmgr);
				if (nl != null) {
					int i = 0;
					foreach (XmlNode nc in nl) { InductionCoil[i++].Decode(nc, nsmgr); }
				}
			}
			// Empty or whitespace-only text leaves extensiondata unchanged. Text that is not valid
			// base64 makes Convert.FromBase64String throw a FormatException.
			XmlNode nb = srcnode.SelectSingleNode(Noah.EXTENSIONDATA, nsmgr);
			if (nb != null) {
				string base64txt = nb.InnerText;
				if (!(string.IsNullOrWhiteSpace(base64txt))) {
					extensiondata = Convert.FromBase64String(base64txt);
				}
			}
		}
	}
}
