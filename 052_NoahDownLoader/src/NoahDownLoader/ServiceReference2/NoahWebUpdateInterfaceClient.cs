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
            return base.Channel.GetLastUpdatedVersion();
        }
        
        public bool GetNewVersion(string environmentInformation) {
            return base.Channel.GetNewVersion(environmentInformation);
        }
        
        public NoahModule[] GetNoahVersionDataForPushedModules(ExecutionEnvironment executionEnvironment) {
            return base.Channel.GetNoahVersionDataForPushedModules(executionEnvironment);
        }
        
        public NoahVersionData GetNumberOfModuleVersion(ExecutionEnvironment executionEnvironment, NoahModule noahModule) {
            return base.Channel.GetNumberOfModuleVersion(executionEnvironment, noahModule);
        }
        
        public int GetNumberOfVersions(ExecutionEnvironment environmentInformation) {
            return base.Channel.GetNumberOfVersions(environmentInformation);
        }
        
        public NoahVersionData GetVersionInfo(ExecutionEnvironment environmentInformation) {
            return base.Channel.GetVersionInfo(environmentInformation);
        }
        
        public NoahVersionData GetVersionInfoForBuild(ExecutionEnvironment environmentInformation) {
            return base.Channel.GetVersionInfoForBuild(environmentInformation);
        }
        
        public NoahVersionData GetVersionInfoForModuleDownload(ExecutionEnvironment executionEnvironment) {
            return base.Channel.GetVersionInfoForModuleDownload(executionEnvironment);
        }
        
        public void InsertNewVersion(NoahConfigVersionData versionData) {
            base.Channel.InsertNewVersion(versionData);
        }
        
        public bool IsUpAndRunning() {
            return base.Channel.IsUpAndRunning();
        }
    }
}
