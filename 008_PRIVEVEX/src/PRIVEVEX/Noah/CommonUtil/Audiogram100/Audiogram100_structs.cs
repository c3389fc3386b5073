using System.Runtime.InteropServices;
namespace PRIVEVEX.Noah.CommonUtil.Audiogram100 {
/// <summary>
///     TTonePoint descripes the characteristics of a tone point in the audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TTonePoint {

    ///<summary>Frequency 1, left signal, 0.1kHz, ex. 250</summary>
    public short        Freq1;

    ///<summary>Intensity 1, left signal, 0.1dB, ex. -70</summary>
    public short        Intensity1;

    ///<summary>Frequency 2, right signal, 0.1kHz, ex. 500</summary>
    public short        Freq2;

    ///<summary>Intensity 2, right signal, 0.1dB, ex. -60</summary>
    public short        Intensity2;

    /// <summary>normal, no response, not masked or levelholding</summary>
    public short        Status;

}
/// <summary>
///     TABLBAudiogram descripes the characteristics of an ABLB audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TABLBAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=192, ArraySubType=UnmanagedType.Struct)]
    public TTonePoint[]        Curve;
}

/// <summary>
///     TToneMCLAudiogram descripes the characteristics of a tone-MCL audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TToneMCLAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TTonePoint[]        Curve;
}

/// <summary>
///     TToneTHRAudiogram descripes the characteristics of a tone threshold audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TToneTHRAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TTonePoint[]        Curve;
}

/// <summary>
///     TToneUCLAudiogram descripes the characteristics of a tone UCL audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TToneUCLAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TTonePoint[]        Curve;
}

/// <summary>
///     TStengerAudiogram descripes the characteristics of a Stenger audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TStengerAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TTonePoint[]        Curve;
}

/// <summary>
///     TDecayPoint descripes the characteristics of a decay point in the audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDecayPoint {

    /// <summary>Tone frequency, left signal, 0.1kHz, ex. 250</summary>
    public short        Freq1;

    /// <summary>Intensity 1, left signal, 0.1dB, ex. -70</summary>
    public short        Intensity1;

    /// <summary>Frequency 2, right signal, 0.1kHz, ex. 500</summary>
    public short        Freq2;

    /// <summary>Intensity 2, right signal, 0.1dB, ex. -60</summary>
    public short        Intensity2;

    /// <summary>start time in seconds</summary>
    public short        StartTimeSec;

    /// <summary>end time in seconds</summary>
    public short        EndTimeSec;

}
/// <summary>
///     TDecayAudiogram descripes the characteristics of a dcay audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDecayAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=50, ArraySubType=UnmanagedType.Struct)]
    public TDecayPoint[]        Curve;
}

/// <summary>
///     TSpeechPoint descripes the speechaudiographic characteristics 
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TSpeechPoint {

    /// <summary>Intensity 1, left signal, 0.1dB, ex. -70</summary>
    public short        Intensity1;

    /// <summary>dto., right signal</summary>
    public short        Intensity2;

    /// <summary>%Sprachwahrnehmung</summary>
    public short        ScorePct;

    /// <summary>Presented word, wordlist</summary>
    public short        Words;
}
/// <summary>
///     TSpeechSRTAudiogram descripes the characteristics of a Speech-in-noise audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TSpeechSRTAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TSpeechPoint[]        Curve;
}

/// <summary>
///     TSpeechMCLAudiogram descripes the characteristics of a speech-MCL audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TSpeechMCLAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=1, ArraySubType=UnmanagedType.Struct)]
    public TSpeechPoint[]        Curve;
}

/// <summary>
///     TSpeechUCLAudiogram descripes the characteristics of a speech-UCL audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TSpeechUCLAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=1, ArraySubType=UnmanagedType.Struct)]
    public TSpeechPoint[]        Curve;
}

/// <summary>
///     TSpeechDLAudiogram descripes the characteristics of a Speech discomfort level audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TSpeechDLAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TSpeechPoint[]        Curve;
}

