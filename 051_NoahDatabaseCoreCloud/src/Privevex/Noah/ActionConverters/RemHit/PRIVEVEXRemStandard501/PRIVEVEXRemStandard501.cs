namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501
{
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InputOutputMeasurementPoint
    {

        private decimal inputField;

        private decimal outputField;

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

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InputOutputMeasurement
    {

        private MeasurementConditions measurementConditionsField;

        private InputOutputMeasurementPoint[] pointsField;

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
        public InputOutputMeasurementPoint[] Points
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
    public class TargetPoint
    {

        private string frequencyField;

        private decimal stimulusField;

        private decimal responseField;

        private decimal aidedGainField;

        private bool aidedGainFieldSpecified;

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

        public decimal Stimulus
        {
            get
            {
                return this.stimulusField;
            }
            set
            {
                this.stimulusField = value;
            }
        }

        public decimal Response
        {
            get
            {
                return this.responseField;
            }
            set
            {
                this.responseField = value;
            }
        }

        public decimal AidedGain
        {
            get
            {
                return this.aidedGainField;
            }
            set
            {
                this.aidedGainField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AidedGainSpecified
        {
            get
            {
                return this.aidedGainFieldSpecified;
            }
            set
            {
                this.aidedGainFieldSpecified = value;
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
}
