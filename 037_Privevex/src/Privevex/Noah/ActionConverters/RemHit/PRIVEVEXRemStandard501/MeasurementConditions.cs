namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    public class MeasurementConditions {
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string ManufacturerCode {
            get {
                return this.manufacturerCodeField;
            }
            set {
                this.manufacturerCodeField = value;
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
        
        public SignalType SignalType {
            get {
                return this.signalTypeField;
            }
            set {
                this.signalTypeField = value;
            }
        }
        
        public SignalOutputType SignalOutput {
            get {
                return this.signalOutputField;
            }
            set {
                this.signalOutputField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string SignalFrequency {
            get {
                return this.signalFrequencyField;
            }
            set {
                this.signalFrequencyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string StimulusDuration {
            get {
                return this.stimulusDurationField;
            }
            set {
                this.stimulusDurationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Percent1 {
            get {
                return this.percent1Field;
            }
            set {
                this.percent1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Percent2 {
            get {
                return this.percent2Field;
            }
            set {
                this.percent2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Percent3 {
            get {
                return this.percent3Field;
            }
            set {
                this.percent3Field = value;
            }
        }
        
        public bool UseRealEarCoupler {
            get {
                return this.useRealEarCouplerField;
            }
            set {
                this.useRealEarCouplerField = value;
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
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CouplerTypeSpecified {
            get {
                return this.couplerTypeFieldSpecified;
            }
            set {
                this.couplerTypeFieldSpecified = value;
            }
        }
        
        public CouplerAdapter CouplerAdapter {
            get {
                return this.couplerAdapterField;
            }
            set {
                this.couplerAdapterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CouplerAdapterSpecified {
            get {
                return this.couplerAdapterFieldSpecified;
            }
            set {
                this.couplerAdapterFieldSpecified = value;
            }
        }
        
        public RECDOrigin RECDOrigin {
            get {
                return this.rECDOriginField;
            }
            set {
                this.rECDOriginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RECDOriginSpecified {
            get {
                return this.rECDOriginFieldSpecified;
            }
            set {
                this.rECDOriginFieldSpecified = value;
            }
        }
        
        public EarPiece EarPiece {
            get {
                return this.earPieceField;
            }
            set {
                this.earPieceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EarPieceSpecified {
            get {
                return this.earPieceFieldSpecified;
            }
            set {
                this.earPieceFieldSpecified = value;
            }
        }
        
        public TransducerType TransducerType {
            get {
                return this.transducerTypeField;
            }
            set {
                this.transducerTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransducerTypeSpecified {
            get {
                return this.transducerTypeFieldSpecified;
            }
            set {
                this.transducerTypeFieldSpecified = value;
            }
        }
        
        public string TransducerID {
            get {
                return this.transducerIDField;
            }
            set {
                this.transducerIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string FreeFieldAngle {
            get {
                return this.freeFieldAngleField;
            }
            set {
                this.freeFieldAngleField = value;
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
        
        public ReferenceMicrophonePosition ReferenceMicrophonePosition {
            get {
                return this.referenceMicrophonePositionField;
            }
            set {
                this.referenceMicrophonePositionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReferenceMicrophonePositionSpecified {
            get {
                return this.referenceMicrophonePositionFieldSpecified;
            }
            set {
                this.referenceMicrophonePositionFieldSpecified = value;
            }
        }
        
        public UnaidedOrigin UnaidedOrigin {
            get {
                return this.unaidedOriginField;
            }
            set {
                this.unaidedOriginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnaidedOriginSpecified {
            get {
                return this.unaidedOriginFieldSpecified;
            }
            set {
                this.unaidedOriginFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime MeasurementDate {
            get {
                return this.measurementDateField;
            }
            set {
                this.measurementDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MeasurementDateSpecified {
            get {
                return this.measurementDateFieldSpecified;
            }
            set {
                this.measurementDateFieldSpecified = value;
            }
        }
        
        public MeasurementMode MeasurementMode {
            get {
                return this.measurementModeField;
            }
            set {
                this.measurementModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MeasurementModeSpecified {
            get {
                return this.measurementModeFieldSpecified;
            }
            set {
                this.measurementModeFieldSpecified = value;
            }
        }
        
        public MeasurementIdentification MeasurementIdentification {
            get {
                return this.measurementIdentificationField;
            }
            set {
                this.measurementIdentificationField = value;
            }
        }
        
        public MeasurementResolution MeasurementResolution {
            get {
                return this.measurementResolutionField;
            }
            set {
                this.measurementResolutionField = value;
            }
        }
    }
}
