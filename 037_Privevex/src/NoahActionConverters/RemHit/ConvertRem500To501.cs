/*
 * Converts a record from the PRIVEVEXRemStandard 500 XML types into the 501 types and returns it
 * as XML bytes. Convert deserializes the input, passes the root object to MapRem500To501, and
 * serializes the result; any exception in that chain is logged and turns into a null return.
 * MapRem500To501 builds the 501 real-ear data one section at a time. Each section is filled by a
 * Get helper that copies point arrays element by element and runs enumeration values through
 * switch-based mappers, which turn values without a matching case into Undefined or Unknown. The
 * only computed values are insertion gains: output minus input from the insertion response,
 * matched to aided points by frequency.
 */
using Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PRIVEVEXRemStandard500 = Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500;
using PRIVEVEXRemStandard501 = Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501;

namespace NoahActionConverters.RemHit
{
    /// <summary>
    /// The class has no fields, so nothing is carried from one Convert call to the next, and every
    /// helper works only on its arguments and the objects it creates.
    /// </summary>
    class ConvertRem500To501
    {
        /// <summary>
        /// Takes the 500 XML as bytes and returns the 501 XML as bytes, or null when any step
        /// fails. Failures include a null array (the MemoryStream constructor throws), XML that
        /// does not deserialize into the 500 root type, and a record the mapping cannot walk, such
        /// as one with no RealEarData or with a null point array. No exception leaves this method,
        /// so callers must check the result for null.
        /// </summary>
        internal byte[] Convert(byte[] publicData)
        {
            // Stays null unless every step up to ToArray completes, so the catch path needs no
            // assignment of its own to report failure.
            byte[] retValue = null;

            try
            {
                // Serializers are built on each call from the root types of the two namespaces, so
                // the 500 and 501 XML shapes are fixed entirely by those generated classes.
                XmlSerializer serializer500 = new XmlSerializer(typeof(PRIVEVEXRemStandard500.PRIVEVEXRemStandard));
                object remHit500 = null;

                // The input stream only wraps the caller's array and is disposed when the block
                // ends, which happens after the output has already been copied out.
                using (MemoryStream ms = new MemoryStream(publicData))
                {

                    var reader = System.Xml.XmlReader.Create(ms);
                    // Deserialize throws InvalidOperationException when the XML does not fit the
                    // 500 root type, and the cast on the next line throws if another type comes
                    // back; both cases end in the catch below.
                    remHit500 = serializer500.Deserialize(reader);

                    PRIVEVEXRemStandard remHit501 = MapRem500To501((PRIVEVEXRemStandard500.PRIVEVEXRemStandard)remHit500);

                    XmlSerializer serializer501 = new XmlSerializer(typeof(PRIVEVEXRemStandard501.PRIVEVEXRemStandard));

                    // A separate stream collects the 501 output. ToArray copies its whole content
                    // no matter where the position is after Serialize, so no rewind is needed.
                    MemoryStream memory = new MemoryStream();
                    serializer501.Serialize(memory, remHit501);
                    retValue = memory.ToArray();
                }
            }
            catch (Exception ex)
            {
                // The exception goes to the error log through ErrorFormat, where {0} takes the
                // exception's text, message and stack trace included. The method then falls
                // through and returns the still-null result.
                log4net.l.log.ErrorFormat("ConvertRem500To501::Convert {0}", ex);
            }

            return retValue;
        }

