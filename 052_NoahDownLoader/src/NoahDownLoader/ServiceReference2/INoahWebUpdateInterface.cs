using System;

namespace NoahDownLoader.ServiceReference2
{
    using System.ServiceModel;
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://privevex.org", ConfigurationName="ServiceReference2.INoahWebUpdateInterface")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial interface INoahWebUpdateInterface
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://privevex.org/INoahWebUpdateInterface/GetLastUpdatedVersion", ReplyAction="http://privevex.org/INoahWebUpdateInterface/GetLastUpdatedVersionResponse")]
        NoahVersionData GetLastUpdatedVersion();

        [System.ServiceModel.OperationContractAttribute(Action="http://privevex.org/INoahWebUpdateInterface/GetNewVersion", ReplyAction="http://privevex.org/INoahWebUpdateInterface/GetNewVersionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="GetNewVersionResult")]
        bool GetNewVersion(string environmentInformation);

        [System.ServiceModel.OperationContractAttribute(Action="http://privevex.org/INoahWebUpdateInterface/GetNoahVersionDataForPushedModules", ReplyAction="http://privevex.org/INoahWebUpdateInterface/GetNoahVersionDataForPushedModulesRes" +
            "ponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="GetNoahVersionDataForPushedModulesResult")]
        NoahModule[] GetNoahVersionDataForPushedModules(ExecutionEnvironment executionEnvironment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privevex.org/INoahWebUpdateInterface/GetNumberOfModuleVersion", ReplyAction="http://privevex.org/INoahWebUpdateInterface/GetNumberOfModuleVersionResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="GetNumberOfModuleVersionResult")]
        NoahVersionData GetNumberOfModuleVersion(ExecutionEnvironment executionEnvironment, NoahModule noahModule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privevex.org/INoahWebUpdateInterface/GetNumberOfVersions", ReplyAction="http://privevex.org/INoahWebUpdateInterface/GetNumberOfVersionsResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="GetNumberOfVersionsResult")]
        int GetNumberOfVersions(ExecutionEnvironment environmentInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privevex.org/INoahWebUpdateInterface/GetVersionInfo", ReplyAction="http://privevex.org/INoahWebUpdateInterface/GetVersionInfoResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="GetVersionInfoResult")]
        NoahVersionData GetVersionInfo(ExecutionEnvironment environmentInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privevex.org/INoahWebUpdateInterface/GetVersionInfoForBuild", ReplyAction="http://privevex.org/INoahWebUpdateInterface/GetVersionInfoForBuildResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="GetVersionInfoForBuildResult")]
        NoahVersionData GetVersionInfoForBuild(ExecutionEnvironment environmentInformation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privevex.org/INoahWebUpdateInterface/GetVersionInfoForModuleDownload", ReplyAction="http://privevex.org/INoahWebUpdateInterface/GetVersionInfoForModuleDownloadResp" +
            "onse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="GetVersionInfoForModuleDownloadResult")]
        NoahVersionData GetVersionInfoForModuleDownload(ExecutionEnvironment executionEnvironment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privevex.org/INoahWebUpdateInterface/InsertNewVersion", ReplyAction="http://privevex.org/INoahWebUpdateInterface/InsertNewVersionResponse")]
        void InsertNewVersion(NoahConfigVersionData versionData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://privevex.org/INoahWebUpdateInterface/IsUpAndRunning", ReplyAction="http://privevex.org/INoahWebUpdateInterface/IsUpAndRunningResponse")]
        bool IsUpAndRunning();
    }
}
