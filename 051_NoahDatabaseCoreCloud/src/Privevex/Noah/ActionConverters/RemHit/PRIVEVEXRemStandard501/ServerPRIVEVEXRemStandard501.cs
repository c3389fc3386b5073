using System;
using System.Xml.Serialization;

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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    public class PRIVEVEXRemStandardSupplementaryData
    {

        private PRIVEVEXRemStandardSupplementaryDataInformation informationField;

        private object xMLDataField;

        /// <remarks/>
        public PRIVEVEXRemStandardSupplementaryDataInformation Information
        {
            get
            {
                return this.informationField;
            }
            set
            {
                this.informationField = value;
            }
        }

        /// <remarks/>
        public object XMLData
        {
            get
            {
                return this.xMLDataField;
            }
            set
            {
                this.xMLDataField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.privevex.com/Measurement/RealEar/501")]
    public class PRIVEVEXRemStandardSupplementaryDataInformation
    {

        private string versionField;

        private string commentsField;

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
        public string Comments
        {
            get
            {
                return this.commentsField;
            }
            set
            {
                this.commentsField = value;
            }
        }
    }
}