/// <summary>
///     TSiSiPoint descripes the characteristics of a SiSi point in the audiogram,
///     broken down into 2 channels (left and right)
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TSiSiPoint {

    ///<summary>Tone frequency, left signal, 0.1kHz, ex. 250</summary>
    public short Freq1;

    ///<summary>Intensity 1, left signal, 0.1dB, ex. -70</summary>
    public short Intensity1;

    ///<summary>Frequency 2, right signal, 0.1kHz, ex. 500</summary>
    public short Freq2;

    ///<summary>Intensity 2, right signal, 0.1dB, ex. -60</summary>
    public short Intensity2;

    ///<summary>strength for the neuronal modulation 0-250, 0.1% units, but 100% limited</summary>
    public short ModSize;

    ///<summary>hits received the loudness of a tone point according to the measurement parameters</summary>
    public short NOFHits;

    ///<summary>increments seen in the patiend an active response for loudness detection</summary>
    public short NOFIncrements;

}
/// <summary>
///     TSiSiAudiogram descripes the characteristics of a SiSi audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TSiSiAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TSiSiPoint[]        Curve;
}

/// <summary>
///     TDLFPoint descripes the audiometric characteristics of a pulsated DLF audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDLFPoint {

    /// <summary>Tone frequency, left signal, 0.1kHz, ex. 250</summary>
    public short        Freq1;

    /// <summary>Intensity 1, left signal, 0.1dB, ex. -70</summary>
    public short        Intensity1;

    /// <summary>Frequency 2, right signal, 0.1kHz, ex. 500</summary>
    public short        Freq2;

    /// <summary>Intensity 2, right signal, 0.1dB, ex. -60</summary>
    public short        Intensity2;

    /// <summary>strength for the neuronal modulation 0-250, 0.1% units, but 100% limited</summary>
    public short        ModSize;

    /// <summary>normal, no response, not masked or levelholding</summary>
    public short        Status;
}
/// <summary>
///     TDLFAudiogram descripes the characteristics of a DLF audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDLFAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    /// <summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TDLFPoint[]          Curve;
}

/// <summary>
///     TDLIPoint descripes the characteristics of a DLI point in the audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDLIPoint {

    /// <summary>frequency 1, left signal, 0.1kHz, ex. 250</summary>
    public short        Freq1;

    /// <summary>Intensity 1, left signal, 0.1dB, ex. -70</summary>
    public short        Intensity1;

    /// <summary>Frequency 2, right signal, 0.1kHz, ex. 500</summary>
    public short        Freq2;

    /// <summary>Intensity 2, right signal, 0.1dB, ex. -60</summary>
    public short        Intensity2;

    /// <summary>strength for the neuronal modulation 0-250, 0.1% units, but 100% limited</summary>
    public short        ModSize;

    /// <summary>normal, no response, not masked or levelholding</summary>
    public short        Status;
}
/// <summary>
///     TDLIAudiogram descripes the characteristics of a DLI audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDLIAudiogram {

    /// <summary>general measurement conditions, only use one of the decoders, place-holders are unused or obsolet (zero)</summary>
    public TMeasCond            MeasCond;

    /// <summary>array of characteristic tone points, ex. if(frq1=250) => intensity in right time frame</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TDLIPoint[]          Curve;
}

