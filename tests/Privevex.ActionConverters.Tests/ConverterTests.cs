using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using Privevex.Noah.ActionConverters;
using Privevex.Noah.ActionConverters.RemHit.RemHit200;
using Xunit;
using Rem100 = Privevex.Noah.ActionConverters.RemHit.RemHit100;
using Rem500 = Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500;
using Rem501 = Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501;

namespace Privevex.ActionConverters.Tests
{
    /// <summary>
    /// The conversions of 037's ConvertAction, called as the converter host calls it.
    /// </summary>
    public class ConverterTests
    {
        private readonly ConvertAction converter = new ConvertAction();

        /// <summary>
        /// A REM record in format 200 with a target curve, an unaided response and extension
        /// bytes, encoded by RemData200 with the blob writer (014's).
        /// </summary>
        internal static byte[] Rem200Blob()
        {
            var rem = new RemData200();
            TTargetCurve target = rem.Target[0];
            target.ManufCode = 12;
            target.DevTypeCode = 345;
            target.FittingRule = TFittingRule.NAL;
            target.HIType = THIType.BTE;
            target.CouplerType = TCouplerType.Coupler2cc;
            target.RuleName = "NAL-R";
            target.Target[0].TargetFreq = 1000;
            TRHMeasCond cond = rem.REUR.MeasCond;
            cond.ManufCode = 12;
            cond.SignalType = TSignalType.Warble;
            cond.SignalOutput = TSignalOutput.FreeField;
            cond.SignalFreq = 1000;
            cond.BattType = TBattType.ZincAir;
            cond.BattPill = TBattPill.Battery13;
            cond.UseRECoupler = 1;
            cond.MeasMode = TMeasMode.Sweep;
            cond.Measurement = TMeasurement.UnaidedResponse;
            rem.REUR.FreqCrv[0].Freq = 250;
            rem.REUR.FreqCrv[1].Freq = 500;
            rem.extensiondata = new byte[] { 1, 2, 3 };
            return ParseRemData200.Encode(rem);
        }

        [Fact]
        public void Rem200GoesToXml500AndBackToTheSameBytes()
        {
            byte[] blob = Rem200Blob();

            byte[] xml = converter.ConvertData(3, 200, 500, blob);
            XDocument doc = XDocument.Load(new MemoryStream(xml));
            Assert.Equal("PRIVEVEXRemHit", doc.Root.Name.LocalName);
            Assert.Equal("200", (string)doc.Root.Attribute("sourceFormat"));
            Assert.Equal("NAL-R", doc.Descendants("FittingRuleName").Single().Value);
            Assert.Equal(new[] { "250", "500" }, doc.Descendants("REUR").Descendants("Freq").Select(e => e.Value));

            Assert.Equal(blob, converter.ConvertData(3, 500, 200, xml));
        }

        [Fact]
        public void Impedance500AdmittanceWithoutCompliancesGoesTo501()
        {
            string xml = "<Impedance xmlns=\"http://www.privevex.com/Measurement/Impedance\"><TympTestData><AdmittanceType1><IpsiAsIpsi />"
                + "<Value><ArgumentComplianceUnit>1046</ArgumentComplianceUnit></Value></AdmittanceType1></TympTestData></Impedance>";

            XDocument doc = XDocument.Load(new MemoryStream(converter.ConvertData(15, 500, 501, Encoding.UTF8.GetBytes(xml))));

            Assert.Equal("0", doc.Descendants().Single(e => e.Name.LocalName == "ArgumentCompliance1").Value);
        }

