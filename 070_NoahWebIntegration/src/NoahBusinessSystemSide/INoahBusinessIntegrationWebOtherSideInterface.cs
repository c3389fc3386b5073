using System;
using System.ServiceModel;

/* This is the other half of the service */

/* The service on the business system side. It only needs to be documented in the WSDL file.
 * */

namespace NoahWebIntegration.NoahBusinessSystemSide
{
    /// <summary>
    /// Same as the web service interface.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://privevex.org", ConfigurationName = "NoahBusinessSystemSide.INoahBusinessIntegrationWebOtherSideInterface")]
    public interface INoahBusinessIntegrationWebOtherSideInterface
    {
        [OperationContractAttribute(Action = "http://privevex.org/INoahBusinessIntegrationWebOtherSideInterface/DataFromNoah", ReplyAction = "http://privevex.org/INoahBusinessIntegrationWebOtherSideInterface/DataFromNoahResponse")]
        void DataFromNoah(string NoahLocation, string NoahUser, string BusinessSystemUser, int MessageID, string data);
    }
}