/// <summary>
///     TMeasCond struct describing the measurement conditions of audiometric examination 
///     inclusive all descriptives and decodings when needed
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TMeasCond {

    /// <summary>Signal type 1, left signal</summary>
    public short    SignalType1;

    /// <summary>Signal type 2, right signal</summary>
    public short    SignalType2;

    /// <summary>Frequncy of neuronal activation for ABLB,DLF and DLI</summary>
    public short    WarbleModFreq1;

    /// <summary>Frequncy of neuronal activation for DLF and DLI only</summary>
    public short    WarbleModFreq2;

    /// <summary>Percentage of tone modulation sweep in neuronal activation ABLB,DLF and DLI</summary>
    public short    WarbleModSize1;

    /// <summary>dto., non-used for DLI only</summary>
    public short    WarbleModSize2;

    /// <summary>Length preset stimulus for ABLB/ place holder for DLF/ Starting intensity for DLI</summary>
    public short    AUXParm1;

    /// <summary>place holder for ABLB/ Starting frequency for DLF/ Ending intensity for DLI</summary>
    public short    AUXParm2;

    /// <summary>Output selector, monaural or binaural, 1/2 input channels mon. , 3 e 13 binaural</summary>
    public short    SignalOuput1;
    /// <summary>
    /// Every field in this struct is a 2-byte short with Pack = 1, so there is no padding. The
    /// struct is 34 shorts, 68 bytes, and each member sits at twice its index, for example
    /// SignalOuput2 at byte 18.
    /// </summary>
    public short    SignalOuput2;     ///< dto.
    /// <summary>
    /// Only field order and type fix the layout, not names. Moving, removing or widening any member
    /// here shifts every later field and every Curve that follows a TMeasCond.
    /// </summary>
    public short    PresentType1;     ///< Presentation mode descriptor 1
    public short    PresentType2;     ///< dto. 2


    /// <summary>pulse frequency ABLB</summary>
    public short    PulseModFreq1;
    /// <summary>
    /// The 1/2 suffix pairs the two signals, left then right. Each pair must stay adjacent and in
    /// that order to match the native record.
    /// </summary>
    public short    PulseModFreq2;      ///< dto.

    /// <summary>in percent: Tone time / pulse period ABLB</summary>
    public short    PulseDutyCycle1;
    public short    PulseDutyCycle2;   ///< dto.

    /// <summary>tone amplitude modulation size ABLB</summary>
    public short    AMModSize1;
    public short    AMModSize2;	    ///< dto.

    /// <summary>tone frequency modulation size ABLB</summary>
    public short    FMModSize1;
    public short    FMModSize2;		///< dto.

    /// <summary>pulse on time, not measured, pure placeholder ABLB</summary>
    public short    OnTime1;
    /// <summary>
    /// Placeholder fields still occupy their 2 bytes and must be kept even when unused; dropping
    /// one shifts all later offsets.
    /// </summary>
    public short    OnTime2;		///< dto.

    /// <summary>pulse off time, not measured, pure placeholder ABLB</summary>
    public short    OffTime1;
    public short    OffTime2;		///< dto.

    /// <summary>parameter for obsolete DLI, placeholder ABLB/SISI</summary>
    public short    SiSiParm1;
    /// <summary>
    /// SiSiParm is reserved for some test types but keeps its slot in every audiogram kind, because
    /// all of them share this one TMeasCond.
    /// </summary>
    public short    SiSiParm2;		///< dto.

    /// <summary>Method for threshold search in anmonaural/binaural tests, absolutne, relative, contralateral</summary>
    public short    TransType1;
    public short    TransType2;		///< dto.

    /// <summary>Normative farme for threshold audiometry in sft im HdR50: abs, mon, Mass, KK00, L&P</summary>
    public short    TransCalStand1;
    public short    TransCalStand2;	///< dto.

    /// <summary>Normative frame for threshold audiometrv in dB-HTL Wh:A HEAR, ANSI1969 JASA</summary>
    public short    dBWeighting1;
    public short    dBWeighting2;	///< dto.

    /// <summary>condition of a threshold measurement mon/binaural measured/given normal masker ....9</summary>
    public short    Condition1;
    /// <summary>
    /// This is the last field of the 68-byte block. Each audiogram's Curve array therefore starts
    /// at byte 68. For the ABLB record that gives 68 + 192 × 10 = 1988 bytes.
    /// </summary>
    public short    Condition2;		///< dto.

}

}

namespace PRIVEVEX.Noah.CommonUtil.Audiogram200 {
/// <summary>
///     TABLBAudiogram descripes the characteristics of an ABLB audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TABLBAudiogram {

    /// <summary>general measurement conditions</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of characteristic tone points</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=192, ArraySubType=UnmanagedType.Struct)]
    public TTonePoint[]        Curve;
}

/// <summary>
///     TDLFPoint descripes the audiometric characteristics of a pulsated DLF audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDLFPoint {

    /// <summary>Tone frequency, left signal</summary>
    public short        Freq1;

    /// <summary>Intensity 1, left signal</summary>
    public short        Intensity1;

    /// <summary>Frequency 2, right signal</summary>
    public short        Freq2;

    /// <summary>Intensity 2, right signal</summary>
    public short        Intensity2;

    /// <summary>strength for the modulation</summary>
    public short        ModSize;

    /// <summary>normal, no response, not masked or levelholding</summary>
    public short        Status;
}
/// <summary>
///     TDLFAudiogram descripes the characteristics of a DLF audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDLFAudiogram {

    /// <summary>general measurement conditions</summary>
    public TMeasCond            MeasCond;

    /// <summary>array of characteristic tone points</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TDLFPoint[]          Curve;
}

