using System.IO;
using System.Runtime.CompilerServices;
using log4net;

namespace Privevex.Noah.Modules
{
	/// <summary>
	/// Each field ending in 1 or 2 belongs to one of two parallel channels; a change to one member
	/// of a pair usually needs the same change to the other.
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
		/// <summary>
		/// OnTime1 and OnTime2 share one declaration but are still two separate short fields in
		/// declaration order.
		/// </summary>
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
		/// Every reader constructor here chains to this(), so all fields hold their defaults and no
		/// bytes are taken from the reader; array fields stay null, not empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TMeasCond(System.IO.BinaryReader br) : this()
		{
		}
	}

	/// <summary>
	/// A tone point holds a frequency and intensity for each of the two channels plus one status
	/// for the pair.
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
		}
	};

	/// <summary>
	/// The five tone audiogram structs share the same layout, a condition block and a tone point
	/// curve, and differ only by type.
	/// </summary>
	struct TToneTHRAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TToneTHRAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	struct TToneMCLAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TToneMCLAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	struct TToneUCLAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TToneUCLAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	struct TABLBAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TABLBAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	struct TStengerAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TStengerAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	/// <summary>
	/// DLI and DLF points share the same fields; each adds ModSize to the tone point pair.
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
		}
	}

	struct TDLIAudiogram
	{
		public TMeasCond MeasCond;
		public TDLIPoint[] Curve;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDLIAudiogram(System.IO.BinaryReader br) : this()
		{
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
		}
	}

	struct TDLFAudiogram
	{
		public TMeasCond MeasCond;
		public TDLFPoint[] Curve;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDLFAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	/// <summary>
	/// Unlike the tone points, SiSi points carry no status field and add hit and increment counts.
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
		}
	}

	struct TSiSiAudiogram
	{
		public TMeasCond MeasCond;
		public TSiSiPoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSiSiAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	/// <summary>
	/// Decay points record start and end times in seconds in place of a status.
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
		}
	}

	struct TDecayAudiogram
	{
		public TMeasCond MeasCond;
		public TDecayPoint[] Curve;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDecayAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	/// <summary>
	/// Speech points hold no frequency, only the two intensities, a percentage score and a word
	/// count.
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
		}
	}

	struct TSpeechDLAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSpeechDLAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	struct TSpeechSRTAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSpeechSRTAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	struct TSpeechMCLAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSpeechMCLAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	struct TSpeechUCLAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TSpeechUCLAudiogram(System.IO.BinaryReader br) : this()
		{
		}
	}

	/// <summary>
	/// Every audiogram list is an array, so a session can hold any number of each test type, or
	/// none.
	/// </summary>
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
		/// The session stays all default here, so each of its arrays is null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TAudioSession100(System.IO.BinaryReader br) : this()
		{
		}
	}
}