        /// <summary>
        /// Builds the 501 root from the 500 root. Header fields come first, then a new RealEarData
        /// is filled section by section. Unaided, InputOutput, Occluded and OcclusionMeasurement
        /// are set only when their 500 source is non-null, so missing sections keep the 501
        /// default. Aided is always set. The 500 RealEarData is dereferenced with no null check, so
        /// a record without it throws and Convert returns null.
        /// </summary>
        private PRIVEVEXRemStandard501.PRIVEVEXRemStandard MapRem500To501(PRIVEVEXRemStandard500.PRIVEVEXRemStandard remData500)
        {
            // A new root is made and filled field by field. No 500 object is reused as a whole,
            // except the PrivateREM value.
            PRIVEVEXRemStandard remData501 = new PRIVEVEXRemStandard();

            // This field is set from the 500 namespace's enumeration, while Version on the next
            // line uses the 501 one. Anyone changing either assignment must check the property's
            // declared type.
            remData501.ConvertedFromDataStandard = PRIVEVEXRemStandard500.EnumPRIVEVEXRemStandard.RemStandardVersionNoConvert;
            remData501.Version = PRIVEVEXRemStandard501.EnumPRIVEVEXRemStandard.RemStandardVersion;
            // ValidatedByNOAH and its Specified flag are copied as a pair. Under the XmlSerializer
            // Specified convention, the element then appears in the 501 XML only if the 500 input
            // marked it as present.
            remData501.ValidatedByNOAH = remData500.ValidatedByNOAH;
            remData501.ValidatedByNOAHSpecified = remData500.ValidatedByNOAHSpecified;
            // PrivateREM is copied by plain assignment, so its contents pass through without any
            // per-field mapping.
            remData501.PrivateREM = remData500.PrivateREM;

            //RealEarData-----------------------------------------------------------------------------------------
            remData501.RealEarData = new PRIVEVEXRemStandardRealEarData();

            //unaided response------------------------------------------------------------------------------------
            if (remData500.RealEarData.RealEarUnaidedResponse != null)
            {
                // The unaided response is a single measurement, not an array, and becomes one
                // UnaidedMeasurement with percentile points.
                remData501.RealEarData.Unaided = GetUnAidedMeasurements(remData500.RealEarData.RealEarUnaidedResponse);
            }

            // Called even when all three arguments are null, because GetAidedMeasurements handles
            // each null on its own. Aided and insertion responses are paired by position inside
            // it, and targets are matched by signal level.
            remData501.RealEarData.Aided = GetAidedMeasurements(remData500.RealEarData.RealEarAidedResponse, 
                                                                remData500.RealEarData.Targets,
                                                                remData500.RealEarData.RealEarInsertionResponse);

            if (remData500.RealEarData.InputOutputMeasurement != null)
            {
                // Input-output measurements are converted one for one, in the same order.
                remData501.RealEarData.InputOutput = GetInputOutputMeasurements(remData500.RealEarData.InputOutputMeasurement);
            }

            if (remData500.RealEarData.RealEarOccludedResponse != null)
            {
                // The occluded response converts the same way as the unaided one: conditions plus
                // percentile points.
                remData501.RealEarData.Occluded = GetOccluded(remData500.RealEarData.RealEarOccludedResponse);
            }

            if (remData500.RealEarData.OcclusionMeasurement != null)
            {
                // Each 500 occlusion effect has two point arrays, REUR and REOR; they become Open
                // and Occluded in the 501 entry.
                remData501.RealEarData.OcclusionMeasurement = GetOccludedMeasurments(remData500.RealEarData.OcclusionMeasurement);
            }

            return remData501;
        }

        /// <summary>
        /// Converts the single occluded response, taking conditions from GetMeasurementConditions
        /// and points as percentile points. A null Point array throws inside the point copy and
        /// ends the whole conversion in Convert's catch.
        /// </summary>
        private Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.OccludedMeasurement GetOccluded(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement realEarOccludedResponse)
        {
            OccludedMeasurement occluded = new OccludedMeasurement()
                                                        {
                                                            MeasurementConditions = GetMeasurementConditions(realEarOccludedResponse.MeasurementConditions),
                                                            Points = GetMeasurementsPointsPercentile(realEarOccludedResponse.Point)
                                                        };

            return occluded;
        }

        /// <summary>
        /// Builds one 501 OcclusionEffects per 500 entry, in the same order. REUR and REOR must
        /// both be non-null because GetMeasurementPointIO iterates them directly. An empty input
        /// array gives an empty array, not null.
        /// </summary>
        private OcclusionEffects[] GetOccludedMeasurments(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.OcclusionEffects[] occlusionMeasurement)
        {
            List<OcclusionEffects> occlusionEffects = new List<OcclusionEffects>();

            foreach (var occlusionMeas in occlusionMeasurement)
            {
                // Conditions go through the shared mapper, so null conditions give a new, unfilled
                // 501 conditions object rather than null.
                OcclusionEffects occlusionEffect = new OcclusionEffects();
                occlusionEffect.MeasurementConditions = GetMeasurementConditions(occlusionMeas.MeasurementConditions);
                occlusionEffect.Open = GetMeasurementPointIO(occlusionMeas.REUR);
                occlusionEffect.Occluded = GetMeasurementPointIO(occlusionMeas.REOR);

                occlusionEffects.Add(occlusionEffect);
            }
            return occlusionEffects.ToArray();
        }

