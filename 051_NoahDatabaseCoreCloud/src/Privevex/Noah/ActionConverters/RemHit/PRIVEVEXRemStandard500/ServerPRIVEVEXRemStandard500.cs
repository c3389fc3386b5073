using System;
using System.Xml.Serialization;


namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500
{

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.privevex.com/Measurement/RealEar")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar", IsNullable = false)]
    public class PRIVEVEXRemStandard
    {

        private PRIVEVEXRemStandardRealEarData realEarDataField;

        private byte[] privateREMField;

        private string versionField;

        private bool validatedByNOAHField;

        private bool validatedByNOAHFieldSpecified;

        private string convertedFromDataStandardField;

        public PRIVEVEXRemStandard()
        {
            this.versionField = "500";
        }

        /// <remarks/>
        public PRIVEVEXRemStandardRealEarData RealEarData
        {
            get
            {
                return this.realEarDataField;
            }
            set
            {
                this.realEarDataField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] PrivateREM
        {
            get
            {
                return this.privateREMField;
            }
            set
            {
                this.privateREMField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ValidatedByNOAH
        {
            get
            {
                return this.validatedByNOAHField;
            }
            set
            {
                this.validatedByNOAHField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValidatedByNOAHSpecified
        {
            get
            {
                return this.validatedByNOAHFieldSpecified;
            }
            set
            {
                this.validatedByNOAHFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string ConvertedFromDataStandard
        {
            get
            {
                return this.convertedFromDataStandardField;
            }
            set
            {
                this.convertedFromDataStandardField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.privevex.com/Measurement/RealEar")]
    public class PRIVEVEXRemStandardRealEarData
    {

        private FullTargetCurve[] targetsField;

        private FrequencyMeasurement realEarUnaidedResponseField;

        private FrequencyMeasurement realEarOccludedResponseField;

        private FrequencyMeasurement[] realEarInsertionResponseField;

        private FrequencyMeasurement[] realEarAidedResponseField;

        private InputOutputMeasurement[] inputOutputMeasurementField;

        private HarmonicDistortionMeasurementCurve[] totalHarmonicDistortionMeasurementField;

        private OcclusionEffects[] occlusionMeasurementField;

        private RealEarCouplerDifference realEarCouplerField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Targets")]
        public FullTargetCurve[] Targets
        {
            get
            {
                return this.targetsField;
            }
            set
            {
                this.targetsField = value;
            }
        }

        /// <remarks/>
        public FrequencyMeasurement RealEarUnaidedResponse
        {
            get
            {
                return this.realEarUnaidedResponseField;
            }
            set
            {
                this.realEarUnaidedResponseField = value;
            }
        }

        /// <remarks/>
        public FrequencyMeasurement RealEarOccludedResponse
        {
            get
            {
                return this.realEarOccludedResponseField;
            }
            set
            {
                this.realEarOccludedResponseField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RealEarInsertionResponse")]
        public FrequencyMeasurement[] RealEarInsertionResponse
        {
            get
            {
                return this.realEarInsertionResponseField;
            }
            set
            {
                this.realEarInsertionResponseField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RealEarAidedResponse")]
        public FrequencyMeasurement[] RealEarAidedResponse
        {
            get
            {
                return this.realEarAidedResponseField;
            }
            set
            {
                this.realEarAidedResponseField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InputOutputMeasurement")]
        public InputOutputMeasurement[] InputOutputMeasurement
        {
            get
            {
                return this.inputOutputMeasurementField;
            }
            set
            {
                this.inputOutputMeasurementField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TotalHarmonicDistortionMeasurement")]
        public HarmonicDistortionMeasurementCurve[] TotalHarmonicDistortionMeasurement
        {
            get
            {
                return this.totalHarmonicDistortionMeasurementField;
            }
            set
            {
                this.totalHarmonicDistortionMeasurementField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OcclusionMeasurement")]
        public OcclusionEffects[] OcclusionMeasurement
        {
            get
            {
                return this.occlusionMeasurementField;
            }
            set
            {
                this.occlusionMeasurementField = value;
            }
        }

        /// <remarks/>
        public RealEarCouplerDifference RealEarCoupler
        {
            get
            {
                return this.realEarCouplerField;
            }
            set
            {
                this.realEarCouplerField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar")]
    public class FullTargetCurve
    {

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

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string ManufacturersCode
        {
            get
            {
                return this.manufacturersCodeField;
            }
            set
            {
                this.manufacturersCodeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string DeviceTypeCode
        {
            get
            {
                return this.deviceTypeCodeField;
            }
            set
            {
                this.deviceTypeCodeField = value;
            }
        }

        /// <remarks/>
        public FittingRule FittingRule
        {
            get
            {
                return this.fittingRuleField;
            }
            set
            {
                this.fittingRuleField = value;
            }
        }

        /// <remarks/>
        public HearingInstrumentType HearingInstrumentType
        {
            get
            {
                return this.hearingInstrumentTypeField;
            }
            set
            {
                this.hearingInstrumentTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HearingInstrumentTypeSpecified
        {
            get
            {
                return this.hearingInstrumentTypeFieldSpecified;
            }
            set
            {
                this.hearingInstrumentTypeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal VentCanalDiameter
        {
            get
            {
                return this.ventCanalDiameterField;
            }
            set
            {
                this.ventCanalDiameterField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VentCanalDiameterSpecified
        {
            get
            {
                return this.ventCanalDiameterFieldSpecified;
            }
            set
            {
                this.ventCanalDiameterFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal VentCanalLength
        {
            get
            {
                return this.ventCanalLengthField;
            }
            set
            {
                this.ventCanalLengthField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VentCanalLengthSpecified
        {
            get
            {
                return this.ventCanalLengthFieldSpecified;
            }
            set
            {
                this.ventCanalLengthFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal ReserveGain
        {
            get
            {
                return this.reserveGainField;
            }
            set
            {
                this.reserveGainField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReserveGainSpecified
        {
            get
            {
                return this.reserveGainFieldSpecified;
            }
            set
            {
                this.reserveGainFieldSpecified = value;
            }
        }

        /// <remarks/>
        public CouplerType CouplerType
        {
            get
            {
                return this.couplerTypeField;
            }
            set
            {
                this.couplerTypeField = value;
            }
        }

        /// <remarks/>
        public decimal SignalLevel
        {
            get
            {
                return this.signalLevelField;
            }
            set
            {
                this.signalLevelField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SignalLevelSpecified
        {
            get
            {
                return this.signalLevelFieldSpecified;
            }
            set
            {
                this.signalLevelFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Target")]
        public TargetPoint[] Target
        {
            get
            {
                return this.targetField;
            }
            set
            {
                this.targetField = value;
            }
        }

        /// <remarks/>
        public string RuleName
        {
            get
            {
                return this.ruleNameField;
            }
            set
            {
                this.ruleNameField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar")]
    public class TargetPoint
    {

        private string targetFrequencyField;

        private decimal targetGainField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string TargetFrequency
        {
            get
            {
                return this.targetFrequencyField;
            }
            set
            {
                this.targetFrequencyField = value;
            }
        }

        /// <remarks/>
        public decimal TargetGain
        {
            get
            {
                return this.targetGainField;
            }
            set
            {
                this.targetGainField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar")]
    public class RealEarCouplerDifference
    {

        private MeasurementConditions measurementConditionsField;

        private FrequencyMeasurementPoint[] rECDField;

        /// <remarks/>
        public MeasurementConditions MeasurementConditions
        {
            get
            {
                return this.measurementConditionsField;
            }
            set
            {
                this.measurementConditionsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RECD")]
        public FrequencyMeasurementPoint[] RECD
        {
            get
            {
                return this.rECDField;
            }
            set
            {
                this.rECDField = value;
            }
        }
    }
}
