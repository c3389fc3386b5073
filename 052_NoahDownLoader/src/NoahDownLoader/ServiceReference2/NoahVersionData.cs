using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using log4net;

namespace NoahDownLoader.ServiceReference2
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DataContractAttribute(Name = "NoahVersionData", Namespace = "http://privevex.org")]
    public class NoahVersionData : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        [OptionalField]
        private string BuildNumberField;
        [OptionalField]
        private string[] ComponentsField;
        [OptionalField]
        private string FileNameField;
        [OptionalField]
        private string ProductNameField;
        [OptionalField]
        private string RemoteUrlField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMemberAttribute]
        public string BuildNumber
        {
            get
            {
                return this.BuildNumberField;
            }
            set
            {
                if ((object.ReferenceEquals(this.BuildNumberField, value) != true))
                {
                    this.BuildNumberField = value;
                    this.RaisePropertyChanged("BuildNumber");
                }
            }
        }

        [DataMemberAttribute]
        public string[] Components
        {
            get
            {
                return this.ComponentsField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ComponentsField, value) != true))
                {
                    this.ComponentsField = value;
                    this.RaisePropertyChanged("Components");
                }
            }
        }

        [DataMemberAttribute()]
        public string FileName
        {
            get
            {
                return this.FileNameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.FileNameField, value) != true))
                {
                    this.FileNameField = value;
                    this.RaisePropertyChanged("FileName");
                }
            }
        }

        [DataMemberAttribute()]
        public string ProductName
        {
            get
            {
                return this.ProductNameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ProductNameField, value) != true))
                {
                    this.ProductNameField = value;
                    this.RaisePropertyChanged("ProductName");
                }
            }
        }

        [DataMemberAttribute()]
        public string RemoteUrl
        {
            get
            {
                return this.RemoteUrlField;
            }
            set
            {
                if ((object.ReferenceEquals(this.RemoteUrlField, value) != true))
                {
                    this.RemoteUrlField = value;
                    this.RaisePropertyChanged("RemoteUrl");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