        /// <summary>
        /// Creates one 501 input-output measurement per 500 entry, in order. Each gets its mapped
        /// conditions and a copy of its input/output pairs. A null Point array on any entry throws.
        /// </summary>
        private InputOutputMeasurement[] GetInputOutputMeasurements(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.InputOutputMeasurement[] inputOutputMeasurement)
        {
            List<InputOutputMeasurement> inputOutputMeasurements = new List<InputOutputMeasurement>();

            foreach (var inOut in inputOutputMeasurement)
            {
                InputOutputMeasurement inputOutputMeasurementItem = new InputOutputMeasurement();
                inputOutputMeasurementItem.MeasurementConditions = GetMeasurementConditions(inOut.MeasurementConditions);
                inputOutputMeasurementItem.Points = GetInputOutputPoints(inOut.Point);
                inputOutputMeasurements.Add(inputOutputMeasurementItem);
            }
            return inputOutputMeasurements.ToArray();
        }

        /// <summary>
        /// Builds the 501 aided section. Each aided response becomes one FrequencyMeasurementAided,
        /// in the same order, holding its conditions, its points with insertion gains, and the
        /// target curve at the matching signal level. When realEarAidedResponse is null, Aided is
        /// never set and the returned object has no aided entries; targets and insertion data are
        /// then ignored.
        /// </summary>
        private AidedMeasurement GetAidedMeasurements(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement[] realEarAidedResponse, 
                                                      Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FullTargetCurve[] targets, 
                                                      Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement[] insertionResponse)
        {
            AidedMeasurement aidedMeasurement = new AidedMeasurement();

            List<FrequencyMeasurementAided> aidedMeasurements = new List<FrequencyMeasurementAided>();
            // Starts as an empty list so the lookup below can test Count and never has to check
            // targets for null.
            List<Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FullTargetCurve> fullTargetCurves = new List<Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FullTargetCurve>();
            if(targets != null)
            {
                // Copies the array into a list so List.Find can be used for matching; the 500
                // array is not changed.
                fullTargetCurves = new List<Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FullTargetCurve>(targets);
            }

            if (realEarAidedResponse != null)
            {
                foreach (var aided in realEarAidedResponse)
                {
                    // A new aided entry is made for each response, whether or not points or
                    // targets end up filled, so the output count always equals the input count.
                    var frequency = new FrequencyMeasurementAided();
                    frequency.MeasurementConditions = GetMeasurementConditions(aided.MeasurementConditions);
                    // Points is filled only when the 500 record has an insertion response. Without
                    // one, the aided entry carries conditions and possibly targets but no points.
                    // The point values come from the aided response itself, the insertion gains
                    // from the insertion entry at the same position.
                    if(insertionResponse != null)
                    {
                        // aidedMeasurements.Count is read before this entry is added, so it equals
                        // the index of the current aided entry: the third aided response (index 2)
                        // pairs with the third insertion response. If the insertion array is
                        // shorter, ElementAtOrDefault gives null. For example, with three aided
                        // and two insertion entries, the last aided entry gets points with no
                        // insertion gains.
                        frequency.Points = GetMeasurementInsertionGain(aided.Point, insertionResponse.ElementAtOrDefault(aidedMeasurements.Count));
                    }

                    // Targets are looked up only when the aided conditions mark the signal level
                    // as present. GetMeasurementConditions never returns null, so reading
                    // SignalLevelSpecified here does not throw.
                    if(frequency.MeasurementConditions.SignalLevelSpecified && fullTargetCurves.Count > 0)
                    {
                        // Find returns the first curve with an equal signal level, so with
                        // duplicate levels only the earliest one is used. Example: an aided
                        // response at 65, with targets at 50, 65 and 80, gets the 65 curve. The
                        // target's own SignalLevelSpecified flag is not checked.
                        var target = fullTargetCurves.Find(e => e.SignalLevel == frequency.MeasurementConditions.SignalLevel);
                        if(target != null)
                        {
                            // If no curve has the same level, Targets stays unset for this entry
                            // and the entry is still added.
                            frequency.Targets = GetTargets(target);
                        }
                    }

                    aidedMeasurements.Add(frequency);
                }

                // Set only inside the non-null branch, so a null aided response leaves Aided at
                // the default of the new AidedMeasurement.
                aidedMeasurement.Aided = aidedMeasurements.ToArray();
            }

            return aidedMeasurement;
        }

