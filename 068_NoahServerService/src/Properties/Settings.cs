namespace NoahServerService.Properties {

    /// <summary>
    /// The service's application settings (applicationSettings of its .config, else these defaults):
    /// which CA signs the REST certificate, and the private CA's certificate and passphrase files
    /// under CommonApplicationData\certs.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        // "PrivCA", "PublicCA", anything else is plain http.
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PrivCA")]
        public string CA_Type {
            get {
                return ((string)(this["CA_Type"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Noah Server Root CA")]
        public string PrivCA_RootCert_SubjectName {
            get {
                return ((string)(this["PrivCA_RootCert_SubjectName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NoahServerRootCA.pfx")]
        public string PrivCA_RootCert_FileName {
            get {
                return ((string)(this["PrivCA_RootCert_FileName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NoahServerRootCA.txt")]
        public string PrivCA_RootCert_PassphraseFileName {
            get {
                return ((string)(this["PrivCA_RootCert_PassphraseFileName"]));
            }
        }

        // Set when the root certificate can't be used: no renewal timer is started then.
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PrivCA_RootCert_Err {
            get {
                return ((bool)(this["PrivCA_RootCert_Err"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string PrivCA_SrvCert_SubjectName {
            get {
                return ((string)(this["PrivCA_SrvCert_SubjectName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NoahServerCert.pfx")]
        public string PrivCA_SrvCert_FileName {
            get {
                return ((string)(this["PrivCA_SrvCert_FileName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NoahServerCert.txt")]
        public string PrivCA_SrvCert_PassphraseFileName {
            get {
                return ((string)(this["PrivCA_SrvCert_PassphraseFileName"]));
            }
        }

        // The friendly name of a certificate of a public CA in the machine's personal store.
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Noah Server")]
        public string PublicCA_SrvCert_FriendlyName {
            get {
                return ((string)(this["PublicCA_SrvCert_FriendlyName"]));
            }
        }
    }
}
