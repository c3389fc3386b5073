namespace NoahDownLoader.ServiceReference2 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExecutionEnvironment", Namespace="http://privevex.org")]
    public class ExecutionEnvironment : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]  
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private int ConnectedClientsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private int ConnectedRemoteClientsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string CurrentNoahVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string DBSizeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string DbTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string DotNetRunTimeVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string EmailAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string EmailSenderAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string EmailServerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string EmailServerPortField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string EmailServerPwdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string EmailServerUserField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string EntryAssemblyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string GetExecutingAssemblyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private bool Is64BitOsversionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private int KernalsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string LicensNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string LocalLicensNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string MacAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string MachineNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private int NoahClientConnectLocalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private int NoahClientConnectRemoteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private bool NoahMobileUsageIsInternetEnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private bool NoahMobileUsageIsLanEnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string OsVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string PCIdentifierGuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private int PcMemoryGbField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string ProcessorCountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string ProgramNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string RemotePCIdentifierGuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string RemotePCIdentifierGuidArrayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string ScreenResolutionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string UserDomainNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string UserNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string WelvoliaLicCompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string WelvoliaLicDaysToGoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string WelvoliaLicensSerialNoField;
        
        private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConnectedClients {
            get {
                return this.ConnectedClientsField;
            }
            set {
                if ((this.ConnectedClientsField.Equals(value) != true)) {
                    this.ConnectedClientsField = value;
                    this.RaisePropertyChanged("ConnectedClients");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConnectedRemoteClients {
            get {
                return this.ConnectedRemoteClientsField;
            }
            set {
                if ((this.ConnectedRemoteClientsField.Equals(value) != true)) {
                    this.ConnectedRemoteClientsField = value;
                    this.RaisePropertyChanged("ConnectedRemoteClients");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrentNoahVersion {
            get {
                return this.CurrentNoahVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.CurrentNoahVersionField, value) != true)) {
                    this.CurrentNoahVersionField = value;
                    this.RaisePropertyChanged("CurrentNoahVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DBSize {
            get {
                return this.DBSizeField;
            }
            set {
                if ((object.ReferenceEquals(this.DBSizeField, value) != true)) {
                    this.DBSizeField = value;
                    this.RaisePropertyChanged("DBSize");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DbType {
            get {
                return this.DbTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.DbTypeField, value) != true)) {
                    this.DbTypeField = value;
                    this.RaisePropertyChanged("DbType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DotNetRunTimeVersion {
            get {
                return this.DotNetRunTimeVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.DotNetRunTimeVersionField, value) != true)) {
                    this.DotNetRunTimeVersionField = value;
                    this.RaisePropertyChanged("DotNetRunTimeVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailAccount {
            get {
                return this.EmailAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailAccountField, value) != true)) {
                    this.EmailAccountField = value;
                    this.RaisePropertyChanged("EmailAccount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailSenderAccount {
            get {
                return this.EmailSenderAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailSenderAccountField, value) != true)) {
                    this.EmailSenderAccountField = value;
                    this.RaisePropertyChanged("EmailSenderAccount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailServer {
            get {
                return this.EmailServerField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailServerField, value) != true)) {
                    this.EmailServerField = value;
                    this.RaisePropertyChanged("EmailServer");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailServerPort {
            get {
                return this.EmailServerPortField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailServerPortField, value) != true)) {
                    this.EmailServerPortField = value;
                    this.RaisePropertyChanged("EmailServerPort");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailServerPwd {
            get {
                return this.EmailServerPwdField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailServerPwdField, value) != true)) {
                    this.EmailServerPwdField = value;
                    this.RaisePropertyChanged("EmailServerPwd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailServerUser {
            get {
                return this.EmailServerUserField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailServerUserField, value) != true)) {
                    this.EmailServerUserField = value;
                    this.RaisePropertyChanged("EmailServerUser");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntryAssembly {
            get {
                return this.EntryAssemblyField;
            }
            set {
                if ((object.ReferenceEquals(this.EntryAssemblyField, value) != true)) {
                    this.EntryAssemblyField = value;
                    this.RaisePropertyChanged("EntryAssembly");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GetExecutingAssembly {
            get {
                return this.GetExecutingAssemblyField;
            }
            set {
                if ((object.ReferenceEquals(this.GetExecutingAssemblyField, value) != true)) {
                    this.GetExecutingAssemblyField = value;
                    this.RaisePropertyChanged("GetExecutingAssembly");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is64BitOsversion {
            get {
                return this.Is64BitOsversionField;
            }
            set {
                if ((this.Is64BitOsversionField.Equals(value) != true)) {
                    this.Is64BitOsversionField = value;
                    this.RaisePropertyChanged("Is64BitOsversion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Kernals {
            get {
                return this.KernalsField;
            }
            set {
                if ((this.KernalsField.Equals(value) != true)) {
                    this.KernalsField = value;
                    this.RaisePropertyChanged("Kernals");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LicensNumber {
            get {
                return this.LicensNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.LicensNumberField, value) != true)) {
                    this.LicensNumberField = value;
                    this.RaisePropertyChanged("LicensNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LocalLicensNumber {
            get {
                return this.LocalLicensNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.LocalLicensNumberField, value) != true)) {
                    this.LocalLicensNumberField = value;
                    this.RaisePropertyChanged("LocalLicensNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MacAddress {
            get {
                return this.MacAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.MacAddressField, value) != true)) {
                    this.MacAddressField = value;
                    this.RaisePropertyChanged("MacAddress");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineName {
            get {
                return this.MachineNameField;
            }
            set {
                if ((object.ReferenceEquals(this.MachineNameField, value) != true)) {
                    this.MachineNameField = value;
                    this.RaisePropertyChanged("MachineName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NoahClientConnectLocal {
            get {
                return this.NoahClientConnectLocalField;
            }
            set {
                if ((this.NoahClientConnectLocalField.Equals(value) != true)) {
                    this.NoahClientConnectLocalField = value;
                    this.RaisePropertyChanged("NoahClientConnectLocal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NoahClientConnectRemote {
            get {
                return this.NoahClientConnectRemoteField;
            }
            set {
                if ((this.NoahClientConnectRemoteField.Equals(value) != true)) {
                    this.NoahClientConnectRemoteField = value;
                    this.RaisePropertyChanged("NoahClientConnectRemote");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NoahMobileUsageIsInternetEnabled {
            get {
                return this.NoahMobileUsageIsInternetEnabledField;
            }
            set {
                if ((this.NoahMobileUsageIsInternetEnabledField.Equals(value) != true)) {
                    this.NoahMobileUsageIsInternetEnabledField = value;
                    this.RaisePropertyChanged("NoahMobileUsageIsInternetEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NoahMobileUsageIsLanEnabled {
            get {
                return this.NoahMobileUsageIsLanEnabledField;
            }
            set {
                if ((this.NoahMobileUsageIsLanEnabledField.Equals(value) != true)) {
                    this.NoahMobileUsageIsLanEnabledField = value;
                    this.RaisePropertyChanged("NoahMobileUsageIsLanEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OsVersion {
            get {
                return this.OsVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.OsVersionField, value) != true)) {
                    this.OsVersionField = value;
                    this.RaisePropertyChanged("OsVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PCIdentifierGuid {
            get {
                return this.PCIdentifierGuidField;
            }
            set {
                if ((object.ReferenceEquals(this.PCIdentifierGuidField, value) != true)) {
                    this.PCIdentifierGuidField = value;
                    this.RaisePropertyChanged("PCIdentifierGuid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PcMemoryGb {
            get {
                return this.PcMemoryGbField;
            }
            set {
                if ((this.PcMemoryGbField.Equals(value) != true)) {
                    this.PcMemoryGbField = value;
                    this.RaisePropertyChanged("PcMemoryGb");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProcessorCount {
            get {
                return this.ProcessorCountField;
            }
            set {
                if ((object.ReferenceEquals(this.ProcessorCountField, value) != true)) {
                    this.ProcessorCountField = value;
                    this.RaisePropertyChanged("ProcessorCount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProgramName {
            get {
                return this.ProgramNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ProgramNameField, value) != true)) {
                    this.ProgramNameField = value;
                    this.RaisePropertyChanged("ProgramName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RemotePCIdentifierGuid {
            get {
                return this.RemotePCIdentifierGuidField;
            }
            set {
                if ((object.ReferenceEquals(this.RemotePCIdentifierGuidField, value) != true)) {
                    this.RemotePCIdentifierGuidField = value;
                    this.RaisePropertyChanged("RemotePCIdentifierGuid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RemotePCIdentifierGuidArray {
            get {
                return this.RemotePCIdentifierGuidArrayField;
            }
            set {
                if ((object.ReferenceEquals(this.RemotePCIdentifierGuidArrayField, value) != true)) {
                    this.RemotePCIdentifierGuidArrayField = value;
                    this.RaisePropertyChanged("RemotePCIdentifierGuidArray");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ScreenResolution {
            get {
                return this.ScreenResolutionField;
            }
            set {
                if ((object.ReferenceEquals(this.ScreenResolutionField, value) != true)) {
                    this.ScreenResolutionField = value;
                    this.RaisePropertyChanged("ScreenResolution");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserDomainName {
            get {
                return this.UserDomainNameField;
            }
            set {
                if ((object.ReferenceEquals(this.UserDomainNameField, value) != true)) {
                    this.UserDomainNameField = value;
                    this.RaisePropertyChanged("UserDomainName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserName {
            get {
                return this.UserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.UserNameField, value) != true)) {
                    this.UserNameField = value;
                    this.RaisePropertyChanged("UserName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WelvoliaLicCompany {
            get {
                return this.WelvoliaLicCompanyField;
            }
            set {
                if ((object.ReferenceEquals(this.WelvoliaLicCompanyField, value) != true)) {
                    this.WelvoliaLicCompanyField = value;
                    this.RaisePropertyChanged("WelvoliaLicCompany");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WelvoliaLicDaysToGo {
            get {
                return this.WelvoliaLicDaysToGoField;
            }
            set {
                if ((object.ReferenceEquals(this.WelvoliaLicDaysToGoField, value) != true)) {
                    this.WelvoliaLicDaysToGoField = value;
                    this.RaisePropertyChanged("WelvoliaLicDaysToGo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WelvoliaLicensSerialNo {
            get {
                return this.WelvoliaLicensSerialNoField;
            }
            set {
                if ((object.ReferenceEquals(this.WelvoliaLicensSerialNoField, value) != true)) {
                    this.WelvoliaLicensSerialNoField = value;
                    this.RaisePropertyChanged("WelvoliaLicensSerialNo");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                this.propertyChangedHandler = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(this.propertyChangedHandler, value)));
            }
            remove {
                this.propertyChangedHandler = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(this.propertyChangedHandler, value)));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="NoahModule", Namespace="http://privevex.org")]
    public class NoahModule : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]  
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private int ModuleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string ModuleNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string ModuleVersionField;
        
        private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ModuleId {
            get {
                return this.ModuleIdField;
            }
            set {
                if ((this.ModuleIdField.Equals(value) != true)) {
                    this.ModuleIdField = value;
                    this.RaisePropertyChanged("ModuleId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModuleName {
            get {
                return this.ModuleNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ModuleNameField, value) != true)) {
                    this.ModuleNameField = value;
                    this.RaisePropertyChanged("ModuleName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModuleVersion {
            get {
                return this.ModuleVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.ModuleVersionField, value) != true)) {
                    this.ModuleVersionField = value;
                    this.RaisePropertyChanged("ModuleVersion");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                this.propertyChangedHandler = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(this.propertyChangedHandler, value)));
            }
            remove {
                this.propertyChangedHandler = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(this.propertyChangedHandler, value)));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="NoahConfigVersionData", Namespace="http://privevex.org")]
    public class NoahConfigVersionData : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]  
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string BuildNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string[] ComponentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string FileNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string NoahDependencyVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string ProductNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private string RemoteUrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()] 
        private bool ToBePushedField;
        
        private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BuildNumber {
            get {
                return this.BuildNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.BuildNumberField, value) != true)) {
                    this.BuildNumberField = value;
                    this.RaisePropertyChanged("BuildNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Components {
            get {
                return this.ComponentsField;
            }
            set {
                if ((object.ReferenceEquals(this.ComponentsField, value) != true)) {
                    this.ComponentsField = value;
                    this.RaisePropertyChanged("Components");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FileNameField, value) != true)) {
                    this.FileNameField = value;
                    this.RaisePropertyChanged("FileName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NoahDependencyVersion {
            get {
                return this.NoahDependencyVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.NoahDependencyVersionField, value) != true)) {
                    this.NoahDependencyVersionField = value;
                    this.RaisePropertyChanged("NoahDependencyVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductName {
            get {
                return this.ProductNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductNameField, value) != true)) {
                    this.ProductNameField = value;
                    this.RaisePropertyChanged("ProductName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RemoteUrl {
            get {
                return this.RemoteUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.RemoteUrlField, value) != true)) {
                    this.RemoteUrlField = value;
                    this.RaisePropertyChanged("RemoteUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ToBePushed {
            get {
                return this.ToBePushedField;
            }
            set {
                if ((this.ToBePushedField.Equals(value) != true)) {
                    this.ToBePushedField = value;
                    this.RaisePropertyChanged("ToBePushed");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                this.propertyChangedHandler = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(this.propertyChangedHandler, value)));
            }
            remove {
                this.propertyChangedHandler = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(this.propertyChangedHandler, value)));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
