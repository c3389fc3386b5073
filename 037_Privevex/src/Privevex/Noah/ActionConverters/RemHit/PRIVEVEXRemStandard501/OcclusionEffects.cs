namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    public class OcclusionEffects {
        
        private MeasurementConditions measurementConditionsField;
        
        private MeasurementPointIO[] openField;
        
        private MeasurementPointIO[] occludedField;
        
        public MeasurementConditions MeasurementConditions {
            get {
                return this.measurementConditionsField;
            }
            set {
                this.measurementConditionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Open")]
        public MeasurementPointIO[] Open {
            get {
                return this.openField;
            }
            set {
                this.openField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Occluded")]
        public MeasurementPointIO[] Occluded {
            get {
                return this.occludedField;
            }
            set {
                this.occludedField = value;
            }
        }
    }
}
