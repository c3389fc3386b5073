namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    public class RealEarCouplerDifference {
        
        private MeasurementConditions measurementConditionsField;
        
        private MeasurementPointIO[] earField;
        
        private MeasurementPointIO[] couplerField;
        
        public MeasurementConditions MeasurementConditions {
            get {
                return this.measurementConditionsField;
            }
            set {
                this.measurementConditionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Ear")]
        public MeasurementPointIO[] Ear {
            get {
                return this.earField;
            }
            set {
                this.earField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Coupler")]
        public MeasurementPointIO[] Coupler {
            get {
                return this.couplerField;
            }
            set {
                this.couplerField = value;
            }
        }
    }
}