        /// <summary>
        /// Converts the single unaided response into conditions plus percentile points, the same
        /// shape GetOccluded produces; a null Point array throws.
        /// </summary>
        private UnaidedMeasurement GetUnAidedMeasurements(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement realEarUnaidedResponse)
        {
            UnaidedMeasurement unaidedMeasurement = new UnaidedMeasurement()
                                                        {
                                                            MeasurementConditions = GetMeasurementConditions(realEarUnaidedResponse.MeasurementConditions),
                                                            Points = GetMeasurementsPointsPercentile(realEarUnaidedResponse.Point)
                                                        };

            return unaidedMeasurement;
        }

        /// <summary>
        /// Splits one 500 full target curve into the 501 pair of conditions and points. The same
        /// curve object feeds both helpers, so its settings and its points always come from the
        /// same source.
        /// </summary>
        private PRIVEVEXRemStandard501.TargetCurve GetTargets(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FullTargetCurve target)
        {
            PRIVEVEXRemStandard501.TargetCurve targetCurve = new PRIVEVEXRemStandard501.TargetCurve()
                                                            {
                                                                TargetConditions = GetTargetConditions(target),
                                                                Target = GetTargetPoints(target.Target)
                                                        };

            return targetCurve;
        }

        /// <summary>
        /// Each 500 target point becomes a 501 point, with the target gain carried as an insertion
        /// gain. Order and count are kept, and a null array throws.
        /// </summary>
        private PRIVEVEXRemStandard501.TargetPoint[] GetTargetPoints(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.TargetPoint[] target)
        {
            List<PRIVEVEXRemStandard501.TargetPoint> targetPoints = new List<PRIVEVEXRemStandard501.TargetPoint>();

            foreach (var tar in target)
            {
                var item = new PRIVEVEXRemStandard501.TargetPoint();
                item.Frequency = tar.TargetFrequency;
                item.InsertionGain = tar.TargetGain;
                // Set to true for every point, because the 500 target point always has a gain to
                // carry, so each 501 target point writes its insertion gain.
                item.InsertionGainSpecified = true;
                targetPoints.Add(item);
            }
            return targetPoints.ToArray();
        }

        /// <summary>
        /// Copies frequency, input and output from the aided points, with order and count kept. A
        /// point gets the insertion gain of the insertion response's point at the same frequency;
        /// without one (or without an insertion response) it has none. A null points array throws.
        /// </summary>
        private PRIVEVEXRemStandard501.MeasurementPointInsertionGain[] GetMeasurementInsertionGain(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[] points, Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement insertionResponse)
        {
            List<MeasurementPointInsertionGain> measurementPointInsertionGains = new List<MeasurementPointInsertionGain>();
            // Gains are computed once for the whole insertion response, so insertionGains[i]
            // belongs to insertionResponse.Point[i]. The index found below relies on this
            // positional match to pick the right gain.
            decimal[] insertionGains = insertionResponse != null ? GetInsertionGain(insertionResponse) : new decimal[0];

            foreach (var measurement in points)
            {
                var gainMeasurement = new MeasurementPointInsertionGain();
                gainMeasurement.Frequency = measurement.Frequency;
                gainMeasurement.Input = measurement.Input;
                gainMeasurement.Output = measurement.Output;
                // Lookup is by exact frequency equality, and FindIndex returns the first match.
                // Example: insertion points at 500, 1000 and 2000, with output 80 and input 60 at
                // 1000. An aided point at 1000 gets index 1 and an insertion gain of 20; an aided
                // point at 750 gets -1 and no gain.
                int index = insertionResponse != null ? Array.FindIndex(insertionResponse.Point, p => p.Frequency == measurement.Frequency) : -1;
                if (index >= 0)
                {
                    // The Specified flag is set only together with a found gain, so points without
                    // a frequency match leave the insertion gain out of the 501 XML.
                    gainMeasurement.InsertionGain = insertionGains[index];
                    gainMeasurement.InsertionGainSpecified = true;
                }
                measurementPointInsertionGains.Add(gainMeasurement);
            }

            return measurementPointInsertionGains.ToArray();
        }

