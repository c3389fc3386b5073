/*
 * Builds a new 500-layout impedance document from a 501-layout one and returns it as bytes, or
 * null when the input has no root or a step outside the per-section guards throws. Convert parses
 * the input, gets an empty 500 document from XDocumentUtils, then runs four section converters in
 * a fixed order, each wrapped by Execute so a failing section is logged and the others still run.
 * Tympanograms, reflex tests and the two Eustachian tube tests are appended to the 500 root in
 * that order, and empty elements and namespaces are then removed. The section converters share
 * helpers that read values in the source fragment's own default namespace and fall back to
 * acousticMmho units and "0.00" values when data is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace NoahActionConverters.Impedance
{
	/// <summary>
	/// Has no fields, and every helper is static and works only on the documents passed in, so one
	/// instance can convert any number of payloads.
	/// </summary>
	internal class Converter501To500
	{
		/// <summary>
		/// Returns null instead of throwing. A missing root returns early, and exceptions from
		/// parsing, document creation, cleanup or serialization are absorbed by the outer catch.
		/// Exceptions inside the four section steps never reach that catch because Execute absorbs
		/// them, so a partly converted document can still be returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal byte[] Convert(byte[] publicData)
		{
			try
			{
				// doc501 is only read from; every output element is built new and added to doc500.
				XDocument doc501 = Privevex.Noah.ActionConverters.XDocumentUtils.GetXDocument(publicData);

				if (doc501.Root == null)
				{
					return null;
				}

				// Each section converter takes its target namespace from this document's root and
				// adds only when the root exists, so nothing is written if this document has no
				// root.
				XDocument doc500 = Privevex.Noah.ActionConverters.XDocumentUtils.GetNewImpedanceDocument(500);

				// The argument order differs between calls: the tympanogram and reflex converters
				// take (doc500, doc501), while the Eustachian tube converters take (doc501,
				// doc500). Swapping them would read from the output and write into the source.
				Execute(() => ConvertTympTestData(doc500, doc501));
				Execute(() => ConvertReflexData(doc500, doc501));
				Execute(() => ConvertEustachianTubeFunctionIntactEarDrumTestData(doc501, doc500));
				Execute(() => ConvertEustachianTubeFunctionPerforatedEarDrumTestData(doc501, doc500));

				// Cleanup runs only after all four sections have been added, so it sees the
				// complete output before serialization.
				Privevex.Noah.ActionConverters.XDocumentUtils.RemoveEmptyElements(doc500);
				Privevex.Noah.ActionConverters.XDocumentUtils.RemoveEmptyNamespaces(doc500);

				return Privevex.Noah.ActionConverters.XDocumentUtils.GetByteArray(doc500, SaveOptions.DisableFormatting);
			}
			catch (Exception)
			{
			}

			return null;
		}

		/// <summary>
		/// Runs one conversion step and logs any exception instead of rethrowing. This keeps
		/// sections independent: a failure in the reflex step leaves the tympanograms already added
		/// in place and still lets both Eustachian steps run.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Execute(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				log4net.l.log.ErrorFormat("In Exec(): {0}", ex);
			}
		}

		/// <summary>
		/// Returns the Value of the first element in the sequence, or null when the sequence is
		/// empty. Callers use that null to choose defaults such as "0.00" or acousticMmho.
		/// XElement.Value joins all descendant text, so a container element yields its children's
		/// text run together.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetFirstOrDefaultValue(IEnumerable<XElement> element)
		{
			var first = element.FirstOrDefault();

			if (first == null)
			{
				return null;
			}

			return first.Value;
		}

		/// <summary>
		/// A missing child gives null here, and XElement's constructor ignores null content, so the
		/// caller gets an empty element instead of an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetElementValue(XElement element)
		{
			if (element == null)
			{
				return null;
			}

			return element.Value;
		}

		/// <summary>
		/// True when the fragment's first direct Result child holds one of the four listed values.
		/// A null fragment or a missing Result counts as supported. The comparison is exact and
		/// case-sensitive.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool HasUnsupportedResultEnums(XElement fragment)
		{
			if (fragment == null)
			{
				return false;
			}

			// Children are looked up in the fragment's own default namespace rather than the
			// document root's, so a fragment that redeclares its namespace is still matched.
			XNamespace ns = fragment.GetDefaultNamespace();

			var Result = GetFirstOrDefaultValue(fragment.Elements(ns + "Result"));

			return Result == "Inconclusive" || Result == "Error" || Result == "Technical" || Result == "NotConfigured";
		}

		/// <summary>
		/// Builds one TympTest in the 500 root for each accepted source TympTest. Sub-blocks go in
		/// a fixed order: curve, maximum admittance, canal volume, gradient, Pressure, TestName,
		/// Result and measurement condition. For example, with five source tests where only the
		/// second is Inconclusive, tests one, three and four are converted.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ConvertTympTestData(XDocument doc500, XDocument doc501)
		{
			XNamespace ns501 = doc501.Root != null ? doc501.Root.GetDefaultNamespace() : null;
			XNamespace ns500 = doc500.Root != null ? doc500.Root.GetDefaultNamespace() : null;

			// At most three tympanograms are converted; tests with unsupported results are skipped
			// and do not count toward the three.
			foreach (var tympTest in doc501.Descendants(ns501 + "TympTest").Where(t => !HasUnsupportedResultEnums(t)).Take(3))
			{
				if (HasUnsupportedResultEnums(tympTest))
				{
					continue;
				}

				// For a non-null fragment ConvertAdmittanceCurve returns either a curve built from
				// the points or a one-point placeholder, never null, so only HasElements is
				// checked below.
				var admittanceCurve = ConvertAdmittanceCurve(tympTest);
				// When MaximumAdmittanceHPA is absent, ConvertMaximumAdmittance returns a
				// zero-valued default block. The 500 TympTest therefore carries a
				// MaximumAdmittance even when the source had none, unless the source element is
				// present but empty.
				var admittanceMaximum = ConvertMaximumAdmittance(tympTest.Element(ns501 + "MaximumAdmittanceHPA"));
				var canalVolume = ConvertCanalVolume(tympTest.Element(ns501 + "CanalVolume"));
				var gradient = ConvertGradient(tympTest.Element(ns501 + "Gradient"));
				var measurementCondition = ConvertMeasurementCondition(tympTest.Element(ns501 + "MeasurementCondition"));

				var tympTest500 = new XElement(ns500 + "TympTest");

				if (admittanceCurve.HasElements)
				{
					tympTest500.Add(admittanceCurve);
				}

				if (admittanceMaximum != null && admittanceMaximum.HasElements)
				{
					tympTest500.Add(admittanceMaximum);
				}

				if (canalVolume != null && canalVolume.HasElements)
				{
					tympTest500.Add(canalVolume);
				}

				if (gradient != null && gradient.HasElements)
				{
					tympTest500.Add(gradient);
				}

				// Pressure, TestName and Result are copied as text into ns500 elements, while the
				// sub-blocks built above carry no namespace.
				var pressure = tympTest.Elements(ns501 + "Pressure").FirstOrDefault();

				if (pressure != null)
				{
					tympTest500.Add(new XElement(ns500 + "Pressure", pressure.Value));
				}

				var testName = tympTest.Elements(ns501 + "TestName").FirstOrDefault();

				if (testName != null)
				{
					tympTest500.Add(new XElement(ns500 + "TestName", testName.Value));
				}

				var Result = tympTest.Elements(ns501 + "Result").FirstOrDefault();

				if (Result != null)
				{
					tympTest500.Add(new XElement(ns500 + "Result", Result.Value));
				}

				if (measurementCondition != null && measurementCondition.HasElements)
				{
					tympTest500.Add(measurementCondition);
				}

				// A TympTest is attached only when it received at least one child. Because of the
				// curve and maximum admittance defaults, this is the usual case.
				if (tympTest500.HasElements && doc500.Root != null)
				{
					doc500.Root.Add(tympTest500);
				}
			}
		}

		/// <summary>
		/// Appends the reflex elements in the order ConvertReflexCurves returns them. That is
		/// source order for 16 or fewer tests and the ranking order of GetPreferredReflexCurves
		/// otherwise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ConvertReflexData(XDocument doc500, XDocument doc501)
		{
			foreach (var reflexTest500 in ConvertReflexCurves(doc501, doc500))
			{
				if (doc500.Root != null)
				{
					doc500.Root.Add(reflexTest500);
				}
			}
		}

		/// <summary>
		/// Creates a single EustachianTubeFunctionIntactEarDrumTest whenever the source has at
		/// least one, and pools data from every source instance into it: the first three Curve
		/// elements overall, the first three direct Pressure children, and the first CanalVolume
		/// and MeasurementCondition found at any depth.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ConvertEustachianTubeFunctionIntactEarDrumTestData(XDocument doc501, XDocument doc500)
		{
			XNamespace ns501 = doc501.Root != null ? doc501.Root.GetDefaultNamespace() : null;
			XNamespace ns500 = doc500.Root != null ? doc500.Root.GetDefaultNamespace() : null;

			var eustachianTubeTest501Elements = doc501.Descendants(ns501 + "EustachianTubeFunctionIntactEarDrumTest").ToList();

			if (eustachianTubeTest501Elements.Count == 0)
			{
				return;
			}

			if (doc500.Root == null)
			{
				return;
			}

			// The container is added empty before any child is known and then filled below, so it
			// is present in the output even when no curve, pressure or condition is found.
			doc500.Root.Add(new XElement(ns500 + "EustachianTubeFunctionIntactEarDrumTest"));

			var eustachianTubeTest = doc500.Root.Element(ns500 + "EustachianTubeFunctionIntactEarDrumTest");
			XElement canalVolume;
			XElement measureCondition;

			// Each Curve element is passed on as the fragment. DescendantsAndSelf in
			// ConvertAdmittanceCurve matches the Curve itself, so its Measured or Calculated
			// points are found, and a Curve without points adds the zero placeholder curve.
			foreach (var et in doc501.Descendants(ns501 + "EustachianTubeFunctionIntactEarDrumTest")
				.Descendants(ns501 + "Curve")
				.Take(3)
				.ToList())
			{
				if (et != null)
				{
					var admittanceCurve = ConvertAdmittanceCurve(et);

					if (admittanceCurve != null && eustachianTubeTest != null)
					{
						eustachianTubeTest.Add(admittanceCurve);
					}
				}
			}

			// Only direct Pressure children of the test element are copied, so pressures nested
			// inside curves are not picked up here.
			foreach (var et in doc501.Descendants(ns501 + "EustachianTubeFunctionIntactEarDrumTest").Elements(ns501 + "Pressure").Take(3))
			{
				if (et != null && eustachianTubeTest != null)
				{
					eustachianTubeTest.Add(new XElement(ns500 + "Pressure", et.Value));
				}
			}

			// ConvertCanalVolume returns null for a missing or empty element, which skips the add.
			canalVolume = ConvertCanalVolume(doc501.Descendants(ns501 + "EustachianTubeFunctionIntactEarDrumTest").Descendants(ns501 + "CanalVolume").FirstOrDefault());

			if (canalVolume != null && eustachianTubeTest != null)
			{
				eustachianTubeTest.Add(canalVolume);
			}

			// Here the condition is rebuilt by ConvertMeasurementCondition into ObtainedIn,
			// EarEvaluation and PositivePressureNotValid. The perforated variant instead copies
			// the source condition as flat text.
			measureCondition = ConvertMeasurementCondition(doc501.Descendants(ns501 + "EustachianTubeFunctionIntactEarDrumTest").Descendants(ns501 + "MeasurementCondition").FirstOrDefault());

			if (measureCondition == null)
			{
				return;
			}

			if (eustachianTubeTest != null)
			{
				eustachianTubeTest.Add(measureCondition);
			}
		}

		/// <summary>
		/// Pools data into one EustachianTubeFunctionPerforatedEarDrumTest like the intact variant,
		/// but the data is flat. Up to 200 Reading children become Time/Pressure pairs, followed by
		/// up to three FrequencyHZ values, up to three direct Pressure values, and the first
		/// MeasurementCondition.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ConvertEustachianTubeFunctionPerforatedEarDrumTestData(XDocument doc501, XDocument doc500)
		{
			XNamespace ns501 = doc501.Root != null ? doc501.Root.GetDefaultNamespace() : null;
			XNamespace ns500 = doc500.Root != null ? doc500.Root.GetDefaultNamespace() : null;

			var eustachianTubeTest501Elements = doc501.Descendants(ns501 + "EustachianTubeFunctionPerforatedEarDrumTest").ToList();

			if (eustachianTubeTest501Elements.Count == 0)
			{
				return;
			}

			if (doc500.Root == null)
			{
				return;
			}

			doc500.Root.Add(new XElement(ns500 + "EustachianTubeFunctionPerforatedEarDrumTest"));

			var eustachianTubeTest = doc500.Root.Element(ns500 + "EustachianTubeFunctionPerforatedEarDrumTest");

			foreach (var et in doc501.Descendants(ns501 + "EustachianTubeFunctionPerforatedEarDrumTest").Elements(ns501 + "Reading").Take(200))
			{
				if (et != null && eustachianTubeTest != null)
				{
					// A Reading that lacks Time or Pressure still yields both children, with the
					// missing one left empty, so each Reading keeps its pair shape.
					eustachianTubeTest.Add(
						new XElement(ns500 + "Reading",
							new XElement(ns500 + "Time", GetElementValue(et.Element(ns501 + "Time"))),
							new XElement(ns500 + "Pressure", GetElementValue(et.Element(ns501 + "Pressure")))
						)
					);
				}
			}

			foreach (var et in doc501.Descendants(ns501 + "EustachianTubeFunctionPerforatedEarDrumTest").Elements(ns501 + "FrequencyHZ").Take(3))
			{
				if (et != null && eustachianTubeTest != null)
				{
					eustachianTubeTest.Add(new XElement(ns500 + "FrequencyHZ", et.Value));
				}
			}

			foreach (var et in doc501.Descendants(ns501 + "EustachianTubeFunctionPerforatedEarDrumTest").Elements(ns501 + "Pressure").Take(3))
			{
				if (et != null && eustachianTubeTest != null)
				{
					eustachianTubeTest.Add(new XElement(ns500 + "Pressure", et.Value));
				}
			}

			var mci = doc501.Descendants(ns501 + "EustachianTubeFunctionPerforatedEarDrumTest").Elements(ns501 + "MeasurementCondition").FirstOrDefault();

			if (mci == null)
			{
				return;
			}

			if (eustachianTubeTest != null)
			{
				// mci.Value joins the text of any child elements into a single string, so nested
				// structure in the source condition is not kept.
				eustachianTubeTest.Add(new XElement(ns500 + "MeasurementCondition", mci.Value));
			}
		}

		/// <summary>
		/// Projects each MeasurementPoint under Curve/Measured/MeasuredPoints, or under
		/// Curve/Calculated/CalculatedPoints, into an anonymous object. It carries Pres as text
		/// plus Admit and Suscep, or a single Value. The explicit float casts throw when a value
		/// element is missing or not numeric, and that exception propagates to the caller's catch.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static IList<object> GetAdmittancePoints(XElement fragment, bool isMeasured)
		{
			if (fragment == null)
			{
				return null;
			}

			XNamespace ns = fragment.GetDefaultNamespace();

			IEnumerable<object> points;

			if (isMeasured)
			{
				points = fragment.DescendantsAndSelf(ns + "Curve")
					.Descendants(ns + "Measured")
					.Descendants(ns + "MeasuredPoints")
					.Elements(ns + "MeasurementPoint")
					.Select(calculated => new { Pres = (string)calculated.Element(ns + "Pressure"), Admit = (float)calculated.Element(ns + "AdmittanceUnitValue"), Suscep = (float)calculated.Element(ns + "SusceptanceUnitValue") });
			}
			else
			{
				points = fragment.DescendantsAndSelf(ns + "Curve")
					.Descendants(ns + "Calculated")
					.Descendants(ns + "CalculatedPoints")
					.Elements(ns + "MeasurementPoint")
					.Select(calculated => new { Pres = (string)calculated.Element(ns + "Pressure"), Value = (float)calculated.Element(ns + "ValueIs") });
			}

			// A LINQ Select result is not an IList, so ToList runs and evaluates the query here.
			// Cast failures therefore surface inside this method rather than later.
			return points as IList<Object> ?? points.ToList();
		}

		/// <summary>
		/// Treats the curve as measured if any Measured element lies under a Curve, including the
		/// fragment itself when it is a Curve. Otherwise the calculated path is taken even when no
		/// Calculated data exists, which then yields zero points. The fragment must not be null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsAdmittanceCurveMeasured(XElement fragment)
		{
			XNamespace ns = fragment.GetDefaultNamespace();
			var isMeasured = fragment.DescendantsAndSelf(ns + "Curve").Descendants(ns + "Measured").Any();
			return isMeasured;
		}

		/// <summary>
		/// Builds an unnamespaced Curve. Each source point becomes a MeasurementPoint with a
		/// rounded Pressure and two ComplianceValueIs values, followed by one UnitIs block. Points
		/// are first wrapped as Point objects that carry their index. Lists longer than 250 are
		/// passed to DataReduction.DpReductionVariant with the argument 250 before output.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XElement ConvertAdmittanceCurve(XElement fragment)
		{
			if (fragment == null)
			{
				return null;
			}

			XNamespace ns = fragment.GetDefaultNamespace();

			var isMeasured = IsAdmittanceCurveMeasured(fragment);

			var points = GetAdmittancePoints(fragment, isMeasured);

			int count = points.Count;

			// With no points, the method returns a single zero point with acousticMmho units, so
			// callers always receive a Curve that has elements.
			if (count == 0)
			{
				return new XElement("Curve",
					new XElement("MeasurementPoint",
						new XElement("Pressure", "0.00"),
						new XElement("ComplianceType",
							new XElement("ComplianceValueIs", "0.00"),
							new XElement("ComplianceValueIs", "0.00"))
					),
					new XElement("UnitIs",
						new XElement("UnitName", "acousticMmho"),
						new XElement("Format500UnitName", "acousticMmho")
					)
				);
			}

			if (count > 0)
			{
				string admittanceUnit = null;
				string susceptanceUnit = null;

				// Measured curves take both units from the first Units element under Measured.
				// Calculated curves have one unit in ValueUsedWhenOnlyOneValueIsAvailable, and
				// their susceptance unit falls to the default below.
				if (isMeasured)
				{
					var admittanceElement = fragment.Descendants(ns + "Measured")
						.Descendants(ns + "Units")
						.FirstOrDefault();

					if (admittanceElement != null)
					{
						var acousticAdmittanceElement = admittanceElement.Element((ns + "AcousticAdmittance"));
						admittanceUnit = acousticAdmittanceElement != null ? acousticAdmittanceElement.Value : null;
						var susceptanceSuscepatanceUnitElement = admittanceElement.Element(ns + "Susceptance");
						susceptanceUnit = susceptanceSuscepatanceUnitElement != null ? susceptanceSuscepatanceUnitElement.Value : null;
					}
				}
				else
				{
					var admittanceElement = fragment.Descendants(ns + "Calculated")
						.Descendants(ns + "Units")
						.FirstOrDefault();

					if (admittanceElement != null)
					{
						var acousticAdmittanceElement = admittanceElement.Element((ns + "ValueUsedWhenOnlyOneValueIsAvailable"));
						admittanceUnit = acousticAdmittanceElement != null ? acousticAdmittanceElement.Value : null;
					}
				}

				// A missing unit or NotConfigured becomes acousticMmho. This is the mapping
				// FixInvalidEnum applies, extended to the null case.
				if (admittanceUnit == null || admittanceUnit == "NotConfigured")
				{
					admittanceUnit = "acousticMmho";
				}

				if (susceptanceUnit == null || susceptanceUnit == "NotConfigured")
				{
					susceptanceUnit = "acousticMmho";
				}

				List<Point> valueList = new List<Point>();

				// Pressure text is parsed by ValueConverter.GetDoubleValue, and the float values
				// are widened to double. Calculated points get 0 as their second value. The
				// anonymous objects are read through dynamic because GetAdmittancePoints returns
				// them as object.
				valueList.AddRange(isMeasured
					? points.Select((t, index) => new Point(ValueConverter.GetDoubleValue(((dynamic)t).Pres), (double)((dynamic)t).Admit, (double)((dynamic)t).Suscep, index))
					: points.Select((t, index) => new Point(ValueConverter.GetDoubleValue(((dynamic)t).Pres), (double)((dynamic)t).Value, 0, index)));

				// A list of exactly 250 points or fewer is used unchanged.
				List<Point> reducedList = count > 250 ? DataReduction.DpReductionVariant(valueList, 250) : valueList;

				// The Curve and its children have no namespace, unlike the reflex output, which is
				// built in ns500.
				var xmeasurementPointsElement = new XElement("Curve");

				foreach (var point in reducedList)
				{

					if (isMeasured)
					{
						// Math.Round without a MidpointRounding argument rounds halves to even, so
						// a pressure of -12.5 becomes -12 and 13.5 becomes 14.
						xmeasurementPointsElement.Add(
							new XElement("MeasurementPoint",
								new XElement("Pressure", Math.Round(point.Presssure)), // X
								new XElement("ComplianceType",
									new XElement("ComplianceValueIs", ValueConverter.GetFormat500ComplianceValue(point.G, admittanceUnit)), // Y
									new XElement("ComplianceValueIs", ValueConverter.GetFormat500ComplianceValue(point.B, susceptanceUnit)) // Z
								)
							)
						);
					}
					else
					{
						// The literal int 0 serializes as "0", not as a formatted compliance
						// value.
						xmeasurementPointsElement.Add(
							new XElement("MeasurementPoint",
								new XElement("Pressure", Math.Round(point.Presssure)), // X
								new XElement("ComplianceType",
									new XElement("ComplianceValueIs", ValueConverter.GetFormat500ComplianceValue(point.G, admittanceUnit)), // Y
									new XElement("ComplianceValueIs", 0)
								)
							)
						);
					}
				}

				var compliance = new XElement("UnitIs");

				// UnitName always holds the admittance unit. Format500UnitName holds the
				// susceptance unit for measured curves and repeats the admittance unit for
				// calculated ones. For example, a measured curve with AcousticAdmittance "mmho"
				// and Susceptance NotConfigured gives UnitName mmho and Format500UnitName
				// acousticMmho.
				compliance.Add(
					new XElement("UnitName", admittanceUnit),
					!isMeasured ? new XElement("Format500UnitName", admittanceUnit) : new XElement("Format500UnitName", susceptanceUnit));

				xmeasurementPointsElement.Add(compliance);

				return xmeasurementPointsElement;
			}

			return null;
		}

		/// <summary>
		/// Ranks reflex tests and keeps the first maxNumberOfCurves. Each test gets a group number
		/// from its Evoked and Result values, the list is sorted by group and then by SignalLevel,
		/// and the original test elements are returned in that order. OrderBy and ThenBy are
		/// stable, so tests that tie on both keys keep their source order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static List<XElement> GetPreferredReflexCurves(List<XElement> reflexTests, int maxNumberOfCurves)
		{
			List<XElement> preferredReflexCurves = new List<XElement>();

			// Pull back the correct number of most relevant reflex curves.
			if (reflexTests == null || reflexTests.Count == 0)
			{
				return preferredReflexCurves;
			}

			var reflexCurveData = new List<ReflexCurveData>();

			foreach (var reflexTest in reflexTests)
			{
				XNamespace ns = reflexTest.GetDefaultNamespace();
				// We need to convert the reflex curves into a uniform object so we can work out which ones to discard.
				bool reflexTestIsMeasured = reflexTest.Descendants(ns + "Curve")
					.Descendants(ns + "MatchedLevel")
					.Elements(ns + "Measured").Any();
				string resultValue = GetElementValue(reflexTest.Element(ns + "Result"));
				string signalLevel = reflexTestIsMeasured ? "0.00" : GetFirstOrDefaultValue(reflexTest.Descendants(ns + "Curve")
					.Descendants(ns + "MatchedLevel")
					.Elements(ns + "SignalLevel"));

				string evoked = GetFirstOrDefaultValue(reflexTest.Descendants(ns + "Curve").Elements(ns + "Evoked"));

				// AcrossState tests whose Result text is exactly "0.00" rank first. AcrossState
				// tests with any other result fall through to group 5.
				if (evoked == "AcrossState" && resultValue == "0.00")
				{
					reflexCurveData.Add(new ReflexCurveData { GroupNumber = 1, ReflexTest = reflexTest, SignalLevel = signalLevel });
				}
				else if (evoked == "AcrossState" && resultValue == "0.00" && signalLevel == null)
				{
					reflexCurveData.Add(new ReflexCurveData { GroupNumber = 2, ReflexTest = reflexTest, SignalLevel = signalLevel });
				}
				//Ipsi curve
				else if (evoked == "Ipsilateral")
				{
					// Ipsilateral and contralateral entries leave SignalLevel null, so within
					// groups 3 and 4 only source order decides.
					reflexCurveData.Add(new ReflexCurveData { GroupNumber = 3, ReflexTest = reflexTest });
				}
				//contra curve
				else if (evoked == "Contralateral")
				{
					reflexCurveData.Add(new ReflexCurveData { GroupNumber = 4, ReflexTest = reflexTest });
				}
				//others
				else
				{
					reflexCurveData.Add(new ReflexCurveData { GroupNumber = 5, ReflexTest = reflexTest });
				}
			}

			//the group number is used to determine the return order of the curves and then the signal level
			var orderedGroupedCurves = reflexCurveData.OrderBy(s => s.GroupNumber).ThenBy(s => s.SignalLevel).Take(maxNumberOfCurves);
			// The SignalLevel sort uses the default string comparer, so nulls come first and text
			// is compared rather than numbers. Within group 1, "100" sorts before "90".
			preferredReflexCurves.AddRange(orderedGroupedCurves.Select(orderedGroupedCurve => orderedGroupedCurve.ReflexTest));
			return preferredReflexCurves;
		}

		/// <summary>
		/// Turns each AcousticStapediusReflex test into a 500 element holding a Curve, an optional
		/// Result and a MeasurementCondition. More than 16 tests are first cut to 16 by
		/// GetPreferredReflexCurves. Each test converts inside its own try, so one failing test is
		/// logged and dropped while the others still convert.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static List<XElement> ConvertReflexCurves(XDocument doc501, XDocument doc500)
		{
			XNamespace ns = doc501.Root != null ? doc501.Root.GetDefaultNamespace() : null;
			XNamespace ns500 = doc500.Root != null ? doc500.Root.GetDefaultNamespace() : null;
			var reflexTestsList = new List<XElement>();

			//Get the reflex stapedius tests out from the 501 data
			var reflexCurvesFrom501 = doc501.Descendants(ns + "AcousticStapediusReflex").ToList();

			//Limit this to 16 after we do some sorting to ensure we have the most critical tests.
			int maxReflexCurves = 16;

			// The ranking runs only above 16 tests; with 16 or fewer, every test is kept in source
			// order.
			if (reflexCurvesFrom501.Count > maxReflexCurves)
			{
				reflexCurvesFrom501 = GetPreferredReflexCurves(reflexCurvesFrom501, maxReflexCurves);
			}

			//Get the curves using the reflex tests
			foreach (var reflexTest501 in reflexCurvesFrom501)
			{
				try
				{
					var formattedReflexCurve = new XElement(ns500 + "AcousticStapediusReflex");
					var curve = reflexTest501.Descendants(ns + "Curve");

					// Any YIs element under the curve marks it as measured. That choice decides
					// both where the units are read from and which point list is read.
					bool isMeasuredCurve = curve.Descendants(ns + "YIs").Any();
					// GetAdmittanceUnit returns null when no Units element exists; the points
					// are then converted with acousticMmho and no UnitIs is written.
					var compliance = isMeasuredCurve
						? GetAdmittanceUnit(curve.Descendants(ns + "YIs").Descendants(ns + "Units").FirstOrDefault())
						: GetAdmittanceUnit(curve.Descendants(ns + "Calculated").Descendants(ns + "Units").FirstOrDefault());

					IEnumerable<object> dataPoints = new List<object>();
					// Used as a cap through Take: at most 128 points are read per curve.
					int minimumNumberOfPoints = 128;

					if (isMeasuredCurve)
					{
						// b0 and g0 are nullable offsets added to every point's XUnitValue and
						// ComplianceValueIs. Nullable arithmetic makes b or g null when either
						// part is missing.
						double? b0 = ValueConverter.GetValueOrNull<double>(curve.Descendants(ns + "YIs").Descendants(ns + "XOffset").FirstOrDefault());
						double? g0 = ValueConverter.GetValueOrNull<double>(curve.Descendants(ns + "YIs").Descendants(ns + "YOffset").FirstOrDefault());

						// Each measured point becomes the change in magnitude from the offset
						// point, sqrt(b²+g²) minus sqrt(b0²+g0²). For example, b0=3 and g0=4 give
						// 5. A point with XUnitValue 3 and ComplianceValueIs 8 gives b=6, g=12 and
						// a magnitude of about 13.42, so DeltaGP is formatted from 8.42. A point
						// missing either value uses magnitude 0 and gives -5. GP is always
						// formatted from 0.
						dataPoints = from x in curve
								.Descendants(ns + "YIs")
								.Descendants(ns + "MeasuredValues")
								.Descendants(ns + "MeasurementPoint")
								.Take(minimumNumberOfPoints)
							let b = ValueConverter.GetValueOrNull<double>(x.Element(ns + "XUnitValue")) + b0
							let g = ValueConverter.GetValueOrNull<double>(x.Element(ns + "ComplianceValueIs")) + g0
							let numericY0 = b0.HasValue && g0.HasValue ? Math.Sqrt(b0.Value * b0.Value + g0.Value * g0.Value) : 0d
							let numericY = b.HasValue && g.HasValue ? Math.Sqrt(b.Value * b.Value + g.Value * g.Value) : 0d
							let numericDeltaY = numericY - numericY0
							select new
							{
								X = (string)x.Element(ns + "Time"),
								DeltaGP = ValueConverter.GetFormat500ComplianceValue(numericDeltaY, compliance != null ? compliance.Item1 : "acousticMmho"),
								GP = ValueConverter.GetFormat500ComplianceValue(0d, compliance != null ? compliance.Item2 : "acousticMmho")
							};
					}
					else
					{
						// Calculated points pass the ComplianceValueIs element itself, not a
						// parsed number, to GetFormat500ComplianceValue. Their GP of 0 is never
						// written, because the unmeasured output below uses "0.00" for the second
						// value.
						dataPoints = curve
							.Descendants(ns + "Calculated")
							.Descendants(ns + "CalculatedValues")
							.Descendants(ns + "MeasurementPoint")
							.Take(minimumNumberOfPoints)
							.Select(x => new
							{
								X = (string)x.Element(ns + "Time"),
								DeltaGP = ValueConverter.GetFormat500ComplianceValue(x.Element(ns + "ComplianceValueIs"), compliance != null ? compliance.Item1 : "acousticMmho"),
								GP = 0
							});
					}

					// When the query yields no points, a placeholder Curve with one
					// MeasurementPoint at Time 0 is added instead.
					if (dataPoints.Any())
					{
						var admittanceTestsElement = new XElement(ns500 + "Curve");

						foreach (dynamic dp in dataPoints)
						{
							// The Time text goes through ValueConverter.GetValueOrNull and is
							// rounded to three decimals, so 0.12345 becomes 0.123. dp is dynamic,
							// so these calls bind at run time.
							var mp = new XElement(ns500 + "MeasurementPoint",
									new XElement(ns500 + "Time", Math.Round(ValueConverter.GetValueOrNull<double>(dp.X) * 1000d) / 1000d)
								);

							XElement yis = !isMeasuredCurve
								? new XElement(ns500 + "ComplianceType",
									new XElement(ns500 + "ComplianceValueIs", dp.DeltaGP),
									new XElement(ns500 + "ComplianceValueIs", "0.00"))
								: new XElement(ns500 + "ComplianceType",
									new XElement(ns500 + "ComplianceValueIs", dp.DeltaGP),
									new XElement(ns500 + "ComplianceValueIs", dp.GP));

							mp.Add(yis);
							admittanceTestsElement.Add(mp);
						}

						// UnitIs is written only when the source curve had a Units element.
						// Measured curves write both units; calculated curves repeat the first
						// unit. NotConfigured is mapped to acousticMmho in each case.
						if (compliance != null)
						{
							XElement complianceTypeElement = isMeasuredCurve
							? new XElement(ns500 + "UnitIs", new XElement(ns500 + "UnitName", FixInvalidEnum(compliance.Item1)), new XElement(ns500 + "Format500UnitName", FixInvalidEnum(compliance.Item2)))
							: new XElement(ns500 + "UnitIs", new XElement(ns500 + "UnitName", FixInvalidEnum(compliance.Item1)), new XElement(ns500 + "Format500UnitName", FixInvalidEnum(compliance.Item1)));
							admittanceTestsElement.Add(complianceTypeElement);
						}

						formattedReflexCurve.Add(admittanceTestsElement);
					}
					else
					{
						var xis = new XElement(ns500 + "Curve");
						var xisMeasuringPointsElement = new XElement(ns500 + "MeasurementPoint", new XElement(ns500 + "Time", 0));
						xis.Add(xisMeasuringPointsElement);
						formattedReflexCurve.Add(xis);
					}

					if (reflexTest501.Elements(ns + "Result").FirstOrDefault() != null)
					{
						XElement resultOfReflexTestElement = ConvertResultOfReflexTest(reflexTest501);
						if (resultOfReflexTestElement != null && !resultOfReflexTestElement.IsEmpty)
						{
							formattedReflexCurve.Add(resultOfReflexTestElement);
						}
					}

					// A test without a Curve yields null here, and XElement.Add ignores null, so
					// the element is simply left without a condition.
					var reflexMeasurementConditionElement = ConvertAdmittanceMeasurementCondition(reflexTest501);
					formattedReflexCurve.Add(reflexMeasurementConditionElement);

					//Add the c500 node.
					reflexTestsList.Add(formattedReflexCurve);
				}
				catch (Exception ex)
				{
					log4net.l.log.ErrorFormat("Error converting curve: {0}", ex);
				}
			}

			return reflexTestsList;
		}

		/// <summary>
		/// Accepts XML Schema boolean text (true, false, 1 or 0, with surrounding whitespace). For
		/// anything else, including null, it logs and returns null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool? GetXmlBool(String val)
		{
			try
			{
				return XmlConvert.ToBoolean(val);
			}
			catch (Exception e)
			{
				log4net.l.log.ErrorFormat("Could not Convert from string {0}", e);
			}

			return null;
		}

		/// <summary>
		/// Maps the first child element under Result to a 500 Result. XML booleans give "positive"
		/// for true and "0.00" for false, Incomplete gives "positive", NotConfigured gives "0.00",
		/// and any other text passes through. Contralateral tests get the raw source text instead,
		/// so "true" stays "true" there while an ipsilateral test would get "positive".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XElement ConvertResultOfReflexTest(XElement reflexTest)
		{
			if (reflexTest == null)
			{
				return null;
			}

			XNamespace ns = reflexTest.GetDefaultNamespace();

			// Descendants() yields elements only, so a Result holding plain text with no child
			// element produces no output Result.
			var resultElement = reflexTest.Elements(ns + "Result").Descendants().FirstOrDefault();
			var testType = GetFirstOrDefaultValue(reflexTest.Descendants(ns + "Curve").Elements(ns + "Evoked"));

			string newVal = null;

			if (resultElement != null)
			{
				// A non-null tempVal covers both true and false; only text that is not an XML
				// boolean reaches the string checks below.
				bool? tempVal = GetXmlBool(resultElement.Value);
				if (tempVal != null)
				{
					newVal = tempVal == true ? "positive" : "0.00";
				}
				else if (resultElement.Value == "Incomplete")
				{
					newVal = "positive";
				}
				else if (resultElement.Value == "NotConfigured")
				{
					newVal = "0.00";
				}
				else
				{
					newVal = resultElement.Value;
				}
			}

			if (resultElement != null && testType != "Ipsilateral" && testType != "Contralateral")
			{
				if (newVal != "positive" || newVal != "0.00")
				{
					return new XElement("Result", newVal);
				}
			}

			if (resultElement != null && testType == "Ipsilateral")
			{
				if (newVal == "positive" || newVal == "0.00")
				{
					return new XElement("Result", newVal);
				}
			}

			if (resultElement != null && testType == "Ipsilateral" && newVal != "positive" && newVal != "0.00")
			{
				return new XElement("Result", resultElement.Value);
			}

			if (resultElement != null && testType == "Contralateral")
			{
				return new XElement("Result", resultElement.Value);
			}

			return null;
		}

		// # Get the admittance unit.
		// # If only one unit is detected in a single curve both admittance and susceptance is set to this unit.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Tuple<String, String> GetAdmittanceUnit(XElement fragment)
		{
			if (fragment == null)
			{
				return null;
			}

			XNamespace ns = fragment.GetDefaultNamespace();

			string admittance = GetFirstOrDefaultValue(fragment.Elements(ns + "AcousticAdmittance"));
			string susceptance = GetFirstOrDefaultValue(fragment.Elements(ns + "Susceptance"));
			string undefined = GetFirstOrDefaultValue(fragment.Elements(ns + "ValueUsedWhenOnlyOneValueIsAvailable"));

			// When ValueUsedWhenOnlyOneValueIsAvailable is present it overrides both
			// AcousticAdmittance and Susceptance. Otherwise either item of the pair may be null if
			// its element is missing.
			if (undefined == null)
			{
				return new Tuple<string, string>(admittance, susceptance);
			}

			return new Tuple<string, string>(undefined, undefined);
		}

		/// <summary>
		/// A missing fragment gives the zero default block. A present but empty element gives null,
		/// so the caller omits it. Otherwise the YIs and UnitIs children from GetCompliance are
		/// copied under MaximumAdmittance; Add copies them because they already have a parent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XElement ConvertMaximumAdmittance(XElement fragment)
		{
			var maximumAdmittanceElement = new XElement("MaximumAdmittance");

			if (fragment == null)
			{
				maximumAdmittanceElement.Add(GetDefaultComplianceTypeElement().Elements());
				return maximumAdmittanceElement;
			}

			XNamespace ns = fragment.GetDefaultNamespace();

			if (fragment.IsEmpty)
			{
				return null;
			}

			bool isMeasured = fragment.Descendants(ns + "Measured").Any();

			maximumAdmittanceElement.Add(GetCompliance(fragment, isMeasured).Elements());

			return maximumAdmittanceElement;
		}

		/// <summary>
		/// Zero values and acousticMmho units in the same YIs and UnitIs shape that GetCompliance
		/// produces, so callers can take either element's children interchangeably.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XElement GetDefaultComplianceTypeElement()
		{
			var defaultComplianceType = new XElement("ComplianceType");

			defaultComplianceType.Add(
				new XElement("YIs",
					new XElement("ComplianceValueIs", "0.00"), // mandatory
					new XElement("ComplianceValueIs", "0.00")  // mandatory
				));

			defaultComplianceType.Add(
				new XElement("UnitIs",
					new XElement("UnitName", "acousticMmho"), // mandatory
					new XElement("Format500UnitName", "acousticMmho")   // mandatory
				));

			return defaultComplianceType;
		}

		/// <summary>
		/// Formats XvalueIs with the YIntercept entry and YvalueIs with the XIntercept entry as the
		/// unit. The same two entries become UnitName and Format500UnitName. The dictionary holds
		/// values as object, so the dynamic casts bind at run time to whichever overload matches
		/// the stored type: double or int after conversion, string "0.00" for a null fragment.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XElement GetCompliance(XElement fragment, bool isMeasured)
		{
			var complianceTypeElement = new XElement("ComplianceType");

			var compliance = GetComplianceTypeValues(fragment, isMeasured);

			var format500XValue = ValueConverter.GetFormat500ComplianceValue((dynamic)compliance["XvalueIs"], (dynamic)compliance["YIntercept"]);
			var format500YValue = ValueConverter.GetFormat500ComplianceValue((dynamic)compliance["YvalueIs"], (dynamic)compliance["XIntercept"]);

			complianceTypeElement.Add(
				new XElement("YIs",
					new XElement("ComplianceValueIs", format500XValue), // mandatory
					new XElement("ComplianceValueIs", format500YValue)  // mandatory
				));

			var UnitIsElement = new XElement("UnitIs",
				new XElement("UnitName", (dynamic)compliance["YIntercept"]), // mandatory
				new XElement("Format500UnitName", (dynamic)compliance["XIntercept"]) // mandatory
			);
			complianceTypeElement.Add(UnitIsElement);

			return complianceTypeElement;
		}

		/// <summary>
		/// Measured data reads AdmittanceUnitValue and SusceptanceUnitValue under ComplianceX plus
		/// both Units entries. Calculated data reads one ValueIs under ComplianceY and one unit,
		/// uses that unit for both unit entries, and stores the int 0 as the second value. Units
		/// pass through FixInvalidEnum but can still be null when absent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Dictionary<string, object> GetComplianceTypeValues(XElement fragment, bool isMeasured)
		{
			if (fragment == null)
			{
				return new Dictionary<string, object>
				{
					{ "XvalueIs", "0.00" },
					{ "YvalueIs", "0.00"},
					{ "YIntercept", "acousticMmho" },
					{ "XIntercept", "acousticMmho" }
				};
			}

			XNamespace ns = fragment.GetDefaultNamespace();

			if (isMeasured)
			{
				var XvalueIs = ValueConverter.GetDoubleValue(GetFirstOrDefaultValue(fragment.Descendants(ns + "ComplianceX").Elements(ns + "AdmittanceUnitValue")));
				var YvalueIs = ValueConverter.GetDoubleValue(GetFirstOrDefaultValue(fragment.Descendants(ns + "ComplianceX").Elements(ns + "SusceptanceUnitValue")));
				var YIntercept = FixInvalidEnum(GetFirstOrDefaultValue(fragment.Descendants(ns + "Units").Elements(ns + "AcousticAdmittance")));
				var XIntercept = FixInvalidEnum(GetFirstOrDefaultValue(fragment.Descendants(ns + "Units").Elements(ns + "Susceptance")));

				return new Dictionary<string, object>
				{
					{ "XvalueIs", XvalueIs },
					{ "YvalueIs", YvalueIs },
					{ "YIntercept", YIntercept },
					{ "XIntercept", XIntercept }
				};
			}
			else
			{
				double XvalueIs = ValueConverter.GetDoubleValue(GetFirstOrDefaultValue(fragment.Descendants(ns + "ComplianceY").Elements(ns + "ValueIs")));
				var YIntercept = FixInvalidEnum(GetFirstOrDefaultValue(fragment.Descendants(ns + "Units").Elements(ns + "ValueUsedWhenOnlyOneValueIsAvailable")));

				return new Dictionary<string, object>
				{
					{ "XvalueIs", XvalueIs },
					{ "YvalueIs", 0 },
					{ "YIntercept", YIntercept },
					{ "XIntercept", YIntercept }
				};
			}
		}

		/// <summary>
		/// Returns null for a missing or empty element. Otherwise it wraps GetCompliance's values
		/// and units in a CanalVolume, taking the measured path when any Measured descendant
		/// exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XElement ConvertCanalVolume(XElement fragment)
		{
			if (fragment == null || fragment.IsEmpty)
			{
				return null;
			}

			XNamespace ns = fragment.GetDefaultNamespace();

			bool isMeasured = fragment.Descendants(ns + "Measured").Any();

			var canalVolumeElement = new XElement("CanalVolume");

			canalVolumeElement.Add(GetCompliance(fragment, isMeasured).Elements());

			return canalVolumeElement;
		}

		/// <summary>
		/// When no GradientUnitValue exists anywhere below, an empty Gradient is returned, which
		/// the tympanogram caller skips because it checks HasElements. Otherwise the method writes
		/// one GradientUnitValue with two ComplianceValueIs values and then the
		/// NormativelyExplicitPressureGradientUnits unit. Missing numbers become "0.00", and a
		/// calculated gradient's second value is 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XElement ConvertGradient(XElement fragment)
		{
			if (fragment == null)
			{
				return null;
			}

			XNamespace ns = fragment.GetDefaultNamespace();

			if (!fragment.Descendants(ns + "GradientUnitValue").Any())
			{
				return new XElement("Gradient");
			}

			XElement gradientElement = new XElement("Gradient");

			// Measured means a Measured child directly under GradientUnitValue. Its unit comes
			// from Units/AcousticAdmittance; otherwise the unit comes from
			// CalculatedValueUnits/ValueUsedWhenOnlyOneValueIsAvailable, both under
			// NormativelyExplicitPressureGradientUnits.
			bool tempMeasured = fragment.Descendants(ns + "GradientUnitValue").Elements(ns + "Measured").Any();

			string tempMeasuredLeft = null;
			string tempMeasuredRight = null;
			string tempUnMeasured = null;

			string normativelyExplicitPressureGradientUnits ;
			if (tempMeasured)
			{
				tempMeasuredLeft = GetFirstOrDefaultValue(fragment.Descendants(ns + "GradientUnitValue").Descendants(ns + "Measured").Elements(ns + "AdmittanceUnitValue"));
				tempMeasuredRight = GetFirstOrDefaultValue(fragment.Descendants(ns + "GradientUnitValue").Descendants(ns + "Measured").Elements(ns + "SusceptanceUnitValue"));
				normativelyExplicitPressureGradientUnits = FixInvalidEnum(GetFirstOrDefaultValue(fragment.Elements(ns + "NormativelyExplicitPressureGradientUnits").Descendants(ns + "Units").Elements(ns + "AcousticAdmittance")));
			}
			else
			{
				tempUnMeasured = GetFirstOrDefaultValue(fragment.Descendants(ns + "GradientUnitValue").Descendants(ns + "Calculated").Elements(ns + "ValueIs"));
				normativelyExplicitPressureGradientUnits = FixInvalidEnum(GetFirstOrDefaultValue(fragment.Elements(ns + "NormativelyExplicitPressureGradientUnits").Descendants(ns + "CalculatedValueUnits").Elements(ns + "ValueUsedWhenOnlyOneValueIsAvailable")));
			}

			// new XElement(XElement) is the copy constructor, so each outer call adds a clone of
			// the inner element with the same content.
			gradientElement.Add(
				tempMeasured
					? new XElement(new XElement("GradientUnitValue", new XElement("ComplianceValueIs", tempMeasuredLeft != null ? ValueConverter.GetFormat500ComplianceValue(ValueConverter.GetDoubleValue(tempMeasuredLeft), normativelyExplicitPressureGradientUnits).ToString() : "0.00"), new XElement("ComplianceValueIs", tempMeasuredRight != null ? ValueConverter.GetFormat500ComplianceValue(ValueConverter.GetDoubleValue(tempMeasuredRight), normativelyExplicitPressureGradientUnits).ToString() : "0.00")))
					: new XElement(new XElement("GradientUnitValue", new XElement("ComplianceValueIs", tempUnMeasured != null ? ValueConverter.GetFormat500ComplianceValue(ValueConverter.GetDoubleValue(tempUnMeasured), normativelyExplicitPressureGradientUnits).ToString() : "0.00"), new XElement("ComplianceValueIs", 0)))
				);

			gradientElement.Add(new XElement(new XElement("NormativelyExplicitPressureGradientUnits", normativelyExplicitPressureGradientUnits)));

			return gradientElement;
		}

		/// <summary>
		/// Returns null for a missing fragment or one with no child elements. Otherwise it always
		/// emits ObtainedIn, EarEvaluation and PositivePressureNotValid, with ObtainedIn defaulting
		/// to "0.00".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XElement ConvertMeasurementCondition(XElement fragment)
		{
			if (fragment == null)
			{
				return null;
			}

			XNamespace ns = fragment.GetDefaultNamespace();

			if (!fragment.Descendants().Any())
			{
				return null;
			}

			XElement measurementConditionElement = new XElement("MeasurementCondition");

			string ObtainedIn = GetFirstOrDefaultValue(fragment.Elements(ns + "ObtainedIn")) ?? "0.00";

			// A missing EarEvaluation yields an empty element.
			string earEvaluation = GetFirstOrDefaultValue(fragment.DescendantsAndSelf().Elements(ns + "EarEvaluation"));

			// A missing value or one that is not an integer becomes 0.
			int ppnv = Int32.TryParse(GetFirstOrDefaultValue(fragment.DescendantsAndSelf().Elements(ns + "PositivePressureNotValid")), out ppnv) ? ppnv : 0;

			// For example, a PositivePressureNotValid of " 1 " is written as 1, because TryParse
			// allows surrounding whitespace, while "1.0" is written as 0.
			measurementConditionElement.Add(
				new object[]
				{
				new XElement("ObtainedIn", ObtainedIn),
				new XElement("EarEvaluation", earEvaluation),
				new XElement("PositivePressureNotValid", ppnv)
				}
			);

			return measurementConditionElement;
		}

		/// <summary>
		/// Builds a reflex MeasurementCondition from the first matching value of each field among
		/// the Curve children and skips fields whose element is missing. MatchedLevel and Pressure
		/// can be forced to "0.00", and a CanalVolume is always included, either converted from the
		/// source or the zero default.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XElement ConvertAdmittanceMeasurementCondition(XElement fragment)
		{
			if (fragment == null)
			{
				return null;
			}

			XNamespace ns = fragment.GetDefaultNamespace();

			if (!fragment.Descendants(ns + "Curve").Any())
			{
				return null;
			}

			bool aaMeasured = fragment.Descendants(ns + "Curve").Descendants(ns + "MatchedLevel").Any();
			bool cMeasured = fragment.Descendants(ns + "Curve").Descendants(ns + "MatchedLevel").Elements(ns + "Measured").Any();
			bool bMeasured = fragment.Descendants(ns + "Curve").Elements(ns + "Pressure").Any();

			XElement measurementConditionElement = new XElement("MeasurementCondition");

			// MatchedLevel is "0.00" when there is no MatchedLevel, or when it has a Measured
			// child. Only an unmeasured MatchedLevel contributes its text, which joins any nested
			// values.
			string matchedLevel = (!aaMeasured || cMeasured) ? "0.00" : GetFirstOrDefaultValue(fragment.Descendants(ns + "Curve").Elements(ns + "MatchedLevel"));
			string exposureDuration = GetFirstOrDefaultValue(fragment.Descendants(ns + "Curve").Elements(ns + "ExposureDuration"));
			string largePressureConduction = GetFirstOrDefaultValue(fragment.Descendants(ns + "Curve").Elements(ns + "LargePressureConduction"));
			string speed = GetFirstOrDefaultValue(fragment.Descendants(ns + "Curve").Elements(ns + "Speed"));
			// Pressure is "0.00" only when no Curve has a direct Pressure child, so this field is
			// never omitted.
			string pressure = bMeasured ? GetFirstOrDefaultValue(fragment.Descendants(ns + "Curve").Elements(ns + "Pressure")) : "0.00";
			string positivePressureNotValid = GetFirstOrDefaultValue(fragment.Descendants(ns + "Curve").Elements(ns + "PositivePressureNotValid"));
			string evoked = GetFirstOrDefaultValue(fragment.Descendants(ns + "Curve").Elements(ns + "Evoked"));

			// canalVolumeData is either a CanalVolume or a ComplianceType element. Only its
			// unnamespaced YIs and UnitIs parts are copied into a fresh CanalVolume, so the
			// wrapper's name does not matter.
			XElement canalVolumeData = ConvertCanalVolume(fragment.Descendants(ns + "Curve").Elements(ns + "CanalVolume").FirstOrDefault()) ?? GetFormat500DefaultCanalVolume();

			measurementConditionElement.Add(
				new object[] {
					matchedLevel != null ? new XElement("MatchedLevel", matchedLevel) : null,
					exposureDuration != null ? new XElement("ExposureDuration", exposureDuration) : null,
					largePressureConduction != null ? new XElement("LargePressureConduction", largePressureConduction) : null,
					speed != null ? new XElement("Speed", speed) : null,
					pressure != null ? new XElement("Pressure", pressure) : null,
					positivePressureNotValid != null ? new XElement("PositivePressureNotValid", positivePressureNotValid) : null,
					evoked != null ? new XElement("Evoked", evoked) : null,
					canalVolumeData.HasElements ? new XElement("CanalVolume", new object[] { canalVolumeData.DescendantsAndSelf("YIs"), canalVolumeData.DescendantsAndSelf("UnitIs") }) : null
				}
			);

			return measurementConditionElement;
		}

		/// <summary>
		/// Has the same zero-valued acousticMmho shape as GetDefaultComplianceTypeElement and is
		/// used when a reflex curve has no convertible CanalVolume.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XElement GetFormat500DefaultCanalVolume()
		{
			var canalVolumeElement = new XElement("ComplianceType");

			canalVolumeElement.Add(
				new XElement("YIs",
					new XElement("ComplianceValueIs", "0.00"), // mandatory
					new XElement("ComplianceValueIs", "0.00")  // mandatory
				)
			);

			canalVolumeElement.Add(
				new XElement("UnitIs",
					new XElement("UnitName", "acousticMmho"), // mandatory
					new XElement("Format500UnitName", "acousticMmho")	// mandatory
				)
			);

			return canalVolumeElement;
		}

		/// <summary>
		/// Maps only the exact text NotConfigured to acousticMmho. Null and every other value pass
		/// through unchanged, so callers still need their own null defaults.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string FixInvalidEnum(string unitValueName)
		{
			if (unitValueName == "NotConfigured")
			{
				return "acousticMmho";
			}

			return unitValueName;
		}

		/// <summary>
		/// Sort record used only by GetPreferredReflexCurves. GroupNumber is the primary key,
		/// SignalLevel the secondary one (left null for groups 3 to 5), and ReflexTest is the
		/// source element returned after sorting.
		/// </summary>
		private class ReflexCurveData
		{
			public int GroupNumber { get; set; }

			public XElement ReflexTest { get; set; }

			public string SignalLevel { get; set; }
		}
	}
}
