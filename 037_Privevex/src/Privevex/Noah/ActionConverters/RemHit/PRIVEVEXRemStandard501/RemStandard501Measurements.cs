namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    public class MeasurementPointPercentile
    {

        private string frequencyField;

        private decimal inputField;

        private decimal outputField;

        private decimal percentile1Field;

        private bool percentile1FieldSpecified;

        private decimal percentile2Field;

        private bool percentile2FieldSpecified;

        private decimal percentile3Field;

        private bool percentile3FieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Frequency
        {
            get
            {
                return this.frequencyField;
            }
            set
            {
                this.frequencyField = value;
            }
        }

        /// <remarks/>
        public decimal Input
        {
            get
            {
                return this.inputField;
            }
            set
            {
                this.inputField = value;
            }
        }

        /// <remarks/>
        public decimal Output
        {
            get
            {
                return this.outputField;
            }
            set
            {
                this.outputField = value;
            }
        }

        /// <remarks/>
        public decimal Percentile1
        {
            get
            {
                return this.percentile1Field;
            }
            set
            {
                this.percentile1Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Percentile1Specified
        {
            get
            {
                return this.percentile1FieldSpecified;
            }
            set
            {
                this.percentile1FieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal Percentile2
        {
            get
            {
                return this.percentile2Field;
            }
            set
            {
                this.percentile2Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Percentile2Specified
        {
            get
            {
                return this.percentile2FieldSpecified;
            }
            set
            {
                this.percentile2FieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal Percentile3
        {
            get
            {
                return this.percentile3Field;
            }
            set
            {
                this.percentile3Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Percentile3Specified
        {
            get
            {
                return this.percentile3FieldSpecified;
            }
            set
            {
                this.percentile3FieldSpecified = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TargetConditions
    {

        private string manufacturerCodeField;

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

        private bool couplerTypeFieldSpecified;

        private decimal signalLevelField;

        private bool signalLevelFieldSpecified;

        private string ruleNameField;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string ManufacturerCode
        {
            get
            {
                return this.manufacturerCodeField;
            }
            set
            {
                this.manufacturerCodeField = value;
            }
        }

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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CouplerTypeSpecified
        {
            get
            {
                return this.couplerTypeFieldSpecified;
            }
            set
            {
                this.couplerTypeFieldSpecified = value;
            }
        }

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

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TargetCurve
    {

        private TargetConditions targetConditionsField;

        private TargetPoint[] targetField;

        public TargetConditions TargetConditions
        {
            get
            {
                return this.targetConditionsField;
            }
            set
            {
                this.targetConditionsField = value;
            }
        }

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
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MeasurementPointInsertionGain
    {

        private string frequencyField;

        private decimal inputField;

        private decimal outputField;

        private decimal percentile1Field;

        private bool percentile1FieldSpecified;

        private decimal percentile2Field;

        private bool percentile2FieldSpecified;

        private decimal percentile3Field;

        private bool percentile3FieldSpecified;

        private decimal insertionGainField;

        private bool insertionGainFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Frequency
        {
            get
            {
                return this.frequencyField;
            }
            set
            {
                this.frequencyField = value;
            }
        }

        public decimal Input
        {
            get
            {
                return this.inputField;
            }
            set
            {
                this.inputField = value;
            }
        }

        public decimal Output
        {
            get
            {
                return this.outputField;
            }
            set
            {
                this.outputField = value;
            }
        }

        public decimal Percentile1
        {
            get
            {
                return this.percentile1Field;
            }
            set
            {
                this.percentile1Field = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Percentile1Specified
        {
            get
            {
                return this.percentile1FieldSpecified;
            }
            set
            {
                this.percentile1FieldSpecified = value;
            }
        }

        public decimal Percentile2
        {
            get
            {
                return this.percentile2Field;
            }
            set
            {
                this.percentile2Field = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Percentile2Specified
        {
            get
            {
                return this.percentile2FieldSpecified;
            }
            set
            {
                this.percentile2FieldSpecified = value;
            }
        }

        public decimal Percentile3
        {
            get
            {
                return this.percentile3Field;
            }
            set
            {
                this.percentile3Field = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Percentile3Specified
        {
            get
            {
                return this.percentile3FieldSpecified;
            }
            set
            {
                this.percentile3FieldSpecified = value;
            }
        }

        public decimal InsertionGain
        {
            get
            {
                return this.insertionGainField;
            }
            set
            {
                this.insertionGainField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InsertionGainSpecified
        {
            get
            {
                return this.insertionGainFieldSpecified;
            }
            set
            {
                this.insertionGainFieldSpecified = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FrequencyMeasurementAided
    {

        private MeasurementConditions measurementConditionsField;

        private MeasurementPointInsertionGain[] pointsField;

        private TargetCurve targetsField;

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

        [System.Xml.Serialization.XmlElementAttribute("Points")]
        public MeasurementPointInsertionGain[] Points
        {
            get
            {
                return this.pointsField;
            }
            set
            {
                this.pointsField = value;
            }
        }

        public TargetCurve Targets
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
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RealEarCouplerDifferenceApplied
    {

        private MeasurementConditions measurementConditionsField;

        private MeasurementPointGain[] pointsField;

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

        [System.Xml.Serialization.XmlElementAttribute("Points")]
        public MeasurementPointGain[] Points
        {
            get
            {
                return this.pointsField;
            }
            set
            {
                this.pointsField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MeasurementPointGain
    {

        private string frequencyField;

        private decimal gainField;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Frequency
        {
            get
            {
                return this.frequencyField;
            }
            set
            {
                this.frequencyField = value;
            }
        }

        public decimal Gain
        {
            get
            {
                return this.gainField;
            }
            set
            {
                this.gainField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UnaidedMeasurementApplied
    {

        private MeasurementConditions measurementConditionsField;

        private MeasurementPointGain[] pointsField;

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

        [System.Xml.Serialization.XmlElementAttribute("Points")]
        public MeasurementPointGain[] Points
        {
            get
            {
                return this.pointsField;
            }
            set
            {
                this.pointsField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AidedMeasurement
    {

        private UnaidedMeasurementApplied appliedUnaidedField;

        private RealEarCouplerDifferenceApplied appliedRECDField;

        private FrequencyMeasurementAided[] aidedField;

        public UnaidedMeasurementApplied AppliedUnaided
        {
            get
            {
                return this.appliedUnaidedField;
            }
            set
            {
                this.appliedUnaidedField = value;
            }
        }

        public RealEarCouplerDifferenceApplied AppliedRECD
        {
            get
            {
                return this.appliedRECDField;
            }
            set
            {
                this.appliedRECDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Aided")]
        public FrequencyMeasurementAided[] Aided
        {
            get
            {
                return this.aidedField;
            }
            set
            {
                this.aidedField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class OccludedMeasurement
    {

        private MeasurementConditions measurementConditionsField;

        private MeasurementPointPercentile[] pointsField;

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

        [System.Xml.Serialization.XmlElementAttribute("Points")]
        public MeasurementPointPercentile[] Points
        {
            get
            {
                return this.pointsField;
            }
            set
            {
                this.pointsField = value;
            }
        }
    }
}