/// <summary>
///     TDLIPoint descripes the characteristics of a DLI point in the audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDLIPoint {

    /// <summary>frequency 1, left signal</summary>
    public short        Freq1;

    /// <summary>Intensity 1, left signal</summary>
    public short        Intensity1;

    /// <summary>Frequency 2, right signal</summary>
    public short        Freq2;

    /// <summary>Intensity 2, right signal</summary>
    public short        Intensity2;

    /// <summary>strength for the modulation</summary>
    public short        ModSize;

    /// <summary>normal, no response, not masked or levelholding</summary>
    public short        Status;
}
/// <summary>
///     TDLIAudiogram descripes the characteristics of a DLI audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDLIAudiogram {

    /// <summary>general measurement conditions</summary>
    public TMeasCond            MeasCond;

    /// <summary>array of characteristic tone points</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TDLIPoint[]          Curve;
}

/// <summary>
///     TDecayPoint descripes the characteristics of a decay point in the audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDecayPoint {

    /// <summary>Tone frequency, left signal</summary>
    public short        Freq1;

    /// <summary>Intensity 1, left signal</summary>
    public short        Intensity1;

    /// <summary>Frequency 2, right signal</summary>
    public short        Freq2;

    /// <summary>Intensity 2, right signal</summary>
    public short        Intensity2;

    /// <summary>start time in seconds</summary>
    public short        StartTimeSec;

    /// <summary>end time in seconds</summary>
    public short        EndTimeSec;

}
/// <summary>
///     TDecayAudiogram descripes the characteristics of a decay audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TDecayAudiogram {

    /// <summary>general measurement conditions</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of decay points</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=50, ArraySubType=UnmanagedType.Struct)]
    public TDecayPoint[]        Curve;
}

/// <summary>
///     TMeasCond struct describing the measurement conditions of audiometric examination 
///     inclusive the descriptions of transducer, hearing instrument and word list
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet=CharSet.Unicode)]
public struct TMeasCond {
    /// <summary>
    /// The first 34 shorts repeat the format-100 TMeasCond in the same order and size. The first 68
    /// bytes therefore line up between the two versions, and extra fields may only follow after
    /// Condition2.
    /// </summary>
    public short    SignalType1;
    public short    SignalType2;
    public short    WarbleModFreq1;
    public short    WarbleModFreq2;
    public short    WarbleModSize1;
    public short    WarbleModSize2;
    public short    AUXParm1;
    public short    AUXParm2;
    /// <summary>
    /// Names differ from the format-100 spelling (SignalOutput vs SignalOuput, onTime2 vs OnTime2).
    /// Marshalling ignores names, so code copying between versions must map fields by position or
    /// explicitly.
    /// </summary>
    public short    SignalOutput1;
    public short    SignalOutput2;
    public short    PresentType1;
    public short    PresentType2;
    public short    PulseModFreq1;
    public short    PulseModFreq2;
    public short    PulseDutyCycle1;
    public short    PulseDutyCycle2;
    public short    AMModSize1;
    public short    AMModSize2;
    public short    FMModSize1;
    public short    FMModSize2;
    public short    OnTime1;
    public short    onTime2;
    public short    OffTime1;
    public short    OffTime2;
    public short    SiSiParm1;
    public short    SiSiParm2;
    public short    TransType1;
    public short    TransType2;
    public short    TransCalStand1;
    public short    TransCalStand2;
    public short    dBWeighting1;
    public short    dBWeighting2;
    public short    Condition1;
    /// <summary>
    /// After Condition2 come SpeechThresType (2 bytes) and four length-plus-text pairs of 2 + 16 ×
    /// 2 = 34 bytes each. That makes this TMeasCond 68 + 2 + 136 = 206 bytes, which shifts every
    /// Curve in this namespace to byte 206.
    /// </summary>
    public short    Condition2;

    /// <summary>type of speech threshold</summary>
    public short    SpeechThresType;

