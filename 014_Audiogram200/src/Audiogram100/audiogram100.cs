/*
 * Defines fixed-size records for audiometric measurements. Each record can be built with
 * placeholder values, read from a BlobReader or written to a BlobWriter. Every audiogram type
 * pairs a TMeasCond block with a fixed-length Curve array of point objects. Its reading
 * constructor and EncodeData handle the block first and then each point in index order. Every
 * field is a 16-bit value, either a plain short or an enum cast to and from short. Nothing in the
 * stream marks where one value or record ends, so a type's reading constructor and its EncodeData
 * must visit the same fields in the same order for a blob to round-trip.
 */
using NoahFrameworkUtility;

namespace Audiogram100
{
    /// <summary>
    /// UndefInt is -32767, one above short.MinValue (-32768). It is written to blobs like any other
    /// number, so a default-constructed record encodes -32767 in every short field rather than
    /// zeros.
    /// </summary>
    public class constants
    {
        /// <summary>
        /// This value marks a numeric field as not set. Default instances use it for every short
        /// value.
        /// </summary>
        public const short UndefInt = -32767;
        public const short UnKnown = 0;
    }

    /// <summary>
    /// Holds two parallel sets of stimulus settings, one for suffix 1 and one for suffix 2, as 34
    /// 16-bit fields. Each setting appears as an adjacent ...1/...2 pair, and that pairing is also
    /// the serialized order.
    /// </summary>
    public class TMeasCond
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
        public short OnTime1;
        public short OnTime2;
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
        /// Sets every enum field to its No... member and every short to UndefInt, so a new instance
        /// encodes as 34 placeholder values. What number each No... member writes is fixed by the
        /// enum declaration, not here.
        /// </summary>
        public TMeasCond()
        {
            SignalType1 = TSignal.NoSignal;
            SignalType2 = TSignal.NoSignal;
            WarbleModFreq1 = constants.UndefInt;
            WarbleModFreq2 = constants.UndefInt;
            WarbleModSize1 = constants.UndefInt;
            WarbleModSize2 = constants.UndefInt;
            AUXParm1 = TAUXParm.NoAUXParm;
            AUXParm2 = TAUXParm.NoAUXParm;
            SignalOutput1 = TSignalOutput.NoSignalOutput;
            SignalOutput2 = TSignalOutput.NoSignalOutput;
            PresentType1 = TPresentType.NoPresentType;
            PresentType2 = TPresentType.NoPresentType;
            PulseModFreq1 = constants.UndefInt;
            PulseModFreq2 = constants.UndefInt;
            PulseDutyCycle1 = constants.UndefInt;
            PulseDutyCycle2 = constants.UndefInt;
            AMModSize1 = constants.UndefInt;
            AMModSize2 = constants.UndefInt;
            FMModSize1 = constants.UndefInt;
            FMModSize2 = constants.UndefInt;
            OnTime1 = constants.UndefInt;
            OnTime2 = constants.UndefInt;
            OffTime1 = constants.UndefInt;
            OffTime2 = constants.UndefInt;
            SiSiParm1 = constants.UndefInt;
            SiSiParm2 = constants.UndefInt;
            TransType1 = TTransType.NoTransType;
            TransType2 = TTransType.NoTransType;
            TransCalStand1 = TTransCalStand.NoTransCalStand;
            TransCalStand2 = TTransCalStand.NoTransCalStand;
            dBWeighting1 = TdbWeighting.NodBWeighting;
            dBWeighting2 = TdbWeighting.NodBWeighting;
            Condition1 = TCondition.NoCondition;
            Condition2 = TCondition.NoCondition;
        }

