/*
 * Decodes a fixed-size binary audiogram session into nested structs by reading little-endian
 * 16-bit values from one BinaryReader. TAudioSession100 reads thirteen arrays of audiogram blocks
 * in a fixed order. Each block reads a TMeasCond header, then a fixed number of points, and
 * Blocks100.Read builds every array by calling a per-record constructor. Each constructor consumes
 * bytes as it runs, so the reader's position is the only shared state and the order of reads in
 * every constructor is the byte layout. A full session adds up to 19472 bytes.
 */
using System.IO;
using System.Runtime.CompilerServices;
using log4net;

namespace Privevex.Noah.Modules
{
	/// <summary>
	/// Measurement header that starts every audiogram block: 34 two-byte values, 68 bytes in all,
	/// with each setting stored as a pair suffixed 1 and 2.
	/// </summary>
	struct TMeasCond
	{
		public TSignal SignalType1;
		public TSignal SignalType2;
		public short WarbleModFreq1;
		public short WarbleModFreq2;
		public short WarbleModSize1;
		public short WarbleModSize2;
		public TAUXParm AUXParm1;
		public TAUXParm AUXParm2;
		public TSignalOutput SignalOutput1;
		public TSignalOutput SignalOutput2;
		public TPresentType PresentType1;
		public TPresentType PresentType2;
		public short PulseModFreq1;
		public short PulseModFreq2;
		public short PulseDutyCycle1;
		public short PulseDutyCycle2;
		public short AMModSize1;
		public short AMModSize2;
		public short FMModSize1;
		public short FMModSize2;
		public short OnTime1, OnTime2;
		public short OffTime1;
		public short OffTime2;
		public short SiSiParm1;
		public short SiSiParm2;
		public TTransType TransType1;
		public TTransType TransType2;
		public TTransCalStand TransCalStand1;
		public TTransCalStand TransCalStand2;
		public TdbWeighting dBWeighting1;
		public TdbWeighting dBWeighting2;
		public TCondition Condition1;
		public TCondition Condition2;

		/// <summary>
		/// Enum fields are cast straight from the raw short, so a value outside the named constants
		/// is kept as it is rather than rejected. A stream that ends early makes ReadInt16 throw
		/// EndOfStreamException partway through.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TMeasCond(System.IO.BinaryReader br) : this()
		{
			// 34 shorts in declaration order (014's Audiogram100 layout).
			SignalType1 = (TSignal)br.ReadInt16();
			SignalType2 = (TSignal)br.ReadInt16();
			WarbleModFreq1 = br.ReadInt16();
			WarbleModFreq2 = br.ReadInt16();
			WarbleModSize1 = br.ReadInt16();
			WarbleModSize2 = br.ReadInt16();
			AUXParm1 = (TAUXParm)br.ReadInt16();
			AUXParm2 = (TAUXParm)br.ReadInt16();
			SignalOutput1 = (TSignalOutput)br.ReadInt16();
			SignalOutput2 = (TSignalOutput)br.ReadInt16();
			PresentType1 = (TPresentType)br.ReadInt16();
			PresentType2 = (TPresentType)br.ReadInt16();
			PulseModFreq1 = br.ReadInt16();
			PulseModFreq2 = br.ReadInt16();
			PulseDutyCycle1 = br.ReadInt16();
			PulseDutyCycle2 = br.ReadInt16();
			AMModSize1 = br.ReadInt16();
			AMModSize2 = br.ReadInt16();
			FMModSize1 = br.ReadInt16();
			FMModSize2 = br.ReadInt16();
			OnTime1 = br.ReadInt16();
			OnTime2 = br.ReadInt16();
			OffTime1 = br.ReadInt16();
			OffTime2 = br.ReadInt16();
			SiSiParm1 = br.ReadInt16();
			SiSiParm2 = br.ReadInt16();
			TransType1 = (TTransType)br.ReadInt16();
			TransType2 = (TTransType)br.ReadInt16();
			TransCalStand1 = (TTransCalStand)br.ReadInt16();
			TransCalStand2 = (TTransCalStand)br.ReadInt16();
			dBWeighting1 = (TdbWeighting)br.ReadInt16();
			dBWeighting2 = (TdbWeighting)br.ReadInt16();
			Condition1 = (TCondition)br.ReadInt16();
			Condition2 = (TCondition)br.ReadInt16();
		}
	}

	/// <summary>
	/// One tone point is five shorts, or 10 bytes, with Status read last after the two frequency
	/// and intensity pairs.
	/// </summary>
	struct TTonePoint
	{
		public short Freq1;
		public short Intensity1;
		public short Freq2;
		public short Intensity2;
		public TPointStatus Status;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TTonePoint(System.IO.BinaryReader br) : this()
		{
			Freq1 = br.ReadInt16();
			Intensity1 = br.ReadInt16();
			Freq2 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			Status = (TPointStatus)br.ReadInt16();
		}
	};

