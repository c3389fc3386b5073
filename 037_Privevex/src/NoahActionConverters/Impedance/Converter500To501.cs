/*
 * Converts impedance test data from the 500 XML layout into a new 501 document and returns it as
 * bytes. Convert parses the input, creates an empty 501 document and stamps it with the source's
 * schema location. It then runs four section converters (tympanometry, reflex, and the intact and
 * perforated eardrum tube tests) in that order, so their output is appended to the 501 root in
 * that order. Each section reads names in the 500 root's default namespace and writes into the 501
 * root's namespace, using shared helpers for compliance curves, admittance types, gradients and
 * measurement conditions. Most helpers choose a two-compliance layout when any second compliance
 * is non-zero, and a single-compliance layout otherwise.
 */
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Privevex.Noah.ActionConverters;

namespace NoahActionConverters.Impedance
{
    internal partial class Converter500To501
    {
        /// <summary>
        /// One parsed point of a reflex curve: an optional time and two optional raw integer
        /// compliances. A point with no compliance elements keeps both compliances null but is
        /// still kept.
        /// </summary>
        class ReflexPoint500
        {
            double? _Time;
            public double? Time
            {
                get { return this._Time; }
                set { this._Time = value; }
            }
            int? _ArgumentCompliance1;
            public int? ArgumentCompliance1
            {
                get { return this._ArgumentCompliance1; }
                set { this._ArgumentCompliance1 = value; }
            }
            int? _ArgumentCompliance2;
            public int? ArgumentCompliance2
            {
                get { return this._ArgumentCompliance2; }
                set { this._ArgumentCompliance2 = value; }
            }
        }

        /// <summary>
        /// Returns the 501 bytes, or null when the parsed input has no root or when an exception
        /// escapes outside the Execute wrappers. Both failure cases look the same to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] Convert(byte[] publicData)
        {
            try
            {
                // The helper methods read the 500 default namespace from this document's root, so
                // the root check below must come before any section runs.
                var doc500 = XDocumentUtils.GetXDocument(publicData);

                // 500xmlが抜けていた場合
                if (doc500.Root == null)
                {
                    return null;
                }

                // The new document's root namespace becomes newNs in every section converter, and
                // each section appends its elements directly to this root.
                var doc501 = XDocumentUtils.GetNewImpedanceDocument(501);
                // The xsi:noNamespaceSchemaLocation value of the source root is recorded as the
                // standard the data came from; when it is missing or empty, the literal "500" is
                // recorded instead.
                var att = XDocumentUtils.GetRootAttribute(doc500, "{http://www.w3.org/2001/XMLSchema-instance}noNamespaceSchemaLocation");
                XDocumentUtils.UpdateConvertedFromDataStandardAttribute(doc501, string.IsNullOrEmpty(att) ? 500.ToString() : att);

                // Each section is wrapped separately, so an exception in one is logged and the
                // later sections still run. Elements a failing section had already added to doc501
                // remain in the output.
                Execute(() => ConvertTympTestData(doc501, doc500));
                Execute(() => ConvertReflexData(doc501, doc500));
                Execute(() => ConvertEustachianTubeFunctionIntactEarDrumTestData(doc501, doc500));
                Execute(() => ConvertEustachianTubeFunctionPerforatedEarDrumTestData(doc501, doc500));

                // Runs only after every section has appended its output, so the wrappers that
                // sections add before filling them are included in the cleanup.
                XDocumentUtils.RemoveEmptyElements(doc501);
                XDocumentUtils.RemoveEmptyNamespaces(doc501);

                // Serialized without indentation or added whitespace.
                return XDocumentUtils.GetByteArray(doc501, SaveOptions.DisableFormatting);
            }
            catch (Exception)
            {
            }
            // Reached only when an exception escaped; it is swallowed and reported to the caller
            // as null.
            return null;
        }