        /// <summary>
        /// Returns one gain per insertion point, in the same order, so the result can be indexed in
        /// parallel with insertionResponse.Point. A null Point array throws, and an empty one gives
        /// an empty array.
        /// </summary>
        private decimal[] GetInsertionGain(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement insertionResponse)
        {
            List<decimal> insertionGains = new List<decimal>();
            foreach (var response in insertionResponse.Point)
            {
                // Gain is output minus input; for example, output 85 and input 65 give 20. A
                // negative result is kept as it is.
                decimal gain = response.Output - response.Input;
                insertionGains.Add(gain);
            }
            return insertionGains.ToArray();
        }

        /// <summary>
        /// Copies only Input and Output from each input-output point, one for one and in order. A
        /// null array throws, and an empty one gives an empty array.
        /// </summary>
        private InputOutputMeasurementPoint[] GetInputOutputPoints(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.InputOutputPoint[] point)
        {
            List<InputOutputMeasurementPoint> inputOutputPoints = new List<InputOutputMeasurementPoint>();

            foreach(var p in point)
            {
                InputOutputMeasurementPoint inOutPoint = new InputOutputMeasurementPoint();
                inOutPoint.Input = p.Input;
                inOutPoint.Output = p.Output;

                inputOutputPoints.Add(inOutPoint);
            }
            return inputOutputPoints.ToArray();
        }

        /// <summary>
        /// Copies frequency, input and output of each point into a MeasurementPointIO. It serves
        /// both arrays of an occlusion effect, REUR for Open and REOR for Occluded, and a null
        /// array throws.
        /// </summary>
        private MeasurementPointIO[] GetMeasurementPointIO(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[] reur)
        {
            List<MeasurementPointIO> measurementPoints = new List<MeasurementPointIO>();

            foreach (var response in reur)
            {
                MeasurementPointIO measuringPoint = new MeasurementPointIO();
                measuringPoint.Frequency = response.Frequency;
                measuringPoint.Input = response.Input;
                measuringPoint.Output = response.Output;
                measurementPoints.Add(measuringPoint);
            }

            return measurementPoints.ToArray();
        }

        /// <summary>
        /// Copies frequency, input and output into the 501 percentile point type used by the
        /// unaided and occluded responses. No other property is set on the new points.
        /// </summary>
        private PRIVEVEXRemStandard501.MeasurementPointPercentile[] GetMeasurementsPointsPercentile(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[] point)
        {
            List<MeasurementPointPercentile> measurementPoints = new List<MeasurementPointPercentile>();

            foreach(var po in point)
            {
                MeasurementPointPercentile measurementPoint = new MeasurementPointPercentile();
                measurementPoint.Frequency = po.Frequency;
                measurementPoint.Input = po.Input;
                measurementPoint.Output = po.Output;

                measurementPoints.Add(measurementPoint);
            }
            return measurementPoints.ToArray();
        }