    /// <summary>Number of characters used</summary>
    public ushort LenTransDescr;
    /// <summary>Description of transducer (which was used to measure audiogram)</summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)]
    public string TransDescr;

    /// <summary>
    /// The length is a separate field that the marshaler neither fills nor checks. The code filling
    /// the struct must set it to the character count of HIDescr, at most 15.
    /// </summary>
    public ushort LenHIDescr;
    /// <summary>Description of hearing instrument which was used to measure</summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)]
    public string HIDescr;

    /// <summary>
    /// With CharSet.Unicode each ByValTStr slot holds 16 UTF-16 units. That is 32 bytes, and the
    /// last unit is the terminator, so a longer string is cut to 15 characters when marshalled out.
    /// </summary>
    public ushort LenAUXParmDescr;
    /// <summary>Supplementary information for verification of measurements</summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)]
    public string AUXParmDescr;

    /// <summary>
    /// The word list name has the same 16-unit limit. A name longer than 15 characters comes back
    /// truncated and no longer matches LenWordListName if that was set from the full string.
    /// </summary>
    public ushort LenWordListName;
    /// <summary>Name of word list used for word recognition tests</summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=16)]
    public string WordListName;
}

/// <summary>
///     date and time text (25 words) and time differential (7 words), each after its length
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TNOAHDateAndTime {
    public ushort LenDateAndTime;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=25)]
    public ushort[] DateAndTime;
    public ushort LenTimeDifferential;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=7)]
    public ushort[] TimeDifferential;
}

/// <summary>
///     physical make, model and serial number of transducer used for measurement
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet=CharSet.Unicode)]
public struct TMeasurementNotes {
    /// <summary>
    /// Each text field is preceded by its own ushort length. Pack = 1 keeps the two adjacent, so
    /// each pair is 2 + 41 × 2 = 84 bytes with no padding.
    /// </summary>
    public ushort LenMakeModel;
    /// <summary>
    /// SizeConst is 41 UTF-16 units including the terminator, so at most 40 characters survive
    /// marshalling. LenMakeModel should not exceed 40.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=41)]
    public string MakeModel;
    /// <summary>
    /// The serial number shares the 41-unit slot and its limit. Its offset depends on MakeModel
    /// staying exactly 82 bytes.
    /// </summary>
    public ushort LenSerialNo;
    /// <summary>
    /// A null string marshals as an empty, zero-filled slot. LenSerialNo should then be 0 to stay
    /// consistent.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=41)]
    public string SerialNo;
    /// <summary>Date when transducer was last calibrated</summary>
    public TNOAHDateAndTime DateOfLastCalibration;
    /// <summary>
    /// This field comes after DateOfLastCalibration. Any change in the size of that date struct
    /// moves TestMethod and TestReliability.
    /// </summary>
    public ushort LenTestMethod;
    /// <summary>Assurance on the way a result was achieved</summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=41)]
    public string TestMethod;
    /// <summary>
    /// This is the last pair. Fields may be appended after it only if the native side grows the
    /// record the same way; inserting earlier shifts both strings.
    /// </summary>
    public ushort LenTestReliability;
    /// <summary>Assurance on the overall reliability degree of a result</summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=41)]
    public string TestReliability;
}

/// <summary>
///     TSiSiPoint descripes the characteristics of a SiSi point in the audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TSiSiPoint {
    /// <summary>
    /// Seven shorts, 14 bytes per point. In format 200 the 24-point curve is 336 bytes, placed
    /// after the 206-byte TMeasCond for 542 bytes in all.
    /// </summary>
    public short Freq1;
    public short Intensity1;
    public short Freq2;
    public short Intensity2;
    /// <summary>
    /// ModSize and the two counters keep the same position as in the format-100 TSiSiPoint. Point
    /// bytes can be copied across versions unchanged; only the TMeasCond in front differs.
    /// </summary>
    public short ModSize;
    public short NOFHits;
    public short NOFIncrements;
}
/// <summary>
///     TSiSiAudiogram descripes the characteristics of a SiSi audiogram
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TSiSiAudiogram {

    /// <summary>general measurement conditions</summary>
    public TMeasCond            MeasCond;

    ///<summary>array of SiSi points</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst=24, ArraySubType=UnmanagedType.Struct)]
    public TSiSiPoint[]        Curve;
}

}
