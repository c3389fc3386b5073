using System;
using System.Collections.Generic;
using System.Configuration;
using NoahSystemCS_SharedLib;

namespace NoahServerLib.Properties
{
    /// <summary>
    /// The backup's settings: the Noah database, the mail account of the reports, the server's
    /// name and number, and the state the checks keep (SystemMsgList, LastMailDate, DBEverChecked).
    /// User scoped, so the service can change and save them; the host's config file may set them
    /// in its userSettings section.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NOAH_DB_CS
        {
            get { return ((string)(this["NOAH_DB_CS"])); }
            set { this["NOAH_DB_CS"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool HIPAALOGGINGCONNSTRENCRYPT
        {
            get { return ((bool)(this["HIPAALOGGINGCONNSTRENCRYPT"])); }
            set { this["HIPAALOGGINGCONNSTRENCRYPT"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool USE_SQLSERVER2017
        {
            get { return ((bool)(this["USE_SQLSERVER2017"])); }
            set { this["USE_SQLSERVER2017"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RLOGIN
        {
            get { return ((string)(this["RLOGIN"])); }
            set { this["RLOGIN"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RPASSW
        {
            get { return ((string)(this["RPASSW"])); }
            set { this["RPASSW"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string m_EmailReciver
        {
            get { return ((string)(this["m_EmailReciver"])); }
            set { this["m_EmailReciver"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string m_EmailSender
        {
            get { return ((string)(this["m_EmailSender"])); }
            set { this["m_EmailSender"] = value; }
        }

        /// <summary>
        /// The SMTP host the reports go to; empty: no mail is sent.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string m_EmailServer
        {
            get { return ((string)(this["m_EmailServer"])); }
            set { this["m_EmailServer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("25")]
        public string m_EmailServerPort
        {
            get { return ((string)(this["m_EmailServerPort"])); }
            set { this["m_EmailServerPort"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ServiceNofifyClients
        {
            get { return ((bool)(this["ServiceNofifyClients"])); }
            set { this["ServiceNofifyClients"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NOAH_APPL_DIR
        {
            get { return ((string)(this["NOAH_APPL_DIR"])); }
            set { this["NOAH_APPL_DIR"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NOAH_SCAN_FOLDER
        {
            get { return ((string)(this["NOAH_SCAN_FOLDER"])); }
            set { this["NOAH_SCAN_FOLDER"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NETWORKDRIVEPATH
        {
            get { return ((string)(this["NETWORKDRIVEPATH"])); }
            set { this["NETWORKDRIVEPATH"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NOAH_SERVER_NAME
        {
            get { return ((string)(this["NOAH_SERVER_NAME"])); }
            set { this["NOAH_SERVER_NAME"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NOAH_SERVER_NUMBER
        {
            get { return ((string)(this["NOAH_SERVER_NUMBER"])); }
            set { this["NOAH_SERVER_NUMBER"] = value; }
        }

        /// <summary>
        /// Whether a check or backup that went well is reported too (mail and event log).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ReportChecks
        {
            get { return ((bool)(this["ReportChecks"])); }
            set { this["ReportChecks"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ReportFailure
        {
            get { return ((bool)(this["ReportFailure"])); }
            set { this["ReportFailure"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool SetupNewBackup
        {
            get { return ((bool)(this["SetupNewBackup"])); }
            set { this["SetupNewBackup"] = value; }
        }

        /// <summary>
        /// The system messages the database checks raised; null until the first one.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public List<Noah4Message> SystemMsgList
        {
            get { return ((List<Noah4Message>)(this["SystemMsgList"])); }
            set { this["SystemMsgList"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("2000-01-01")]
        public DateTime LastMailDate
        {
            get { return ((DateTime)(this["LastMailDate"])); }
            set { this["LastMailDate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DBEverChecked
        {
            get { return ((bool)(this["DBEverChecked"])); }
            set { this["DBEverChecked"] = value; }
        }
    }
}