        [Fact]
        public void Rem500GoesTo501AndBack()
        {
            var rem500 = new Rem500.PRIVEVEXRemStandard
            {
                ValidatedByNOAH = true,
                ValidatedByNOAHSpecified = true,
                RealEarData = new Rem500.PRIVEVEXRemStandardRealEarData
                {
                    RealEarUnaidedResponse = new Rem500.FrequencyMeasurement
                    {
                        MeasurementConditions = new Rem500.MeasurementConditions { ManufacturerCode = "12", SignalType = Rem500.SignalType.Warble, SignalLevel = 65.5m, SignalLevelSpecified = true },
                        Point = new[] { new Rem500.FrequencyMeasurementPoint { Frequency = "250", Input = 65m, Output = 70.5m } }
                    }
                }
            };
            var stream = new MemoryStream();
            new XmlSerializer(typeof(Rem500.PRIVEVEXRemStandard)).Serialize(stream, rem500);

            byte[] xml501 = converter.ConvertData(3, 500, 501, stream.ToArray());
            var rem501 = (Rem501.PRIVEVEXRemStandard)new XmlSerializer(typeof(Rem501.PRIVEVEXRemStandard)).Deserialize(new MemoryStream(xml501));
            Assert.Equal("501", rem501.Version);
            Assert.Equal(Rem501.SignalType.Warble, rem501.RealEarData.Unaided.MeasurementConditions.SignalType);
            Assert.Equal(70.5m, rem501.RealEarData.Unaided.Points.Single().Output);

            byte[] xml500 = converter.ConvertData(3, 501, 500, xml501);
            var back = (Rem500.PRIVEVEXRemStandard)new XmlSerializer(typeof(Rem500.PRIVEVEXRemStandard)).Deserialize(new MemoryStream(xml500));
            Rem500.FrequencyMeasurement unaided = back.RealEarData.RealEarUnaidedResponse;
            Assert.Equal("12", unaided.MeasurementConditions.ManufacturerCode);
            Assert.Equal(65.5m, unaided.MeasurementConditions.SignalLevel);
            Assert.Equal(new[] { "250:65:70.5" }, unaided.Point.Select(p => p.Frequency + ":" + p.Input + ":" + p.Output));
            Assert.True(back.ValidatedByNOAH);
        }

        [Fact]
        public void Rem500AidedWithInsertionResponsesGoesTo501WithEachEntrysInsertionGain()
        {
            Func<string, decimal, decimal, Rem500.FrequencyMeasurementPoint> point = (f, i, o) => new Rem500.FrequencyMeasurementPoint { Frequency = f, Input = i, Output = o };
            var rem500 = new Rem500.PRIVEVEXRemStandard
            {
                RealEarData = new Rem500.PRIVEVEXRemStandardRealEarData
                {
                    RealEarAidedResponse = new[] { new Rem500.FrequencyMeasurement { Point = new[] { point("250", 50m, 70m), point("500", 50m, 75m) } },
                                                   new Rem500.FrequencyMeasurement { Point = new[] { point("250", 65m, 80m) } } },
                    RealEarInsertionResponse = new[] { new Rem500.FrequencyMeasurement { Point = new[] { point("500", 60m, 72m), point("250", 60m, 70m) } },
                                                       new Rem500.FrequencyMeasurement { Point = new[] { point("250", 60m, 65m) } } }
                }
            };
            var stream = new MemoryStream();
            new XmlSerializer(typeof(Rem500.PRIVEVEXRemStandard)).Serialize(stream, rem500);

            byte[] xml501 = converter.ConvertData(3, 500, 501, stream.ToArray());

            // Each aided entry takes the gains (output less input) of the insertion entry at its
            // position, point by point at the same frequency.
            var rem501 = (Rem501.PRIVEVEXRemStandard)new XmlSerializer(typeof(Rem501.PRIVEVEXRemStandard)).Deserialize(new MemoryStream(xml501));
            Assert.Equal(new[] { "250:70:10", "500:75:12", "250:80:5" }, rem501.RealEarData.Aided.Aided.SelectMany(a => a.Points)
                .Select(p => p.Frequency + ":" + p.Output + ":" + (p.InsertionGainSpecified ? p.InsertionGain.ToString() : "-")));
        }

        [Fact]
        public void Impedance501GoesTo500WithThreeSupportedTympanograms()
        {
            // An unsupported result comes first; the conditions lack EarEvaluation and PositivePressureNotValid.
            string tymp = "<TympTest><TestName>{0}</TestName><Result>{1}</Result><MeasurementCondition><ObtainedIn>1</ObtainedIn></MeasurementCondition></TympTest>";
            string xml = "<Impedance xmlns=\"http://www.privevex.com/Measurement/Impedance\">" + string.Format(tymp, "T0", "Error")
                + string.Concat(new[] { "T1", "T2", "T3" }.Select(name => string.Format(tymp, name, "Normal"))) + "</Impedance>";

            XDocument doc = XDocument.Load(new MemoryStream(converter.ConvertData(15, 501, 500, Encoding.UTF8.GetBytes(xml))));

            Assert.Equal(new[] { "T1", "T2", "T3" }, doc.Descendants().Where(e => e.Name.LocalName == "TestName").Select(e => e.Value));
        }

