namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.hearing-data.example/Measurement/RealEar/501")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.hearing-data.example/Measurement/RealEar/501", IsNullable=false)]
    public class PRIVEVEXRemStandard {
        
        private PRIVEVEXRemStandardRealEarData realEarDataField;
        
        private byte[] privateREMField;
        
        private PRIVEVEXRemStandardSupplementaryData supplementaryDataField;
        
        private string versionField;
        
        private bool validatedByNOAHField;

        private bool validatedByNOAHFieldSpecified;
        
        private string convertedFromDataStandardField;
        
        public PRIVEVEXRemStandard() {
            this.versionField = "5";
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
        
        public PRIVEVEXRemStandardSupplementaryData SupplementaryData {
            get {
                return this.supplementaryDataField;
            }
            set {
                this.supplementaryDataField = value;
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
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.hearing-data.example/Measurement/RealEar/501")]
    public class PRIVEVEXRemStandardRealEarData {
        
        private UnaidedMeasurement unaidedField;
        
        private OccludedMeasurement occludedField;
        
        private AidedMeasurement aidedField;
        
        private InputOutputMeasurement[] inputOutputField;
        
        private OcclusionEffects[] occlusionMeasurementField;
        
        private RealEarCouplerDifference rECDField;
        
        public UnaidedMeasurement Unaided {
            get {
                return this.unaidedField;
            }
            set {
                this.unaidedField = value;
            }
        }
        
        public OccludedMeasurement Occluded {
            get {
                return this.occludedField;
            }
            set {
                this.occludedField = value;
            }
        }
        
        public AidedMeasurement Aided {
            get {
                return this.aidedField;
            }
            set {
                this.aidedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("InputOutput")]
        public InputOutputMeasurement[] InputOutput {
            get {
                return this.inputOutputField;
            }
            set {
                this.inputOutputField = value;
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
        
        public RealEarCouplerDifference RECD {
            get {
                return this.rECDField;
            }
            set {
                this.rECDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.hearing-data.example/Measurement/RealEar/501")]
    public class UnaidedMeasurement {
        
        private MeasurementConditions measurementConditionsField;
        
        private MeasurementPointPercentile[] pointsField;
        
        public MeasurementConditions MeasurementConditions {
            get {
                return this.measurementConditionsField;
            }
            set {
                this.measurementConditionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Points")]
        public MeasurementPointPercentile[] Points {
            get {
                return this.pointsField;
            }
            set {
                this.pointsField = value;
            }
        }
    }
}
