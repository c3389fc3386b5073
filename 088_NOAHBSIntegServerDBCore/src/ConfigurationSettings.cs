using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;

namespace NOAHBSIntegServerDBCore
{
    /// <summary>
    /// The kinds of configuration the integration server keeps; each value is the ID of its row in the
    /// preferences table, so stored numbers must not change (row 3 holds a port that overrides the web
    /// service's).
    /// </summary>
    public enum ConfigurationType
    {
        WebService = 1,
        Export = 2,
        Import = 4,
        Email = 5,
        PatientRecordTransfer = 6,
        CustomMetaData = 7,
        CustomMetaDataControl = 8
    }

    public enum BindingTypes
    {
        BasicHttpBinding, BasicHttpContextBinding, WSHttpBinding, WSDualHttpBinding, WSHttpContextBinding, NetTcpBinding, WS2007HttpBinding
    }

    public enum ModeEnum
    {
        None, Message, Transport, TransportWithMessageCredential
    }

    /// <summary>
    /// State of a job of the web service (query, export); a job starts InProcess.
    /// </summary>
    public enum BesQueryResults
    {
        InProcess, Finished, Cancelled, Failed
    }

    public enum OUTBOXLogType
    {
        Information, Warning, Error
    }

    /// <summary>
    /// One import that waits for the user to resolve it: the patient stored for it and the names as they
    /// arrived.
    /// </summary>
    public class ImportTransactionView
    {
        public int PatientId { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public bool isHighLight { get; set; }
    }

    /// <summary>
    /// Settings kept as one preference row; Update reloads them in place from the database.
    /// </summary>
    public abstract class PreferenceSettings
    {
        protected void Update(ConfigurationType type)
        {
            object stored = NoahBSIntegServerDblayer.GetConfiguration(type);
            if (stored == null)
            {
                return;
            }
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                if (property.CanWrite)
                {
                    property.SetValue(this, property.GetValue(stored, null), null);
                }
            }
        }
    }

    /// <summary>
    /// The web service Noah offers the business system: http://{NoahWebServiceId}:{port}/noahbsinteg, one
    /// endpoint per entry of ServiceEndpoints (its Address is the port).
    /// </summary>
    public class ConfigurationSettings : PreferenceSettings
    {
        public string NoahWebServiceId { get; set; }
        public int NoahWebServicePort { get; set; } = 8731;
        public TimeSpan OpenTimeout { get; set; } = TimeSpan.FromMinutes(1);
        public TimeSpan CloseTimeout { get; set; } = TimeSpan.FromMinutes(1);
        public List<ConfigurationSettingsEndPoint> ServiceEndpoints { get; set; } = new List<ConfigurationSettingsEndPoint>();

        public void UpdateGlobalSettings()
        {
            Update(ConfigurationType.WebService);
        }
    }

    public class ConfigurationSettingsEndPoint
    {
        public string Address { get; set; }
        public BindingTypes Binding { get; set; }
        public string Contract { get; set; } = "INoahBusinessIntegrationWebInterface";
        public List<ConfigurationSettingsBinding> BindingConfiguration { get; set; } = new List<ConfigurationSettingsBinding>();
    }

    /// <summary>
    /// The knobs of one WCF binding, spelled as the service host reads them. Messages carry whole patient
    /// records, so the size limits are far above WCF's defaults.
    /// </summary>
    public class ConfigurationSettingsBinding
    {
        public bool UseCookies { get; set; }
        public bool BypassProxyOnLocal { get; set; }
        public TimeSpan OpenTimeout { get; set; } = TimeSpan.FromMinutes(1);
        public TimeSpan CloseTimeout { get; set; } = TimeSpan.FromMinutes(1);
        public TimeSpan SendTimeout { get; set; } = TimeSpan.FromMinutes(1);
        public TimeSpan ReceiveTimeout { get; set; } = TimeSpan.FromMinutes(10);
        public long MaxBufferPoolSize { get; set; } = 524288;
        public long MaxReceivedMessageSize { get; set; } = 16777216;
        public int MaxBufferSize { get; set; } = 16777216;
        public int MaxStringContentLenght { get; set; } = 16777216;
        public int MaxArrayLenght { get; set; } = 16777216;
        public int MaxBytePerRead { get; set; } = 4096;
        public int MaxDepth { get; set; } = 32;
        public int MaxtableCharCount { get; set; } = 16384;
        public HostNameComparisonMode HostNameComparisonMode { get; set; } = HostNameComparisonMode.StrongWildcard;
        public WSMessageEncoding MessageEncoding { get; set; } = WSMessageEncoding.Text;
    }

    /// <summary>
    /// The second web service, through which the business system fetches or sends a whole patient record.
    /// </summary>
    public class PatientRecordTransferSettings : PreferenceSettings
    {
        public bool EnablePatientRecordTransfer { get; set; }
        public int NoahPatientRecordTransferWebServicePort { get; set; } = 8732;
        public TimeSpan OpenTimeout { get; set; } = TimeSpan.FromMinutes(1);
        public TimeSpan CloseTimeout { get; set; } = TimeSpan.FromMinutes(1);
        public List<ConfigurationSettingsEndPoint> ServiceEndpoints { get; set; } = new List<ConfigurationSettingsEndPoint>();

        public void UpdatePatientRecordTransferSettings()
        {
            Update(ConfigurationType.PatientRecordTransfer);
        }
    }

    /// <summary>
    /// Where and what Noah exports: the business system's web service (DataFromNoah) and the data types sent.
    /// </summary>
    public class ExportConfigurationSettings : PreferenceSettings
    {
        public string BusinessSystemWebServiceUrl { get; set; }
        public string NoahSiteID { get; set; }
        public string DefaultBusinessSystemUserID { get; set; }
        public bool EnablePatientExport { get; set; }
        public bool AutomaticTransmit { get; set; }
        public bool ManuelTransmit { get; set; }
        public int[] ValidWebExportDataTypes { get; set; } = new int[0];
        public int WELVOLIAConformanceLevel { get; set; }

        public void UpdateExportSettings()
        {
            Update(ConfigurationType.Export);
        }
    }

    /// <summary>
    /// How imported patients are taken in; Noah's own rules apply, nothing is set here yet.
    /// </summary>
    public class ImportConfigurationSettings : PreferenceSettings
    {
    }

    /// <summary>
    /// The mail sent when the inbox or the transmitter reports errors.
    /// </summary>
    public class EmailConfigurationSettings : PreferenceSettings
    {
        public string EMailSender { get; set; }
        public string[] EMailRecipients { get; set; }
        public string EMailServer { get; set; }
        public int EMailServerPort { get; set; } = 25;
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// The assembly with the control that shows a site's custom metadata, as the configuration tool stores
    /// it (one entry; RawAssembly in base64).
    /// </summary>
    public class CustomMetaData : List<CustomMetaDataItem>
    {
    }

    public class CustomMetaDataItem
    {
        public string AssemblyName { get; set; }
        public string ControlName { get; set; }
        public string Version { get; set; }
        public string RawAssembly { get; set; }
    }

    /// <summary>
    /// The custom metadata control's own configuration; Self names the tool that wrote it.
    /// </summary>
    public class CustomMetaDataControl
    {
        public string Self { get; set; }
    }
}