        [Fact]
        public void Audiogram500GoesTo502AndBack()
        {
            const string ns500 = "http://www.privevex.com/Measurement/Audiogram";
            string xml = "<Audiogram xmlns=\"" + ns500 + "\" FileFormat=\"500\" DataFormat=\"500\" DataSetID=\"1\"><PTASpeechPoint><Level>40</Level></PTASpeechPoint></Audiogram>";

            byte[] xml502 = converter.ConvertData(1, 500, 502, Encoding.UTF8.GetBytes(xml));
            XDocument doc = XDocument.Load(new MemoryStream(xml502));
            XNamespace ns502 = doc.Root.Name.Namespace;
            Assert.NotEqual(ns500, ns502.NamespaceName);
            Assert.Equal("502", (string)doc.Root.Attribute("FileFormat"));
            Assert.Equal("501", (string)doc.Root.Attribute("DataFormat"));
            Assert.Equal("1", doc.Root.Element(ns502 + "PTASpeechPoint").Element(ns502 + "SpeechPointTypeStatus").Value);

            doc.Root.Element(ns502 + "PTASpeechPoint").Add(new XElement(ns502 + "AdaptiveParameter", "3"));
            byte[] back = converter.ConvertData(1, 502, 500, Encoding.UTF8.GetBytes(doc.ToString()));
            XDocument doc500 = XDocument.Load(new MemoryStream(back));
            Assert.Equal(ns500, doc500.Root.Name.NamespaceName);
            Assert.Equal(new[] { "500", "500" }, new[] { (string)doc500.Root.Attribute("FileFormat"), (string)doc500.Root.Attribute("DataFormat") });
            Assert.Equal("40", doc500.Root.Element((XNamespace)ns500 + "PTASpeechPoint").Element((XNamespace)ns500 + "Level").Value);
            Assert.DoesNotContain(doc500.Descendants(), e => e.Name.LocalName == "AdaptiveParameter");
        }

        [Fact]
        public void Rem501AidedGoesTo500WithItsTargetsAndInsertionResponse()
        {
            var aided = new Rem501.FrequencyMeasurementAided
            {
                Points = new[] { new Rem501.MeasurementPointInsertionGain { Frequency = "250", Input = 60m, Output = 80m }, new Rem501.MeasurementPointInsertionGain { Frequency = "500", Input = 60m, Output = 85m } },
                Targets = new Rem501.TargetCurve { TargetConditions = new Rem501.TargetConditions { ManufacturerCode = "12" }, Target = new[] { new Rem501.TargetPoint { Frequency = "250", AidedGain = 20m } } }
            };
            var rem501 = new Rem501.PRIVEVEXRemStandard
            {
                RealEarData = new Rem501.PRIVEVEXRemStandardRealEarData
                {
                    Aided = new Rem501.AidedMeasurement
                    {
                        AppliedUnaided = new Rem501.UnaidedMeasurementApplied { Points = new[] { new Rem501.MeasurementPointGain { Frequency = "500", Gain = 10m } } },
                        Aided = new[] { aided }
                    },
                    InputOutput = new[] { new Rem501.InputOutputMeasurement { Points = new[] { new Rem501.InputOutputMeasurementPoint { Input = 50m, Output = 70m } } } }
                }
            };

            // The input/output section keeps the aided targets; the insertion input is the aided
            // output less the unaided gain at the same frequency, else the aided point's own input.
            Rem500.PRIVEVEXRemStandard rem500 = Rem501To500(rem501);
            Assert.Equal("12", rem500.RealEarData.Targets.Single().ManufacturersCode);
            Assert.Equal(new[] { "250:60", "500:75" }, rem500.RealEarData.RealEarInsertionResponse.Single().Point.Select(p => p.Frequency + ":" + p.Input));

            aided.Targets = null;
            Assert.Equal(2, Rem501To500(rem501).RealEarData.RealEarAidedResponse.Single().Point.Length);
        }

