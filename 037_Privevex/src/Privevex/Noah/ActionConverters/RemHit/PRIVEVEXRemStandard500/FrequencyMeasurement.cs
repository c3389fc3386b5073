namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500 {
    using System.Xml.Serialization;

    // The REM Standard 500 measurement types the root data (PRIVEVEXRemStandardData.cs) holds,
    // with the members the 500/501 mappings read and write.

    /// <summary>The version values of the REM Standard data (attribute Version).</summary>
    public static class EnumPRIVEVEXRemStandard {
        public const string RemStandardVersionNoConvert = "500";
    }

    [XmlType(Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class MeasurementConditions {
        [XmlElement(DataType="integer")]
        public string ManufacturerCode { get; set; }
        [XmlElement(DataType="integer")]
        public string DevTypeCode { get; set; }
        public SignalType SignalType { get; set; }
        public SignalOutputType SignalOutput { get; set; }
        public decimal SignalLevel { get; set; }
        [XmlIgnore]
        public bool SignalLevelSpecified { get; set; }
        [XmlElement(DataType="integer")]
        public string SignalFrequency { get; set; }
        public BatteryType BatteryType { get; set; }
        [XmlIgnore]
        public bool BatteryTypeSpecified { get; set; }
        public BatteryPillType BatteryPillType { get; set; }
        [XmlIgnore]
        public bool BatteryPillTypeSpecified { get; set; }
        public decimal BatteryVoltage { get; set; }
        [XmlIgnore]
        public bool BatteryVoltageSpecified { get; set; }
        public decimal BatteryImpedance { get; set; }
        [XmlIgnore]
        public bool BatteryImpedanceSpecified { get; set; }
        public bool UseRealEarCoupler { get; set; }
        public MeasurementMode MeasurementMode { get; set; }
        [XmlIgnore]
        public bool MeasurementModeSpecified { get; set; }
        public MeasurementIdentification MeasurementIdentification { get; set; }
    }

    [XmlType(Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class FrequencyMeasurementPoint {
        [XmlElement(DataType="integer")]
        public string Frequency { get; set; }
        public decimal Input { get; set; }
        public decimal Output { get; set; }
    }

    [XmlType(Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class FrequencyMeasurement {
        public MeasurementConditions MeasurementConditions { get; set; }
        [XmlElement("Point")]
        public FrequencyMeasurementPoint[] Point { get; set; }
    }

    [XmlType(Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class InputOutputPoint {
        public decimal Input { get; set; }
        public decimal Output { get; set; }
    }

    [XmlType(Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class InputOutputMeasurement {
        public MeasurementConditions MeasurementConditions { get; set; }
        [XmlElement("Point")]
        public InputOutputPoint[] Point { get; set; }
    }

    /// <summary>The open (REUR) and occluded (REOR) curves of one occlusion-effect measurement.</summary>
    [XmlType(Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class OcclusionEffects {
        public MeasurementConditions MeasurementConditions { get; set; }
        [XmlElement("REUR")]
        public FrequencyMeasurementPoint[] REUR { get; set; }
        [XmlElement("REOR")]
        public FrequencyMeasurementPoint[] REOR { get; set; }
    }

    [XmlType(Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class HarmonicDistortionMeasurementCurve {
        public MeasurementConditions MeasurementConditions { get; set; }
    }
}