        /// <summary>
        /// Consumes exactly 34 Int16 values from br's current position, each 1 before its 2,
        /// leaving br just past the block where the owning audiogram's first point starts. Enum
        /// fields take the raw number without a range check, so a value with no matching member is
        /// kept and later written back unchanged.
        /// </summary>
        public TMeasCond(BlobReader br)
        {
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

        /// <summary>
        /// Writes the 34 values in the same order the reading constructor consumes them. Changing
        /// either sequence alone shifts every later field in the blob, including the curve points
        /// that follow this block.
        /// </summary>
        public void EncodeData(BlobWriter bw)
        {
            bw.Write((short)SignalType1);
            bw.Write((short)SignalType2);
            bw.Write(WarbleModFreq1);
            bw.Write(WarbleModFreq2);
            bw.Write(WarbleModSize1);
            bw.Write(WarbleModSize2);
            bw.Write((short)AUXParm1);
            bw.Write((short)AUXParm2);
            bw.Write((short)SignalOutput1);
            bw.Write((short)SignalOutput2);
            bw.Write((short)PresentType1);
            bw.Write((short)PresentType2);
            bw.Write(PulseModFreq1);
            bw.Write(PulseModFreq2);
            bw.Write(PulseDutyCycle1);
            bw.Write(PulseDutyCycle2);
            bw.Write(AMModSize1);
            bw.Write(AMModSize2);
            bw.Write(FMModSize1);
            bw.Write(FMModSize2);
            bw.Write(OnTime1);
            bw.Write(OnTime2);
            bw.Write(OffTime1);
            bw.Write(OffTime2);
            bw.Write(SiSiParm1);
            bw.Write(SiSiParm2);
            bw.Write((short)TransType1);
            bw.Write((short)TransType2);
            bw.Write((short)TransCalStand1);
            bw.Write((short)TransCalStand2);
            bw.Write((short)dBWeighting1);
            bw.Write((short)dBWeighting2);
            bw.Write((short)Condition1);
            bw.Write((short)Condition2);
        }
    }

    #region TToneTHRAudiogram

    /// <summary>
    /// One curve point made of two frequency/intensity pairs and a status, five 16-bit values in
    /// all.
    /// </summary>
    public class TTonePoint
    {
        public short Freq1;
        public short Intensity1;
        public short Freq2;
        public short Intensity2;
        public TPointStatus Status;

        /// <summary>
        /// Four UndefInt values and NoStatus mark an empty slot in a curve.
        /// </summary>
        public TTonePoint()
        {
            Freq1 = constants.UndefInt;
            Intensity1 = constants.UndefInt;
            Freq2 = constants.UndefInt;
            Intensity2 = constants.UndefInt;
            Status = TPointStatus.NoStatus;
        }

        /// <summary>
        /// Reads the two frequency/intensity pairs before the status, the same order EncodeData
        /// writes them.
        /// </summary>
        public TTonePoint(BlobReader br)
        {
            Freq1 = br.ReadInt16();
            Intensity1 = br.ReadInt16();
            Freq2 = br.ReadInt16();
            Intensity2 = br.ReadInt16();
            // Status is read unsigned and cast to short before the enum cast. In the default
            // unchecked context this keeps the 16-bit pattern, so a stored 65535 becomes -1, and
            // EncodeData's (short) cast writes -1 back.
            Status = (TPointStatus)(short)br.ReadUInt16();
        }

        public void EncodeData(BlobWriter bw)
        {
            bw.Write(Freq1);
            bw.Write(Intensity1);
            bw.Write(Freq2);
            bw.Write(Intensity2);
            bw.Write((short)Status);
        }
    }

    /// <summary>
    /// Measurement conditions followed by 24 tone points. Serialized, this is 34 + 24*5 = 154 Int16
    /// values, and the MCL, UCL and Stenger records share exactly this layout.
    /// </summary>
    public class TToneTHRAudiogram
    {
        public TMeasCond MeasCond;
        public TTonePoint[] Curve;

        public TToneTHRAudiogram()
        {
            MeasCond = new TMeasCond();
            // All 24 slots are filled here, so EncodeData can call into every entry without null
            // checks.
            Curve = new TTonePoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TTonePoint();
        }

        /// <summary>
        /// Reads the conditions first, then points 0 to 23 in order, so br must supply 154 values
        /// from its current position.
        /// </summary>
        public TToneTHRAudiogram(BlobReader br)
        {
            MeasCond = new TMeasCond(br);
            Curve = new TTonePoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TTonePoint(br);
        }

        /// <summary>
        /// The loop bound is the constant 24, not Curve.Length. A Curve replaced with a shorter
        /// array throws IndexOutOfRangeException after the earlier values are already written, and
        /// entries beyond index 23 are never written.
        /// </summary>
        public void EncodeData(BlobWriter bw)
        {
            MeasCond.EncodeData(bw);
            for (int i = 0; i < 24; i++)
            {
                Curve[i].EncodeData(bw);
            }
        }
    }

    #endregion

    #region TToneMCLAudiogram

    /// <summary>
    /// Same layout as TToneTHRAudiogram, 34 condition values then 24 five-value tone points,
    /// declared as a distinct type.
    /// </summary>
    public class TToneMCLAudiogram
    {
        public TMeasCond MeasCond;
        public TTonePoint[] Curve;

        public TToneMCLAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TTonePoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TTonePoint();
        }

