/*
 * Converts impedance test data between a fixed-layout binary blob (format 100) and an XML document
 * (format 500), and hands conversions between 500 and 501 to separate converter classes. The
 * nested types mirror the blob. Each has a binary Decode/Encode pair that reads or writes its
 * fields in a fixed order through BlobReader/BlobWriter, and an XML Decode/Encode pair built on
 * NoahXmlReader and NoahXmlWriter. Most fields start at -32767 as an unset marker, and
 * DecodedDataFound lets the XML encoders leave out parts that hold nothing. Imped100 is the root
 * object; GetNoahObject and ConvertData build it and drive a decode-then-encode pass. The static
 * unit defaults are shared by all instances and are rewritten while ComplUnit is binary-decoded,
 * so a result can depend on what was decoded earlier in the process.
 */
using Privevex.Noah.ActionConverters.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using log4net;
using System.IO;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.ActionConverters.Impedance
{
	public class Impedance
	{
		/// <summary>
		/// Logger used only in ConvertData, to warn when the XML root element is not found.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(typeof(Impedance));

		/// <summary>
		/// Implemented by each record type. DecodedDataFound tells whether the object holds data,
		/// and each type decides this from its own unset markers and flags. Imped100's XML encoder
		/// skips any test for which it is false.
		/// </summary>
		public interface IDecodeInfo
		{
			bool DecodedDataFound { get; }
		}
		/// <summary>
		/// Unit codes stored as shorts in the blob. The unset value -32767 is cast into this enum
		/// without being a named member, so the XML encoders test for it before calling ToString
		/// and put a default name in its place.
		/// </summary>
		public enum TUnit : short { CubicCentimetrer = 1, MilliLiter = 2, MilliMho = 3, Degree = 4, DekaPascal = 5 }
		public enum TSignalType : short { PureTone = 1, MultiTone = 2, NarrowBandNoise = 3, BroadBandNoise = 4, LowPassNoise = 5, HighPassNoise = 6 }
		public enum TSignalOutput : short { Ipsilateral = 1, Contralateral = 2 }
		public enum TRflxTestType : short { FixedLevel = 1, AutoThresholdSearch = 2, Sequence = 3, Multiplexed = 4, Reflex = 5, Decay = 6, Latency = 7 }
		public enum TRecordMode : short { Compensated = 1, NonCompensated = 2 }
		/// <summary>
		/// Result codes; TTympTest writes the name only when Result differs from the unset value,
		/// and reads it back by name through Try2Parse.
		/// </summary>
		public enum TTympResult : short { A = 1, AD = 2, AS = 3, B = 4, C = 5, D = 6, E = 7 }

		/// <summary>
		/// Scales between stored integers and real values by unit: volume and admittance units are
		/// kept in hundredths, degrees in tenths, and dekapascal and any other value are left
		/// unscaled.
		/// </summary>
		internal static class ImpedanceUtility
		{
			/// <summary>
			/// For example, CubicCentimetrer with 123 gives 1.23, Degree with 45 gives 4.5, and
			/// DekaPascal with -200 gives -200. An unset or unknown unit falls to the default
			/// branch and returns val unchanged.
			/// </summary>
			internal static double ConvertFrom100(TUnit unit, int val)
			{
				double d = val;
				switch (unit)
				{
					case TUnit.CubicCentimetrer:
					case TUnit.MilliLiter:
					case TUnit.MilliMho:
						{
							return d / 100;
						}
					case TUnit.Degree:
						{
							return d / 10;
						}
					case TUnit.DekaPascal:
						{
							return val;
						}
					default:
						{
							return val;
						}
				}
			}
			/// <summary>
			/// Inverse of ConvertFrom100. The cast to int truncates toward zero instead of
			/// rounding, so 1.239 cc becomes 123 and -1.239 becomes -123.
			/// </summary>
			internal static int ConvertTo100(TUnit unit, double val)
			{
				switch (unit)
				{
					case TUnit.CubicCentimetrer:
					case TUnit.MilliLiter:
					case TUnit.MilliMho:
						{
							return ((int)(val * 100));
						}
					case TUnit.Degree:
						{
							return ((int)(val * 10));
						}
					case TUnit.DekaPascal:
						{
							return ((int)val);
						}
					default:
						{
							return ((int)val);
						}
				}
			}
		}

		/// <summary>
		/// Pair of compliance values stored as two shorts; the owning types read and write the
		/// public fields directly.
		/// </summary>
		public class TComplVal : IDecodeInfo
		{
			public short ArgCompl1;
			public short ArgCompl2;
			private List<string> parseerrors;
			/// <summary>
			/// Set only by the binary Decode and never cleared. An instance filled through the XML
			/// Decode therefore reports no data here, even when its values are set.
			/// </summary>
			private bool _decodedDataFound;
			public bool DecodedDataFound { get { return _decodedDataFound; } private set { _decodedDataFound = value; } }
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				// Both -32767 and 0 are stored as 0 and do not count as data; any other value sets
				// DecodedDataFound. As a result, a blob value of -32767 comes back out of Encode
				// as 0, and the XML encoder then writes the element as 0 instead of leaving it
				// out.
				ArgCompl1 = br.ReadInt16();
				if ((ArgCompl1 == -32767) || (ArgCompl1 == 0))
				{
					ArgCompl1 = 0;
				}
				else
				{
					DecodedDataFound = true;
				}
				ArgCompl2 = br.ReadInt16();
				if ((ArgCompl2 == -32767) || (ArgCompl2 == 0))
				{
					ArgCompl2 = 0;
				}
				else
				{
					DecodedDataFound = true;
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				// Writes both values in the order Decode reads them, with no mapping of the unset
				// marker.
				bw.Write(ArgCompl1);
				bw.Write(ArgCompl2);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				// An element is written for each value that is not -32767, but only nonzero values
				// make the result true. A pair of zeros therefore still produces two elements
				// while reporting no data.
				bool bret = false;
				if (ArgCompl1 != -32767)
				{
					if (ArgCompl1 != 0)
						bret = true;
					stream.WriteElementString("ArgCompl1", ArgCompl1);
				}
				if (ArgCompl2 != -32767)
				{
					if (ArgCompl2 != 0)
						bret = true;
					stream.WriteElementString("ArgCompl2", ArgCompl2);
				}
				// Parse errors held by this instance are written as XML comments after the values.
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}

				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				// A missing node leaves the current values in place, normally the -32767 set by
				// the constructor.
				if (n == null) return;
				// Missing elements fall back to -32767. Unlike the binary path, zero is kept as
				// read and DecodedDataFound is not updated.
				ArgCompl1 = NoahXmlReader.getShortElement(n, "ArgCompl1", nsmgr, -32767);
				ArgCompl2 = NoahXmlReader.getShortElement(n, "ArgCompl2", nsmgr, -32767);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TComplVal()
			{
				// Starting as unset means an object that is never decoded writes no value
				// elements.
				ArgCompl1 = -32767;
				ArgCompl2 = -32767;
				parseerrors = new List<string>();
			}
		}
		/// <summary>
		/// One point of a compliance curve: a pressure short followed by a TComplVal, three shorts
		/// in the blob.
		/// </summary>
		public class TComplPoint : IDecodeInfo
		{
			public short Pressure;
			public TComplVal Compliance;
			private List<string> parseerrors;
			/// <summary>
			/// True when the pressure is set or when the compliance pair reported data in its
			/// binary Decode.
			/// </summary>
			public bool DecodedDataFound { get { return ((Pressure != -32767) || Compliance.DecodedDataFound); } }
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				// Pressure is read first. The blob has no field markers, so this order must match
				// Encode.
				Pressure = br.ReadInt16();
				Compliance.Decode(br);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				bw.Write(Pressure);
				Compliance.Encode(bw);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				// The whole ComplPoint element, compliance included, is left out when Pressure is
				// unset. The result is true whenever Pressure is set, whatever the compliance
				// values are.
				if (Pressure != -32767)
				{
					stream.WriteStartElement("ComplPoint");
					bret = true;
					stream.WriteElementString("Pressure", Pressure);
					stream.WriteStartElement("Compliance");
					Compliance.Encode(stream);
					stream.WriteEndElement();
					foreach (string s in this.parseerrors)
					{
						stream.WriteComment(s);
					}
					stream.WriteEndElement();
				}

				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				Pressure = NoahXmlReader.getShortElement(n, "Pressure", nsmgr, -32767);
				// The Compliance child is looked up under this point's node; if it is missing, the
				// pair stays unchanged.
				Compliance.Decode(n.SelectSingleNode("Compliance", nsmgr), nsmgr);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TComplPoint()
			{
				Pressure = -32767;
				Compliance = new TComplVal();
				parseerrors = new List<string>();
			}
		}
		/// <summary>
		/// Compliance curve of exactly 250 points followed by one TComplUnit, 752 shorts in the
		/// blob (250 × 3 + 2).
		/// </summary>
		public class TComplCrv : IDecodeInfo
		{
			/// <summary>
			/// The binary layout depends on this count of 250, so changing it shifts every field
			/// that follows the curve in the blob.
			/// </summary>
			public readonly TComplPoint[] ComplPoint = new TComplPoint[250];
			public readonly TComplUnit ComplUnit = new TComplUnit();
			private List<string> parseerrors = new List<string>();
			public bool DecodedDataFound
			{
				get
				{
					bool bret = false;
					// Any evaluates the points until one reports data, so an empty curve checks
					// all 250.
					bret |= ComplPoint.Any(x => x.DecodedDataFound);
					bret |= ComplUnit.DecodedDataFound;
					return bret;
				}
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TComplCrv()
			{
				for (int i = 0; i < this.ComplPoint.Length; i++)
				{
					this.ComplPoint[i] = new TComplPoint();
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				// All 250 points are read even for an empty curve, because the blob holds no point
				// count.
				for (int i = 0; i < this.ComplPoint.Length; i++)
				{
					this.ComplPoint[i].Decode(br);
				}
				this.ComplUnit.Decode(br);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				for (int i = 0; i < ComplPoint.Length; i++)
				{
					ComplPoint[i].Encode(bw);
				}
				ComplUnit.Encode(bw);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				bool bret2 = false;
				// When neither any point nor the unit has data, only point 0 is tried instead of
				// all 250. Each point is wrapped in a Begin/EndBegin pair, and the result of
				// EndBegin decides whether that point counts toward the return value.
				int imax = DecodedDataFound ? ComplPoint.Length : 1;
				for (int i = 0; i < imax; i++)
				{
					stream.Begin();
					bret2 = false;
					if (ComplPoint[i].Encode(stream))
					{
						bret2 = true;
					}
					if (stream.EndBegin(bret2))
					{
						bret = true;
					}
				}
				// If no point was kept, point 0 gets one more Encode call outside any section;
				// with an unset pressure that call writes nothing.
				if (!bret)
					ComplPoint[0].Encode(stream);

				// ComplUnit is written in every case, and its return value is not added to the
				// result.
				ComplUnit.Encode(stream);

				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}
				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				// Points are filled in document order starting at index 0. The document must hold
				// at most 250 ComplPoint nodes, since each node goes into the next array slot.
				var nodes = n.SelectNodes("ComplPoint", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					foreach (XmlNode node in nodes)
						this.ComplPoint[i++].Decode(node, nsmgr);
				}
				ComplUnit.Decode(n.SelectSingleNode("ComplUnit", nsmgr), nsmgr);
			}
		}
		/// <summary>
		/// Pair of unit codes used by curves and compliance values. Decoding and encoding both use
		/// the static DefaultArgumentUnitValue, so this type reads and writes state shared across
		/// the process.
		/// </summary>
		public class TComplUnit : IDecodeInfo
		{
			public TUnit ArgUnit1;
			public TUnit ArgUnit2;
			private List<string> parseerrors;
			/// <summary>
			/// Both checks are on the enum fields themselves, so units filled by the XML Decode
			/// count as data too.
			/// </summary>
			public bool DecodedDataFound { get { return ((ArgUnit1 != (TUnit)(short)-32767) || (ArgUnit2 != (TUnit)(short)-32767)); } }
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				// The current static default is passed as the last argument to
				// TryParseEnumWithDefault. Each unit that comes back set then becomes the new
				// static default. For example, a blob whose first ComplUnit holds MilliMho (3)
				// makes 3 the default for every later unit, in this conversion and in later ones,
				// until another set unit replaces it.
				ArgUnit1 = Utils.TryParseEnumWithDefault<TUnit>(br.ReadInt16(), (TUnit)(short)-32767, ref this.parseerrors, Impedance.DefaultArgumentUnitValue);
				if (ArgUnit1 != (TUnit)(short)-32767)
					Impedance.DefaultArgumentUnitValue = (short)ArgUnit1;
				
				ArgUnit2 = Utils.TryParseEnumWithDefault<TUnit>(br.ReadInt16(), (TUnit)(short)-32767, ref this.parseerrors, Impedance.DefaultArgumentUnitValue);
				if (ArgUnit2 != (TUnit)(short)-32767)
					Impedance.DefaultArgumentUnitValue = (short)ArgUnit2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				bw.Write((short)ArgUnit1);
				bw.Write((short)ArgUnit2);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				stream.WriteStartElement("ComplUnit");
				// An unset unit is written as the name of the static default, so ArgUnit1 and
				// ArgUnit2 are always present, but only set values make the result true.
				// DefaultArgumentUnitValue must not be null here, because reading Value on an
				// empty nullable throws InvalidOperationException.
				if (ArgUnit1 != (TUnit)(short)-32767)
				{
					bret = true;
					stream.WriteElementString("ArgUnit1", ArgUnit1.ToString());
				}
				else
				{
					stream.WriteElementString("ArgUnit1", ((TUnit)DefaultArgumentUnitValue.Value).ToString());					
				}
				if (ArgUnit2 != (TUnit)(short)-32767)
				{
					bret = true;
					stream.WriteElementString("ArgUnit2", ArgUnit2.ToString());
				}
				else
				{
					stream.WriteElementString("ArgUnit2", ((TUnit)DefaultArgumentUnitValue.Value).ToString());					
				}
				// Parse errors gathered during binary decode appear as comments inside the
				// ComplUnit element.
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}
				stream.WriteEndElement();
				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				// The current field value is passed in with the element text, and the result comes
				// back through the out argument into the same field.
				Utils.Try2Parse<TUnit>(this.ArgUnit1, NoahXmlReader.getElementData(n, "ArgUnit1", nsmgr), out this.ArgUnit1);
				Utils.Try2Parse<TUnit>(this.ArgUnit2, NoahXmlReader.getElementData(n, "ArgUnit2", nsmgr), out this.ArgUnit2);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TComplUnit()
			{
				ArgUnit1 = (TUnit)(short)-32767;
				ArgUnit2 = (TUnit)(short)-32767;
				parseerrors = new List<string>();
			}
		}

		/// <summary>
		/// Single compliance measurement: a TComplVal followed by a TComplUnit, four shorts in the
		/// blob.
		/// </summary>
		public class TCompliance : IDecodeInfo
		{
			public TComplVal ComplVal;
			public TComplUnit ComplUnit;
			private List<string> parseerrors;
			/// <summary>
			/// Only the value pair is checked; a unit on its own does not mark the compliance as
			/// having data.
			/// </summary>
			public bool DecodedDataFound { get { bool bret = false; bret |= ComplVal.DecodedDataFound; return bret; } }
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				ComplVal.Decode(br);
				ComplUnit.Decode(br);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				ComplVal.Encode(bw);
				ComplUnit.Encode(bw);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				bool bret2 = false;
				// The Compliance element gets its own Begin/EndBegin section, and the result
				// starts from what EndBegin returns for it. The unit is written afterwards,
				// outside that section, and can still make the result true.
				stream.Begin();
				stream.WriteStartElement("Compliance");
				if (ComplVal.Encode(stream))
				{
					bret2 = true;
				}
				stream.WriteEndElement();
				bret = stream.EndBegin(bret2);
				if (ComplUnit.Encode(stream))
				{
					bret = true;
				}
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}
				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				// The value pair is read from a ComplVal child and the unit from a ComplUnit child
				// of the given node.
				ComplVal.Decode(n.SelectSingleNode("ComplVal", nsmgr), nsmgr);
				ComplUnit.Decode(n.SelectSingleNode("ComplUnit", nsmgr), nsmgr);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TCompliance()
			{
				ComplVal = new TComplVal();
				ComplUnit = new TComplUnit();
				parseerrors = new List<string>();
			}
		}

		/// <summary>
		/// Gradient value pair plus a single unit code, three shorts in the blob.
		/// </summary>
		public class TGradient : IDecodeInfo
		{
			public TComplVal GradientVal;
			public TUnit GradientUnit;
			private List<string> parseerrors;
			public bool DecodedDataFound { get { bool bret = false; bret |= GradientVal.DecodedDataFound; bret |= (this.GradientUnit != (TUnit)(short)-32767); return bret; } }
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				GradientVal.Decode(br);
				// No fallback default is passed here, unlike TComplUnit, and the static defaults
				// are left unchanged.
				GradientUnit = Utils.TryParseEnumWithDefault<TUnit>(br.ReadInt16(), (TUnit)(short)-32767, ref this.parseerrors);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				GradientVal.Encode(bw);
				bw.Write((short)GradientUnit);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				// Writes its own Gradient element. TTympTest also opens a Gradient element around
				// this call, so the values end up one level deeper. GradientUnit is written after
				// the inner element closes.
				stream.WriteStartElement("Gradient");
				if (GradientVal.Encode(stream))
				{
					bret = true;
				}
				stream.WriteEndElement();
				if (GradientUnit != (TUnit)(short)-32767)
				{
					stream.WriteElementString("GradientUnit", GradientUnit.ToString());
				}
				else
				{
					// An unset unit is written as the name of DefaultGradientUnitValue, initially
					// 5, which is DekaPascal in TUnit. The unit never affects the return value.
					stream.WriteElementString("GradientUnit", ((TUnit)DefaultGradientUnitValue.Value).ToString());
				}
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}
				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				// Looks for GradientVal and GradientUnit children of the node passed in.
				this.GradientVal.Decode(n.SelectSingleNode("GradientVal", nsmgr), nsmgr);
				Utils.Try2Parse<TUnit>(this.GradientUnit, NoahXmlReader.getElementData(n, "GradientUnit", nsmgr), out this.GradientUnit);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TGradient()
			{
				GradientVal = new TComplVal();
				GradientUnit = (TUnit)(short)-32767;
				parseerrors = new List<string>();
			}
		}

		/// <summary>
		/// One Tymp test. The blob holds its parts in field order: curve, maximum compliance, canal
		/// volume, gradient, three shorts, then the measurement conditions. That comes to 769
		/// shorts (752 + 4 + 4 + 3 + 3 + 3).
		/// </summary>
		public class TTympTest : IDecodeInfo
		{
			public TComplCrv ComplCrv;
			public TCompliance MaxCompl;
			public TCompliance CanalVolume;
			public TGradient Gradient;
			public short Pressure;
			public short ResFreq;
			public TTympResult Result;
			public TTyMeassCond MeasCond;
			private List<string> parseerrors;
			/// <summary>
			/// True if any part or field holds data; Imped100 writes a test to XML only when this
			/// is true.
			/// </summary>
			public bool DecodedDataFound
			{
				get
				{
					bool bret = false;
					bret |= ComplCrv.DecodedDataFound;
					bret |= MaxCompl.DecodedDataFound;
					bret |= CanalVolume.DecodedDataFound;
					bret |= Gradient.DecodedDataFound;
					bret |= (Pressure != -32767);
					bret |= (ResFreq != -32767);
					bret |= (Result != (TTympResult)(short)-32767);
					bret |= MeasCond.DecodedDataFound;
					return bret;
				}
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				// Each call consumes a fixed number of shorts from the shared reader, so this
				// order and the write order in Encode must stay identical.
				ComplCrv.Decode(br);
				MaxCompl.Decode(br);
				CanalVolume.Decode(br);
				Gradient.Decode(br);
				Pressure = br.ReadInt16();
				ResFreq = br.ReadInt16();
				Result = Utils.TryParseEnumWithDefault<TTympResult>(br.ReadInt16(), (TTympResult)(short)-32767, ref this.parseerrors);
				MeasCond.Decode(br);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				ComplCrv.Encode(bw);
				MaxCompl.Encode(bw);
				CanalVolume.Encode(bw);
				Gradient.Encode(bw);
				bw.Write(Pressure);
				bw.Write(ResFreq);
				bw.Write((short)Result);
				MeasCond.Encode(bw);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				bool bret2 = false;
				// The outer Begin covers the whole TympTest element. Its EndBegin at the end
				// receives only what the curve and MaxCompl reported.
				stream.Begin();
				stream.WriteStartElement("TympTest");
				stream.WriteStartElement("ComplCrv");
				if (ComplCrv.Encode(stream))
					bret = true;
				stream.WriteEndElement();
				stream.WriteStartElement("MaxCompl");
				if (MaxCompl.Encode(stream))
					bret = true;
				stream.WriteEndElement();
				// CanalVolume and Gradient each get a nested section whose EndBegin result is
				// discarded, so neither decides whether the test is kept.
				stream.Begin();
				bret2 = false;
				stream.WriteStartElement("CanalVolume");
				if (CanalVolume.Encode(stream))
					bret2 = true;
				stream.WriteEndElement();
				stream.EndBegin(bret2);
				stream.Begin();
				bret2 = false;
				stream.WriteStartElement("Gradient");
				if (Gradient.Encode(stream))
					bret2 = true;
				stream.WriteEndElement();
				stream.EndBegin(bret2);
				// Pressure and ResFreq are always written, using the overload with the extra true
				// argument; Result is written only when set.
				stream.WriteElementString("Pressure", Pressure, true);
				stream.WriteElementString("ResFreq", ResFreq, true);
				if (Result != (TTympResult)(short)-32767)
					stream.WriteElementString("Result", Result.ToString());
				stream.WriteStartElement("MeasCond");
				MeasCond.Encode(stream);
				stream.WriteEndElement();
				stream.WriteEndElement();
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}

				// Parse errors are written after the TympTest element closes but still inside the
				// outer section.
				return stream.EndBegin(bret);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				this.ComplCrv.Decode(n.SelectSingleNode("ComplCrv", nsmgr), nsmgr);
				this.MaxCompl.Decode(n.SelectSingleNode("MaxCompl", nsmgr), nsmgr);
				this.CanalVolume.Decode(n.SelectSingleNode("CanalVolume", nsmgr), nsmgr);
				this.Gradient.Decode(n.SelectSingleNode("Gradient", nsmgr), nsmgr);
				this.Pressure = NoahXmlReader.getShortElement(n, "Pressure", nsmgr, -32767);
				this.ResFreq = NoahXmlReader.getShortElement(n, "ResFreq", nsmgr, -32767);
				Utils.Try2Parse<TTympResult>(this.Result, NoahXmlReader.getElementData(n, "Result", nsmgr), out this.Result);
				this.MeasCond.Decode(n.SelectSingleNode("MeasCond", nsmgr), nsmgr);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TTympTest()
			{
				ComplCrv = new TComplCrv();
				MaxCompl = new TCompliance();
				CanalVolume = new TCompliance();
				Gradient = new TGradient();
				Pressure = -32767;
				ResFreq = -32767;
				Result = (TTympResult)(short)-32767;
				MeasCond = new TTyMeassCond();
				parseerrors = new List<string>();
			}
		}
		/// <summary>
		/// Measurement conditions for a Tymp test: sweep speed, record mode and probe frequency,
		/// three shorts in the blob.
		/// </summary>
		public class TTyMeassCond : IDecodeInfo
		{
			public short SweepSpeed;
			public TRecordMode RecordMode;
			public short ProbeFreq;
			private List<string> parseerrors;
			/// <summary>
			/// Records whether ProbeFreq came from the blob rather than from the 226 default,
			/// because after a binary decode the field itself is never -32767.
			/// </summary>
			private bool _probeFreqFound;
			/// <summary>
			/// ProbeFreq is judged by the flag, not the field, so a defaulted 226 does not count as
			/// data. Only the binary Decode sets the flag.
			/// </summary>
			public bool DecodedDataFound { get { bool bret = false; bret |= (SweepSpeed != -32767); bret |= (RecordMode != (TRecordMode)(short)-32767); bret |= this._probeFreqFound; return bret; } }
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				SweepSpeed = br.ReadInt16();
				RecordMode = Utils.TryParseEnumWithDefault<TRecordMode>(br.ReadInt16(), (TRecordMode)(short)-32767, ref this.parseerrors);
				ProbeFreq = br.ReadInt16();
				// An unset probe frequency becomes 226, and Encode later writes 226 back, so a
				// binary round trip turns -32767 into 226.
				if (ProbeFreq == -32767)
				{
					ProbeFreq = 226;  //Assume 226, No data given
				}
				else
				{
					this._probeFreqFound = true;
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				bw.Write(SweepSpeed);
				bw.Write((short)RecordMode);
				bw.Write(ProbeFreq);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				// An unset sweep speed is still written, as the literal -32767, and an unset
				// record mode is written as Compensated; neither counts toward the result.
				if (SweepSpeed != -32767)
				{
					bret = true;
					stream.WriteElementString("SweepSpeed", SweepSpeed);
				}
				else
					stream.WriteElementString("SweepSpeed", -32767);

				if (RecordMode != (TRecordMode)(short)-32767)
				{
					bret = true;
					stream.WriteElementString("RecordMode", RecordMode.ToString());
				}
				else
					stream.WriteElementString("RecordMode", TRecordMode.Compensated.ToString());

				// After a binary decode ProbeFreq is never -32767, so this element is written and
				// the result is true even for a defaulted 226.
				if (ProbeFreq != -32767)
				{
					bret = true;
					stream.WriteElementString("ProbeFreq", ProbeFreq);
				}
				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				this.SweepSpeed = NoahXmlReader.getShortElement(n, "SweepSpeed", nsmgr, -32767);
				Utils.Try2Parse<TRecordMode>(this.RecordMode, NoahXmlReader.getElementData(n, "RecordMode", nsmgr), out this.RecordMode);
				// The XML path takes ProbeFreq as read and leaves both the 226 default and
				// _probeFreqFound untouched.
				this.ProbeFreq = NoahXmlReader.getShortElement(n, "ProbeFreq", nsmgr, -32767);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TTyMeassCond()
			{
				SweepSpeed = -32767;
				RecordMode = (TRecordMode)(short)-32767;
				ProbeFreq = -32767;
				parseerrors = new List<string>();
			}
		}
		/// <summary>
		/// Test record with three compliance curves, three pressure shorts, a canal volume and
		/// measurement conditions, 2266 shorts in the blob (3 × 752 + 3 + 4 + 3).
		/// </summary>
		public class TEtfIntactTest : IDecodeInfo
		{
			public TComplCrv[] ComplCrv = new TComplCrv[3];
			public short[] Pressure = new short[3];
			public TCompliance CanalVolume = new TCompliance();
			public TTyMeassCond MeasCond = new TTyMeassCond();
			private List<string> parseerrors = new List<string>();
			public bool DecodedDataFound
			{
				get
				{
					bool bret = false;
					bret |= ComplCrv.Any(x => x.DecodedDataFound);
					// Pressures count as data whenever they differ from -32767, zero included.
					bret |= Pressure.Any(x => (x != -32767));
					bret |= CanalVolume.DecodedDataFound;
					bret |= MeasCond.DecodedDataFound;
					return bret;
				}
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TEtfIntactTest()
			{
				for (int i = 0; i < this.ComplCrv.Length; i++)
				{
					this.ComplCrv[i] = new TComplCrv();
				}
				for (int i = 0; i < this.Pressure.Length; i++)
				{
					this.Pressure[i] = -32767;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				for (int i = 0; i < this.ComplCrv.Length; i++)
				{
					this.ComplCrv[i].Decode(br);
				}
				for (int i = 0; i < this.Pressure.Length; i++)
				{
					this.Pressure[i] = br.ReadInt16();
				}
				this.CanalVolume.Decode(br);
				this.MeasCond.Decode(br);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				for (int i = 0; i < ComplCrv.Length; i++)
				{
					ComplCrv[i].Encode(bw);
				}
				for (int i = 0; i < this.Pressure.Length; i++)
				{
					bw.Write(this.Pressure[i]);
				}
				this.CanalVolume.Encode(bw);
				this.MeasCond.Encode(bw);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				// Curves are written until one reports no data while no earlier curve has. Because
				// bret is never reset, once a curve reports data all later curves are written too.
				// For example, if curve 0 reports nothing, only curve 0 is written and the loop
				// stops.
				stream.Begin();
				stream.WriteStartElement("EtfIntactTest");
				for (int i = 0; i < ComplCrv.Length; i++)
				{
					stream.WriteStartElement("ComplCrv");
					if (ComplCrv[i].Encode(stream))
					{
						bret = true;
					}
					stream.WriteEndElement();
					if (!bret) break;
				}
				// Pressures, canal volume and conditions are written only when some curve had data
				// or Definitions.bDontStripUnusedData is set. Their own results do not change the
				// return value.
				if (bret || Definitions.bDontStripUnusedData)
				{
					for (int i = 0; i < this.Pressure.Length; i++)
					{
						stream.WriteElementString("Pressure", Pressure[i], true);
					}
					stream.WriteStartElement("CanalVolume");
					this.CanalVolume.Encode(stream);
					stream.WriteEndElement();
					stream.WriteStartElement("MeasCond");
					this.MeasCond.Encode(stream);
					stream.WriteEndElement();
				}
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}
				stream.WriteEndElement();
				// The return value is what EndBegin makes of the curve result for the whole
				// element.
				return stream.EndBegin(bret);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				XmlNodeList nodes = n.SelectNodes("ComplCrv", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					foreach (XmlNode node in nodes)
						this.ComplCrv[i++].Decode(node, nsmgr);
				}
				nodes = n.SelectNodes("Pressure", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					// The content of each Pressure node is read by passing null as the element
					// name. At most three Pressure nodes fit the array.
					foreach (XmlNode node in nodes)
						this.Pressure[i++] = NoahXmlReader.getShortElement(node, null, nsmgr, -32767);
				}
				this.CanalVolume.Decode(n.SelectSingleNode("CanalVolume", nsmgr), nsmgr);
				this.MeasCond.Decode(n.SelectSingleNode("MeasCond", nsmgr), nsmgr);
			}
		}

		/// <summary>
		/// Time and pressure pair for the perforated test curve, two shorts in the blob.
		/// </summary>
		public class TPressurePoint : IDecodeInfo
		{
			public short Time;
			public short Pressure;
			private List<string> parseerrors;
			public bool DecodedDataFound { get { return ((this.Time != -32767) || (this.Pressure != -32767)); } }
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				Time = br.ReadInt16();
				Pressure = br.ReadInt16();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				bw.Write(Time);
				bw.Write(Pressure);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				stream.WriteStartElement("PressurePoint");
				// Time is stored in hundredths and written as a decimal with 2 as the last
				// argument, so 250 becomes 2.5. A time of 0 or -32767 is written as 0 and does not
				// count as data. Pressure is always written, with the extra true argument.
				if (Time != -32767 && Time != 0)
				{
					bret = true;
					stream.WriteElementString("Time", Time / 100.0, 2);
				}
				else
					stream.WriteElementString("Time", 0);
				stream.WriteElementString("Pressure", Pressure, true);
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}
				stream.WriteEndElement();
				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				// The 100 passed for Time matches the division by 100 in Encode.
				this.Time = NoahXmlReader.getShortElement(n, "Time", nsmgr, -32767, 100);
				this.Pressure = NoahXmlReader.getShortElement(n, "Pressure", nsmgr, -32767);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TPressurePoint()
			{
				Time = -32767;
				Pressure = -32767;
				parseerrors = new List<string>();
			}
		}

		/// <summary>
		/// Perforated test: 200 pressure points, three open and three close values and a time base.
		/// That is 407 shorts in the blob when the time base is present (400 + 3 + 3 + 1).
		/// </summary>
		public class TEtfPerfTest : IDecodeInfo
		{
			public TPressurePoint[] PressurePoint;
			public short[] OpenPoint;
			public short[] ClosePoint;
			public short TimeBase;
			private List<string> parseerrors;
			public bool DecodedDataFound
			{
				get
				{
					bool bret = false;
					bret |= PressurePoint.Any(x => x.DecodedDataFound);
					bret |= OpenPoint.Any(x => (x != -32767));
					bret |= ClosePoint.Any(x => (x != -32767));
					// A time base counts as data only when it is neither unset nor zero, matching
					// the constructor's default of 0.
					bret |= ((this.TimeBase != -32767) && (this.TimeBase != 0));
					return bret;
				}
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TEtfPerfTest()
			{
				PressurePoint = new TPressurePoint[200];
				OpenPoint = new short[3];
				ClosePoint = new short[3];
				parseerrors = new List<string>();

				for (int i = 0; i < this.PressurePoint.Length; i++)
				{
					this.PressurePoint[i] = new TPressurePoint();
				}
				for (int i = 0; i < this.OpenPoint.Length; i++)
				{
					this.OpenPoint[i] = -32767;
				}
				for (int i = 0; i < this.ClosePoint.Length; i++)
				{
					this.ClosePoint[i] = -32767;
				}
				// Starts at 0 rather than -32767, and both readers also fall back to 0.
				TimeBase = 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				for (int i = 0; i < this.PressurePoint.Length; i++)
				{
					this.PressurePoint[i].Decode(br);
				}
				for (int i = 0; i < this.OpenPoint.Length; i++)
				{
					this.OpenPoint[i] = br.ReadInt16();
				}
				for (int i = 0; i < this.ClosePoint.Length; i++)
				{
					this.ClosePoint[i] = br.ReadInt16();
				}
				// The time base is read only if the stream has bytes left, so a blob that ends
				// after the close points gives TimeBase 0. Imped100 collects any bytes left
				// afterwards as extension data, so whenever such bytes exist, this read takes the
				// first two of them.
				if (br.BaseStream.Position < br.BaseStream.Length)
				{
					this.TimeBase = br.ReadInt16();
				}
				else
				{
					this.TimeBase = 0;
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				for (int i = 0; i < this.PressurePoint.Length; i++)
				{
					this.PressurePoint[i].Encode(bw);
				}
				for (int i = 0; i < this.OpenPoint.Length; i++)
				{
					bw.Write(this.OpenPoint[i]);
				}
				for (int i = 0; i < this.ClosePoint.Length; i++)
				{
					bw.Write(this.ClosePoint[i]);
				}
				// TimeBase is always written, so a blob that lacked it grows by one short on a
				// round trip.
				bw.Write(this.TimeBase);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				bool bret2 = false;
				stream.WriteStartElement("EtfPerforatedTest");
				for (int i = 0; i < PressurePoint.Length; i++)
				{
					stream.Begin();
					bret2 = false;
					// A point is kept when its Encode reports a time or when its pressure is set,
					// so a point with time 0 but a pressure still continues the curve. The loop
					// stops at the first point that is not kept.
					if (PressurePoint[i].Encode(stream) || PressurePoint[i].Pressure != -32767)
					{
						bret2 = true;
					}
					if (stream.EndBegin(bret2))
						bret = true;
					if (!bret2)
						break;
				}
				// If no point was kept, point 0 is written once more outside a section, so the
				// element always holds at least one PressurePoint.
				if (!bret)
					PressurePoint[0].Encode(stream);
				// Open and close points are always written, three of each, with the extra true
				// argument.
				for (int i = 0; i < this.OpenPoint.Length; i++)
				{
					stream.WriteElementString("OpenPoint", OpenPoint[i], true);
				}
				for (int i = 0; i < this.ClosePoint.Length; i++)
				{
					stream.WriteElementString("ClosePoint", ClosePoint[i], true);
				}
				// TimeBase is stored in hundredths like Time, so 1500 is written as 15; a set time
				// base also makes the result true.
				if (TimeBase != -32767 && TimeBase != 0)
				{
					bret = true;
					stream.WriteElementString("TimeBase", TimeBase / 100.0, 2);
				}
				else
					stream.WriteElementString("TimeBase", 0);
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}
				stream.WriteEndElement();
				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				XmlNodeList nodes = n.SelectNodes("PressurePoint", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					foreach (XmlNode node in nodes)
						this.PressurePoint[i++].Decode(node, nsmgr);
				}
				nodes = n.SelectNodes("OpenPoint", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					foreach (XmlNode node in nodes)
						this.OpenPoint[i++] = NoahXmlReader.getShortElement(node, null, nsmgr, -32767);
				}
				nodes = n.SelectNodes("ClosePoint", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					foreach (XmlNode node in nodes)
						this.ClosePoint[i++] = NoahXmlReader.getShortElement(node, null, nsmgr, -32767);
				}
				// A missing TimeBase element gives 0, not -32767.
				this.TimeBase = NoahXmlReader.getShortElement(n, "TimeBase", nsmgr, 0, 100);
			}
		}

		/// <summary>
		/// Stimulus and measurement conditions for a reflex test: seven shorts followed by a
		/// TCompliance, eleven shorts in the blob.
		/// </summary>
		public class TImpMeasCond : IDecodeInfo
		{
			public short SignalLevel;
			public TSignalType SignalType;
			public TSignalOutput SignalOutput;
			public short Frequency;
			public short Pressure;
			public short ProbeFreq;
			public TRflxTestType TestType;
			public TCompliance CanalVol;
			private List<string> parseerrors;
			private bool _probeFreqFound;
			public bool DecodedDataFound
			{
				get
				{
					bool bret = false;
					bret |= (SignalLevel != -32767);
					bret |= (this.SignalType != (TSignalType)(short)-32767);
					bret |= (this.SignalOutput != (TSignalOutput)(short)-32767);
					bret |= (Frequency != -32767);
					bret |= (Pressure != -32767);
					bret |= _probeFreqFound;
					bret |= (this.TestType != (TRflxTestType)(short)-32767);
					bret |= CanalVol.DecodedDataFound;
					return bret;
				}
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				SignalLevel = br.ReadInt16();
				SignalType = Utils.TryParseEnumWithDefault<TSignalType>(br.ReadInt16(), (TSignalType)(short)-32767, ref this.parseerrors);
				SignalOutput = Utils.TryParseEnumWithDefault<TSignalOutput>(br.ReadInt16(), (TSignalOutput)(short)-32767, ref this.parseerrors);
				Frequency = br.ReadInt16();
				Pressure = br.ReadInt16();
				ProbeFreq = br.ReadInt16();
				// Same 226 default and flag handling as in TTyMeassCond.
				if (ProbeFreq == -32767)
				{
					ProbeFreq = 226;  //Assume 226, No data given
				}
				else
				{
					this._probeFreqFound = true;
				}
				TestType = Utils.TryParseEnumWithDefault<TRflxTestType>(br.ReadInt16(), (TRflxTestType)(short)-32767, ref this.parseerrors);
				CanalVol.Decode(br);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				bw.Write(SignalLevel);
				bw.Write((short)SignalType);
				bw.Write((short)SignalOutput);
				bw.Write(Frequency);
				bw.Write(Pressure);
				bw.Write(ProbeFreq);
				bw.Write((short)TestType);
				CanalVol.Encode(bw);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				// Each field is written only when set, with two exceptions. Pressure is written as
				// -32767 when unset, and after a binary decode ProbeFreq is always written because
				// it is then never -32767. SignalLevel is kept in tenths, so 705 is written as
				// 70.5.
				if (SignalLevel != -32767)
				{
					bret = true;
					stream.WriteElementString("SignalLevel", SignalLevel / 10.0, 1);
				}
				if (SignalType != (TSignalType)(short)-32767)
				{
					bret = true;
					stream.WriteElementString("SignalType", SignalType.ToString());
				}
				if (SignalOutput != (TSignalOutput)(short)-32767)
				{
					bret = true;
					stream.WriteElementString("SignalOutput", SignalOutput.ToString());
				}
				if (Frequency != -32767)
				{
					bret = true;
					stream.WriteElementString("Frequency", Frequency);
				}
				if (Pressure != -32767)
				{
					bret = true;
					stream.WriteElementString("Pressure", Pressure);
				}
				else
					stream.WriteElementString("Pressure", -32767);
				if (ProbeFreq != -32767)
				{
					bret = true;
					stream.WriteElementString("ProbeFreq", ProbeFreq);
				}
				if (TestType != (TRflxTestType)(short)-32767)
				{
					bret = true;
					stream.WriteElementString("TestType", TestType.ToString());
				}
				// CanalVolume is opened here and closed after the parse-error comments, so those
				// comments land inside CanalVolume; the caller closes ImpMeasCond.
				stream.WriteStartElement("CanalVolume");
				if (CanalVol.Encode(stream))
				{
					bret = true;
				}
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}
				stream.WriteEndElement();
				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				// The 10 passed for SignalLevel matches the division by 10 in Encode.
				this.SignalLevel = NoahXmlReader.getShortElement(n, "SignalLevel", nsmgr, -32767, 10);
				Utils.Try2Parse<TSignalType>(this.SignalType, NoahXmlReader.getElementData(n, "SignalType", nsmgr), out this.SignalType);
				Utils.Try2Parse<TSignalOutput>(this.SignalOutput, NoahXmlReader.getElementData(n, "SignalOutput", nsmgr), out this.SignalOutput);
				this.Frequency = NoahXmlReader.getShortElement(n, "Frequency", nsmgr, -32767);
				this.Pressure = NoahXmlReader.getShortElement(n, "Pressure", nsmgr, -32767);
				this.ProbeFreq = NoahXmlReader.getShortElement(n, "ProbeFreq", nsmgr, -32767);
				Utils.Try2Parse<TRflxTestType>(this.TestType, NoahXmlReader.getElementData(n, "TestType", nsmgr), out this.TestType);
				this.CanalVol.Decode(n.SelectSingleNode("CanalVolume", nsmgr), nsmgr);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TImpMeasCond()
			{
				SignalLevel = -32767;
				SignalType = (TSignalType)(short)-32767;
				SignalOutput = (TSignalOutput)(short)-32767;
				Frequency = -32767;
				Pressure = -32767;
				ProbeFreq = -32767;
				TestType = (TRflxTestType)(short)-32767;
				CanalVol = new TCompliance();
				parseerrors = new List<string>();
			}
		}
		/// <summary>
		/// Time and compliance pair of a reflex curve, three shorts in the blob.
		/// </summary>
		public class TReflexPoint : IDecodeInfo
		{
			public short Time;
			public TComplVal Compliance;
			private List<string> parseerrors;
			public bool DecodedDataFound { get { return ((this.Time != -32767) || this.Compliance.DecodedDataFound); } }
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				Time = br.ReadInt16();
				Compliance.Decode(br);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				bw.Write(Time);
				Compliance.Encode(bw);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				stream.WriteStartElement("ReflexPoint");
				// Time is stored in thousandths and written with 3 as the last argument, so 1250
				// becomes 1.25; 0 and -32767 are written as 0 and do not count. The compliance has
				// its own section whose result is discarded, so only the time decides the return
				// value.
				if (Time != -32767 && Time != 0)
				{
					bret = true;
					stream.WriteElementString("Time", Time / 1000.0, 3);
				}
				else
					stream.WriteElementString("Time", 0);
				stream.Begin();
				stream.WriteStartElement("Compliance");
				bool bret2 = false;
				if (Compliance.Encode(stream))
				{
					bret2 = true;
				}
				stream.WriteEndElement();
				stream.EndBegin(bret2);
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}
				stream.WriteEndElement();

				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				// The 1000 passed for Time matches the division by 1000 in Encode.
				this.Time = NoahXmlReader.getShortElement(n, "Time", nsmgr, -32767, 1000);
				Compliance.Decode(n.SelectSingleNode("Compliance", nsmgr), nsmgr);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TReflexPoint()
			{
				Time = -32767;
				Compliance = new TComplVal();
				parseerrors = new List<string>();
			}
		}
		/// <summary>
		/// Reflex curve of exactly 128 points and a unit pair, 386 shorts in the blob (128 × 3 +
		/// 2).
		/// </summary>
		public class TReflexCrv : IDecodeInfo
		{
			public TReflexPoint[] ReflexPoint = new TReflexPoint[128];
			public TComplUnit ComplUnit = new TComplUnit();
			private List<string> parseerrors = new List<string>();
			public bool DecodedDataFound
			{
				get
				{
					bool bret = false;
					bret |= ReflexPoint.Any(x => x.DecodedDataFound);
					bret |= ComplUnit.DecodedDataFound;
					return bret;
				}
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TReflexCrv()
			{
				for (int i = 0; i < this.ReflexPoint.Length; i++)
				{
					this.ReflexPoint[i] = new TReflexPoint();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				for (int i = 0; i < this.ReflexPoint.Length; i++)
				{
					this.ReflexPoint[i].Decode(br);
				}
				this.ComplUnit.Decode(br);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				for (int i = 0; i < this.ReflexPoint.Length; i++)
				{
					this.ReflexPoint[i].Encode(bw);
				}
				ComplUnit.Encode(bw);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				stream.WriteStartElement("ReflexCrv");
				// Points are written until the first one whose Time is -32767; a time of 0 does
				// not stop the loop.
				for (int i = 0; i < this.ReflexPoint.Length && this.ReflexPoint[i].Time != -32767; i++)
				{
					stream.Begin();
					bool bret2 = false;
					if (ReflexPoint[i].Encode(stream))
					{
						bret2 = true;
					}
					if (stream.EndBegin(bret2))
						bret = true;
				}
				// If no point was kept, point 0 is written once more outside a section, so
				// ReflexCrv always holds at least one ReflexPoint element.
				if (!bret)
					ReflexPoint[0].Encode(stream);
				// Unlike TComplCrv, the unit pair is written only when at least one unit is set.
				if (ComplUnit.DecodedDataFound)
					ComplUnit.Encode(stream);
				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}
				stream.WriteEndElement();
				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				var nodes = n.SelectNodes("ReflexPoint", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					foreach (XmlNode node in nodes)
						this.ReflexPoint[i++].Decode(node, nsmgr);
				}
				this.ComplUnit.Decode(n.SelectSingleNode("ComplUnit", nsmgr), nsmgr);
			}
		}

		/// <summary>
		/// Reflex test: a reflex curve, a plain short result and the conditions, 398 shorts in the
		/// blob (386 + 1 + 11).
		/// </summary>
		public class TReflexTest : IDecodeInfo
		{
			public TReflexCrv ReflexCrv;
			public short Result;
			public TImpMeasCond ImpMeasCond;
			private List<string> parseerrors;
			public bool DecodedDataFound
			{
				get
				{
					bool bret = false;
					bret |= ReflexCrv.DecodedDataFound;
					bret |= (Result != -32767);
					bret |= ImpMeasCond.DecodedDataFound;
					return bret;
				}
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				ReflexCrv.Decode(br);
				Result = br.ReadInt16();
				ImpMeasCond.Decode(br);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				this.ReflexCrv.Encode(bw);
				bw.Write(Result);
				this.ImpMeasCond.Encode(bw);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				// The ReflexTest element is written only when the signal type or signal output is
				// set. A test that has curve data but neither of these produces no XML and returns
				// false.
				if (ImpMeasCond.SignalType != (TSignalType)(short)-32767
					|| ImpMeasCond.SignalOutput != (TSignalOutput)(short)-32767)
				{
					stream.Begin();
					stream.WriteStartElement("ReflexTest");
					if(ReflexCrv.Encode(stream))
					{
						bret = true;
					}
					if (Result != -32767)
					{
						stream.WriteElementString("Result", Result);
					}
					stream.WriteStartElement("ImpMeasCond");
					if (ImpMeasCond.Encode(stream))
					{
						bret = true;
					}
					stream.WriteEndElement();
					foreach (string s in this.parseerrors)
					{
						stream.WriteComment(s);
					}
					stream.WriteEndElement();
					// The result is replaced by what EndBegin decides for the whole element, given
					// whether the curve or the conditions reported data.
					bret = stream.EndBegin(bret);
				}
				return bret;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
			{
				if (n == null) return;
				this.ReflexCrv.Decode(n.SelectSingleNode("ReflexCrv", nsmgr), nsmgr);
				this.Result = NoahXmlReader.getShortElement(n, "Result", nsmgr, -32767);
				this.ImpMeasCond.Decode(n.SelectSingleNode("ImpMeasCond", nsmgr), nsmgr);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TReflexTest()
			{
				ReflexCrv = new TReflexCrv();
				Result = -32767;
				ImpMeasCond = new TImpMeasCond();
				parseerrors = new List<string>();
			}
		}

		/// <summary>
		/// Defaults shared across the process, read by the XML encoders for unset units. Binary
		/// decoding of every ComplUnit with a set unit also overwrites DefaultArgumentUnitValue, so
		/// its value carries over between conversions. Both must stay non-null, because the
		/// encoders read Value.
		/// </summary>
		public static short? DefaultArgumentUnitValue = (short)1;
		public static short? DefaultGradientUnitValue = (short)5;

		/// <summary>
		/// Root record holding three Tymp tests, sixteen reflex tests and one of each Etf test, in
		/// that blob order, followed by any remaining bytes as opaque extension data. Without the
		/// extension data, the fixed part is 11348 shorts (3 × 769 + 16 × 398 + 2266 + 407).
		/// </summary>
		public class Imped100
		{
			public TTympTest[] TympTest = new TTympTest[3];
			public TReflexTest[] ReflexTest = new TReflexTest[16];
			public TEtfIntactTest[] EtfIntactTest = new TEtfIntactTest[1];
			public TEtfPerfTest[] EtfPerforatedTest = new TEtfPerfTest[1];
			public Byte[] extensiondata;
			private List<string> parseerrors = new List<string>();

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Imped100()
			{
				for (int i = 0; i < this.TympTest.Length; i++)
				{
					this.TympTest[i] = new TTympTest();
				}
				for (int i = 0; i < this.ReflexTest.Length; i++)
				{
					this.ReflexTest[i] = new TReflexTest();
				}
				for (int i = 0; i < this.EtfIntactTest.Length; i++)
				{
					this.EtfIntactTest[i] = new TEtfIntactTest();
				}
				for (int i = 0; i < this.EtfPerforatedTest.Length; i++)
				{
					this.EtfPerforatedTest[i] = new TEtfPerfTest();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(BlobReader br)
			{
				for (int i = 0; i < this.TympTest.Length; i++)
				{
					this.TympTest[i].Decode(br);
				}
				for (int i = 0; i < this.ReflexTest.Length; i++)
				{
					this.ReflexTest[i].Decode(br);
				}
				for (int i = 0; i < this.EtfIntactTest.Length; i++)
				{
					this.EtfIntactTest[i].Decode(br);
				}
				for (int i = 0; i < this.EtfPerforatedTest.Length; i++)
				{
					this.EtfPerforatedTest[i].Decode(br);
				}
				// Any bytes left after the last test are kept raw so that Encode can append them
				// unchanged.
				long remainder = br.BaseStream.Length - br.BaseStream.Position;
				if (remainder > 0)
				{
					this.extensiondata = br.ReadBytes((int)remainder);
				}
				else
				{
					this.extensiondata = null;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Encode(BlobWriter bw)
			{
				for (int i = 0; i < this.TympTest.Length; i++)
				{
					this.TympTest[i].Encode(bw);
				}
				for (int i = 0; i < this.ReflexTest.Length; i++)
				{
					this.ReflexTest[i].Encode(bw);
				}
				for (int i = 0; i < this.EtfIntactTest.Length; i++)
				{
					this.EtfIntactTest[i].Encode(bw);
				}
				for (int i = 0; i < this.EtfPerforatedTest.Length; i++)
				{
					this.EtfPerforatedTest[i].Encode(bw);
				}
				// Extension bytes are appended last, mirroring Decode; nothing is written when
				// they are null.
				if (extensiondata != null)
				{
					bw.Write(extensiondata);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Decode(XmlNode srcnode, XmlNamespaceManager nsmgr)
			{
				if (srcnode == null) return;
				// Each group's nodes fill the fixed arrays in document order from index 0. The XML
				// must not hold more nodes of a kind than the array has slots: 3, 16, 1 and 1.
				XmlNodeList nodes = srcnode.SelectNodes("TympTest", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					foreach (XmlNode node in nodes)
						this.TympTest[i++].Decode(node, nsmgr);
				}
				nodes = srcnode.SelectNodes("ReflexTest", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					foreach (XmlNode node in nodes)
						this.ReflexTest[i++].Decode(node, nsmgr);
				}
				nodes = srcnode.SelectNodes("EtfIntactTest", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					foreach (XmlNode node in nodes)
						this.EtfIntactTest[i++].Decode(node, nsmgr);
				}
				nodes = srcnode.SelectNodes("EtfPerforatedTest", nsmgr);
				if (nodes != null)
				{
					int i = 0;
					foreach (XmlNode node in nodes)
						this.EtfPerforatedTest[i++].Decode(node, nsmgr);
				}
				// Read back from the extensiondata element that the XML Encode writes as base64.
				this.extensiondata = NoahXmlReader.GetBlobData(srcnode, "extensiondata", nsmgr);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool Encode(NoahXmlWriter stream)
			{
				bool bret = false;
				bool bret2 = false;
				// Each of the four groups gets an outer section, and each test with data gets an
				// inner one. bret is not reset between groups, so a group's outer EndBegin is told
				// true if any earlier group produced data. Tests whose DecodedDataFound is false
				// are never passed to their Encode.
				stream.Begin();
				for (int i = 0; i < this.TympTest.Length; i++)
				{
					if (this.TympTest[i].DecodedDataFound)
					{
						stream.Begin();
						bret2 = false;
						if (this.TympTest[i].Encode(stream))
						{
							bret2 = true;
						}
						if (stream.EndBegin(bret2))
						{
							bret = true;
						}
					}
				}
				stream.EndBegin(bret);
				stream.Begin();
				for (int i = 0; i < this.ReflexTest.Length; i++)
				{
					if (this.ReflexTest[i].DecodedDataFound)
					{
						stream.Begin();
						bret2 = false;
						if (this.ReflexTest[i].Encode(stream))
						{
							bret2 = true;
						}
						if (stream.EndBegin(bret2))
						{
							bret = true;
						}
					}
				}
				stream.EndBegin(bret);
				stream.Begin();
				for (int i = 0; i < this.EtfIntactTest.Length; i++)
				{
					if (this.EtfIntactTest[i].DecodedDataFound)
					{
						stream.Begin();
						bret2 = false;
						if (this.EtfIntactTest[i].Encode(stream))
						{
							bret2 = true;
						}
						if (stream.EndBegin(bret2))
						{
							bret = true;
						}
					}
				}
				stream.EndBegin(bret);
				stream.Begin();
				for (int i = 0; i < this.EtfPerforatedTest.Length; i++)
				{
					if (this.EtfPerforatedTest[i].DecodedDataFound)
					{
						stream.Begin();
						bret2 = false;
						if (this.EtfPerforatedTest[i].Encode(stream))
						{
							bret2 = true;
						}
						if (stream.EndBegin(bret2))
						{
							bret = true;
						}
					}
				}
				stream.EndBegin(bret);

				// Extension bytes are written only when present and non-empty.
				if ((extensiondata != null) && (extensiondata.Length != 0))
				{
					stream.WriteBase64Element("extensiondata", extensiondata);
				}

				foreach (string s in this.parseerrors)
				{
					stream.WriteComment(s);
				}

				// Returns true in every case, whatever was written.
				return true;
			}
		}

		/// <summary>
		/// Decodes a format-100 blob into an Imped100 without any conversion.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Imped100 GetNoahObject(byte[] publicData)
		{
			Imped100 test;
			using (var br = new BlobReader(new MemoryStream(publicData)))
			{
				test = new Imped100();
				test.Decode(br);
				return test;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] ConvertData(Int16 dataType, Int16 fromFormat, Int16 toFormat, byte[] publicData)
		{
			// Only data types 15 and 16 are handled; any other throws ArgumentOutOfRangeException
			// with the message shown.
			if (dataType != 15 &&
				dataType != 16)
				throw new ArgumentOutOfRangeException(
					string.Format("Datatypen {0} finns inte definierad i dataformatet Impedance.", dataType));

			// Null or empty input yields null rather than an exception.
			if (publicData == null || publicData.Length == 0)
				return null;

			// Convert tfrom format100 to XML.
			if (Utility.Utils.IsOfDataFormat(fromFormat, 100) && toFormat == 500)
			{
				// From format 100 to 500: decode the blob, then write a GMSData root around the
				// encoded tests. The root carries the namespace, VersionNo 500, bLowercase false
				// and the source format as ConversionFromVersionNo. The return value of
				// Imped100.Encode is ignored.
				Imped100 test;
				using (var br = new BlobReader(new MemoryStream(publicData)))
				{
					test = new Impedance.Imped100();
					test.Decode(br);

					using (MemoryStream ms = new MemoryStream())
					{
						using (NoahXmlWriter xmlWriter = new Utility.NoahXmlWriter(ms))
						{
							xmlWriter.WriteStartDocument();
							xmlWriter.WriteStartElement("GMSData");
							xmlWriter.WriteNS("xmlns", "http://www.evrovex.com/schemas/GMSData");
							xmlWriter.WriteAttributeString("VersionNo", 500);
							xmlWriter.WriteAttributeString("bLowercase", false);
							xmlWriter.WriteAttributeString("ConversionFromVersionNo", fromFormat);

							test.Encode(xmlWriter);

							xmlWriter.WriteEndElement();
							xmlWriter.WriteEndDocument();
							xmlWriter.Close();
						}
						// ToArray runs only after the writer has been closed and disposed.
						return ms.ToArray();
					}
				}
			}

				// Convert from format XML 500 to format 100.
			else if (Utility.Utils.IsOfDataFormat(fromFormat, 500) && toFormat == 100)
			{
				// From format 500 to 100: parse the XML, decode the GMSData root into a fresh
				// Imped100 and encode it as a blob.
				Imped100 test = new Impedance.Imped100();

				using (MemoryStream ms = new MemoryStream(publicData))
				{
					var doc = new XmlDocument();
					// With no resolver, XmlDocument does not fetch external DTDs or entities while
					// loading.
					doc.XmlResolver = null;
					doc.Load(ms);

					XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
					// Binds the prefix xs to the GMSData namespace so the root can be selected by
					// qualified name.
					nsmgr.AddNamespace("xs", "http://www.evrovex.com/schemas/GMSData");

					XmlNode node = (XmlNode)doc.SelectSingleNode("/xs:GMSData", nsmgr);
					// A missing root is only logged. Decode then returns at once on null, so the
					// output is the blob of an Imped100 with every field at its constructor value
					// and no extension data.
					if (node == null)
					{
						log.WarnFormat("Nodvariabeln för dataMember:{0}, dataFrom:{1}, dataTo:{2} är null.",
							dataType, fromFormat, toFormat
							);
					}
					test.Decode(node, nsmgr);

					using (MemoryStream ms2 = new MemoryStream())
					{
						using (var bw = new BlobWriter(ms2))
						{
							test.Encode(bw);
						}
						return ms2.ToArray();
					}
				}
			}

			// Convert from format XML 500 to 501.
			else if (Utility.Utils.IsOfDataFormat(fromFormat, 500) && toFormat == 501)
			{
				// Conversions between 500 and 501 are delegated to separate converter classes,
				// with the payload passed through as given.
				return new NoahActionConverters.Impedance.Converter500To501().Convert(publicData);
			}
			// Convert from format 501 to 500.
			else if (Utility.Utils.IsOfDataFormat(fromFormat, 501) && toFormat == 500)
			{
				return new NoahActionConverters.Impedance.Converter501To500().Convert(publicData);
			}
			// Not converted.
			else
			{
				// Any other pair of formats returns null.
				return null;
			}
		}
	}
}