	/// <summary>
	/// A threshold block is a 68-byte header plus 24 tone points of 10 bytes, 308 bytes in all. The
	/// MCL, UCL and Stenger blocks below have the same size and read order.
	/// </summary>
	struct TToneTHRAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TToneTHRAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			// The header must be read before the curve because both come from the same reader
			// position. Swapping the two lines would misread every byte after them.
			Curve = Blocks100.Read(br, 24, b => new TTonePoint(b));
		}
	}

	struct TToneMCLAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TToneMCLAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			Curve = Blocks100.Read(br, 24, b => new TTonePoint(b));
		}
	}

	struct TToneUCLAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TToneUCLAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			Curve = Blocks100.Read(br, 24, b => new TTonePoint(b));
		}
	}

	/// <summary>
	/// Same shape as the tone blocks but with 192 points, so 68 + 1920 = 1988 bytes.
	/// </summary>
	struct TABLBAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TABLBAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			Curve = Blocks100.Read(br, 192, b => new TTonePoint(b));
		}
	}

	struct TStengerAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TStengerAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			Curve = Blocks100.Read(br, 24, b => new TTonePoint(b));
		}
	}

	/// <summary>
	/// Six shorts, 12 bytes, with ModSize read before Status. TDLFPoint has the identical layout.
	/// </summary>
	struct TDLIPoint
	{
		public short Freq1;
		public short Intensity1;
		public short Freq2;
		public short Intensity2;
		public short ModSize;
		public TPointStatus Status;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDLIPoint(System.IO.BinaryReader br) : this()
		{
			Freq1 = br.ReadInt16();
			Intensity1 = br.ReadInt16();
			Freq2 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			ModSize = br.ReadInt16();
			Status = (TPointStatus)br.ReadInt16();
		}
	}

	/// <summary>
	/// 68 + 24 × 12 = 356 bytes; TDLFAudiogram has the same size.
	/// </summary>
	struct TDLIAudiogram
	{
		public TMeasCond MeasCond;
		public TDLIPoint[] Curve;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDLIAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			Curve = Blocks100.Read(br, 24, b => new TDLIPoint(b));
		}
	}

	struct TDLFPoint
	{
		public short Freq1;
		public short Intensity1;
		public short Freq2;
		public short Intensity2;
		public short ModSize;
		public TPointStatus Status;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDLFPoint(System.IO.BinaryReader br) : this()
		{
			Freq1 = br.ReadInt16();
			Intensity1 = br.ReadInt16();
			Freq2 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			ModSize = br.ReadInt16();
			Status = (TPointStatus)br.ReadInt16();
		}
	}

	struct TDLFAudiogram
	{
		public TMeasCond MeasCond;
		public TDLFPoint[] Curve;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDLFAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			Curve = Blocks100.Read(br, 24, b => new TDLFPoint(b));
		}
	}

	/// <summary>
	/// Seven shorts, 14 bytes, with NOFHits and NOFIncrements read after ModSize and no status
	/// field.
	/// </summary>
	struct TSiSiPoint
	{
		public short Freq1;
		public short Intensity1;
		public short Freq2;
		public short Intensity2;
		public short ModSize;

		public short NOFHits;
		public short NOFIncrements;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSiSiPoint(System.IO.BinaryReader br) : this()
		{
			Freq1 = br.ReadInt16();
			Intensity1 = br.ReadInt16();
			Freq2 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			ModSize = br.ReadInt16();
			NOFHits = br.ReadInt16();
			NOFIncrements = br.ReadInt16();
		}
	}

	/// <summary>
	/// 68 + 24 × 14 = 404 bytes.
	/// </summary>
	struct TSiSiAudiogram
	{
		public TMeasCond MeasCond;
		public TSiSiPoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSiSiAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			Curve = Blocks100.Read(br, 24, b => new TSiSiPoint(b));
		}
	}

	/// <summary>
	/// Six shorts, 12 bytes, with the two time values read after the frequency and intensity pairs.
	/// </summary>
	struct TDecayPoint
	{
		public short Freq1;
		public short Intensity1;
		public short Freq2;
		public short Intensity2;
		public short StartTimeSec;
		public short EndTimeSec;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDecayPoint(System.IO.BinaryReader br) : this()
		{
			Freq1 = br.ReadInt16();
			Intensity1 = br.ReadInt16();
			Freq2 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			StartTimeSec = br.ReadInt16();
			EndTimeSec = br.ReadInt16();
		}
	}

	struct TDecayAudiogram
	{
		public TMeasCond MeasCond;
		public TDecayPoint[] Curve;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDecayAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			// Reads 50 points instead of 24: 68 + 50 × 12 = 668 bytes.
			Curve = Blocks100.Read(br, 50, b => new TDecayPoint(b));
		}
	}

	/// <summary>
	/// Four shorts, 8 bytes, with no frequency fields.
	/// </summary>
	struct TSpeechPoint
	{
		public short Intensity1;
		public short Intensity2;
		public short ScorePct;
		public short Words;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSpeechPoint(System.IO.BinaryReader br) : this()
		{
			Intensity1 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			ScorePct = br.ReadInt16();
			Words = br.ReadInt16();
		}
	}

	/// <summary>
	/// 68 + 24 × 8 = 260 bytes; the SRT block below is the same.
	/// </summary>
	struct TSpeechDLAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSpeechDLAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			Curve = Blocks100.Read(br, 24, b => new TSpeechPoint(b));
		}
	}

	struct TSpeechSRTAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSpeechSRTAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			Curve = Blocks100.Read(br, 24, b => new TSpeechPoint(b));
		}
	}

	struct TSpeechMCLAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSpeechMCLAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			// The MCL and UCL speech blocks hold a single point, 68 + 8 = 76 bytes, though Curve
			// is still an array.
			Curve = Blocks100.Read(br, 1, b => new TSpeechPoint(b));
		}
	}

	struct TSpeechUCLAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSpeechUCLAudiogram(System.IO.BinaryReader br) : this()
		{
			MeasCond = new TMeasCond(br);
			Curve = Blocks100.Read(br, 1, b => new TSpeechPoint(b));
		}
	}

	struct TAudioSession100 {
		public TToneTHRAudiogram[] ToneTHRAudiogram;
		public TToneMCLAudiogram[] ToneMCLAudiogram;
		public TToneUCLAudiogram[] ToneUCLAudiogram;

		public TABLBAudiogram[] ABLBAudiogram;
		public TStengerAudiogram[] StengerAudiogram;

		public TDLIAudiogram[] DLIAudiogram;
		public TDLFAudiogram[] DLFAudiogram;
		public TSiSiAudiogram[] SiSiAudiogram;
		public TDecayAudiogram[] DecayAudiogram;

		public TSpeechDLAudiogram[] SpeechDLAudiogram;
		public TSpeechSRTAudiogram[] SpeechSRTAudiogram;
		public TSpeechMCLAudiogram[] SpeechMCLAudiogram;
		public TSpeechUCLAudiogram[] SpeechUCLAudiogram;

		/// <summary>
		/// The order of these lines fixes every stream offset. For example, ABLB starts after the
		/// three tone arrays, 3 × 6 × 308 = 5544 bytes in, and SpeechDL starts at 11408. Moving any
		/// line shifts all later blocks.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TAudioSession100(System.IO.BinaryReader br) : this()
		{
			// The fixed blocks in 014's order; what follows them is not read.
			ToneTHRAudiogram = Blocks100.Read(br, 6, b => new TToneTHRAudiogram(b));
			ToneMCLAudiogram = Blocks100.Read(br, 6, b => new TToneMCLAudiogram(b));
			ToneUCLAudiogram = Blocks100.Read(br, 6, b => new TToneUCLAudiogram(b));
			ABLBAudiogram = Blocks100.Read(br, 1, b => new TABLBAudiogram(b));
			StengerAudiogram = Blocks100.Read(br, 1, b => new TStengerAudiogram(b));
			DLIAudiogram = Blocks100.Read(br, 2, b => new TDLIAudiogram(b));
			DLFAudiogram = Blocks100.Read(br, 2, b => new TDLFAudiogram(b));
			SiSiAudiogram = Blocks100.Read(br, 2, b => new TSiSiAudiogram(b));
			DecayAudiogram = Blocks100.Read(br, 2, b => new TDecayAudiogram(b));
			// The four speech arrays total 2 × 12 × 260 + 2 × 12 × 76 = 8064 bytes, so the session
			// ends at 19472.
			SpeechDLAudiogram = Blocks100.Read(br, 12, b => new TSpeechDLAudiogram(b));
			SpeechSRTAudiogram = Blocks100.Read(br, 12, b => new TSpeechSRTAudiogram(b));
			SpeechMCLAudiogram = Blocks100.Read(br, 12, b => new TSpeechMCLAudiogram(b));
			SpeechUCLAudiogram = Blocks100.Read(br, 12, b => new TSpeechUCLAudiogram(b));
		}
	}

	/// <summary>
	/// A generic loop that every array read above goes through; the caller's delegate does all the
	/// parsing.
	/// </summary>
	static class Blocks100
	{
		/// <summary>
		/// A block of count records read one after the other.
		/// </summary>
		internal static T[] Read<T>(System.IO.BinaryReader br, int count, System.Func<System.IO.BinaryReader, T> read)
		{
			// Records are filled from index 0 upward, and each read call advances the shared
			// reader, so records[i] comes from the i-th consecutive slice. A count of 0 returns an
			// empty array without reading. An exception from read propagates, and the partly
			// filled array is discarded.
			T[] records = new T[count];
			for (int i = 0; i < count; i++)
				records[i] = read(br);
			return records;
		}
	}
}
