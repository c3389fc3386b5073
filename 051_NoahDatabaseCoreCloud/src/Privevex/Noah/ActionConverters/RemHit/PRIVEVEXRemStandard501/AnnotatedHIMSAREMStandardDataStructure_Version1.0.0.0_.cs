using System.Xml.Serialization;

namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [XmlRoot(Namespace = "http://www.privevex.com/Measurement/RealEar/501", IsNullable = false)]
    public class PRIVEVEXRemStandard
    {

        private PRIVEVEXRemStandardRealEarData realEarDataField;

        private byte[] privateREMField;

        private PRIVEVEXRemStandardSupplementaryData supplementaryDataField;

        private string versionField;

        private bool validatedByNOAHField;

        private bool validatedByNOAHFieldSpecified;

        private string convertedFromDataStandardField;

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

        public PRIVEVEXRemStandardSupplementaryData SupplementaryData
        {
            get
            {
                return this.supplementaryDataField;
            }
            set
            {
                this.supplementaryDataField = value;
            }
        }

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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    public class PRIVEVEXRemStandardRealEarData
    {

        private UnaidedMeasurement unaidedField;

        private OccludedMeasurement occludedField;

        private AidedMeasurement aidedField;

        private InputOutputMeasurement[] inputOutputField;

        private OcclusionEffects[] occlusionMeasurementField;

        private RealEarCouplerDifference rECDField;

        public UnaidedMeasurement Unaided
        {
            get
            {
                return this.unaidedField;
            }
            set
            {
                this.unaidedField = value;
            }
        }

        public OccludedMeasurement Occluded
        {
            get
            {
                return this.occludedField;
            }
            set
            {
                this.occludedField = value;
            }
        }

        public AidedMeasurement Aided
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

        [System.Xml.Serialization.XmlElementAttribute("InputOutput")]
        public InputOutputMeasurement[] InputOutput
        {
            get
            {
                return this.inputOutputField;
            }
            set
            {
                this.inputOutputField = value;
            }
        }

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

        public RealEarCouplerDifference RECD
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    public class UnaidedMeasurement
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    public class MeasurementConditions
    {

        private string manufacturerCodeField;

        private string deviceTypeCodeField;

        private SignalType signalTypeField;

        private SignalOutputType signalOutputField;

        private decimal signalLevelField;

        private bool signalLevelFieldSpecified;

        private string signalFrequencyField;

        private string stimulusDurationField;

        private string percent1Field;

        private string percent2Field;

        private string percent3Field;

        private bool useRealEarCouplerField;

        private CouplerType couplerTypeField;

        private bool couplerTypeFieldSpecified;

        private CouplerAdapter couplerAdapterField;

        private bool couplerAdapterFieldSpecified;

        private RECDOrigin rECDOriginField;

        private bool rECDOriginFieldSpecified;

        private EarPiece earPieceField;

        private bool earPieceFieldSpecified;

        private TransducerType transducerTypeField;

        private bool transducerTypeFieldSpecified;

        private string transducerIDField;

        private string freeFieldAngleField;

        private HearingInstrumentType hearingInstrumentTypeField;

        private bool hearingInstrumentTypeFieldSpecified;

        private ReferenceMicrophonePosition referenceMicrophonePositionField;

        private bool referenceMicrophonePositionFieldSpecified;

        private UnaidedOrigin unaidedOriginField;

        private bool unaidedOriginFieldSpecified;

        private System.DateTime measurementDateField;

        private bool measurementDateFieldSpecified;

        private MeasurementMode measurementModeField;

        private bool measurementModeFieldSpecified;

        private MeasurementIdentification measurementIdentificationField;

        private MeasurementResolution measurementResolutionField;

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

        public SignalType SignalType
        {
            get
            {
                return this.signalTypeField;
            }
            set
            {
                this.signalTypeField = value;
            }
        }

        public SignalOutputType SignalOutput
        {
            get
            {
                return this.signalOutputField;
            }
            set
            {
                this.signalOutputField = value;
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

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string SignalFrequency
        {
            get
            {
                return this.signalFrequencyField;
            }
            set
            {
                this.signalFrequencyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string StimulusDuration
        {
            get
            {
                return this.stimulusDurationField;
            }
            set
            {
                this.stimulusDurationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Percent1
        {
            get
            {
                return this.percent1Field;
            }
            set
            {
                this.percent1Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Percent2
        {
            get
            {
                return this.percent2Field;
            }
            set
            {
                this.percent2Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Percent3
        {
            get
            {
                return this.percent3Field;
            }
            set
            {
                this.percent3Field = value;
            }
        }

        public bool UseRealEarCoupler
        {
            get
            {
                return this.useRealEarCouplerField;
            }
            set
            {
                this.useRealEarCouplerField = value;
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

        public CouplerAdapter CouplerAdapter
        {
            get
            {
                return this.couplerAdapterField;
            }
            set
            {
                this.couplerAdapterField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CouplerAdapterSpecified
        {
            get
            {
                return this.couplerAdapterFieldSpecified;
            }
            set
            {
                this.couplerAdapterFieldSpecified = value;
            }
        }

        public RECDOrigin RECDOrigin
        {
            get
            {
                return this.rECDOriginField;
            }
            set
            {
                this.rECDOriginField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RECDOriginSpecified
        {
            get
            {
                return this.rECDOriginFieldSpecified;
            }
            set
            {
                this.rECDOriginFieldSpecified = value;
            }
        }

        public EarPiece EarPiece
        {
            get
            {
                return this.earPieceField;
            }
            set
            {
                this.earPieceField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EarPieceSpecified
        {
            get
            {
                return this.earPieceFieldSpecified;
            }
            set
            {
                this.earPieceFieldSpecified = value;
            }
        }

        public TransducerType TransducerType
        {
            get
            {
                return this.transducerTypeField;
            }
            set
            {
                this.transducerTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransducerTypeSpecified
        {
            get
            {
                return this.transducerTypeFieldSpecified;
            }
            set
            {
                this.transducerTypeFieldSpecified = value;
            }
        }

        public string TransducerID
        {
            get
            {
                return this.transducerIDField;
            }
            set
            {
                this.transducerIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string FreeFieldAngle
        {
            get
            {
                return this.freeFieldAngleField;
            }
            set
            {
                this.freeFieldAngleField = value;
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

        public ReferenceMicrophonePosition ReferenceMicrophonePosition
        {
            get
            {
                return this.referenceMicrophonePositionField;
            }
            set
            {
                this.referenceMicrophonePositionField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReferenceMicrophonePositionSpecified
        {
            get
            {
                return this.referenceMicrophonePositionFieldSpecified;
            }
            set
            {
                this.referenceMicrophonePositionFieldSpecified = value;
            }
        }

        public UnaidedOrigin UnaidedOrigin
        {
            get
            {
                return this.unaidedOriginField;
            }
            set
            {
                this.unaidedOriginField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnaidedOriginSpecified
        {
            get
            {
                return this.unaidedOriginFieldSpecified;
            }
            set
            {
                this.unaidedOriginFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime MeasurementDate
        {
            get
            {
                return this.measurementDateField;
            }
            set
            {
                this.measurementDateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MeasurementDateSpecified
        {
            get
            {
                return this.measurementDateFieldSpecified;
            }
            set
            {
                this.measurementDateFieldSpecified = value;
            }
        }

        public MeasurementMode MeasurementMode
        {
            get
            {
                return this.measurementModeField;
            }
            set
            {
                this.measurementModeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MeasurementModeSpecified
        {
            get
            {
                return this.measurementModeFieldSpecified;
            }
            set
            {
                this.measurementModeFieldSpecified = value;
            }
        }

        public MeasurementIdentification MeasurementIdentification
        {
            get
            {
                return this.measurementIdentificationField;
            }
            set
            {
                this.measurementIdentificationField = value;
            }
        }

        public MeasurementResolution MeasurementResolution
        {
            get
            {
                return this.measurementResolutionField;
            }
            set
            {
                this.measurementResolutionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    public class RealEarCouplerDifference
    {

        private MeasurementConditions measurementConditionsField;

        private MeasurementPointIO[] earField;

        private MeasurementPointIO[] couplerField;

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

        [System.Xml.Serialization.XmlElementAttribute("Ear")]
        public MeasurementPointIO[] Ear
        {
            get
            {
                return this.earField;
            }
            set
            {
                this.earField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Coupler")]
        public MeasurementPointIO[] Coupler
        {
            get
            {
                return this.couplerField;
            }
            set
            {
                this.couplerField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    public class MeasurementPointIO
    {

        private string frequencyField;

        private decimal inputField;

        private decimal outputField;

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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    public class OcclusionEffects
    {

        private MeasurementConditions measurementConditionsField;

        private MeasurementPointIO[] openField;

        private MeasurementPointIO[] occludedField;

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

        [System.Xml.Serialization.XmlElementAttribute("Open")]
        public MeasurementPointIO[] Open
        {
            get
            {
                return this.openField;
            }
            set
            {
                this.openField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Occluded")]
        public MeasurementPointIO[] Occluded
        {
            get
            {
                return this.occludedField;
            }
            set
            {
                this.occludedField = value;
            }
        }
    }
}