        /// <summary>
        /// Consumes the same 154 values in the same order as the threshold record's reading
        /// constructor.
        /// </summary>
        public TToneMCLAudiogram(BlobReader br)
        {
            MeasCond = new TMeasCond(br);
            Curve = new TTonePoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TTonePoint(br);
        }

        public void EncodeData(BlobWriter bw)
        {
            MeasCond.EncodeData(bw);
            for (int i = 0; i < 24; i++)
            {
                Curve[i].EncodeData(bw);
            }
        }
    }

    #endregion

    #region TToneUCLAudiogram

    /// <summary>
    /// Same layout as TToneTHRAudiogram: 154 Int16 values, conditions before points.
    /// </summary>
    public class TToneUCLAudiogram
    {
        public TMeasCond MeasCond;
        public TTonePoint[] Curve;

        public TToneUCLAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TTonePoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TTonePoint();
        }

        public TToneUCLAudiogram(BlobReader br)
        {
            MeasCond = new TMeasCond(br);
            Curve = new TTonePoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TTonePoint(br);
        }

        public void EncodeData(BlobWriter bw)
        {
            MeasCond.EncodeData(bw);
            for (int i = 0; i < 24; i++)
            {
                Curve[i].EncodeData(bw);
            }
        }
    }

    #endregion

    #region TABLBAudiogram

    /// <summary>
    /// Same pattern with 192 points instead of 24, so it reads and writes 34 + 192*5 = 994 Int16
    /// values, the largest tone-point record here.
    /// </summary>
    public class TABLBAudiogram
    {
        public TMeasCond MeasCond;
        public TTonePoint[] Curve;

        public TABLBAudiogram()
        {
            MeasCond = new TMeasCond();
            // The constant 192 appears in all three members and must change together, or encoding
            // and decoding disagree on where the record ends.
            Curve = new TTonePoint[192];
            for (int i = 0; i < 192; i++)
                Curve[i] = new TTonePoint();
        }

        public TABLBAudiogram(BlobReader br)
        {
            MeasCond = new TMeasCond(br);
            Curve = new TTonePoint[192];
            for (int i = 0; i < 192; i++)
                Curve[i] = new TTonePoint(br);
        }

        public void EncodeData(BlobWriter bw)
        {
            MeasCond.EncodeData(bw);
            for (int i = 0; i < 192; i++)
            {
                Curve[i].EncodeData(bw);
            }
        }
    }

    #endregion

    #region TStengerAudiogram

    /// <summary>
    /// Identical layout to the threshold record: conditions plus 24 tone points, 154 Int16 values.
    /// </summary>
    public class TStengerAudiogram
    {
        public TMeasCond MeasCond;
        public TTonePoint[] Curve;

        public TStengerAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TTonePoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TTonePoint();
        }

        public TStengerAudiogram(BlobReader br)
        {
            MeasCond = new TMeasCond(br);
            Curve = new TTonePoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TTonePoint(br);
        }

        public void EncodeData(BlobWriter bw)
        {
            MeasCond.EncodeData(bw);
            for (int i = 0; i < 24; i++)
            {
                Curve[i].EncodeData(bw);
            }
        }
    }

    #endregion

    #region TDLIAudiogram

    /// <summary>
    /// A tone point with an extra ModSize placed between Intensity2 and Status, giving six values
    /// per point.
    /// </summary>
    public class TDLIPoint
    {
        public short Freq1;
        public short Intensity1;
        public short Freq2;
        public short Intensity2;
        public short ModSize;
        public TPointStatus Status;

        public TDLIPoint()
        {
            Freq1 = constants.UndefInt;
            Intensity1 = constants.UndefInt;
            Freq2 = constants.UndefInt;
            Intensity2 = constants.UndefInt;
            ModSize = constants.UndefInt;
            Status = TPointStatus.NoStatus;
        }

        /// <summary>
        /// Status is read last, after ModSize, with the same unsigned-then-short cast as
        /// TTonePoint.
        /// </summary>
        public TDLIPoint(BlobReader br)
        {
            Freq1 = br.ReadInt16();
            Intensity1 = br.ReadInt16();
            Freq2 = br.ReadInt16();
            Intensity2 = br.ReadInt16();
            ModSize = br.ReadInt16();
            Status = (TPointStatus)(short)br.ReadUInt16();
        }

        public void EncodeData(BlobWriter bw)
        {
            bw.Write(Freq1);
            bw.Write(Intensity1);
            bw.Write(Freq2);
            bw.Write(Intensity2);
            bw.Write(ModSize);
            bw.Write((short)Status);
        }
    }

    /// <summary>
    /// Conditions plus 24 six-value points: 34 + 24*6 = 178 Int16 values.
    /// </summary>
    public class TDLIAudiogram
    {
        public TMeasCond MeasCond;
        public TDLIPoint[] Curve;

        public TDLIAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TDLIPoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TDLIPoint();
        }

        public TDLIAudiogram(BlobReader br)
        {
            MeasCond = new TMeasCond(br);
            Curve = new TDLIPoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TDLIPoint(br);
        }

        public void EncodeData(BlobWriter bw)
        {
            MeasCond.EncodeData(bw);
            for (int i = 0; i < 24; i++)
            {
                Curve[i].EncodeData(bw);
            }
        }
    }

    #endregion

    #region TDLFAudiogram

    /// <summary>
    /// Same field list and serialized order as TDLIPoint, including the unsigned read of Status.
    /// Because it is a separate type, the two curve arrays cannot hold each other's points.
    /// </summary>
    public class TDLFPoint
    {
        public short Freq1;
        public short Intensity1;
        public short Freq2;
        public short Intensity2;
        public short ModSize;
        public TPointStatus Status;

        public TDLFPoint()
        {
            Freq1 = constants.UndefInt;
            Intensity1 = constants.UndefInt;
            Freq2 = constants.UndefInt;
            Intensity2 = constants.UndefInt;
            ModSize = constants.UndefInt;
            Status = TPointStatus.NoStatus;
        }

        public TDLFPoint(BlobReader br)
        {
            Freq1 = br.ReadInt16();
            Intensity1 = br.ReadInt16();
            Freq2 = br.ReadInt16();
            Intensity2 = br.ReadInt16();
            ModSize = br.ReadInt16();
            Status = (TPointStatus)(short)br.ReadUInt16();
        }

        public void EncodeData(BlobWriter bw)
        {
            bw.Write(Freq1);
            bw.Write(Intensity1);
            bw.Write(Freq2);
            bw.Write(Intensity2);
            bw.Write(ModSize);
            bw.Write((short)Status);
        }
    }

    /// <summary>
    /// Layout matches TDLIAudiogram: 178 Int16 values per record.
    /// </summary>
    public class TDLFAudiogram
    {
        public TMeasCond MeasCond;
        public TDLFPoint[] Curve;

        public TDLFAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TDLFPoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TDLFPoint();
        }

        public TDLFAudiogram(BlobReader br)
        {
            MeasCond = new TMeasCond(br);
            Curve = new TDLFPoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TDLFPoint(br);
        }

        public void EncodeData(BlobWriter bw)
        {
            MeasCond.EncodeData(bw);
            for (int i = 0; i < 24; i++)
            {
                Curve[i].EncodeData(bw);
            }
        }
    }

    #endregion

    #region TSiSiAudiogram

    /// <summary>
    /// Has no status field. ModSize is followed by NOFHits and NOFIncrements, giving seven plain
    /// shorts per point, all read signed.
    /// </summary>
    public class TSiSiPoint
    {
        public short Freq1;
        public short Intensity1;
        public short Freq2;
        public short Intensity2;
        public short ModSize;
        public short NOFHits;
        public short NOFIncrements;

        public TSiSiPoint()
        {
            Freq1 = constants.UndefInt;
            Intensity1 = constants.UndefInt;
            Freq2 = constants.UndefInt;
            Intensity2 = constants.UndefInt;
            ModSize = constants.UndefInt;
            NOFHits = constants.UndefInt;
            NOFIncrements = constants.UndefInt;
        }

        /// <summary>
        /// Reads the seven values in declaration order, matching EncodeData below.
        /// </summary>
        public TSiSiPoint(BlobReader br)
        {
            Freq1 = br.ReadInt16();
            Intensity1 = br.ReadInt16();
            Freq2 = br.ReadInt16();
            Intensity2 = br.ReadInt16();
            ModSize = br.ReadInt16();
            NOFHits = br.ReadInt16();
            NOFIncrements = br.ReadInt16();
        }

        public void EncodeData(BlobWriter bw)
        {
            bw.Write(Freq1);
            bw.Write(Intensity1);
            bw.Write(Freq2);
            bw.Write(Intensity2);
            bw.Write(ModSize);
            bw.Write(NOFHits);
            bw.Write(NOFIncrements);
        }
    }

    /// <summary>
    /// Conditions plus 24 seven-value points: 34 + 24*7 = 202 Int16 values.
    /// </summary>
    public class TSiSiAudiogram
    {
        public TMeasCond MeasCond;
        public TSiSiPoint[] Curve;

        public TSiSiAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TSiSiPoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TSiSiPoint();
        }

        public TSiSiAudiogram(BlobReader br)
        {
            MeasCond = new TMeasCond(br);
            Curve = new TSiSiPoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TSiSiPoint(br);
        }

        public void EncodeData(BlobWriter bw)
        {
            MeasCond.EncodeData(bw);
            for (int i = 0; i < 24; i++)
            {
                Curve[i].EncodeData(bw);
            }
        }
    }

    #endregion

    #region TDecayAudiogram

    /// <summary>
    /// Carries StartTimeSec and EndTimeSec after the intensities instead of a status, giving six
    /// shorts per point.
    /// </summary>
    public class TDecayPoint
    {
        public short Freq1;
        public short Intensity1;
        public short Freq2;
        public short Intensity2;
        public short StartTimeSec;
        public short EndTimeSec;

        public TDecayPoint()
        {
            Freq1 = constants.UndefInt;
            Intensity1 = constants.UndefInt;
            Freq2 = constants.UndefInt;
            Intensity2 = constants.UndefInt;
            StartTimeSec = constants.UndefInt;
            EndTimeSec = constants.UndefInt;
        }

        public TDecayPoint(BlobReader br)
        {
            Freq1 = br.ReadInt16();
            Intensity1 = br.ReadInt16();
            Freq2 = br.ReadInt16();
            Intensity2 = br.ReadInt16();
            StartTimeSec = br.ReadInt16();
            EndTimeSec = br.ReadInt16();
        }

        public void EncodeData(BlobWriter bw)
        {
            bw.Write(Freq1);
            bw.Write(Intensity1);
            bw.Write(Freq2);
            bw.Write(Intensity2);
            bw.Write(StartTimeSec);
            bw.Write(EndTimeSec);
        }
    }

    /// <summary>
    /// Uses 50 points rather than 24, so a record is 34 + 50*6 = 334 values. The constant 50 is
    /// repeated in all three members.
    /// </summary>
    public class TDecayAudiogram
    {
        public TMeasCond MeasCond;
        public TDecayPoint[] Curve;

        public TDecayAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TDecayPoint[50];
            for (int i = 0; i < 50; i++)
                Curve[i] = new TDecayPoint();
        }

        public TDecayAudiogram(BlobReader br)
        {
            MeasCond = new TMeasCond(br);
            Curve = new TDecayPoint[50];
            for (int i = 0; i < 50; i++)
                Curve[i] = new TDecayPoint(br);
        }

        public void EncodeData(BlobWriter bw)
        {
            MeasCond.EncodeData(bw);
            for (int i = 0; i < 50; i++)
            {
                Curve[i].EncodeData(bw);
            }
        }
    }

    #endregion

    #region TSpeechDLAudiogram

    /// <summary>
    /// Has no frequency fields. It holds two intensities, then ScorePct and Words, four shorts per
    /// point.
    /// </summary>
    public class TSpeechPoint
    {
        public short Intensity1;
        public short Intensity2;
        public short ScorePct;
        public short Words;

        public TSpeechPoint()
        {
            Intensity1 = constants.UndefInt;
            Intensity2 = constants.UndefInt;
            ScorePct = constants.UndefInt;
            Words = constants.UndefInt;
        }

        /// <summary>
        /// Reads intensities before ScorePct and Words, the order EncodeData writes them.
        /// </summary>
        public TSpeechPoint(BlobReader br)
        {
            Intensity1 = br.ReadInt16();
            Intensity2 = br.ReadInt16();
            ScorePct = br.ReadInt16();
            Words = br.ReadInt16();
        }

        public void EncodeData(BlobWriter bw)
        {
            bw.Write(Intensity1);
            bw.Write(Intensity2);
            bw.Write(ScorePct);
            bw.Write(Words);
        }
    }

    /// <summary>
    /// Conditions plus 24 four-value points: 34 + 24*4 = 130 Int16 values per record.
    /// </summary>
    public class TSpeechDLAudiogram
    {
        public TMeasCond MeasCond;
        public TSpeechPoint[] Curve;

        public TSpeechDLAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TSpeechPoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TSpeechPoint();
        }

        public TSpeechDLAudiogram(BlobReader br)
        {
            MeasCond = new TMeasCond(br);
            Curve = new TSpeechPoint[24];
            for (int i = 0; i < 24; i++)
                Curve[i] = new TSpeechPoint(br);
        }

        public void EncodeData(BlobWriter bw)
        {
            MeasCond.EncodeData(bw);
            for (int i = 0; i < 24; i++)
            {
                Curve[i].EncodeData(bw);
            }
        }
    }

    #endregion
}
