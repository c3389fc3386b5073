namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500 {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.hearing-standards.example/Measurement/RealEar", IsNullable=false)]
    public class PRIVEVEXRemStandard {
        
        private PRIVEVEXRemStandardRealEarData realEarDataField;
        
        private byte[] privateREMField;
        
        private string versionField;
        
        private bool validatedByNOAHField;
        
        private bool validatedByNOAHFieldSpecified;
        
        private string convertedFromDataStandardField;
        
        public PRIVEVEXRemStandard() {
            this.versionField = "1";
        }
        
        public PRIVEVEXRemStandardRealEarData RealEarData {
            get {
                return this.realEarDataField;
            }
            set {
                this.realEarDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PrivateREM {
            get {
                return this.privateREMField;
            }
            set {
                this.privateREMField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ValidatedByNOAH {
            get {
                return this.validatedByNOAHField;
            }
            set {
                this.validatedByNOAHField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValidatedByNOAHSpecified {
            get {
                return this.validatedByNOAHFieldSpecified;
            }
            set {
                this.validatedByNOAHFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string ConvertedFromDataStandard {
            get {
                return this.convertedFromDataStandardField;
            }
            set {
                this.convertedFromDataStandardField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class PRIVEVEXRemStandardRealEarData {
        
        private FullTargetCurve[] targetsField;
        
        private FrequencyMeasurement realEarUnaidedResponseField;
        
        private FrequencyMeasurement realEarOccludedResponseField;
        
        private FrequencyMeasurement[] realEarInsertionResponseField;
        
        private FrequencyMeasurement[] realEarAidedResponseField;
        
        private InputOutputMeasurement[] inputOutputMeasurementField;
        
        private HarmonicDistortionMeasurementCurve[] totalHarmonicDistortionMeasurementField;
        
        private OcclusionEffects[] occlusionMeasurementField;
        
        private RealEarCouplerDifference realEarCouplerField;

        [System.Xml.Serialization.XmlElementAttribute("Targets")]
        public FullTargetCurve[] Targets {
            get {
                return this.targetsField;
            }
            set {
                this.targetsField = value;
            }
        }
        
        public FrequencyMeasurement RealEarUnaidedResponse {
            get {
                return this.realEarUnaidedResponseField;
            }
            set {
                this.realEarUnaidedResponseField = value;
            }
        }
        
        public FrequencyMeasurement RealEarOccludedResponse {
            get {
                return this.realEarOccludedResponseField;
            }
            set {
                this.realEarOccludedResponseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("RealEarInsertionResponse")]
        public FrequencyMeasurement[] RealEarInsertionResponse {
            get {
                return this.realEarInsertionResponseField;
            }
            set {
                this.realEarInsertionResponseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("RealEarAidedResponse")]
        public FrequencyMeasurement[] RealEarAidedResponse {
            get {
                return this.realEarAidedResponseField;
            }
            set {
                this.realEarAidedResponseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("InputOutputMeasurement")]
        public InputOutputMeasurement[] InputOutputMeasurement {
            get {
                return this.inputOutputMeasurementField;
            }
            set {
                this.inputOutputMeasurementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TotalHarmonicDistortionMeasurement")]
        public HarmonicDistortionMeasurementCurve[] TotalHarmonicDistortionMeasurement {
            get {
                return this.totalHarmonicDistortionMeasurementField;
            }
            set {
                this.totalHarmonicDistortionMeasurementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OcclusionMeasurement")]
        public OcclusionEffects[] OcclusionMeasurement {
            get {
                return this.occlusionMeasurementField;
            }
            set {
                this.occlusionMeasurementField = value;
            }
        }
        
        public RealEarCouplerDifference RealEarCoupler {
            get {
                return this.realEarCouplerField;
            }
            set {
                this.realEarCouplerField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class FullTargetCurve {
        
        private string manufacturersCodeField;
        
        private string deviceTypeCodeField;
        
        private FittingRule fittingRuleField;
        
        private HearingInstrumentType hearingInstrumentTypeField;
        
        private bool hearingInstrumentTypeFieldSpecified;
        
        private decimal ventCanalDiameterField;
        
        private bool ventCanalDiameterFieldSpecified;
        
        private decimal ventCanalLengthField;
        
        private bool ventCanalLengthFieldSpecified;
        
        private decimal reserveGainField;
        
        private bool reserveGainFieldSpecified;
        
        private CouplerType couplerTypeField;
        
        private decimal signalLevelField;
        
        private bool signalLevelFieldSpecified;
        
        private TargetPoint[] targetField;
        
        private string ruleNameField;

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string ManufacturersCode {
            get {
                return this.manufacturersCodeField;
            }
            set {
                this.manufacturersCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string DeviceTypeCode {
            get {
                return this.deviceTypeCodeField;
            }
            set {
                this.deviceTypeCodeField = value;
            }
        }
        
        public FittingRule FittingRule {
            get {
                return this.fittingRuleField;
            }
            set {
                this.fittingRuleField = value;
            }
        }
        
        public HearingInstrumentType HearingInstrumentType {
            get {
                return this.hearingInstrumentTypeField;
            }
            set {
                this.hearingInstrumentTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HearingInstrumentTypeSpecified {
            get {
                return this.hearingInstrumentTypeFieldSpecified;
            }
            set {
                this.hearingInstrumentTypeFieldSpecified = value;
            }
        }
        
        public decimal VentCanalDiameter {
            get {
                return this.ventCanalDiameterField;
            }
            set {
                this.ventCanalDiameterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VentCanalDiameterSpecified {
            get {
                return this.ventCanalDiameterFieldSpecified;
            }
            set {
                this.ventCanalDiameterFieldSpecified = value;
            }
        }
        
        public decimal VentCanalLength {
            get {
                return this.ventCanalLengthField;
            }
            set {
                this.ventCanalLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VentCanalLengthSpecified {
            get {
                return this.ventCanalLengthFieldSpecified;
            }
            set {
                this.ventCanalLengthFieldSpecified = value;
            }
        }
        
        public decimal ReserveGain {
            get {
                return this.reserveGainField;
            }
            set {
                this.reserveGainField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReserveGainSpecified {
            get {
                return this.reserveGainFieldSpecified;
            }
            set {
                this.reserveGainFieldSpecified = value;
            }
        }
        
        public CouplerType CouplerType {
            get {
                return this.couplerTypeField;
            }
            set {
                this.couplerTypeField = value;
            }
        }
        
        public decimal SignalLevel {
            get {
                return this.signalLevelField;
            }
            set {
                this.signalLevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SignalLevelSpecified {
            get {
                return this.signalLevelFieldSpecified;
            }
            set {
                this.signalLevelFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Target")]
        public TargetPoint[] Target {
            get {
                return this.targetField;
            }
            set {
                this.targetField = value;
            }
        }
        
        public string RuleName {
            get {
                return this.ruleNameField;
            }
            set {
                this.ruleNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class TargetPoint {
        
        private string targetFrequencyField;
        
        private decimal targetGainField;

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string TargetFrequency {
            get {
                return this.targetFrequencyField;
            }
            set {
                this.targetFrequencyField = value;
            }
        }
        
        public decimal TargetGain {
            get {
                return this.targetGainField;
            }
            set {
                this.targetGainField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.hearing-standards.example/Measurement/RealEar")]
    public class RealEarCouplerDifference {
        
        private MeasurementConditions measurementConditionsField;
        
        private FrequencyMeasurementPoint[] rECDField;

        public MeasurementConditions MeasurementConditions {
            get {
                return this.measurementConditionsField;
            }
            set {
                this.measurementConditionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("RECD")]
        public FrequencyMeasurementPoint[] RECD {
            get {
                return this.rECDField;
            }
            set {
                this.rECDField = value;
            }
        }
    }
}
