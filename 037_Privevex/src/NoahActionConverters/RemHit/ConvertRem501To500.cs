/*
 * Converts a serialized REM 5.01 measurement document into REM 5.0 XML. It returns the new bytes,
 * or null when any step inside the try block throws. Convert deserializes the input with
 * XmlSerializer, passes the object graph to MapRem501To500, and serializes the result with a
 * second serializer bound to the 5.0 root type. The mapper builds the 5.0 RealEarData section by
 * calling one conversion method for each 5.01 section present. Each of these rebuilds points and
 * measurement conditions through shared helpers, and small switch-based converters translate enum
 * values by name, falling back to Undefined. Target curves come only from the aided section and
 * travel back through out parameters, so the order of the section calls decides which curves reach
 * the output. Insertion and RECD points are computed rather than copied: insertion points recover
 * an input level from the unaided gain, and RECD points subtract coupler values from ear values at
 * matching frequencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

using Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500;
using PRIVEVEXRemStandard500 = Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500;
using System.Runtime.CompilerServices;

namespace NoahActionConverters.RemHit
{
    /// <summary>
    /// This class converts the 5.01 REM Standard to the 5.0 standard.
    /// </summary>
    class ConvertRem501To500
    {
        /// <summary>
        /// This method converts the 5.01 REM data to 5.0 Rem.
        /// </summary>
        /// <param name="publicData">The 5.01 data</param>
        /// <returns>The REM conversion data converted to REM standard 5.0</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] Convert(byte[] publicData)
        {
            // Stays null unless deserialization, mapping and serialization all succeed, so the
            // caller gets null both for malformed input and for any exception raised while
            // mapping.
            byte[] retVal = null;
            // The 5.01 serializer is constructed before the try block, so an exception thrown
            // while building it is not caught by the handler below and reaches the caller instead
            // of being logged.
            XmlSerializer serializer501 = new XmlSerializer(typeof(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.PRIVEVEXRemStandard));
            // Holds the deserialized graph as a plain object until it is cast to the 5.01 root
            // type for mapping.
            object o = null;
            try
            {
                // MemoryStream wraps the caller's array without copying it. A null publicData
                // makes this constructor throw ArgumentNullException, which the catch below logs
                // before Convert returns null.
                using (System.IO.MemoryStream mstrIn = new System.IO.MemoryStream(publicData))
                {
                    // The reader reads from mstrIn and is used only inside this using block, so it
                    // never outlives the stream it wraps.
                    System.Xml.XmlReader xin = System.Xml.XmlReader.Create(mstrIn);
                    // Deserialize throws InvalidOperationException when the XML does not match the
                    // 5.01 root type or its schema; that exception is caught below, so bad input
                    // produces a null result rather than a crash.
                    o = serializer501.Deserialize(xin);

                    // The cast holds because serializer501 was built for exactly this 5.01 root
                    // type, so a successful Deserialize always returns an instance of it.
                    PRIVEVEXRemStandard mappedValue = MapRem501To500((Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.PRIVEVEXRemStandard)o);

                    // Bound to the unqualified PRIVEVEXRemStandard type, which resolves through
                    // the PRIVEVEXRemStandard500 using directive to the 5.0 root, so the output
                    // follows the 5.0 schema.
                    XmlSerializer serializer531 = new XmlSerializer(typeof(PRIVEVEXRemStandard));

                    // A growable stream is used because the size of the serialized 5.0 document is
                    // not known until serialization has finished.
                    using (System.IO.MemoryStream mstrOut = new System.IO.MemoryStream())
                    {
                        // Serialize writes the whole mapped graph to the stream in one call, using
                        // XmlSerializer's default writer settings for encoding and the XML
                        // declaration.
                        serializer531.Serialize(mstrOut, mappedValue);
                        // ToArray copies only the bytes actually written, so the returned array
                        // length equals the serialized document length, whatever the stream's
                        // internal capacity has grown to.
                        retVal = mstrOut.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception from the try block ends here, including one raised by the mapper
                // when an expected 5.01 element is absent. It is logged together with the full
                // exception text and then swallowed, so retVal keeps its initial null.
                log4net.l.log.ErrorFormat("HandleActionData caught error while Converting from REM Standard 5.01 to REM Standard 5.0 (HIT/RED Version 11): {0}", ex);
            }
            return retVal;
        }

        /// <summary>
        /// This method maps the 5.01 data structure to the 5.0 data structure
        /// </summary>
        /// <param name="remData501">The 5.01 data object</param>
        /// <returns>The converted 5.0 data object.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]        
        private PRIVEVEXRemStandard MapRem501To500(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.PRIVEVEXRemStandard remData501)
        {
            // The 5.0 root is built field by field. PrivateREM and the validation values are
            // assigned as they are, while every measurement section below is rebuilt from new 5.0
            // objects.
            PRIVEVEXRemStandard retVal = new PRIVEVEXRemStandard();

            // Records the source standard on the output and forces Version to 5.00, regardless of
            // what version text the 5.01 document carried.
            retVal.ConvertedFromDataStandard = "REM Standard 5.01";            
            retVal.PrivateREM = remData501.PrivateREM;
            retVal.Version = "5.00";            
            // ValidatedByNOAH is copied together with its Specified flag. XmlSerializer writes an
            // optional value only when the matching Specified member is true, so the element
            // appears in the output exactly when it was present in the input.
            retVal.ValidatedByNOAH = remData501.ValidatedByNOAH;
            retVal.ValidatedByNOAHSpecified = remData501.ValidatedByNOAHSpecified;

            // Both variables start null, so when none of the unaided, occluded or aided sections
            // is present, the Targets assignment at the end writes null.
            FullTargetCurve[] targetCurves = null;
            FullTargetCurve[] otherCurves = null;
            // RealEarData is created unconditionally, so a 5.01 document with no measurement
            // sections still maps to a 5.0 root with an empty RealEarData object rather than a
            // null one.
            retVal.RealEarData = new PRIVEVEXRemStandardRealEarData();
            // Each section is converted only when the 5.01 data has it. A missing section leaves
            // the matching 5.0 property at its default value instead of holding an empty object.
            if (remData501.RealEarData.Unaided != null)
            {
                retVal.RealEarData.RealEarUnaidedResponse = GetRealEarUnaidedResponse(remData501.RealEarData.Unaided, out targetCurves);
            }
            if (remData501.RealEarData.Occluded != null)
            {
                retVal.RealEarData.RealEarOccludedResponse = GetRealEarOccludedResponse(remData501.RealEarData.Occluded, out targetCurves);
            }
            if (remData501.RealEarData.Aided != null)
            {
                // Only this call can put a non-null array into targetCurves, and only when the
                // aided list holds exactly one entry. That array is empty if that single entry has
                // no Targets.
                retVal.RealEarData.RealEarAidedResponse = GetRealEarAidedResponses(remData501.RealEarData.Aided, out targetCurves);
            }
            if (remData501.RealEarData.InputOutput != null)
            {
                // The callee keeps at most five input/output measurements, so a 5.01 document with
                // more of them loses every entry after the fifth in the 5.0 output.
                retVal.RealEarData.InputOutputMeasurement = GetInputOutputMeasurements(remData501.RealEarData.InputOutput, out otherCurves);
            }
            if (remData501.RealEarData.OcclusionMeasurement != null)
            {
                // Occlusion measurements carry no target curves, so the out value goes into
                // otherCurves and is not used afterwards.
                retVal.RealEarData.OcclusionMeasurement = GetOcclusionMeasurements(remData501.RealEarData.OcclusionMeasurement, out otherCurves);
            }
            if (remData501.RealEarData.RECD != null)
            {
                // The 5.0 RECD values are derived from the 5.01 ear and coupler curves, not copied
                // from a stored difference; see GetEarCouplerDiff for how frequencies are matched.
                retVal.RealEarData.RealEarCoupler = GetRealEarCoupler(remData501.RealEarData.RECD, out otherCurves);
            }
            // The insertion response combines the applied unaided curve with the aided list, so it
            // is built only when the aided section exists and carries an applied unaided
            // measurement.
            if ((remData501.RealEarData.Aided != null) && (remData501.RealEarData.Aided.AppliedUnaided != null))
            {
                retVal.RealEarData.RealEarInsertionResponse = GetRealEarInsertionResponse(remData501.RealEarData.Aided.AppliedUnaided, remData501.RealEarData.Aided.Aided);
            }
            // The unaided, occluded and aided steps write targetCurves through their out
            // parameter, and every one except the aided step sets it to null. The input/output,
            // occlusion and RECD steps write to otherCurves, so they do not clear the aided target
            // curves; moving the unaided or occluded calls after the aided one would clear them.
            retVal.RealEarData.Targets = targetCurves;
            return retVal;
        }

        /// <summary>
        /// This method maps the REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.RealEarCouplerDifference to the REM 5.0 Target Curves
        /// </summary>
        /// <param name="recd">The Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.RealEarCouplerDifference</param>
        /// <param name="targetCurves">The return value: The Target curves of REM 5.0</param>
        /// <returns>A new Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.RealEarCouplerDifference.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private RealEarCouplerDifference GetRealEarCoupler(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.RealEarCouplerDifference recd, out FullTargetCurve[] targetCurves)
        {
            // retVal is always a new object, so even a null recd yields an empty
            // RealEarCouplerDifference rather than null.
            RealEarCouplerDifference retVal = null;
            retVal = new RealEarCouplerDifference();

            if (recd != null)
            {
                // Conditions are converted before the curve check, so an entry with conditions but
                // only one of the two curves keeps its conditions and leaves RECD unset.
                retVal.MeasurementConditions = GetMeasurementsConditions(recd.MeasurementConditions);

                // The difference needs both curves; if either the ear or the coupler curve is
                // missing, RECD stays at its default.
                if ((recd.Coupler != null) && (recd.Ear != null))
                {
                    // Both curves are first flattened to 5.0 frequency points, so the difference
                    // step compares values of a single type.
                    FrequencyMeasurementPoint[] ear = GetMeasurements(recd.Ear);
                    FrequencyMeasurementPoint[] coupler = GetMeasurements(recd.Coupler);

                    // The arrays are wrapped in lists because GetEarCouplerDiff looks up coupler
                    // points with List.Find by frequency.
                    FrequencyMeasurementPoint[] diff = GetEarCouplerDiff(new List<FrequencyMeasurementPoint>(ear), new List<FrequencyMeasurementPoint>(coupler));
                    retVal.RECD = diff;
                }
            }
            

            // RECD data never supplies target curves, so the out value is always null and the
            // caller sends it into otherCurves.
            targetCurves = null;
            return retVal;
        }

        /// <summary>
        /// Get the REM 5.0 Occlusion Effect Measurements (out targetCurves is always null because 
        /// REM 5.01 does not have a target curve in the occlusion effect measurement section).
        /// </summary>
        /// <param name="occlusionMeasurement">The Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.OcclusionEffects</param>
        /// <param name="targetCurves">The target curve output which is always null.</param>
        /// <returns>Am array of Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.OcclusionEffects</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private OcclusionEffects[] GetOcclusionMeasurements(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.OcclusionEffects[] occlusionMeasurement, out FullTargetCurve[] targetCurves)
        {
            // The output has one 5.0 entry for each 5.01 entry, in the same order, even when an
            // entry has none of its optional parts.
            List<Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.OcclusionEffects> retVal = new List<Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.OcclusionEffects>();

            // The caller passes this array only after its own null check, so the loop does not
            // guard against a null array itself.
            foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.OcclusionEffects data in occlusionMeasurement)
            {
                Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.OcclusionEffects tmp = new Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.OcclusionEffects();
                // Missing conditions leave MeasurementConditions null on this entry. The
                // input/output step differs here: it always creates a conditions object, even from
                // null input.
                if (data.MeasurementConditions != null)
                {
                    tmp.MeasurementConditions = GetMeasurementsConditions(data.MeasurementConditions);
                }

                if (data.Occluded != null)
                {
                    // The 5.01 occluded curve is written to REOR and the open curve to REUR.
                    // Swapping these two assignments would exchange the curves in the 5.0 output
                    // without any error.
                    tmp.REOR = GetMeasurements(data.Occluded);
                }

                if (data.Open != null)
                {
                    tmp.REUR = GetMeasurements(data.Open);
                }

                // The entry is added whatever was filled in, so the array keeps one slot per input
                // measurement.
                retVal.Add(tmp);
            }
            targetCurves = null;
            return retVal.ToArray();
        }

        /// <summary>
        /// Converts the REM 5.01 data from Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.InputOutputMeasurement
        /// to the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.InputOutputMeasurement.
        /// </summary>
        /// <param name="inputOutput">The REM 5.01 input output data: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.InputOutputMeasurement</param>
        /// <param name="targetCurves">The Target curves as out value which is always null for the return value.</param>
        /// <returns>Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.InputOutputMeasurement[] with a maximum size of 5.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private InputOutputMeasurement[] GetInputOutputMeasurements(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.InputOutputMeasurement[] inputOutput, out FullTargetCurve[] targetCurves)
        {
            List<InputOutputMeasurement> retVal = new List<InputOutputMeasurement>();

            // count tracks the entries already added so the loop can stop after the fifth. With
            // seven inputs, the first five are kept in input order and the last two are dropped.
            int count = 0;
            foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.InputOutputMeasurement data in inputOutput)
            {
                InputOutputMeasurement tmp = new InputOutputMeasurement();
                // GetMeasurementsConditions returns an empty conditions object for null input, so
                // this entry always carries conditions even when the 5.01 entry has none.
                tmp.MeasurementConditions = GetMeasurementsConditions(data.MeasurementConditions);
                // Input/output points carry only input and output levels, so they go through their
                // own point converter and keep no frequency.
                tmp.Point = GetInputOutputMeasurementPoints(data.Points);
                retVal.Add(tmp);

                count++;
                // The check comes after the Add, so the limit counts entries already added: the
                // fifth entry is stored before the break.
                if (count == 5)
                {
                    break;
                }
            }
            targetCurves = null;
            return retVal.ToArray();
        }

        /// <summary>
        /// Converts REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.AidedMeasurement to the REm 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement value.
        /// This method will also convert the target curves (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.TargetConditions and Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.TargetPoint) to 
        /// the REM 5.0 Target curve.
        /// </summary>
        /// <param name="aided">The REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.AidedMeasurement.</param>
        /// <param name="targetCurves">The REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FullTargetCurves</param>
        /// <returns>An array of Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrequencyMeasurement[] GetRealEarAidedResponses(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.AidedMeasurement aided, out FullTargetCurve[] targetCurves)
        {
            List<FrequencyMeasurement> retVal = new List<FrequencyMeasurement>();

            // Cleared first so that an aided section with no Aided list, or with more than one
            // aided entry, reports no target curves to the caller.
            targetCurves = null;
            // A null aided list yields an empty array rather than null, and the target curve step
            // is skipped.
            if (aided.Aided != null)
            {

                foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FrequencyMeasurementAided data in aided.Aided)
                {
                    FrequencyMeasurement tmp = new FrequencyMeasurement();
                    if (data.MeasurementConditions != null)
                    {
                        // Conditions and points are each converted only when present, so an aided
                        // entry missing one part still keeps the other.
                        tmp.MeasurementConditions = GetMeasurementsConditions(data.MeasurementConditions);
                    }
                    if (data.Points != null)
                    {
                        // Aided points use the insertion-gain point type, whose frequency, input
                        // and output map straight across to 5.0 frequency points.
                        tmp.Point = GetMeasurementsInsertionGain(data.Points);
                    }

                    // Entries are added even when both conditions and points are missing, which
                    // keeps the aided list's count and order in the 5.0 output.
                    retVal.Add(tmp);
                }
                // Target curves are read only when exactly one aided measurement exists. With two
                // or more, targetCurves stays null; with one whose Targets is null, it becomes an
                // empty array.
                if (aided.Aided.Count() == 1)
                {
                    targetCurves = GetTargetCurves(aided.Aided);
                }
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// Converts the REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.OccludedMeasurement to the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement. The
        /// target curves are always set to null which won't be set by REM 5.01
        /// </summary>
        /// <param name="occluded">The Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.OccludedMeasurement.</param>
        /// <param name="targetCurves">The target curves which are always null.</param>
        /// <returns>The REM 5.0 value Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrequencyMeasurement GetRealEarOccludedResponse(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.OccludedMeasurement occluded, out FullTargetCurve[] targetCurves)
        {
            FrequencyMeasurement retVal = null;
            // A new measurement is always returned, so an occluded section that is present but
            // empty still produces an empty 5.0 occluded response rather than null.
            retVal = new FrequencyMeasurement();
            // Points and conditions are copied independently, each only when present in the 5.01
            // section.
            if (occluded.Points != null)
            {
                retVal.Point = GetMeasurements(occluded.Points);
            }
            if (occluded.MeasurementConditions != null)
            {
                retVal.MeasurementConditions = GetMeasurementsConditions(occluded.MeasurementConditions);
            }
            // Occluded data never yields target curves, and this null replaces any value the
            // caller's shared variable held before.
            targetCurves = null;
            return retVal;
        }

        /// <summary>
        /// Converts the REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.UnaidedMeasurement to the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement.
        /// This method will always return NULL as Target Curves because REM 5.01 does not have a target curve in this section.
        /// </summary>
        /// <param name="unaided">The REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.UnaidedMeasurement</param>
        /// <param name="targetCurves">The target curves which are always null as REM 5.01 does not have target curves in this section.</param>
        /// <returns>The Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurement.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrequencyMeasurement GetRealEarUnaidedResponse(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.UnaidedMeasurement unaided, out FullTargetCurve[] targetCurves)
        {
            FrequencyMeasurement retVal = null;
            // Mirrors the occluded conversion: the result is never null, and points and conditions
            // are copied only when the 5.01 section has them.
            retVal = new FrequencyMeasurement();
            if (unaided.Points != null)
            {
                retVal.Point = GetMeasurements(unaided.Points);
            }
            if (unaided.MeasurementConditions != null)
            {
                retVal.MeasurementConditions = GetMeasurementsConditions(unaided.MeasurementConditions);
            }
            // The unaided step runs first in the mapper, so this null is the starting value that
            // the later aided step may replace with real curves.
            targetCurves = null;
            return retVal;
        }

        /// <summary>
        /// This method reads the 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.UnaidedMeasurementApplied and 
        /// Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FrequencyMeasurementAided, creates a Privevex.Noah.ActionConverters.RemHit.FrequencyMeasurement
        /// that contains the values.
        /// </summary>
        /// <param name="appliedUnaided">The REM 5.01 Unaided measurement.</param>
        /// <param name="aided">The REM 5.01 Aided measurement.</param>
        /// <returns>A Privevex.Noah.ActionConverters.RemHit.FrequencyMeasurement array</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrequencyMeasurement[] GetRealEarInsertionResponse(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.UnaidedMeasurementApplied appliedUnaided, Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FrequencyMeasurementAided[] aided)
        {
            // One insertion measurement is built for each aided measurement, and each one is
            // paired with the same applied unaided curve.
            List<FrequencyMeasurement> retVal = new List<FrequencyMeasurement>();

            foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FrequencyMeasurementAided data in aided)
            {
                FrequencyMeasurement tmp = new FrequencyMeasurement();
                // Each result takes the aided entry's conditions, not the unaided ones, so the
                // output conditions describe the aided measurement.
                tmp.MeasurementConditions = GetMeasurementsConditions(data.MeasurementConditions);
                // The unaided points serve only as a per-frequency gain lookup; the aided points
                // decide how many result points there are and at which frequencies.
                tmp.Point = GetMeasurementsGain(appliedUnaided.Points, data.Points);                
                retVal.Add(tmp);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// This method returns an array of Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FullTargetCurve elements.
        /// </summary>
        /// <param name="aided">The 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FrequencyMeasurementAided</param>
        /// <returns>An array of the REM 5.0 value: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FullTargetCurve.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FullTargetCurve[] GetTargetCurves(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FrequencyMeasurementAided[] aided)
        {
            // Entries without Targets are skipped, so the result can be shorter than the input or
            // empty. The only caller passes a one-element array, so it returns zero or one curve.
            List<FullTargetCurve> retVal = new List<FullTargetCurve>();
            foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FrequencyMeasurementAided data in aided)
            {
                if (data.Targets == null)
                {
                    continue;
                }
                FullTargetCurve tmp = new FullTargetCurve();
                // An aided entry lacking targets is skipped above; TargetConditions is read
                // without a null check. The FullTargetCurve created on the line above
                // is replaced by the one the out parameter returns, so fields must be set after
                // this call, not before.
                ConvertTargetConditions(data.Targets.TargetConditions, out tmp);
                tmp.Target = GetTargetPoints(data.Targets.Target);
                // The curve is added only after both its conditions and its points are filled in,
                // so callers never see a half-built curve.
                retVal.Add(tmp);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// This method maps the 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.TargetPoint[] to the 
        /// 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.TargetPoint[]
        /// </summary>
        /// <param name="target">The 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.TargetPoint[].</param>
        /// <returns>The REM 5.0 value: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.TargetPoint[].</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TargetPoint[] GetTargetPoints(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.TargetPoint[] target)
        {
            List<TargetPoint> retVal = new List<TargetPoint>();
            // Points are converted one to one in input order, and an empty array gives an empty
            // array.
            foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.TargetPoint tPoint in target)
            {
                TargetPoint newPoint = new TargetPoint();
                newPoint.TargetFrequency = tPoint.Frequency;
                // The 5.01 aided gain is carried over unchanged as the 5.0 target gain; no scaling
                // or unit conversion is applied.
                newPoint.TargetGain = tPoint.AidedGain;
                retVal.Add(newPoint);
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// This method maps the REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointInsertionGain
        /// to the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[].
        /// </summary>
        /// <param name="points">The REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointInsertionGain.</param>
        /// <returns>The REM 5.0 Values: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[].</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrequencyMeasurementPoint[] GetMeasurementsInsertionGain(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointInsertionGain[] points)
        {
            List<FrequencyMeasurementPoint> retVal = new List<FrequencyMeasurementPoint>();

            // A plain field copy: the result has the same length and order as points, and only
            // frequency, input and output are carried over.
            foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointInsertionGain data in points)
            {
                FrequencyMeasurementPoint tmp = new FrequencyMeasurementPoint();

                tmp.Frequency = data.Frequency;
                tmp.Input = data.Input;
                tmp.Output = data.Output;

                retVal.Add(tmp);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// This method maps the Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointGain[] to
        /// the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[] for the
        /// REM 5.0 Applied unaided section.
        /// </summary>
        /// <param name="points">The REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointGain input value.</param>
        /// <param name="aided">The Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointInsertionGain input value.</param>
        /// <returns>The REM 5.0 value Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrequencyMeasurementPoint[] GetMeasurementsGain(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointGain[] points, Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointInsertionGain[] aided)
        {
            List<FrequencyMeasurementPoint> retVal = new List<FrequencyMeasurementPoint>();
            // The loop runs over the aided points, so the result has one point for each aided
            // point even when the unaided curve covers fewer or more frequencies.
            foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointInsertionGain data in aided)
            {
                FrequencyMeasurementPoint tmp = new FrequencyMeasurementPoint();

                tmp.Frequency = data.Frequency;
                // The input is rebuilt as aided output minus the unaided gain at the same
                // frequency, e.g. output 95 dB and gain 20 dB give input 75 dB. Without an unaided
                // point at that frequency the aided point's own input is kept.
                Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointGain unaidedPoint = Array.Find(points, p => p.Frequency == data.Frequency);
                // Array.Find returns the first match, so a repeated unaided frequency contributes
                // only its first gain. Frequencies are compared with ==, so they must be exactly
                // equal to pair up.
                if (unaidedPoint != null)
                {
                    tmp.Input = data.Output - unaidedPoint.Gain;
                }
                else
                {
                    tmp.Input = data.Input;
                }
                // Output is always the aided output, whichever branch set the input, so only the
                // input level depends on the unaided curve.
                tmp.Output = data.Output;
                retVal.Add(tmp);
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// This method maps the Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointIO[] to
        /// the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[] type.
        /// </summary>
        /// <param name="points">The Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointIO[]</param>
        /// <returns>A Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrequencyMeasurementPoint[] GetMeasurements(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointIO[] points)
        {
            List<FrequencyMeasurementPoint> retVal = new List<FrequencyMeasurementPoint>();
            // Copies frequency, input and output point by point, keeping the input order and
            // count.
            foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointIO data in points)
            {
                FrequencyMeasurementPoint tmp = new FrequencyMeasurementPoint();
                tmp.Frequency = data.Frequency;
                tmp.Input = data.Input;
                tmp.Output = data.Output;
                retVal.Add(tmp);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// This method maps the Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointPercentile[] to
        /// the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[] type.
        /// </summary>
        /// <param name="points">The Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointPercentile[]</param>
        /// <returns>A Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FrequencyMeasurementPoint[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrequencyMeasurementPoint[] GetMeasurements(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointPercentile[] points)
        {
            List<FrequencyMeasurementPoint> retVal = new List<FrequencyMeasurementPoint>();
            // The same copy as the other overload. The overload is chosen by the 5.01 point type,
            // and both types supply the same three values.
            foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementPointPercentile data in points)
            {
                FrequencyMeasurementPoint tmp = new FrequencyMeasurementPoint();
                tmp.Frequency = data.Frequency;
                tmp.Input = data.Input;
                tmp.Output = data.Output;
                retVal.Add(tmp);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// This method converts the REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.InputOutputMeasurementPoint data type to the
        /// REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.InputOutputPoint.
        /// </summary>
        /// <param name="points">The REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.InputOutputMeasurementPoint.</param>
        /// <returns>A REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.InputOutputPoint</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private InputOutputPoint[] GetInputOutputMeasurementPoints(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.InputOutputMeasurementPoint[] points)
        {
            List<InputOutputPoint> retVal = new List<InputOutputPoint>();
            // Input/output points have no frequency, so only the input and output levels are
            // copied, in input order.
            foreach (Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.InputOutputMeasurementPoint data in points)
            {
                InputOutputPoint tmp = new InputOutputPoint();
                tmp.Input = data.Input;
                tmp.Output = data.Output;
                retVal.Add(tmp);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// This method takes the 5.01 REM Target Conditions and copies it to the Fulltarget Curve in the REM 5.0 syntax.
        /// </summary>
        /// <param name="targetConditions">The Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.TargetConditions</param>
        /// <param name="fullTargetCurve">The Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FullTargetCurve</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConvertTargetConditions(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.TargetConditions targetConditions, out FullTargetCurve fullTargetCurve)
        {
            // The out parameter is always a new curve. Fields not assigned below keep their type
            // defaults, and the target points are attached later by the caller.
            fullTargetCurve = new FullTargetCurve();
            // The 5.01 ManufacturerCode is stored in the 5.0 ManufacturersCode member; the value
            // itself is copied unchanged.
            fullTargetCurve.ManufacturersCode = targetConditions.ManufacturerCode;
            fullTargetCurve.DeviceTypeCode = targetConditions.DeviceTypeCode;
            // Enum-valued fields go through converters that map by name and fall back to Undefined
            // for any value they do not list.
            fullTargetCurve.FittingRule = ConvertFittingRule501to500(targetConditions.FittingRule);
            fullTargetCurve.HearingInstrumentType = ConvertHearingInstrumentType501to500(targetConditions.HearingInstrumentType);
            // Optional values are copied together with their Specified flags, so XmlSerializer
            // writes each one only when the 5.01 data had it.
            fullTargetCurve.HearingInstrumentTypeSpecified = targetConditions.HearingInstrumentTypeSpecified;
            fullTargetCurve.VentCanalDiameter = targetConditions.VentCanalDiameter;
            fullTargetCurve.VentCanalDiameterSpecified = targetConditions.VentCanalDiameterSpecified;
            fullTargetCurve.VentCanalLength = targetConditions.VentCanalLength;
            fullTargetCurve.VentCanalLengthSpecified = targetConditions.VentCanalLengthSpecified;
            fullTargetCurve.ReserveGain = targetConditions.ReserveGain;
            fullTargetCurve.ReserveGainSpecified = targetConditions.ReserveGainSpecified;
            // The coupler type is converted by name. Values outside the five known coupler names
            // become Undefined.
            fullTargetCurve.CouplerType = ConvertHearingCouplerType501to500(targetConditions.CouplerType);
            fullTargetCurve.SignalLevel = targetConditions.SignalLevel;
            fullTargetCurve.SignalLevelSpecified = targetConditions.SignalLevelSpecified;
            // The rule name text is copied as it is, separately from the FittingRule enum, so it
            // can keep a name that the enum converter mapped to Undefined.
            fullTargetCurve.RuleName = targetConditions.RuleName;
        }

        /// <summary>
        /// This method take the 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementConditions type
        /// and converts it to the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementConditions type
        /// </summary>
        /// <param name="measurementConditions">Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementConditions</param>
        /// <returns>The REM 5.0 value: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementConditions</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MeasurementConditions GetMeasurementsConditions(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementConditions measurementConditions)
        {
            // Always returns an object. For a null input, every field keeps its default value,
            // which lets most callers skip their own null checks.
            MeasurementConditions retVal = new MeasurementConditions();

            if (measurementConditions != null)
            {
                retVal.ManufacturerCode = measurementConditions.ManufacturerCode;
                // The 5.01 DeviceTypeCode is stored in the 5.0 DevTypeCode member unchanged.
                retVal.DevTypeCode = measurementConditions.DeviceTypeCode;
                retVal.SignalType = ConvertSignalType501To500(measurementConditions.SignalType);
                retVal.SignalOutput = ConvertSignalOutput501To500(measurementConditions.SignalOutput);
                retVal.SignalLevel = measurementConditions.SignalLevel;
                retVal.SignalLevelSpecified = measurementConditions.SignalLevelSpecified;
                retVal.SignalFrequency = measurementConditions.SignalFrequency;
                // neue Werte
                retVal.BatteryType = BatteryType.Undefined;
                // With each battery Specified flag set to false, XmlSerializer leaves the battery
                // fields out of the output, so these Undefined and zero placeholders are never
                // written.
                retVal.BatteryTypeSpecified = false;
                retVal.BatteryPillType = BatteryPillType.Undefined;
                retVal.BatteryPillTypeSpecified = false;
                retVal.BatteryVoltage = 0.0M;
                retVal.BatteryVoltageSpecified = false;
                retVal.BatteryImpedance = 0.0M;
                retVal.BatteryImpedanceSpecified = false;
                // UseRealEarCoupler starts from the 5.01 flag and is then forced to true whenever
                // a coupler type is given.
                retVal.UseRealEarCoupler = measurementConditions.UseRealEarCoupler;
                // Any coupler type other than Undefined, such as Coupler2cc, sets the flag even
                // when the 5.01 flag was false; Undefined leaves the copied flag as it is. The
                // coupler type itself is not copied into the 5.0 conditions.
                if (measurementConditions.CouplerType != Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.CouplerType.Undefined)
                {
                    retVal.UseRealEarCoupler = true;
                }
                // Mode and identification are converted by name, and values with no listed
                // counterpart become Undefined.
                retVal.MeasurementMode = ConvertMeasurementMode501To500(measurementConditions.MeasurementMode);
                // The Specified flag is copied unchanged, so the converted mode is written only
                // when the input had one, even if the conversion produced Undefined.
                retVal.MeasurementModeSpecified = measurementConditions.MeasurementModeSpecified;
                retVal.MeasurementIdentification = ConvertMeasurementIdentification501To500(measurementConditions.MeasurementIdentification);
            }
            return retVal;
        }

        /// <summary>
        /// This method converts the REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.CouplerType
        /// to the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.CouplerType value.
        /// </summary>
        /// <param name="couplerType">Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.CouplerType</param>
        /// <returns>REM 5.0 value. Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.CouplerType</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CouplerType ConvertHearingCouplerType501to500(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.CouplerType couplerType)
        {
            CouplerType retVal;
            // The five named coupler types map one to one; any other value, including Undefined,
            // becomes Undefined.
            switch (couplerType)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.CouplerType.Coupler2cc:
                    retVal = PRIVEVEXRemStandard500.CouplerType.Coupler2cc;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.CouplerType.Coupler711:
                    retVal = PRIVEVEXRemStandard500.CouplerType.Coupler711;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.CouplerType.FreiburgerConicalChildrenCoupler:
                    retVal = PRIVEVEXRemStandard500.CouplerType.FreiburgerConicalChildrenCoupler;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.CouplerType.FreiburgerConicalCoupler:
                    retVal = PRIVEVEXRemStandard500.CouplerType.FreiburgerConicalCoupler;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.CouplerType.RealEar:
                    retVal = PRIVEVEXRemStandard500.CouplerType.RealEar;
                    break;
                default:
                    retVal = PRIVEVEXRemStandard500.CouplerType.Undefined;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// This method converts the REM 5.01 data object Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.HearingInstrumentType
        /// to the REM 5.0 data value Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.HearingInstrumentType
        /// </summary>
        /// <param name="hearingInstrumentType">The REM 5.01 value Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.HearingInstrumentType</param>
        /// <returns>The REM 5.0 value: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.HearingInstrumentType</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private HearingInstrumentType ConvertHearingInstrumentType501to500(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.HearingInstrumentType hearingInstrumentType)
        {
            HearingInstrumentType retVal;
            // Most instrument types keep their name. BodyWorn becomes Body, and MC, FullShell and
            // HalfShell all become MITC, so these three cannot be told apart after conversion.
            switch (hearingInstrumentType)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.HearingInstrumentType.ITC:
                    retVal = PRIVEVEXRemStandard500.HearingInstrumentType.ITC;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.HearingInstrumentType.BTE:
                    retVal = PRIVEVEXRemStandard500.HearingInstrumentType.BTE;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.HearingInstrumentType.BodyWorn:
                    retVal = PRIVEVEXRemStandard500.HearingInstrumentType.Body;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.HearingInstrumentType.MC:
                    retVal = PRIVEVEXRemStandard500.HearingInstrumentType.MITC;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.HearingInstrumentType.FullShell:
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.HearingInstrumentType.HalfShell:
                    retVal = PRIVEVEXRemStandard500.HearingInstrumentType.MITC;
                    break;
                default: // Undefined
                    retVal = PRIVEVEXRemStandard500.HearingInstrumentType.Undefined;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// This method converts the REM 5.01 data type Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule
        /// to the REM 5.0 data type
        /// Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule
        /// </summary>
        /// <param name="fittingRule">Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule</param>
        /// <returns>The REM 5.0 fitting rule Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.FittingRule</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FittingRule ConvertFittingRule501to500(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule fittingRule)
        {
            FittingRule retVal;
            // Each of the eleven listed fitting rules maps to the enum member of the same name;
            // any other 5.01 value, including Undefined, becomes Undefined.
            switch (fittingRule)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.Berger:
                    retVal = PRIVEVEXRemStandard500.FittingRule.Berger;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.Byrne:
                    retVal = PRIVEVEXRemStandard500.FittingRule.Byrne;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.CoxMSU:
                    retVal = PRIVEVEXRemStandard500.FittingRule.CoxMSU;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.DSL:
                    retVal = PRIVEVEXRemStandard500.FittingRule.DSL;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.HalfGain:
                    retVal = PRIVEVEXRemStandard500.FittingRule.HalfGain;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.LIBBY:
                    retVal = PRIVEVEXRemStandard500.FittingRule.LIBBY;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.NAL:
                    retVal = PRIVEVEXRemStandard500.FittingRule.NAL;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.NALProf:
                    retVal = PRIVEVEXRemStandard500.FittingRule.NALProf;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.POGO:
                    retVal = PRIVEVEXRemStandard500.FittingRule.POGO;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.POGOII:
                    retVal = PRIVEVEXRemStandard500.FittingRule.POGOII;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.FittingRule.ThirdGain:
                    retVal = PRIVEVEXRemStandard500.FittingRule.ThirdGain;
                    break;
                default:
                    retVal = PRIVEVEXRemStandard500.FittingRule.Undefined;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// This method converts the REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType 
        /// to the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalType
        /// </summary>
        /// <param name="signalType">The REM 5.01 data type: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType</param>
        /// <returns>The REM 5.0 data type: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalType</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SignalType ConvertSignalType501To500(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType signalType)
        {
            SignalType retVal = SignalType.Undefined;
            // Seven signal types map by name, and every unlisted value, including Undefined, falls
            // through to Undefined.
            switch (signalType)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType.SpeechNoise:
                    retVal = SignalType.SpeechNoise;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType.Tone:
                    retVal = SignalType.Tone;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType.Warble:
                    retVal = SignalType.Warble;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType.NarrNoise:
                    retVal = SignalType.NarrNoise;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType.TwoTone:
                    retVal = SignalType.TwoTone;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType.WhiteNoise:
                    retVal = SignalType.WhiteNoise;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalType.PinkNoise:
                    retVal = SignalType.PinkNoise;
                    break;
                default:
                    retVal = SignalType.Undefined;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// This method converts the REM 5.01 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalOutputType 
        /// to the REM 5.0 Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalOutputType
        /// </summary>
        /// <param name="signalOutput">The REM 5.01 data type: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalOutputType</param>
        /// <returns>The REM 5.0 data type: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.SignalOutputType</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SignalOutputType ConvertSignalOutput501To500(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalOutputType signalOutput)
        {
            SignalOutputType retVal;
            // Seven signal output types map by name, and any other 5.01 value becomes Undefined.
            switch (signalOutput)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalOutputType.ExternalBoxCoil:
                    retVal = SignalOutputType.ExternalBoxCoil;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalOutputType.InternalBox:
                    retVal = SignalOutputType.InternalBox;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalOutputType.ExternalBox:
                    retVal = SignalOutputType.ExternalBox;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalOutputType.FreeField:
                    retVal = SignalOutputType.FreeField;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalOutputType.InternalBoxCoil:
                    retVal = SignalOutputType.InternalBoxCoil;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalOutputType.FreeFieldInductionCoil:
                    retVal = SignalOutputType.FreeFieldInductionCoil;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.SignalOutputType.AirConduction:
                    retVal = SignalOutputType.AirConduction;
                    break;
                default:
                    retVal = SignalOutputType.Undefined;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Converts the REM 5.01 data type Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification
        /// to the REM 5.0 data type Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification.
        /// </summary>
        /// <param name="measurementIdentification">The REM 5.01 data: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification</param>
        /// <returns>The REM 5.0 data: Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementIdentification</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MeasurementIdentification ConvertMeasurementIdentification501To500(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification measurementIdentification)
        {
            MeasurementIdentification retVal;
            // Twelve measurement identifications map to members of the same name, and any other
            // 5.01 value becomes Undefined.
            switch (measurementIdentification)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.Audiometry:
                    retVal = MeasurementIdentification.Audiometry;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.UnaidedResponse:
                    retVal = MeasurementIdentification.UnaidedResponse;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.OccludedResponse:
                    retVal = MeasurementIdentification.OccludedResponse;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.InsertionResponseCompensated:
                    retVal = MeasurementIdentification.InsertionResponseCompensated;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.AidedResponse:
                    retVal = MeasurementIdentification.AidedResponse;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.InputOutput:
                    retVal = MeasurementIdentification.InputOutput;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.HarmonicDistortion:
                    retVal = MeasurementIdentification.HarmonicDistortion;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.OcclusionEffect:
                    retVal = MeasurementIdentification.OcclusionEffect;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.RealEarToCouplerDifference:
                    retVal = MeasurementIdentification.RealEarToCouplerDifference;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.XSPL90:
                    retVal = MeasurementIdentification.XSPL90;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.FrequencyResponse:
                    retVal = MeasurementIdentification.FrequencyResponse;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementIdentification.InsertionResponseUncompensated:
                    retVal = MeasurementIdentification.InsertionResponseUncompensated;
                    break;
                default:
                    retVal = MeasurementIdentification.Undefined;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// This method converts the REM 5.01 data Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementMode 
        /// to the REM 5.0 data Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementMode
        /// </summary>
        /// <param name="measurementMode">Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementMode</param>
        /// <returns>Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500.MeasurementMode</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MeasurementMode ConvertMeasurementMode501To500(Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementMode measurementMode)
        {
            MeasurementMode retVal;
            // Four measurement modes map by name, and any other 5.01 value becomes Undefined.
            switch (measurementMode)
            {
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementMode.Battery:
                    retVal = MeasurementMode.Battery;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementMode.FastFourierTransform:
                    retVal = MeasurementMode.FastFourierTransform;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementMode.Sweep:
                    retVal = MeasurementMode.Sweep;
                    break;
                case Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501.MeasurementMode.TimeMeasurement:
                    retVal = MeasurementMode.TimeMeasurement;
                    break;
                default:
                    retVal = MeasurementMode.Undefined;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// This method calculates the difference between the Ear to Coupler.
        /// </summary>
        /// <param name="ear">The ear (realearoutput).</param>
        /// <param name="coupler">The coupler (realearoutput).</param>
        /// <returns>ear[FrequencyMeasurementPoint.Frequency] - coupler[FrequencyMeasurementPoint.Frequency] where matching values exist for Frequency</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrequencyMeasurementPoint[] GetEarCouplerDiff(List<FrequencyMeasurementPoint> ear, List<FrequencyMeasurementPoint> coupler)
        {
            List<FrequencyMeasurementPoint> retVal = new List<FrequencyMeasurementPoint>();
            // The ear curve drives the result. Ear frequencies with no coupler point are dropped,
            // and frequencies present only in the coupler curve never appear.
            foreach (FrequencyMeasurementPoint data in ear)
            {
                FrequencyMeasurementPoint tmp = new FrequencyMeasurementPoint();
                // List.Find returns the first coupler point with exactly the same frequency, so a
                // repeated coupler frequency is paired using its first entry.
                FrequencyMeasurementPoint currCoupler = coupler.Find(delegate(FrequencyMeasurementPoint e) { return (e.Frequency == data.Frequency); });
                if (currCoupler != null)
                {
                    // Both input and output are differenced. For example, an ear point with input
                    // 60 and output 70 and a coupler point with input 60 and output 64, both at
                    // frequency 1000, give an RECD point of input 0 and output 6 at 1000.
                    tmp.Input = data.Input - currCoupler.Input;
                    tmp.Output = data.Output - currCoupler.Output;
                    tmp.Frequency = data.Frequency;
                    retVal.Add(tmp);
                }
            }
            // The result keeps the ear curve's order, and it is empty when no frequencies match or
            // when the ear list is empty.
            return retVal.ToArray();
        }

        /// <summary>
        /// This method calculates the number of measurements per measurement identifier.
        /// </summary>
        /// <param name="doc">An XDocument with the REM Standard 5.01 values.</param>
        /// <returns>The count.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int CountNumberOfMeassurements(XDocument doc)
        {
            int retVal = 0;

            // Counts every MeasurementConditions element anywhere in the document by its local
            // name, so namespace prefixes do not affect the match. The count covers all sections
            // together rather than one identifier.
            IEnumerable<XElement> measurementConditionsEnumerator = doc.Descendants().Where(p => p.Name.LocalName == "MeasurementConditions");
            if (measurementConditionsEnumerator != null)
            {
                // ToList runs the query once. A document without such elements gives zero.
                retVal = measurementConditionsEnumerator.ToList().Count;
            }
            return retVal;
        }
    }
}
