using System;
using System.Collections.Generic;
using System.Linq;
using Common = Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
    public class MobileApp : Common.MobileApp
    {
        private readonly BusinessAPI m_API;

        internal MobileApp(BusinessAPI api, NoahDataObjects.MobileApp m)
        {
            m_API = api;
            ModuleID = m.ModuleID;
            Name = m.Name;
            Version = m.Version;
            switch (m.MobileAppType)
            {
                case NoahDataObjects.AppType.FittingApp: MobileAppType = Common.MobileAppType.FittingApp; break;
                case NoahDataObjects.AppType.MeasurementApp: MobileAppType = Common.MobileAppType.MeasurementApp; break;
                case NoahDataObjects.AppType.GeneralApp: MobileAppType = Common.MobileAppType.GeneralApp; break;
                default: MobileAppType = Common.MobileAppType.Unknown; break;
            }
        }

        /// <summary>
        /// By the manufacturer code in the upper 16 bits of the module ID.
        /// </summary>
        public Common.Manufacturer Manufacturer
        {
            get { return m_API.Manufactures.FirstOrDefault(m => m.Code == ModuleID >> 16) ?? new Common.Manufacturer { Code = ModuleID >> 16, Name = "" }; }
        }
    }

    public class MobileApps : List<MobileApp>
    {
        internal MobileApps(IEnumerable<MobileApp> apps)
            : base(apps)
        {
        }
    }

    /// <summary>
    /// A permission a mobile app can be granted (the server's AppPermission).
    /// </summary>
    public class AppPermission : NoahDataObjects.AppPermission
    {
        internal AppPermission(NoahDataObjects.AppPermission p)
        {
            PermissionID = p.PermissionID;
            Name = p.Name;
            Type = p.Type;
            Required = p.Required;
            Default = p.Default;
            ReadOnly = p.ReadOnly;
            MinLength = p.MinLength;
            MaxLength = p.MaxLength;
        }
    }

    /// <summary>
    /// The Noah Mobile configuration of this NOAH installation's remote host.
    /// </summary>
    public class MobileCnf
    {
        public MobileCnf(bool isProvisioned, bool internetEnabled, bool lanEnabled, string hostName, AppAccessLevel defaultAccessLevel, GeoLocation geoLocation, string eMail,
            string proxyHost, int proxyPort, bool useProxy, bool isProvisionedAlready, string noahMobileLocalHostAddr, string localWEBAPIAuthorizationAddr, string localWEBAPIResourceAddr,
            bool serviceAppsEnabled)
        {
            IsProvisioned = isProvisioned;
            InternetEnabled = internetEnabled;
            LANEnabled = lanEnabled;
            HostName = hostName;
            DefaultAccessLevel = defaultAccessLevel;
            GeoLocation = geoLocation;
            EMail = eMail;
            ProxyHost = proxyHost;
            ProxyPort = proxyPort;
            UseProxy = useProxy;
            IsProvisionedAlready = isProvisionedAlready;
            NoahMobileLocalHostAddr = noahMobileLocalHostAddr;
            LocalWEBAPIAuthorizationAddr = localWEBAPIAuthorizationAddr;
            LocalWEBAPIResourceAddr = localWEBAPIResourceAddr;
            ServiceAppsEnabled = serviceAppsEnabled;
        }

        public bool IsProvisioned { get; set; }
        public bool InternetEnabled { get; set; }
        public bool LANEnabled { get; set; }
        public string HostName { get; set; }
        public AppAccessLevel DefaultAccessLevel { get; set; }
        public GeoLocation GeoLocation { get; set; }
        public string EMail { get; set; }
        public string ProxyHost { get; set; }
        public int ProxyPort { get; set; }
        public bool UseProxy { get; set; }
        public bool IsProvisionedAlready { get; set; }
        public string NoahMobileLocalHostAddr { get; set; }
        public string LocalWEBAPIAuthorizationAddr { get; set; }
        public string LocalWEBAPIResourceAddr { get; set; }
        public bool ServiceAppsEnabled { get; set; }
        public bool DataProcessingAgreement { get; set; }

        /// <summary>
        /// The server stores whether the internet and LAN services run, the data centre and the
        /// agreement; the rest stays with this object. A host with a data centre is provisioned.
        /// </summary>
        internal static MobileCnf FromServer(NoahDataObjects.MobileCnf c)
        {
            GeoLocation gl;
            if (c == null || !Enum.TryParse(c.CloudLocation, out gl))
                gl = GeoLocation.Undefined;
            MobileCnf m = new MobileCnf(false, c != null && c.MobileEnable == true, c != null && c.UseLocalBackend == true, null, AppAccessLevel.Default, gl, null, null, 0, false, false, null, null, null, false);
            m.DataProcessingAgreement = c != null && c.DataProcessingAgreement == true;
            m.IsProvisioned = m.IsProvisionedAlready = gl != GeoLocation.Undefined;
            return m;
        }

        internal NoahDataObjects.MobileCnf ToServer(NoahDataObjects.MobileCnf stored)
        {
            NoahDataObjects.MobileCnf c = stored ?? new NoahDataObjects.MobileCnf();
            c.MobileEnable = InternetEnabled;
            c.UseLocalBackend = LANEnabled;
            c.CloudLocation = GeoLocation.ToString();
            c.DataProcessingAgreement = DataProcessingAgreement;
            return c;
        }
    }

    /// <summary>
    /// The data-processing agreement the user accepts before the internet service starts.
    /// </summary>
    public class DataProcessingAgreement
    {
        public int DocumentVersionNumber { get; set; }
        public byte[] Document { get; set; }
        public int CountryLCID { get; set; }
        public int LanguageLCID { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        internal string AcceptCode { get; set; }
    }

    /// <summary>
    /// Provisioning of the remote host: read the configuration, change it, Submit it.
    /// </summary>
    public class Provision
    {
        private readonly BusinessAPI m_API;
        private readonly NoahDataObjects.MobileCnf m_Stored;

        internal Provision(BusinessAPI api, NoahDataObjects.MobileCnf stored)
        {
            m_API = api;
            m_Stored = stored;
            MobileCnf = MobileCnf.FromServer(stored);
        }

        public MobileCnf MobileCnf { get; set; }

        public void Submit()
        {
            m_API.PutMobileCnf(MobileCnf.ToServer(m_Stored));
        }

        public DataProcessingAgreement GetAgreement(int countryLCID)
        {
            return m_API.GetAgreement(countryLCID);
        }

        public void PutAgreement(DataProcessingAgreement agreement)
        {
            MobileCnf.DataProcessingAgreement = m_API.AcceptAgreement(agreement);
        }
    }
}