        /// <summary>
        /// Runs one conversion step and logs any exception it throws instead of rethrowing it. This
        /// is what lets Convert continue with the next section after a failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Execute(Action action, [CallerMemberName] string callerName = "")
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("SystemCompatibleTestConverter - Message:[{0}]", e);
            }
        }

        /// <summary>
        /// For each TympTestData anywhere in the source, builds one 501 TympTestData with children
        /// in a fixed order: compliance curve, first and second admittance types, gradient,
        /// SmooringIndex, ResultOfTympTestType, VolumeUnit and measurement condition. Converted
        /// sub-elements are kept only when they have child elements, and copied leaf values only
        /// when the source element exists. The finished element is appended to the root only if it
        /// gained at least one child.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ConvertTympTestData(XDocument doc501, XDocument doc500)
        {
            // Convert has already returned when the source root is null, so ns is the 500 root's
            // default namespace whenever this runs.
            var ns = doc500.Root != null ? doc500.Root.GetDefaultNamespace() : null;
            var newNs = doc501.Root != null ? doc501.Root.GetDefaultNamespace() : null;

            // TympTestDataコンポーネント
            foreach (var tympTestData in doc500.Descendants(ns + "TympTestData"))
            {
                // タグごとに変える
                var complianceCurve = ConvertComplianceCurve(tympTestData.Element(ns + "ComplianceCurve"));
                // AdmittanceType1 is written under the name AdmittanceType. The empty element
                // passed in is the container that ConvertAdmittanceType fills and returns, so its
                // name decides the output name.
                var admittanceType1 = ConvertAdmittanceType(tympTestData.Element(ns + "AdmittanceType1"), new XElement("AdmittanceType"));
                var admittanceType2 = ConvertAdmittanceType(tympTestData.Element(ns + "AdmittanceType2"), new XElement("AdmittanceType2"));
                var gradient = ConvertGradient(tympTestData.Element(ns + "Gradient"));

                var tympTestDataCmp = new XElement(newNs + "TympTestData");

                // The HasElements checks also drop the bare Gradient element that ConvertGradient
                // returns when the source has no ImpedanceCollection3rd.
                if (complianceCurve != null && complianceCurve.HasElements)
                {
                    tympTestDataCmp.Add(complianceCurve);
                }
                if (admittanceType1 != null && admittanceType1.HasElements)
                {
                    tympTestDataCmp.Add(admittanceType1);
                }
                if (admittanceType2 != null && admittanceType2.HasElements)
                {
                    tympTestDataCmp.Add(admittanceType2);
                }
                if (gradient != null && gradient.HasElements)
                {
                    tympTestDataCmp.Add(gradient);
                }

                // SmooringIndex
                {
                    // Only the first SmooringIndex is copied, as text. An element with an empty
                    // value is still copied.
                    var smooringIndexEle = tympTestData.Elements(ns + "SmooringIndex").FirstOrDefault();
                    if (smooringIndexEle != null)
                    {
                        tympTestDataCmp.Add(new XElement(newNs + "SmooringIndex", smooringIndexEle.Value));
                    }
                }
                // ResultOfTympTestType
                {
                    var resultOfTympTestTypeEle = tympTestData.Elements(ns + "ResultOfTympTestType").FirstOrDefault();
                    if (resultOfTympTestTypeEle != null)
                    {
                        tympTestDataCmp.Add(new XElement(newNs + "ResultOfTympTestType", resultOfTympTestTypeEle.Value));
                    }
                }
                // VolumeUnit
                {
                    var volumeUnitEle = tympTestData.Elements(ns + "VolumeUnit").FirstOrDefault();
                    if (volumeUnitEle != null)
                    {
                        tympTestDataCmp.Add(new XElement(newNs + "VolumeUnit", volumeUnitEle.Value));
                    }
                }
                // MeasurementCondition
                {
                    // ConvertMeasurementCondition takes the first of each of its three frequency
                    // elements with First(), so a condition missing one of them throws. Execute
                    // then logs it and ends this whole section.
                    var measurementCondition = ConvertMeasurementCondition(tympTestData.Element(ns + "MeasurementCondition"));
                    if (measurementCondition != null && measurementCondition.HasElements)
                    {
                        tympTestDataCmp.Add(measurementCondition);
                    }
                }
                // tympTestDataCmp is always non-null here, so only HasElements decides whether the
                // test is written.
                if (tympTestDataCmp != null && tympTestDataCmp.HasElements)
                {
                    doc501.Root.Add(tympTestDataCmp);
                }

            }
        }

        /// <summary>
        /// Appends one 501 ReflexTestData per source ReflexTestData, in source order, as built by
        /// ConvertReflexCurves.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ConvertReflexData(XDocument doc501, XDocument doc500)
        {
            // 反射衰弱を作成
            var reflexCurveFragments = ConvertReflexCurves(doc501, doc500);
            foreach (var reflexCurve in reflexCurveFragments)
            {
                // ルートに追加
                if (doc501.Root != null)
                {
                    doc501.Root.Add(reflexCurve);
                }
            }
        }

        /// <summary>
        /// When the source has any EustachianTubeFunctionIntactEarDrumTestData, adds a single 501
        /// element of that name and merges into it the children of all source instances. Every
        /// ComplianceCurve is converted and every SmooringIndex is copied. After those come the
        /// first AdmittanceType2 and the first MeasurementCondition found under any instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ConvertEustachianTubeFunctionIntactEarDrumTestData(XDocument doc501, XDocument doc500)
        {
            var ns = doc500.Root != null ? doc500.Root.GetDefaultNamespace() : null;
            var newNs = doc501.Root != null ? doc501.Root.GetDefaultNamespace() : null;
            // With no source element the method returns before touching doc501, so no empty
            // wrapper is created.
            if (doc500.Descendants(ns + "EustachianTubeFunctionIntactEarDrumTestData").ToList().Count == 0)
            {
                return;
            }

            if (doc501.Root != null)
            {
                // The wrapper is added first and then looked up by name as output, so every later
                // step writes into the element already attached to the root.
                doc501.Root.Add(new XElement(newNs + "EustachianTubeFunctionIntactEarDrumTestData"));
                var output = doc501.Root.Element(newNs + "EustachianTubeFunctionIntactEarDrumTestData");
                // DataStandard api-500のComplianceCurveコンポーネントを変換
                foreach (var complianceCurve in doc500.Descendants(ns + "EustachianTubeFunctionIntactEarDrumTestData").Elements(ns + "ComplianceCurve"))
                {
                    if (complianceCurve == null) continue;

                    var converted = ConvertComplianceCurve(complianceCurve);
                    if (converted != null && output != null)
                    {
                        output.Add(converted);
                    }
                }

                // SmooringIndexを変換
                foreach (var timeToPeakPressure in doc500.Descendants(ns + "EustachianTubeFunctionIntactEarDrumTestData").Elements(ns + "SmooringIndex"))
                {
                    if (timeToPeakPressure != null && output != null)
                    {
                        output.Add(new XElement(newNs + "SmooringIndex", timeToPeakPressure.Value));
                    }
                }

                // AdmittanceTypeを変換
                var admittanceType = ConvertAdmittanceType(
                        doc500.Descendants(ns + "EustachianTubeFunctionIntactEarDrumTestData").Descendants(ns + "AdmittanceType2").FirstOrDefault(),
                        new XElement("AdmittanceType2"));
                if (admittanceType != null && output != null)
                {
                    output.Add(admittanceType);
                }

                // MeasurementConditionを変換
                var measurementCondition = ConvertMeasurementCondition(
                    doc500.Descendants(ns + "EustachianTubeFunctionIntactEarDrumTestData").Descendants(ns + "MeasurementCondition").FirstOrDefault());
                // Null here means the condition was missing or had no descendants.
                if (measurementCondition == null) return;

                if (output != null) output.Add(measurementCondition);
            }
        }

        /// <summary>
        /// When the source has any EustachianTubeFunctionPerforatedEarDrumTestData, adds one 501
        /// element of that name and fills it from all source instances. Each HIBAccommodationCurve
        /// is rebuilt with its HIBSPLAccommodationCurve and SmooringIndex values. Every
        /// TimeConstant and TimeDurationAtSmallCanalDetector is copied as text, and finally the
        /// first PressureUnit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ConvertEustachianTubeFunctionPerforatedEarDrumTestData(XDocument doc501, XDocument doc500)
        {
            var ns = doc500.Root != null ? doc500.Root.GetDefaultNamespace() : null;
            var newNs = doc501.Root != null ? doc501.Root.GetDefaultNamespace() : null;
            if (doc500.Descendants(ns + "EustachianTubeFunctionPerforatedEarDrumTestData").ToList().Count == 0)
            {
                return;
            }

            if (doc501.Root != null)
            {
                doc501.Root.Add(new XElement(newNs + "EustachianTubeFunctionPerforatedEarDrumTestData"));
                var output = doc501.Root.Element(newNs + "EustachianTubeFunctionPerforatedEarDrumTestData");
                // DataStandard api-500のHIBAccommodationCurveコンポーネントを変換
                foreach (var hibAccommodationCurveFromOut in doc500.Descendants(ns + "EustachianTubeFunctionPerforatedEarDrumTestData").Elements(ns + "HIBAccommodationCurve"))
                {
                    if (hibAccommodationCurveFromOut != null)
                    {
                        var hibSPLAccommodationCurveEle = hibAccommodationCurveFromOut.Element(ns + "HIBSPLAccommodationCurve");
                        // A missing child becomes null, and the XElement constructor skips null
                        // content. A curve with neither child therefore still produces an empty
                        // HIBAccommodationCurve.
                        var hibSPLAccommodationCurve = hibSPLAccommodationCurveEle != null ? new XElement(newNs + "HIBSPLAccommodationCurve", hibSPLAccommodationCurveEle.Value) : null;
                        var timeToEnquilibriumPressureEle = hibAccommodationCurveFromOut.Element(ns + "SmooringIndex");
                        var timeToEnquilibriumPressure = timeToEnquilibriumPressureEle != null ? new XElement(newNs + "SmooringIndex", timeToEnquilibriumPressureEle.Value) : null;
                        if (output != null) output.Add(new XElement(newNs + "HIBAccommodationCurve", hibSPLAccommodationCurve, timeToEnquilibriumPressure));
                    }
                }

                // TimeConstantのコンポーネントを変換
                foreach (var timeConstantFromEustachianTubeFunction in doc500.Descendants(ns + "EustachianTubeFunctionPerforatedEarDrumTestData").Elements(ns + "TimeConstant"))
                {
                    if (timeConstantFromEustachianTubeFunction != null && output != null)
                    {
                        output.Add(new XElement(newNs + "TimeConstant", timeConstantFromEustachianTubeFunction.Value));
                    }
                }

                // TimeDurationAtSmallCanalDetector
                foreach (var timeDurationAtSmallCanalDetector in doc500.Descendants(ns + "EustachianTubeFunctionPerforatedEarDrumTestData").Elements(ns + "TimeDurationAtSmallCanalDetector"))
                {
                    if (timeDurationAtSmallCanalDetector != null && output != null)
                    {
                        output.Add(new XElement(newNs + "TimeDurationAtSmallCanalDetector", timeDurationAtSmallCanalDetector.Value));
                    }
                }

                // PressureUnit
                var pressureUnit = doc500.Descendants(ns + "EustachianTubeFunctionPerforatedEarDrumTestData").Elements(ns + "PressureUnit").FirstOrDefault();
                // With no PressureUnit the method simply ends; everything converted above stays in
                // place.
                if (pressureUnit == null) return;

                if (output != null) output.Add(new XElement(newNs + "PressureUnit", pressureUnit.Value));
            }
        }

        /// <summary>
        /// Reads ArgumentComplianceUnit and ValueComplianceUnit from the first Value at or below
        /// fragment. It returns null only for a null fragment. Otherwise it returns a tuple whose
        /// items are null when there is no Value or the unit elements are missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Tuple<String, String> GetComplianceUnit(XElement fragment)
        {
            // complianceUnitを取得
            if (fragment == null) return null;
            var ns = fragment.GetDefaultNamespace();
            // DescendantsAndSelf includes fragment itself, so callers may pass a Value element
            // directly. The query is lazy and is evaluated again by each FirstOrDefault below.
            var cValues = fragment
                .DescendantsAndSelf(ns + "Value")
                .Select(x => new
                {
                    ArgumentComplianceUnit = (string)x.Element(ns + "ArgumentComplianceUnit"),
                    ValueComplianceUnit = (string)x.Element(ns + "ValueComplianceUnit"),
                });

            var argumentCompliance1 = cValues.FirstOrDefault() != null ? cValues.FirstOrDefault().ArgumentComplianceUnit : null;
            var argumentCompliance2 = cValues.FirstOrDefault() != null ? cValues.FirstOrDefault().ValueComplianceUnit : null;
            return new Tuple<String, String>(argumentCompliance1, argumentCompliance2);
        }

        /// <summary>
        /// Builds a 501 Compliance element from a ComplianceCurve. Each ImpedanceCollection with a
        /// MeatusPressure child becomes a point: its SmooringIndex text, plus its two integer
        /// compliances converted with the units from the first Value. If any converted second
        /// compliance is non-zero, the result is HIBVolumeForCC with both values and both units.
        /// Otherwise it is VolumeForOne with the first value and ArgumentComplianceUnit only. For
        /// example, if every point converts to 0.0 for the second compliance, the single layout is
        /// used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static XElement ConvertComplianceCurve(XElement fragment)
        {
            if (fragment == null) return null;
            var ns = fragment.GetDefaultNamespace();
            //complianceのユニットを取得
            var cu = GetComplianceUnit(fragment.Descendants(ns + "Value").FirstOrDefault());
            // 圧平均値リストを作成
            var values = fragment.Descendants(ns + "ImpedanceCollection")
                .Select(x => new
                {
                    x,
                    xElement = x.Element(ns + "MeatusPressure"),
                })
                .Where(t => t.xElement != null)
                .Select(p => new
                {
                    pressure = (string)p.x.Element(ns + "SmooringIndex"),
                    argumentCompliance1 = ValueConverter.GetFormat501ComplianceValue((int)p.xElement.Element(ns + "ArgumentCompliance1"), cu.Item1),
                    argumentCompliance2 = ValueConverter.GetFormat501ComplianceValue((int)p.xElement.Element(ns + "ArgumentCompliance2"), cu.Item2),
                });

            //complianceが存在しなかった場合全ての値が0もしくは0.000
            //二つのComplianceの値が存在するかチェックする
            bool isExist = values.Count(p => !IsZeroish(p.argumentCompliance2)) > 0;

            // The outer container is HIBAccommodationPointList in the two-compliance layout and
            // Value in the single layout. Each point is always a HIBAccommodationPointList
            // element.
            var valueFragment = isExist ? new XElement("HIBAccommodationPointList") : new XElement("Value");
            foreach (var hibAcommodationPointListTeiFrontVolumeList in values)
            {
                var argumentCompliance =
                    isExist ? new XElement("HIBAccommodationPointList",
                            new XElement("SmooringIndex", hibAcommodationPointListTeiFrontVolumeList.pressure),
                            new XElement("ArgumentCompliance1", hibAcommodationPointListTeiFrontVolumeList.argumentCompliance1),
                            new XElement("ArgumentCompliance2", hibAcommodationPointListTeiFrontVolumeList.argumentCompliance2))
                        : new XElement("HIBAccommodationPointList",
                            new XElement("SmooringIndex", hibAcommodationPointListTeiFrontVolumeList.pressure),
                            new XElement("ArgumentCompliance1", hibAcommodationPointListTeiFrontVolumeList.argumentCompliance1));

                valueFragment.Add(argumentCompliance);
            }

            // First() below throws when there is no Value. The units go through FixInvalidEnum
            // only for output; the value conversions above used the raw units from cu.
            var unitInformaion = fragment.Descendants(ns + "Value").Select(x => new
                                {
                                    argumentCompliance1 = (string)x.Element(ns + "ArgumentComplianceUnit"),
                                    argumentCompliance2 = (string)x.Element(ns + "ValueComplianceUnit"),
                                });
            // Utyn.Value.ArgumentCompliance1.ArgumentComplianceUnitを取得
            var argumentComplianceUnit = new XElement("UnitInformation",
                                        isExist ? new XElement("ArgumentCompliance1", FixInvalidEnum((string)unitInformaion.First().argumentCompliance1))
                                            : new XElement("ArgumentComplianceUnit", FixInvalidEnum((string)unitInformaion.First().argumentCompliance1)),
                                        isExist ? new XElement("ArgumentCompliance2", FixInvalidEnum((string)unitInformaion.First().argumentCompliance2))
                                            : null);

            // conpliance を作成
            return isExist ? new XElement("Compliance",
                                        new XElement("HIBVolumeForCC",
                                            valueFragment,
                                            argumentComplianceUnit))
                            : new XElement("Compliance",
                                        new XElement("VolumeForOne",
                                            valueFragment,
                                            argumentComplianceUnit));
        }

        /// <summary>
        /// For each source ReflexTestData, turns every Value under its ReflexCurve into a point and
        /// decides between the two-compliance (HIB) layout and the single layout. It then adds unit
        /// information, the converted ReflexRecognition and the impedance measurement condition.
        /// Returns the finished elements without attaching them to doc501.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static List<XElement> ConvertReflexCurves(XDocument doc501, XDocument doc500)
        {
            // One list is reused for every test and is cleared at the start of each iteration, so
            // points never carry over from one test to the next.
            var points500 = new List<ReflexPoint500>();

            var ns500 = doc500.Root != null ? doc500.Root.GetDefaultNamespace() : null;
            var newNs = doc501.Root != null ? doc501.Root.GetDefaultNamespace() : null;

            var newFragmentList = new List<XElement>();
            // ToList takes a snapshot of the source tests before any output is built.
            foreach (var reflexTestData in doc500.Descendants(ns500 + "ReflexTestData").ToList())
            {
                // テスト単位
                // HIB、Complianceどちらも
                var newFragmentRootElement = new XElement(newNs + "ReflexTestData");
                var valueList = reflexTestData
                    .Descendants(ns500 + "ReflexCurve")
                    .Descendants(ns500 + "Value")
                    .ToList();

                bool isHib = false;
                points500.Clear();

                foreach (var value in valueList)
                {
                    // Time comes from HIBSPLAccommodationCurve, and the two compliances come from
                    // ArgumentCompliance1 and ArgumentCompliance2 under MeatusPressure; any
                    // missing level yields null.
                    var time = value.Element(ns500 + "HIBSPLAccommodationCurve");
                    var timeStr = time != null ? time.Value : null;
                    var frequencyShiftLayerElement = value.Element(ns500 + "MeatusPressure");
                    var frequencyLayerElement = frequencyShiftLayerElement != null ? frequencyShiftLayerElement.Element(ns500 + "ArgumentCompliance1") : null;
                    var ImpedancePhaseLayerElement = frequencyShiftLayerElement != null ? frequencyShiftLayerElement.Element(ns500 + "ArgumentCompliance2") : null;
                    var admittance1 = frequencyLayerElement != null ? frequencyLayerElement.Value : null;
                    var admittance2 = ImpedancePhaseLayerElement != null ? ImpedancePhaseLayerElement.Value : null;
                    //     undefinedだとsomethingでエラーになるため
                    if (admittance1 != null || admittance2 != null)
                    {
                        var point500 = new ReflexPoint500() {
                            Time = ValueConverter.GetValueOrNull<double>(timeStr),
                            ArgumentCompliance1 = ValueConverter.GetValueOrNull<int>(admittance1),
                            ArgumentCompliance2 = ValueConverter.GetValueOrNull<int>(admittance2),
                        };
                        points500.Add(point500);
                        // isHib is set once and stays set. For second compliances 0, 0, 3 it turns
                        // true at the third point and applies to the whole test.
                        if (point500.ArgumentCompliance2 != null && !isHib && admittance2 != null && point500.ArgumentCompliance2 != 0)
                        {
                            isHib = true;
                        }
                    }
                    else
                    {
                        points500.Add(new ReflexPoint500() {
                            Time = ValueConverter.GetValueOrNull<double>(timeStr),
                            ArgumentCompliance1 = null,
                            ArgumentCompliance2 = null,
                        });
                    }
                }

                // The MilliLitre pair is used only when GetComplianceUnit returns null. If a Value
                // exists but lacks its unit elements, the tuple holds nulls instead.
                var complianceUnit =
                    (GetComplianceUnit(reflexTestData.Descendants(ns500 + "ReflexCurve").Descendants(ns500 + "Value").FirstOrDefault())
                     ?? new Tuple<string, string>("MilliLitre", "MilliLitre"));

                // ポイントに単位を付けてfragmentに変換
                var pointFragments = new List<XElement>();
                foreach (var point500 in points500)
                {
                    //addで値がnullだとXMLに不正が出る
                    var pointFragement = new XElement(
                        newNs + "HIBAccommodationPointList",
                        new XElement(newNs + "HIBSPLAccommodationCurve", point500.Time));

                    // Both compliances stay 0.0 unless both raw values are present; a point is
                    // never converted with only one of them.
                    var compliance1 = 0.0;
                    var compliance2 = 0.0;

                    if (point500.ArgumentCompliance1 != null && point500.ArgumentCompliance2 != null)
                    {
                        compliance1 = ValueConverter.GetFormat501ComplianceValue((int)point500.ArgumentCompliance1, complianceUnit.Item1);
                        compliance2 = ValueConverter.GetFormat501ComplianceValue((int)point500.ArgumentCompliance2, complianceUnit.Item2);
                    }

                    // The HIB layout writes both compliances for every point, including 0.0 for
                    // points without data. The single layout writes ArgumentCompliance only when
                    // both raw values exist. For example, a point with only ArgumentCompliance1 =
                    // 4 gets only its time element.
                    if (isHib)
                    {
                        pointFragement.Add(new XElement(newNs + "ArgumentCompliance1", compliance1),
                                            new XElement(newNs + "ArgumentCompliance2", compliance2));
                    }
                    else
                    {
                        ///Heighがnullの場合に下記のエレメントを追加するとエラーになる
                        //不正なXMLの可能性があるをここで防ぐ
                        if (point500.ArgumentCompliance1 != null && point500.ArgumentCompliance2 != null)
                        {
                            pointFragement.Add(new XElement(newNs + "ArgumentCompliance", compliance1));
                        }
                    }
                    pointFragments.Add(pointFragement);
                }

                // FixInvalidEnum affects only the unit elements written here; the point values
                // were converted with the unmapped units.
                var argumentComplianceUnit1 = FixInvalidEnum(complianceUnit.Item1);
                var argumentComplianceUnit2 = FixInvalidEnum(complianceUnit.Item2);

                var unitInformaions = isHib ? new XElement(newNs + "UnitInformation",
                                            new XElement(newNs + "ArgumentCompliance1", argumentComplianceUnit1),
                                            new XElement(newNs + "ArgumentCompliance2", argumentComplianceUnit2))
                                            : new XElement(newNs + "UnitInformation",
                                                new XElement(newNs + "ArgumentComplianceUnit", argumentComplianceUnit1));

                // fragmentを取得
                var fragment = isHib ? new XElement(newNs + "ReflexCurve",
                                           new XElement("HIBHeightCollectionLinkedVolumeLevels",
                                               new XElement(newNs + "ListOfValuesThatLinkedToPressure", pointFragments),
                                               new XElement("OnsetLatencyTime", 0),
                                               new XElement("ListOfExtremeValue", 0),
                                               unitInformaions))
                                     : new XElement(newNs + "ReflexCurve",
                                           new XElement("CreatedOfData",
                                               new XElement(newNs + "ListOfValuesThatLinkedToSound", pointFragments),
                                               unitInformaions));
                newFragmentRootElement.Add(fragment);

                // ResultOfReflexTestType
                if (reflexTestData.Elements(ns500 + "ReflexRecognition").FirstOrDefault() != null)
                {
                    var reflexTest = ConvertResultOfReflexTest(reflexTestData);
                    if (reflexTest != null)
                    {

                        newFragmentRootElement.Add(reflexTest);
                    }
                }

                // MeasurementCondition
                var measurementCondition = ConvertImpedanceMeasurementCondition(reflexTestData);
                newFragmentRootElement.Add(measurementCondition);

                // 戻り値を作成
                newFragmentList.Add(newFragmentRootElement);
            }
            return newFragmentList;
        }

        /// <summary>
        /// Maps the first ReflexRecognition using the first SetPoint ComplianceUnit value. If that
        /// value is neither Ipsi nor Contra (including missing): UpDown gives IndividualityOfIpsi
        /// "Ipsi", DownUp gives IndividualityOfIpsi "Contra", and anything else gives null. For
        /// Ipsi, the same two values go into IndividualityOfContra, and any other value is copied
        /// into ResultOfReflexTestType. For Contra, every value, UpDown and DownUp included, is
        /// copied into ResultOfReflexTestType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static XElement ConvertResultOfReflexTest(XElement reflexTest)
        {
            if (reflexTest == null) return null;
            var ns500 = reflexTest.GetDefaultNamespace();
            var valueFragment = reflexTest.Elements(ns500 + "ReflexRecognition").FirstOrDefault();

            var isIpsiIpsi = GetFirstOrDefaultValue(reflexTest.Descendants(ns500 + "SetPoint").Elements(ns500 + "ComplianceUnit"));

            if (valueFragment != null && isIpsiIpsi != "Ipsi" && isIpsiIpsi != "Contra")
            {
                if (valueFragment.Value == "UpDown" || valueFragment.Value == "DownUp")
                {
                    string IpsiorContraString = null;

                    if (valueFragment.Value == "UpDown")
                    {
                        IpsiorContraString = "Ipsi";
                    }
                    if (valueFragment.Value == "DownUp")
                    {
                        IpsiorContraString = "Contra";
                    }
                    return new XElement("ReflexRecognition", new XElement("IndividualityOfIpsi", IpsiorContraString));
                }
            }

            // Only reached for Ipsi or Contra, or for an unmatched value when the unit is neither,
            // because the first block returns for the UpDown and DownUp cases.
            if (valueFragment != null && isIpsiIpsi == "Ipsi")
            {
                if (valueFragment.Value == "UpDown" || valueFragment.Value == "DownUp")
                {
                    string IpsiorContraString = null;
                    if (valueFragment.Value == "UpDown")
                    {
                        IpsiorContraString = "Ipsi";
                    }
                    if (valueFragment.Value == "DownUp")
                    {
                        IpsiorContraString = "Contra";
                    }
                    return new XElement("ReflexRecognition", new XElement("IndividualityOfContra", IpsiorContraString));
                }
            }
            if (valueFragment != null && isIpsiIpsi == "Ipsi" && valueFragment.Value != "UpDown" && valueFragment.Value != "DownUp")
            {
                return new XElement("ReflexRecognition", new XElement("ResultOfReflexTestType", valueFragment.Value));
            }

            if (valueFragment != null && isIpsiIpsi == "Contra")
            {
                return new XElement("ReflexRecognition", new XElement("ResultOfReflexTestType", valueFragment.Value));
            }
            // Also returned when there is no ReflexRecognition.
            return null;
        }

        /// <summary>
        /// Fills the container it is given from the first IpsiAsIpsi and the first Value units, and
        /// returns that container. It returns null for a null fragment or one without any
        /// IpsiAsIpsi. If any IpsiAsIpsi has a non-zero ArgumentCompliance2, it adds HIBVolumeForCC
        /// with both values and both units. Otherwise it adds VolumeForOne with the first value and
        /// its unit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static XElement ConvertAdmittanceType(XElement fragment, XElement newFragmentRootElement)
        {
            if (fragment == null) return null;
            var ns = fragment.GetDefaultNamespace();
            if (fragment.Descendants(ns + "IpsiAsIpsi").Any())
            {
                // Convert.ToInt32 throws on non-integer text, which aborts the calling section
                // through Execute.
                var isIpsiAcrossExist = fragment.Descendants(ns + "IpsiAsIpsi").Count(p =>
                    {
                        var isExist = p.Element(ns + "ArgumentCompliance2");
                        return (isExist != null &&
                                System.Convert.ToInt32(isExist.Value.ToString()) != 0);
                    }) > 0;

                // Both units in this dictionary have already been passed through FixInvalidEnum,
                // so MilliLitre arrives as Triggered, and that mapped unit is also used for the
                // value conversions below.
                var heightTags = GetComplianceTypeValues(fragment);
                // When both compliances are missing they are set to zero, as missing compliances
                // are written elsewhere.
                if (heightTags["SoundPressure"] == null && heightTags["AdmitivtyType"] == null)
                {
                    // If only one compliance is missing it stays null, but Convert.ToInt32 turns a
                    // null object into 0, so it still converts as zero.
                    heightTags["SoundPressure"] = 0;
                    heightTags["AdmitivtyType"] = 0;
                }

                if (isIpsiAcrossExist)
                {
                    // The copy constructor adds a copy, so the element is looked up again by name
                    // to get the instance that is actually attached.
                    newFragmentRootElement.Add(new XElement(new XElement("HIBVolumeForCC")));
                    var magnitudeListLinkedVolumeLevels = newFragmentRootElement.Element("HIBVolumeForCC");

                    var compliance1 = ValueConverter.GetFormat501ComplianceValue(System.Convert.ToInt32(heightTags["SoundPressure"]), (string)heightTags["ValueUnit"]);
                    var compliance2 = ValueConverter.GetFormat501ComplianceValue(System.Convert.ToInt32(heightTags["AdmitivtyType"]), (string)heightTags["PhaseUnit"]);
                    if (magnitudeListLinkedVolumeLevels == null)
                    {
                        return newFragmentRootElement;
                    }

                    magnitudeListLinkedVolumeLevels.Add(
                            new XElement("MagnitudeValue",
                                new XElement("ArgumentCompliance1", compliance1),
                                new XElement("ArgumentCompliance2", compliance2))
                        );

                    // Records the two unit names beside the values: the first value's unit and
                    // then the second value's unit.
                    magnitudeListLinkedVolumeLevels.Add(
                            new XElement("HIBGradientUnitType",
                                new XElement("ArgumentCompliance1", heightTags["ValueUnit"]),
                                new XElement("ArgumentCompliance2", heightTags["PhaseUnit"]))
                        );
                }
                else
                {
                    // The single layout writes only the first compliance and its unit; the second
                    // compliance is ignored.
                    newFragmentRootElement.Add(new XElement(new XElement("VolumeForOne")));
                    var shuntHalfValueWidth = newFragmentRootElement.Element("VolumeForOne");

                    var compliance = ValueConverter.GetFormat501ComplianceValue(System.Convert.ToInt32(heightTags["SoundPressure"]), (string)heightTags["ValueUnit"]);
                    if (shuntHalfValueWidth == null)
                    {
                        return newFragmentRootElement;
                    }

                    shuntHalfValueWidth.Add(
                        new XElement("Value", new XElement("ArgumentCompliance1", compliance)));
                    shuntHalfValueWidth.Add(
                        new XElement("UnitInformation", new XElement("ArgumentComplianceUnit", heightTags["ValueUnit"])));
                }
                return newFragmentRootElement;
            }
            return null;
        }

        // 変化率
        [MethodImpl(MethodImplOptions.NoInlining)]
        static XElement ConvertGradient(XElement fragment)
        {
            //変換結果のXDocumenetのfragment
            if (fragment == null) return null;
            // Converts a Gradient element. A null input gives null, and an input without
            // ImpedanceCollection3rd gives a bare Gradient that callers drop. Otherwise it uses
            // the first ArgumentCompliance1 and ArgumentCompliance2 under ImpedanceCollection3rd
            // and the first direct GradientComplianceUnit, for which one unit serves both values.
            // The output is HIBVolumeForCC when any second compliance is non-zero, and StaticType
            // otherwise.
            var ns = fragment.GetDefaultNamespace();
            if (!fragment.Descendants(ns + "ImpedanceCollection3rd").Any())
                return new XElement("Gradient");

            //新しいfragmentの作成
            var doc = new XElement("Gradient");
            //新しいfragmentの作成終了

            //Gradientの取得
            var isTeiExist = fragment.Descendants(ns + "ImpedanceCollection3rd").Count(p =>
                                {
                                    var isExist = p.Element(ns + "ArgumentCompliance2");
                                    return (isExist != null &&
                                            System.Convert.ToInt32(isExist.Value.ToString()) != 0);
                                }) > 0;

            // First() throws when any of these is missing, including ArgumentCompliance2 in the
            // single layout.
            object meatusGradientOfPeakPressure = fragment.Descendants(ns + "ImpedanceCollection3rd").Elements(ns + "ArgumentCompliance1").First().Value;
            object frontVolumeGradientOfPeakPressure = fragment.Descendants(ns + "ImpedanceCollection3rd").Elements(ns + "ArgumentCompliance2").First().Value;
            var gradientComplianceUnit = (string)fragment.Elements(ns + "GradientComplianceUnit").First().Value;

            // The unit is mapped before the conversions, so both the values and the written unit
            // use the mapped name.
            gradientComplianceUnit = FixInvalidEnum(gradientComplianceUnit);

            int complicance;
            // Integer text is converted, and any other text is kept as it was. For example, "12"
            // is converted with the unit, while "abc" is written unchanged.
            if (int.TryParse(meatusGradientOfPeakPressure.ToString(), out complicance))
            {
                meatusGradientOfPeakPressure = ValueConverter.GetFormat501ComplianceValue(complicance, gradientComplianceUnit);
            }

            if (int.TryParse(frontVolumeGradientOfPeakPressure.ToString(), out complicance))
            {
                frontVolumeGradientOfPeakPressure = ValueConverter.GetFormat501ComplianceValue(complicance, gradientComplianceUnit);
            }

            // The outer new XElement(...) copies its argument, so the ImpedanceCollection3rd
            // element is added with the same content.
            doc.Add(isTeiExist ?
                new XElement(
                    new XElement("ImpedanceCollection3rd",
                        new XElement("HIBVolumeForCC",
                                new XElement("ArgumentCompliance1", meatusGradientOfPeakPressure),
                                new XElement("ArgumentCompliance2", frontVolumeGradientOfPeakPressure)
                            )
                        )
                    ) :
                new XElement(
                     new XElement("ImpedanceCollection3rd",
                        new XElement("StaticType",
                            new XElement("ArgumentCompliance1", meatusGradientOfPeakPressure)
                            )
                        )
                    ));

            // In the two-compliance layout the single gradient unit is written for both
            // compliances.
            doc.Add(isTeiExist ?
                new XElement(
                    new XElement("GradientComplianceUnit",
                        new XElement("HIBGradientUnitType",
                            new XElement("ArgumentCompliance1", gradientComplianceUnit),
                            new XElement("ArgumentCompliance2", gradientComplianceUnit)
                            )
                        )
                    ) :
                new XElement(
                    new XElement("GradientComplianceUnit",
                        new XElement("StaticGradientUnitType",
                            new XElement("ArgumentComplianceUnit", gradientComplianceUnit)
                            )
                        )
                    ));

            return doc;
        }

        // 周波数・500
        [MethodImpl(MethodImplOptions.NoInlining)]
        static XElement ConvertMeasurementCondition(XElement fragment)
        {

            // Returns null for a null or childless fragment. Otherwise it copies the first
            // StartFrequency and EndFrequency, searched at any depth. FrequecyStep is wrapped in
            // Value when it parses as an integer and replaced by an Undefined marker otherwise, so
            // "10" gives FrequecyStep/Value 10 and "auto" gives FrequecyStep/Undefined. A missing
            // frequency element makes First() throw.
            if (fragment == null) return null;
            var ns = fragment.GetDefaultNamespace();
            //変換後のXDocumentのfragment
            if (!fragment.Descendants().Any()) return null;
            var doc = new XElement("MeasurementCondition");

            var startFrequency = fragment.DescendantsAndSelf().Elements(ns + "StartFrequency").First().Value;
            var endFrequency = fragment.DescendantsAndSelf().Elements(ns + "EndFrequency").First().Value;
            var frequecyStep = fragment.DescendantsAndSelf().Elements(ns + "FrequecyStep").First().Value;
            int frequencyStep500;

            doc.Add(new XElement("StartFrequency", startFrequency),
                    new XElement("EndFrequency", endFrequency),
                    int.TryParse(frequecyStep, out frequencyStep500) ? new XElement("FrequecyStep", new XElement("Value", frequecyStep))
                    : new XElement("FrequecyStep", new XElement("Undefined", "Undefined")));
            return doc;
        }

        // インピーダンス・周波数測定・500
        [MethodImpl(MethodImplOptions.NoInlining)]
        static XElement ConvertImpedanceMeasurementCondition(XElement fragment)
        {

            // source
            if (fragment == null) return null;
            // Builds ImpedanceMeasurementCondition from a reflex test, taking the first of each
            // listed child across all its SetPoint elements. Each value found is written and each
            // missing one is left out; LowGearShift alone is wrapped in a Value element. The
            // AdmittanceType2 found under a SetPoint is converted and included only if it has
            // children. Returns null when there is no SetPoint.
            var ns = fragment.GetDefaultNamespace();
            var fragmentSource = fragment;

            if (!fragmentSource.Descendants(ns + "SetPoint").Any()) return null;

            // target
            var doc = new XElement("ImpedanceMeasurementCondition");

            // ここでパースして各変数に格納
            // 個数は固定
            // 変換しても特にチェックは行わない

            var low = GetFirstOrDefaultValue(fragmentSource.Descendants(ns + "SetPoint").Elements(ns + "LowGearShift"));
            var normal = GetFirstOrDefaultValue(fragmentSource.Descendants(ns + "SetPoint").Elements(ns + "NormalGearShift"));
            var highGearShiftFlag = GetFirstOrDefaultValue(fragmentSource.Descendants(ns + "SetPoint").Elements(ns + "HighGearShift"));
            var houseCurve = GetFirstOrDefaultValue(fragmentSource.Descendants(ns + "SetPoint").Elements(ns + "Value"));
            var gradient = GetFirstOrDefaultValue(fragmentSource.Descendants(ns + "SetPoint").Elements(ns + "SmooringIndex"));
            var staticType = GetFirstOrDefaultValue(fragmentSource.Descendants(ns + "SetPoint").Elements(ns + "FrequecyStep"));
            var complianceUnit = GetFirstOrDefaultValue(fragmentSource.Descendants(ns + "SetPoint").Elements(ns + "ComplianceUnit"));


            var admittanceType = ConvertAdmittanceType(
                                    fragmentSource.Descendants(ns + "SetPoint").Descendants(ns + "AdmittanceType2").FirstOrDefault(),
                                    new XElement("AdmittanceType2"));

            XElement admittanceTypeEle = null;
            if (admittanceType != null && admittanceType.HasElements)
            {
                // A copy is made so the converted container is added as a new element.
                admittanceTypeEle = new XElement(admittanceType);
            }

            // Add ignores null arguments, so the output holds only the values that were found, in
            // this fixed order.
            doc.Add(low != null ? new XElement("LowGearShift", new XElement("Value", low)) : null,
                    normal != null ? new XElement("NormalGearShift", normal) : null,
                    highGearShiftFlag != null ? new XElement("HighGearShift", highGearShiftFlag) : null,
                    houseCurve != null ? new XElement("Value", houseCurve) : null,
                    gradient != null ? new XElement("SmooringIndex", gradient) : null,
                    staticType != null ? new XElement("FrequecyStep", staticType) : null,
                    complianceUnit != null ? new XElement("ComplianceUnit", complianceUnit) : null,
                    admittanceTypeEle);

            // 戻り値を作成
            return doc;
        }

        /// <summary>
        /// Returns the text of the first element, or null when the sequence is empty. A missing
        /// element (null) is therefore distinct from an empty one ("").
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetFirstOrDefaultValue(IEnumerable<XElement> element)
        {
            var ele = element.FirstOrDefault();
            if (ele == null)
            {
                return null;
            }
            return ele.Value;
        }

        /// <summary>
        /// Returns a dictionary that always has the four keys used by ConvertAdmittanceType.
        /// SoundPressure and AdmitivtyType hold the first IpsiAsIpsi's ArgumentCompliance1 and
        /// ArgumentCompliance2 text, and ValueUnit and PhaseUnit hold the first Value's two unit
        /// names. Each value is null when its element is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Dictionary<string, object> GetComplianceTypeValues(XElement fragment)
        {
            // source
            if (fragment == null) return null;
            var ns = fragment.GetDefaultNamespace();

            var height = GetFirstOrDefaultValue(fragment.Descendants(ns + "IpsiAsIpsi").Elements(ns + "ArgumentCompliance1"));
            var value = GetFirstOrDefaultValue(fragment.Descendants(ns + "IpsiAsIpsi").Elements(ns + "ArgumentCompliance2"));
            var valueUnit = GetFirstOrDefaultValue(fragment.Descendants(ns + "Value").Elements(ns + "ArgumentComplianceUnit"));
            var phaseUnit = GetFirstOrDefaultValue(fragment.Descendants(ns + "Value").Elements(ns + "ValueComplianceUnit"));

            // The units are mapped here, so every user of this dictionary receives the 501 names.
            valueUnit = FixInvalidEnum(valueUnit);
            phaseUnit = FixInvalidEnum(phaseUnit);

            return new Dictionary<string, object>() {
                {"SoundPressure", height},
                {"AdmitivtyType", value},
                {"ValueUnit", valueUnit},
                {"PhaseUnit", phaseUnit},
            };
        }

        /// <summary>
        /// 変換後の501の列挙値と、変換前の500の列挙値の相違点を吸収用メソッド
        /// </summary>
        /// <param name="unitValueName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string FixInvalidEnum(string unitValueName)
        {
            // Only MilliLitre is remapped, to Triggered; every other value, including null, is
            // returned unchanged.
            if (unitValueName == "MilliLitre")
            {
                return "Triggered";
            }
            return unitValueName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsZeroish(double number)
        {
            // The tolerance is 1e-9 inclusive on either side of zero. For example, 5e-10 and -1e-9
            // count as zero, while 0.001 does not.
            double val = 0.000000001;
            return Math.Abs(number) <= val;

        }
    }
}