        /// <summary>
        /// Moves a 500 full target curve's settings into 501 target conditions. Each enumeration
        /// goes through its own mapper, and optional values are copied together with their
        /// Specified flags, so the 501 XML holds them only when the 500 input did.
        /// ManufacturersCode lands in ManufacturerCode. CouplerType, FittingRule, DeviceTypeCode
        /// and RuleName are copied without any Specified flag.
        /// </summary>
        private PRIVEVEXRemStandard501.TargetConditions GetTargetConditions(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FullTargetCurve fullTargetCurve)
        {
            TargetConditions targetConditions = new TargetConditions()
                                                {
                                                    CouplerType = GetCouplerType(fullTargetCurve.CouplerType),
                                                    DeviceTypeCode = fullTargetCurve.DeviceTypeCode,
                                                    ManufacturerCode = fullTargetCurve.ManufacturersCode,
                                                    FittingRule = GetFittingRule(fullTargetCurve.FittingRule),
                                                    HearingInstrumentType = GetHearingInstrumentType(fullTargetCurve.HearingInstrumentType),
                                                    HearingInstrumentTypeSpecified = fullTargetCurve.HearingInstrumentTypeSpecified,
                                                    ReserveGain = fullTargetCurve.ReserveGain,
                                                    ReserveGainSpecified = fullTargetCurve.ReserveGainSpecified,
                                                    RuleName = fullTargetCurve.RuleName,
                                                    SignalLevel = fullTargetCurve.SignalLevel,
                                                    SignalLevelSpecified = fullTargetCurve.SignalLevelSpecified,
                                                    VentCanalDiameter = fullTargetCurve.VentCanalDiameter,
                                                    VentCanalDiameterSpecified = fullTargetCurve.VentCanalDiameterSpecified,
                                                    VentCanalLength = fullTargetCurve.VentCanalLength,
                                                    VentCanalLengthSpecified = fullTargetCurve.VentCanalLengthSpecified,
                                                };

            return targetConditions;
        }

        /// <summary>
        /// Returns a new 501 conditions object even when the 500 conditions are null, in which case
        /// its properties keep their defaults. Callers such as GetAidedMeasurements read properties
        /// on the result directly and rely on it never being null.
        /// </summary>
        private Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementConditions GetMeasurementConditions(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementConditions measurementConditions)
        {
            Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementConditions measurementConditions1 = new PRIVEVEXRemStandard501.MeasurementConditions();
            
            if (measurementConditions != null)
            {
                measurementConditions1.ManufacturerCode = measurementConditions.ManufacturerCode;
                // The 500 property DevTypeCode maps to DeviceTypeCode in the 501 type.
                measurementConditions1.DeviceTypeCode = measurementConditions.DevTypeCode;
                measurementConditions1.SignalType = GetSignalType(measurementConditions.SignalType);
                measurementConditions1.SignalOutput = GetSignalOutput(measurementConditions.SignalOutput);
                // Signal level and measurement mode are copied with their Specified flags, so
                // values that were absent in the input stay absent in the output.
                measurementConditions1.SignalLevel = measurementConditions.SignalLevel;
                measurementConditions1.SignalLevelSpecified = measurementConditions.SignalLevelSpecified;
                measurementConditions1.SignalFrequency = measurementConditions.SignalFrequency;
                // UseRealEarCoupler and SignalFrequency are copied as they are, with no mapping or
                // flag.
                measurementConditions1.UseRealEarCoupler = measurementConditions.UseRealEarCoupler;
                measurementConditions1.MeasurementMode = GetMeasurementmode(measurementConditions.MeasurementMode);
                measurementConditions1.MeasurementModeSpecified = measurementConditions.MeasurementModeSpecified;
                measurementConditions1.MeasurementIdentification = GetMeasurementIdentification(measurementConditions.MeasurementIdentification);
            }

            return measurementConditions1;
        }

        /// <summary>
        /// Maps by name: each listed 500 member goes to the 501 member with the same name. Any
        /// other value becomes Undefined instead of throwing, so an unrecognized identification
        /// still converts.
        /// </summary>
        private PRIVEVEXRemStandard501.MeasurementIdentification GetMeasurementIdentification(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification measurementIdentification)
        {
            PRIVEVEXRemStandard501.MeasurementIdentification identification;

            switch (measurementIdentification)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.Audiometry:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.Audiometry;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.UnaidedResponse:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.UnaidedResponse;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.OccludedResponse:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.OccludedResponse;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.InsertionResponseCompensated:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.InsertionResponseCompensated;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.AidedResponse:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.AidedResponse;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.InputOutput:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.InputOutput;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.HarmonicDistortion:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.HarmonicDistortion;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.OcclusionEffect:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.OcclusionEffect;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.RealEarToCouplerDifference:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.RealEarToCouplerDifference;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.XSPL90:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.XSPL90;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.FrequencyResponse:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.FrequencyResponse;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.InsertionResponseUncompensated:
                    identification = PRIVEVEXRemStandard501.MeasurementIdentification.InsertionResponseUncompensated;
                    break;
                default:
                    identification =  PRIVEVEXRemStandard501.MeasurementIdentification.Undefined;
                    break ;
            }