        private Rem500.PRIVEVEXRemStandard Rem501To500(Rem501.PRIVEVEXRemStandard rem501)
        {
            var stream = new MemoryStream();
            new XmlSerializer(typeof(Rem501.PRIVEVEXRemStandard)).Serialize(stream, rem501);
            byte[] xml500 = converter.ConvertData(3, 501, 500, stream.ToArray());
            return (Rem500.PRIVEVEXRemStandard)new XmlSerializer(typeof(Rem500.PRIVEVEXRemStandard)).Deserialize(new MemoryStream(xml500));
        }

        [Fact]
        public void HearingInstrumentRecordsGoToXml500AndBack()
        {
            // Selection: type name, device class, vent choice, ..., serial number, reserved bytes.
            var select = new byte[144];
            select[0] = (byte)'X';
            select[41] = 2;
            select[112] = (byte)'S';
            byte[] xml = converter.ConvertData(129, 100, 500, select);
            Assert.Equal("X", XDocument.Load(new MemoryStream(xml)).Root.Elements().First().Value);
            Assert.Equal(select, converter.ConvertData(129, 500, 100, xml));

            var fit = new byte[20];
            Assert.Equal(fit, converter.ConvertData(131, 500, 100, converter.ConvertData(131, 100, 500, fit)));
        }

        [Fact]
        public void Audiogram502MaskingGroupWithoutItsStimulusLevelGoesTo500()
        {
            string xml = "<Audiogram FileFormat=\"502\" DataFormat=\"501\"><PTASpeechPoint><BenchmarkStimulusLevel>40</BenchmarkStimulusLevel>"
                + "<BenchmarkAdditionalMaskLevels><BenchmarkAdditionalMaskLevelGroup>50</BenchmarkAdditionalMaskLevelGroup></BenchmarkAdditionalMaskLevels></PTASpeechPoint></Audiogram>";

            XDocument doc500 = XDocument.Load(new MemoryStream(converter.ConvertData(1, 502, 500, Encoding.UTF8.GetBytes(xml))));

            Assert.Equal(new[] { "40", "50" }, new[] { "BenchmarkStimulusLevel", "BenchmarkMaskingLevel" }.Select(name => doc500.Descendants().Single(e => e.Name.LocalName == name).Value));
        }

        [Fact]
        public void UnsupportedRequestsAreNullOrRejected()
        {
            byte[] blob = Rem200Blob();
            // 100 and 200 are one layout: a copy, never the caller's array.
            byte[] copy = converter.ConvertData(3, 200, 100, blob);
            Assert.Equal(blob, copy);
            Assert.NotSame(blob, copy);
            Assert.Null(converter.ConvertData(3, 500, 500, blob));
            Assert.Null(converter.ConvertData(4, 200, 500, new byte[0]));
            Assert.Throws<ArgumentOutOfRangeException>(() => converter.ConvertData(2, 100, 500, blob));
            Assert.Throws<ArgumentOutOfRangeException>(() => converter.ConvertData(99, 100, 500, blob));
        }

        [Fact]
        public void Rem100AndHit500KeepTheirFrequenciesAndCurvesThroughXml()
        {
            var rem = new Rem100.RemData100();
            rem.REUR.MeasCond.SignalFreq = 1000;
            rem.REUR.FreqCrv[0].Freq = 250;
            rem.REUR.FreqCrv[0].Input = 600;
            rem.REUR.FreqCrv[0].Output = 600;
            byte[] xml = converter.ConvertData(3, 100, 500, Rem100.ParseRemData100.Encode(rem));
            Rem100.RemData100 back = Rem100.ParseRemData100.ParseData(converter.ConvertData(3, 500, 100, xml));
            Assert.Equal(new[] { 1000, 250 }, new int[] { back.REUR.MeasCond.SignalFreq, back.REUR.FreqCrv[0].Freq });

            // An attack curve of a hit record: its points are OUTPUT elements inside CURVE.
            string hit = "<PRIVEVEXRemHit><HitGroup><AttackRecover><MeasCond /><AttackCurve><CURVE><OUTPUT>95.3</OUTPUT><OUTPUT>90.0</OUTPUT></CURVE></AttackCurve></AttackRecover></HitGroup></PRIVEVEXRemHit>";
            byte[] hitXml = converter.ConvertData(5, 200, 500, converter.ConvertData(5, 500, 200, Encoding.UTF8.GetBytes(hit)));
            Assert.Equal(2, XDocument.Load(new MemoryStream(hitXml)).Descendants("AttackCurve").Descendants("OUTPUT").Count());
        }
    }
}
