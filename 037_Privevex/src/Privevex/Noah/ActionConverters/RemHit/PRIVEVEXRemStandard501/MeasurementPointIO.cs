namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    public class MeasurementPointIO {
        
        private string frequencyField;
        
        private decimal inputField;
        
        private decimal outputField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
        
        public decimal Input {
            get {
                return this.inputField;
            }
            set {
                this.inputField = value;
            }
        }
        
        public decimal Output {
            get {
                return this.outputField;
            }
            set {
                this.outputField = value;
            }
        }
    }
}