            return identification;
        }

        /// <summary>
        /// Passes Sweep, FastFourierTransform, TimeMeasurement and Battery through by name. Any
        /// other value becomes Undefined, whether or not MeasurementModeSpecified marks the mode as
        /// present.
        /// </summary>
        private PRIVEVEXRemStandard501.MeasurementMode GetMeasurementmode(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementMode measurementMode)
        {
            PRIVEVEXRemStandard501.MeasurementMode measure;

            switch (measurementMode)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementMode.Sweep:
                    measure = PRIVEVEXRemStandard501.MeasurementMode.Sweep;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementMode.FastFourierTransform:
                    measure = PRIVEVEXRemStandard501.MeasurementMode.FastFourierTransform;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementMode.TimeMeasurement:
                    measure = PRIVEVEXRemStandard501.MeasurementMode.TimeMeasurement;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementMode.Battery:
                    measure = PRIVEVEXRemStandard501.MeasurementMode.Battery;
                    break ;
                default:
                    measure = PRIVEVEXRemStandard501.MeasurementMode.Undefined;
                    break;
            }
            return measure;
        }

        /// <summary>
        /// The variable starts as Undefined and the default case sets Undefined again, so an
        /// unmatched value always ends as Undefined. The seven listed outputs keep their names.
        /// </summary>
        private SignalOutputType GetSignalOutput(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalOutputType signalOutput)
        {
            PRIVEVEXRemStandard501.SignalOutputType signalOutputType = PRIVEVEXRemStandard501.SignalOutputType.Undefined;

            switch (signalOutput)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalOutputType.InternalBox:
                    signalOutputType = PRIVEVEXRemStandard501.SignalOutputType.InternalBox;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalOutputType.ExternalBox:
                    signalOutputType = PRIVEVEXRemStandard501.SignalOutputType.ExternalBox;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalOutputType.FreeField:
                    signalOutputType = PRIVEVEXRemStandard501.SignalOutputType.FreeField;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalOutputType.InternalBoxCoil:
                    signalOutputType = PRIVEVEXRemStandard501.SignalOutputType.InternalBoxCoil;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalOutputType.ExternalBoxCoil:
                    signalOutputType = PRIVEVEXRemStandard501.SignalOutputType.ExternalBoxCoil;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalOutputType.FreeFieldInductionCoil:
                     signalOutputType = PRIVEVEXRemStandard501.SignalOutputType.FreeFieldInductionCoil;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalOutputType.AirConduction:
                    signalOutputType = PRIVEVEXRemStandard501.SignalOutputType.AirConduction;
                    break;
                default:
                    signalOutputType = PRIVEVEXRemStandard501.SignalOutputType.Undefined;
                    break;
            }

            return signalOutputType;
        }

        /// <summary>
        /// Maps the seven listed signal types by name; any other value becomes Undefined, which is
        /// also the starting value.
        /// </summary>
        private Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType GetSignalType(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalType signalType)
        {
            Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType signalOutputType = PRIVEVEXRemStandard501.SignalType.Undefined;

            switch (signalType)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalType.NarrNoise:
                    signalOutputType = PRIVEVEXRemStandard501.SignalType.NarrNoise;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalType.PinkNoise:
                    signalOutputType = PRIVEVEXRemStandard501.SignalType.PinkNoise;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalType.SpeechNoise:
                    signalOutputType = PRIVEVEXRemStandard501.SignalType.SpeechNoise;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalType.Tone:
                    signalOutputType = PRIVEVEXRemStandard501.SignalType.Tone;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalType.Warble:
                    signalOutputType = PRIVEVEXRemStandard501.SignalType.Warble;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalType.TwoTone:
                    signalOutputType = PRIVEVEXRemStandard501.SignalType.TwoTone;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalType.WhiteNoise:
                    signalOutputType = PRIVEVEXRemStandard501.SignalType.WhiteNoise;
                    break;
                default:
                    signalOutputType = PRIVEVEXRemStandard501.SignalType.Undefined;
                    break;

            }

            return signalOutputType;
        }

        /// <summary>
        /// Two members change name here: MITC becomes MC and Body becomes BodyWorn, while BTE and
        /// ITC keep their names. Unlike the other mappers, anything unmatched becomes Unknown, not
        /// Undefined.
        /// </summary>
        private PRIVEVEXRemStandard501.HearingInstrumentType GetHearingInstrumentType(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.HearingInstrumentType hearingInstrumentType)
        {
            PRIVEVEXRemStandard501.HearingInstrumentType type;

            switch (hearingInstrumentType)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.HearingInstrumentType.BTE:
                    type = PRIVEVEXRemStandard501.HearingInstrumentType.BTE;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.HearingInstrumentType.ITC:
                    type = PRIVEVEXRemStandard501.HearingInstrumentType.ITC;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.HearingInstrumentType.MITC:
                    type = PRIVEVEXRemStandard501.HearingInstrumentType.MC;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.HearingInstrumentType.Body:
                    type = PRIVEVEXRemStandard501.HearingInstrumentType.BodyWorn;
                    break;
                default:
                    type = PRIVEVEXRemStandard501.HearingInstrumentType.Unknown;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Passes eleven named fitting rules through unchanged. Any other value becomes Undefined,
        /// and the free-text RuleName is copied separately by GetTargetConditions.
        /// </summary>
        private PRIVEVEXRemStandard501.FittingRule GetFittingRule(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule fittingRule)
        {
            PRIVEVEXRemStandard501.FittingRule fitting;

            switch (fittingRule)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.POGO:
                    fitting = PRIVEVEXRemStandard501.FittingRule.POGO;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.POGOII:
                    fitting = PRIVEVEXRemStandard501.FittingRule.POGOII;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.NAL:
                    fitting = PRIVEVEXRemStandard501.FittingRule.NAL;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.NALProf:
                    fitting = PRIVEVEXRemStandard501.FittingRule.NALProf;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.Berger:
                    fitting = PRIVEVEXRemStandard501.FittingRule.Berger;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.HalfGain:
                    fitting = PRIVEVEXRemStandard501.FittingRule.HalfGain;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.ThirdGain:
                    fitting = PRIVEVEXRemStandard501.FittingRule.ThirdGain;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.DSL:
                    fitting = PRIVEVEXRemStandard501.FittingRule.DSL;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.LIBBY:
                    fitting = PRIVEVEXRemStandard501.FittingRule.LIBBY;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.Byrne:
                    fitting = PRIVEVEXRemStandard501.FittingRule.Byrne;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule.CoxMSU:
                    fitting = PRIVEVEXRemStandard501.FittingRule.CoxMSU;
                    break;
                default:
                    fitting = PRIVEVEXRemStandard501.FittingRule.Undefined;
                    break;
            }

            return fitting;
        }

        /// <summary>
        /// Passes the five listed coupler types through by name; any other value becomes Undefined.
        /// </summary>
        private PRIVEVEXRemStandard501.CouplerType GetCouplerType(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.CouplerType couplerType)
        {
            PRIVEVEXRemStandard501.CouplerType coupler;

            switch (couplerType)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.CouplerType.RealEar:
                    coupler= PRIVEVEXRemStandard501.CouplerType.RealEar;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.CouplerType.Coupler711:
                    coupler = PRIVEVEXRemStandard501.CouplerType.Coupler711;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.CouplerType.Coupler2cc:
                    coupler = PRIVEVEXRemStandard501.CouplerType.Coupler2cc;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.CouplerType.FreiburgerConicalCoupler:
                    coupler = PRIVEVEXRemStandard501.CouplerType.FreiburgerConicalCoupler;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.CouplerType.FreiburgerConicalChildrenCoupler:
                    coupler = PRIVEVEXRemStandard501.CouplerType.FreiburgerConicalChildrenCoupler;
                    break;
                default:
                    coupler = PRIVEVEXRemStandard501.CouplerType.Undefined;
                    break;
            }

            return coupler;
        }
    }
}
