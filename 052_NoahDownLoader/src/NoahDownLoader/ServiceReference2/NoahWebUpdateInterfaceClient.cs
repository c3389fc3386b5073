namespace NoahDownLoader.ServiceReference2 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class NoahWebUpdateInterfaceClient : System.ServiceModel.ClientBase<NoahDownLoader.ServiceReference2.INoahWebUpdateInterface>, NoahDownLoader.ServiceReference2.INoahWebUpdateInterface {
        
        public NoahWebUpdateInterfaceClient() {
        }
        
        public NoahWebUpdateInterfaceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public NoahWebUpdateInterfaceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NoahWebUpdateInterfaceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NoahWebUpdateInterfaceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public NoahVersionData GetLastUpdatedVersion() {
            return null;
        }
        
        public bool GetNewVersion(string environmentInformation) {
            return true;
        }
        
        public NoahModule[] GetNoahVersionDataForPushedModules(ExecutionEnvironment executionEnvironment) {
            return null;
        }
        
        public NoahVersionData GetNumberOfModuleVersion(ExecutionEnvironment executionEnvironment, NoahModule noahModule) {
            return null;
        }
        
        public int GetNumberOfVersions(ExecutionEnvironment environmentInformation) {
            return 0;
        }
        
        public NoahVersionData GetVersionInfo(ExecutionEnvironment environmentInformation) {
            return null;
        }
        
        public NoahVersionData GetVersionInfoForBuild(ExecutionEnvironment environmentInformation) {
            return null;
        }
        
        public NoahVersionData GetVersionInfoForModuleDownload(ExecutionEnvironment executionEnvironment) {
            return null;
        }
        
        public void InsertNewVersion(NoahConfigVersionData versionData) {
        }
        
        public bool IsUpAndRunning() {
            return true;
        }
    }
}
