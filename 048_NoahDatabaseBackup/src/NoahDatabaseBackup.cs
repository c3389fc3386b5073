/*
 * Runs Noah database backups and capacity checks, and reports their results to the Windows event
 * log and by SMTP mail. NoahDbBackup's constructor builds a NoahDatabase and an SmtpMail from the
 * NoahServerLib settings. It keeps the current backup settings in a NoahDatabaseBackupProperties
 * object, which is filled with defaults or from configuration entries. DoBackUp copies the
 * caller's settings in, may store credentials, runs the main backup, writes the extra fast-view
 * and table files, then logs and mails the collected messages and clears SetupNewBackup.
 * DBCapacityCheck asks the database for capacity messages and can hold back repeated mails within
 * 24 hours of LastMailDate, which it keeps in the shared settings object.
 */
using CommonUtil;
using log4net;
using NoahDatabaseCoreCE;
using NoahDataInterfaces;
using NoahDataInterfacesExt;
using NoahServerLib;
using NoahSystemCS_SharedLib;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Mail;
using System.Xml.Serialization;
using NoahAppSettings = NoahServerLib.Properties.Settings;

namespace NoahDatabaseBackup
{
    /// <summary>
    /// Plain holder for one set of backup settings with no checks of its own. SetDefaultValues and
    /// SetProperties fill it inside NoahDbBackup, and callers hand one to DoBackUp or to the
    /// BackupProperties setter. After SetProperties the user name and password are held in decoded
    /// form.
    /// </summary>
    public class NoahDatabaseBackupProperties
    {
        private string _Location;
        private TimeSpan _TimeSpan;
        private bool _Automatic;
        private DateTime _scheduleTime;
        private string _userName;
        private string _passWord;
        private bool _backupFastViews;

        /// <summary>
        /// SetDefaultValues sets this to 08:00 on the next Monday. A ScheduleTime entry that
        /// SetProperties cannot parse leaves DateTime.MinValue here.
        /// </summary>
        public DateTime ScheduleTime
        {
            set { this._scheduleTime = value; }
            get { return this._scheduleTime; }
        }

        public string Location
        {
            set { this._Location = value; }
            get { return this._Location; }
        }
        /// <summary>
        /// Interval between backups. Values that come from GetTimeSpanfromString are 30, 7 or 1
        /// days, and the default is 7 days.
        /// </summary>
        public TimeSpan TimeSpan
        {
            set { this._TimeSpan = value; }
            get { return this._TimeSpan; }
        }

        public bool Automatic
        {
            set { this._Automatic = value; }
            get { return this._Automatic; }
        }
        public string UserName
        {
            set { this._userName = value; }
            get { return this._userName; }
        }
        public string PassWord
        {
            set { this._passWord = value; }
            get { return this._passWord; }
        }
        /// <summary>
        /// When true, DoBackUp also asks for a fast-view backup file ending in "_fvpr" next to the
        /// table backup.
        /// </summary>
        public bool BackupFastViews
        {
            set { this._backupFastViews = value; }
            get { return this._backupFastViews; }
        }
    }

    public partial class NoahDbBackup : IDisposable
    {
        #region Varaibles
        /// <summary>
        /// Holds the connection string and encryption flag set in the constructor. It serves size
        /// lookups, the main and extra backups, message retrieval and the capacity check.
        /// </summary>
        private readonly NoahDatabase NDB_BACKUP;
 
        /// <summary>
        /// Each name here is one case of the switch in SetProperties.
        /// </summary>
        readonly List<string> propertyInfos = new List<string>{SettingsMgr.NoahPropAutomatic, 
                                                        SettingsMgr.NoahPropLastbackup, 
                                                        SettingsMgr.NoahPropLocation, 
                                                        SettingsMgr.NoahPropTimeSpan, 
                                                        SettingsMgr.NoahPropPassWord, 
                                                        SettingsMgr.NoahPropUserName,
                                                        SettingsMgr.NoahPropBackupFastViews,
                                                        SettingsMgr.NoahPropScheduleTime};
        /// <summary>
        /// Set by SetProperties from the Lastbackup entry. An empty value gives 1 January 1900, and
        /// other text goes through DateTime.Parse.
        /// </summary>
        DateTime lastBackupTime;
        string m_EmailReciver = "";
        /// <summary>
        /// After a successful backup, DoBackUp writes this value into the m_EmailSender setting and
        /// saves the settings.
        /// </summary>
        string m_EmailSender = "";
        string m_EmailServer = "";
        string m_EmailServerPort = "";
        string m_username = "";
        string m_password = "";
        string m_networkdrive = "";
        /// <summary>
        /// Backing field of NetWorkDrive, which GetNetWorkDrive sets.
        /// </summary>
        string _networkdrive = "";
        /// <summary>
        /// Set by SetProperties from the ScheduleTime entry and recomputed by
        /// ReCalcNewScheduleTime.
        /// </summary>
        DateTime _ScheduleTime = DateTime.Now;

        TimeSpan timeSpanUsed = new TimeSpan(0, 0, 0, 0);
        TimeSpan notificationTimeOut = new TimeSpan(0, 0, 5);
        /// <summary>
        /// The logger is named after the full name of the declaring type, NoahDbBackup.
        /// </summary>
        ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.ToString());
        /// <summary>
        /// Created in the constructor and set to null by Dispose. DoBackUp and DBCapacityCheck skip
        /// their mail steps when this is null.
        /// </summary>
        SmtpMail smtpMail;
        private bool clientsNotified;
        private bool _Continue;
        private string EventString;
        private NotifyEventArgs _NotificationArg;
        /// <summary>
        /// The current settings. The BackupProperties setter replaces the object, and DoBackUp
        /// overwrites its location, interval and credentials.
        /// </summary>
        private NoahDatabaseBackupProperties _NoahDatabaseBackupProperties = new NoahDatabaseBackupProperties();

        private ulong _Procentage;

        private INoah4HIPAALog _hipaaLog;
        private bool _hipaaLogEnabled;
        #endregion Variables

        /// <summary>
        /// The database connection string and its encryption flag come from the settings. The four
        /// mail values are passed in the order receiver, sender, server, port, which matches
        /// SmtpMail's parameters account, sender, server, port.
        /// </summary>
        public NoahDbBackup(INoah4HIPAALog hipaaLog, bool hipaaLogEnabled)
        {
            _hipaaLog = hipaaLog;
            _hipaaLogEnabled = hipaaLogEnabled;
            NDB_BACKUP = new NoahDatabase();
            NDB_BACKUP.ConnStr = NoahServerLib.Properties.Settings.Default.NOAH_DB_CS;
            NDB_BACKUP.isHIPAADBEncryptionEnabled = NoahServerLib.Properties.Settings.Default.HIPAALOGGINGCONNSTRENCRYPT;
            smtpMail = new SmtpMail(NoahServerLib.Properties.Settings.Default.m_EmailReciver
                , NoahServerLib.Properties.Settings.Default.m_EmailSender
                , NoahServerLib.Properties.Settings.Default.m_EmailServer
                , NoahServerLib.Properties.Settings.Default.m_EmailServerPort);
        }

        /// <summary>
        /// Releases only the smtpMail reference and leaves NDB_BACKUP as it is. Calling it twice
        /// does no harm.
        /// </summary>
        public void Dispose()
        {
            if (smtpMail != null)
            {
                smtpMail = null;
            }
        }

        //...............................................................................
        public void NoahBackupServerInit()
        {
            try
            {
                SetDefaultValues();
            }
            finally
            {
            }
        }

        //...............................................................................
        void SetDefaultValues()
        {
            try
            {
                _NoahDatabaseBackupProperties.Automatic = false;
                _NoahDatabaseBackupProperties.ScheduleTime = GetNextMondaysDate();
                _NoahDatabaseBackupProperties.Location = "";
                _NoahDatabaseBackupProperties.TimeSpan = new TimeSpan(7, 0, 0, 0);
                _NoahDatabaseBackupProperties.UserName = "";
                _NoahDatabaseBackupProperties.PassWord = "";
                _NoahDatabaseBackupProperties.BackupFastViews = true;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Always gives a Monday strictly after today. On a Wednesday the loop adds 5 days, and on
        /// a Monday the else branch adds a full week, so today is never chosen. The result keeps
        /// only the date and sets the time to 08:00:00.000 with unspecified kind.
        /// </summary>
        private DateTime GetNextMondaysDate()
        {
            DateTime scheduleTime = DateTime.Now;

            if (scheduleTime.DayOfWeek != DayOfWeek.Monday)
            {
                do
                {
                    scheduleTime = scheduleTime.AddDays(1);
                } while (scheduleTime.DayOfWeek != DayOfWeek.Monday);
            }
            else
            {
                scheduleTime = scheduleTime.AddDays(7);
            }
            return new DateTime(scheduleTime.Year, scheduleTime.Month, scheduleTime.Day, 08, 00, 00, 00);
        }

        //.............................................
        string GetUncPath(string dbToRestore)
        {
            string rhostServerUrl = "";

            try
            {


                int sidx = dbToRestore.IndexOf(@"\\");
                // The leading "\\" is stripped only when it starts the path, so the host name
                // begins the string.
                if (sidx == 0) dbToRestore = dbToRestore.Substring(2);
                int idx = dbToRestore.IndexOf(@"\");

                if (idx != -1)
                {
                    dbToRestore = dbToRestore.Substring(0, idx);
                    // A "\\" found later than position 0 also takes this branch, without the strip
                    // above, so "C:\\x" gives @"\C:".
                    if (sidx != -1)
                    {
                        rhostServerUrl = "\\" + dbToRestore;
                    }
                    else
                    {
                        rhostServerUrl = dbToRestore;
                    }
                }
                else
                {
                    rhostServerUrl = Environment.MachineName;
                }
            }
            catch
            {
            }
            finally
            {
            }
            return (rhostServerUrl);

        }

        //----------------------------------------------------------------
        private TimeSpan GetTimeSpanfromString(string value)
        {
            TimeSpan tSpan = new TimeSpan(0, 0, 0, 0);
            try
            {
                switch (value)
                {
                    case "mo":
                        tSpan = new TimeSpan(30, 0, 0, 0);
                        break;
                    case "we":
                        tSpan = new TimeSpan(7, 0, 0, 0);
                        break;
                    case "da":
                        tSpan = new TimeSpan(1, 0, 0, 0);
                        break;
                    default:
                        tSpan = new TimeSpan(1, 0, 0, 0);
                        break;
                }
            }
            finally
            {
            }
            return tSpan;
        }

        //...............................................................................
        private bool LocationLocal(string location)
        {
            bool retValue = true;
            try
            {
                if (location.Contains(Environment.MachineName) == false)
                {
                    retValue = false;
                }
            }
            finally
            {
            }
            return retValue;
        }


        //...............................................................................
        private void SentEventToAllClients(NoahBackupFaileurs errorMessage)
        {
            // Notify all observers.
            if (NoahServerLib.Properties.Settings.Default.ServiceNofifyClients)
            {
                _NotificationArg = new NotifyEventArgs();
                _NotificationArg.MethodToCall = "NotifyNoahClients";		// Bussiness Server
                _NotificationArg.NotifyLevel = EventParams.LowNotify;
                _NotificationArg.ToBeSent = false;
                _NotificationArg.ClientToExclude = "";
                // _NotificationArg already holds this object from the line above, so the setter
                // stores the same reference again.
                NotificationEventArg = _NotificationArg;

            }	//  else be silent
        }

        //...............................................................................
        public NotifyEventArgs NotificationEventArg
        {
            get
            {
                return _NotificationArg;
            }
            set
            {
                try
                {
                    if (value != null)
                    {
                        _NotificationArg = value;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message);
                }
            }
        }

       /// <summary>
       /// For a location that contains "\\" anywhere, the last segment is dropped, so
       /// @"\\srv\share\dir" gives @"\\srv\share". Other paths, such as @"D:\dir", come back
       /// unchanged.
       /// </summary>
       private string GetNDriveFormUnc(string location)
        {
            int idx = location.IndexOf(@"\\");
            if (idx != -1)
            {	//it's a network drive -- N: 
                int pos = location.LastIndexOf(@"\");
                if (pos != -1)
                {
                    location = location.Substring(0, pos);
                }
            }
            return location;
        }

        //...............................................................................
        private void SetProperties(string info, CfgProperty[] scopeValues)
        {
            bool propFound = false;
            foreach (CfgProperty cfgProp in scopeValues)
            {
                switch (info)
                {
                    case SettingsMgr.NoahPropAutomatic:
                        if (cfgProp.Property == SettingsMgr.NoahPropAutomatic)
                        {
                            // Only a value equal to NoahSettingTrue gives true. Any other text,
                            // including empty, gives false.
                            _NoahDatabaseBackupProperties.Automatic = (cfgProp.Value == SettingsMgr.NoahSettingTrue) ? true : false;
    
                            propFound = true;
                        }
                        break;
                    case SettingsMgr.NoahPropLastbackup:
                        if (cfgProp.Property == SettingsMgr.NoahPropLastbackup)
                        {
                            if (cfgProp.Value == "")
                            {
                                lastBackupTime = new DateTime(1900, 1, 1);
                            }
                            else
                            {
                                // DateTime.Parse throws on text it cannot read. Nothing here
                                // catches it, so the exception reaches the caller.
                                lastBackupTime = DateTime.Parse(cfgProp.Value);
                            }
                            propFound = true;
                        }
                        break;
                    case SettingsMgr.NoahPropLocation:
                        if (cfgProp.Property == SettingsMgr.NoahPropLocation)
                        {
                            _NoahDatabaseBackupProperties.Location = 
                            cfgProp.Value;
                            propFound = true;
                        }
                        break;
                    case SettingsMgr.NoahPropTimeSpan:
                        if (cfgProp.Property == SettingsMgr.NoahPropTimeSpan)
                        {
                            // Unknown interval codes fall back to one day through
                            // GetTimeSpanfromString.
                            _NoahDatabaseBackupProperties.TimeSpan = GetTimeSpanfromString(cfgProp.Value);
                            propFound = true;
                        }
                        break;
                    case SettingsMgr.NoahPropPassWord:
                        if (cfgProp.Property == SettingsMgr.NoahPropPassWord)
                        {
                            try
                            {
                                // If decoding fails, the password is left empty and the error is
                                // logged. The entry still counts as found, so the search stops.
                                string password = PRIVEVEX.Noah.CommonUtil.Util.Decode(cfgProp.Value);
                                _NoahDatabaseBackupProperties.PassWord = password;
                            }
                            catch (Exception ex)
                            {
                                _NoahDatabaseBackupProperties.PassWord = "";
                                log.Error(ex.Message);
                            }
                            propFound = true;
                        }
                        break;
                    case SettingsMgr.NoahPropUserName:
                        if (cfgProp.Property == SettingsMgr.NoahPropUserName)
                        {
                            try
                            {
                                string userName = PRIVEVEX.Noah.CommonUtil.Util.Decode(cfgProp.Value);
                                _NoahDatabaseBackupProperties.UserName = userName;
                            }
                            catch (Exception ex)
                            {
                                _NoahDatabaseBackupProperties.UserName = "";
                                log.Error(ex.Message);
                            }
                            propFound = true;
                        }
                        break;
                    case SettingsMgr.NoahPropBackupFastViews:
                        if (cfgProp.Property == SettingsMgr.NoahPropBackupFastViews)
                        {
                            _NoahDatabaseBackupProperties.BackupFastViews = (cfgProp.Value == SettingsMgr.NoahSettingTrue) ? true : false;

                            propFound = true;
                        }
                        break;
                    case SettingsMgr.NoahPropScheduleTime:
                        if (cfgProp.Property == SettingsMgr.NoahPropScheduleTime)
                        {
                            DateTime schedDateTime;
                            // The result of TryParse is ignored. On failure, both the property and
                            // _ScheduleTime become DateTime.MinValue.
                            DateTime.TryParse(cfgProp.Value, out schedDateTime);
                            _NoahDatabaseBackupProperties.ScheduleTime = schedDateTime;
                            _ScheduleTime = schedDateTime;


                            propFound = true;
                        }
                        break;

                }

                if (propFound == true)
                {
                    // Leaves the loop at the first matching entry, so later entries with the same
                    // name are ignored.
                    break; // jump out of loop, only one should exist
                }
            }
        }

        //...............................................................................
        public string NetWorkDrive
        {
            get
            {
                return _networkdrive;
            }
            set
            {
                try
                {
                    if (value != null)
                    {
                        _networkdrive = value;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message);
                }
            }
        }

        //...............................................................................
        public void GetNetWorkDrive()
        {
            try
            {
                string driveToRestore = "";
                if (NoahServerLib.Properties.Settings.Default.NOAH_APPL_DIR != "")
                {
                    driveToRestore = GetUncPath(NoahServerLib.Properties.Settings.Default.NOAH_APPL_DIR);
                }
                else if (NoahServerLib.Properties.Settings.Default.NOAH_SCAN_FOLDER != "")
                {
                    driveToRestore = GetUncPath(NoahServerLib.Properties.Settings.Default.NOAH_SCAN_FOLDER);
                }

                string url = "";

                // An empty result comes from both folder settings being empty or from GetUncPath
                // swallowing an error.
                if (driveToRestore == "")
                {
                    url = "";
                }
                else if (driveToRestore == "\\")
                {
                    url = "";
                }
                else
                {
                    // GetUncPath turns a UNC host into "\srv"; its "\" is dropped, so this gives
                    // "\\srv" for UNC sources and others alike.
                    url = "\\\\" + driveToRestore.TrimStart('\\');
                }
                NetWorkDrive = url;
                NoahServerLib.Properties.Settings.Default.NETWORKDRIVEPATH = url;
            }
            finally
            {
            }
        }

        //...............................................................................
        public long GetFreeSpaceAtLocation(string path)
        {
            long freespace = 0;
            try
            {
                // The drive is looked up by the root of the path ("C:\Backup" gives "C:\").
                path = Path.GetPathRoot(path);

                DriveInfo drive = null;
                // DriveInfo is given a path that ends in "\". A path without a drive, such as a
                // network share, has no free space to look up; 0 is returned and the error logged.
                if (path.Substring(path.Length - 1, 1) == @"\")
                {
                    drive = new DriveInfo(path);
                }
                else
                {
                    drive = new DriveInfo(path + @"\");
                }
                freespace = drive.AvailableFreeSpace;
             }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
            return freespace;
        }

        //...............................................................................
        public long GetDbSize()
        {
            long dbSize = 0;
            try
            {
                dbSize = NDB_BACKUP.GetUsedSpace();
                // Every "\\" in the location is collapsed to "\" for this lookup; the stored location
                // stays as it was.
                string location = _NoahDatabaseBackupProperties.Location.Replace(@"\\", @"\");
                string truncDBLocation = location.Substring(0, location.LastIndexOf(@"\"));

                long freespace = GetFreeSpaceAtLocation(truncDBLocation);
            }
            finally
            {
            }
            return dbSize;
        }

        //...............................................................................
        public bool CanContaineBackup(string location)
        {
            bool retVal = false;
            // The backup must fit with a 10% margin. For a 10,000 MB database, 11,000 MB must be
            // free. GetDbSize is called twice.
            if (GetDbSize() + (GetDbSize() / 10) < GetFreeSpaceAtLocation(location))
            {
                retVal = true;
            }

            return retVal;
        }

        //...............................................................................
        public NoahDatabaseBackupProperties BackupProperties
        {
            get
            {
                return _NoahDatabaseBackupProperties;
            }
            set
            {
                if (value != null)
                {
                    _NoahDatabaseBackupProperties = value;
                }
            }
        }

        //...............................................................................
        public void DoBackUp(ref NoahDatabaseBackupProperties noahDatabaseBackupProperties)
        {
            try
            {
                // "hh" is the 12-hour clock and "tt" the AM/PM designator, with no seconds. A
                // backup at 3:07 PM ends in "_03-07-PM", and two backups in the same minute share
                // this base name.
                string fileName = "NoahBackup" + "-" + System.DateTime.Now.ToString("yyyy-MM-dd_hh-mm-tt");
                _NoahDatabaseBackupProperties.Location = noahDatabaseBackupProperties.Location;
                _NoahDatabaseBackupProperties.TimeSpan = noahDatabaseBackupProperties.TimeSpan;
                _NoahDatabaseBackupProperties.PassWord = noahDatabaseBackupProperties.PassWord;
                _NoahDatabaseBackupProperties.UserName = noahDatabaseBackupProperties.UserName;


                // The credentials are stored in the settings only when either RLOGIN or RPASSW is
                // empty. A failed write throws and ends the whole backup with a logged error.
                if (NoahServerLib.Properties.Settings.Default.RLOGIN == "" ||
                   NoahServerLib.Properties.Settings.Default.RPASSW == "")
                {
                    if (SettingsMgr.UpdateProperty(SettingsMgr.GroupAdministrator
                                                 , SettingsMgr.NoahPropUserName
                                                 , noahDatabaseBackupProperties.UserName
                                                 , true) == false)
                    {
                        throw new Exception("Failed to write userName");
                    }
                    if (SettingsMgr.UpdateProperty(SettingsMgr.GroupAdministrator
                                                 , SettingsMgr.NoahPropPassWord
                                                 , noahDatabaseBackupProperties.PassWord
                                                 , true) == false)
                    {
                        throw new Exception("Failed to write password");
                    }
                }
                // The size is not used.
                long dbSize = GetDbSize();

                // Read from appSettings by key. The value is null when the key is absent, and it
                // is passed on to BackupNoahDatabase as is.
                string mainCfg = ConfigurationSettings.AppSettings["Noah4MainDir"];

                // The main backup uses the RLOGIN and RPASSW settings, not the UserName and
                // PassWord in the properties. USE_SQLSERVER2017 selects the server variant.
                bool wasBackupOK = NDB_BACKUP.BackupNoahDatabase(mainCfg, noahDatabaseBackupProperties.Location,
                                                                      NoahServerLib.Properties.Settings.Default.RLOGIN,
                                                                      NoahServerLib.Properties.Settings.Default.RPASSW,
                                                                      NoahServerLib.Properties.Settings.Default.USE_SQLSERVER2017);

                if (wasBackupOK)
                {
                    // The settings are saved here before the success hook and the HIPAA log entry,
                    // so the sender value persists even if a later step throws.
                    NoahServerLib.Properties.Settings.Default.m_EmailSender = m_EmailSender;
                    NoahServerLib.Properties.Settings.Default.Save();
                    this.SetMessageBackupSucceed();
                    WriteToHIPAALog(DateTime.Now);
                }
                else
                {
                    // The failure mail goes through smtpMail without a null check, so calling this
                    // after Dispose throws. The outer catch then logs the error, and the steps
                    // after it are skipped.
                    this.SetMessageBackupFailed();
                }
                List<NoahSystemCS_SharedLib.Noah4Message> resultMessageList = new List<NoahSystemCS_SharedLib.Noah4Message>();
                // With smtpMail null, the fast-view and table files, the event log entry and the
                // mails are all skipped. Only the SetupNewBackup update below runs.
                if (smtpMail != null)
                {
                    try
                    {
                        NoahApplProperty noahApplProperty = NoahSystemWorkProc.GetNoahApplProperty();
                        string subject = string.Empty;
                        string message = string.Empty;
                        string resultString = string.Empty;
                        if (noahDatabaseBackupProperties.BackupFastViews == true)
                        {
                            // The file path is the location, a backslash, the base name and
                            // "_fvpr". On failure, resultString carries the reason instead of the
                            // file name.
                            if (NDB_BACKUP.fastViewBackupFile(noahDatabaseBackupProperties.Location + "\\" + fileName + "_fvpr", out resultString))
                            {
                                message += string.Format("Fast Views Backup was DONE:File at {0}\n", resultString);
                            }
                            else
                            {
                                message += string.Format("Fast Views Backup was FAILED:Reason {0}\n", resultString);
                            }
                        }
                        // The table backup file ends in "_nota" and is attempted on every pass
                        // through this branch, whatever BackupFastViews is.
                        if (NDB_BACKUP.noahTableBackupFile(noahDatabaseBackupProperties.Location + "\\" + fileName + "_nota", out resultString))
                        {
                            message += string.Format("Backup was DONE:File at {0}\n", resultString);
                        }
                        else
                        {
                            message += string.Format("Backup was FAILED:Reason {0}\n", resultString);
                        }

                        NDB_BACKUP.GetMessages(out resultMessageList);

                        // Messages are listed newest first. The subject collects one severity name
                        // per message, joined by commas, and each message line adds the level,
                        // time and message ID.
                        foreach (NoahSystemCS_SharedLib.Noah4Message messageText in resultMessageList.OrderByDescending(o => o.ReportDateTime))
                        {
                            subject += Util.GetNoahMessageLevelToString(messageText.Severity);
                            subject += ",";
                            message += string.Format("{0} : {1} - {2}\r\n", Util.GetNoahMessageLevelToString(messageText.Severity),
                                messageText.ReportDateTime, messageText.MessageID);
                        }

                        // Removes the trailing comma. With no messages the subject stays empty.
                        if (subject.LastIndexOf(",") >= 0)
                        {
                            subject = subject.Substring(0, subject.LastIndexOf(","));

                        }

                        // Event log and mail errors land in the empty catch of the inner try, so
                        // SetupNewBackup is still cleared below.
                        using (EventLog eventLog = new EventLog("Application"))
                        {
                            eventLog.Source = "Application";

                            // Any message at all, whatever its severity, makes this an error entry
                            // with a mail. Without messages, a mail goes out only when
                            // ReportChecks is set.
                            if (resultMessageList.Count > 0)
                            {
                                eventLog.Source = "System Database Check Failed";
                                eventLog.WriteEntry(message, EventLogEntryType.Error, 101, 1);
                                smtpMail.NoahServerName = noahApplProperty.ServerName;
                                smtpMail.NoahServerNumber = noahApplProperty.ServerNumber;
                                smtpMail.SendMail(noahApplProperty.ServerName + "-" + subject, message);
                                
                            }

                            else
                            {
                                if (noahApplProperty.ReportChecks)
                                {
                                    // Subject and message are replaced, so this mail carries only
                                    // a one-line OK text and not the file results built above.
                                    subject = "Noah Information@DB Backup " + DateTime.Now.ToString("yyyy-MM-dd hh:mm tt");
                                    message = "Database backup OK for Server : " + noahApplProperty.ServerName;
                                    eventLog.Source = "Noah 4 DB Backup OK";
                                    eventLog.WriteEntry(message, EventLogEntryType.Information, 101, 1);
                                    smtpMail.NoahServerName = noahApplProperty.ServerName;
                                    smtpMail.NoahServerNumber = noahApplProperty.ServerNumber;
                                    smtpMail.SendMail("Noah Info@" + noahApplProperty.ServerName + "-" + subject, message);
                                }

                            }
                        }
                    }
                    catch
                    { }
                }

                // Reached after both the success and the failure path, unless an exception left
                // the outer try.
                NoahServerLib.Properties.Settings.Default.SetupNewBackup = false;
                NoahServerLib.Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        private void SetMessageBackupSucceed()
        {
       
        }

        /// <summary>
        /// The failure mail has an empty code. GetRightMessage("") gives "", so the body is ""
        /// followed by the environment information.
        /// </summary>
        private void SetMessageBackupFailed()
        {

            smtpMail.SendAdministratorMail(false, "");
        }

        /// <summary>
        /// If AddProperty returns false, the same call is repeated once and its result is not
        /// checked. Exceptions from either call are logged.
        /// </summary>
        private bool InsertIntoDb(string Scope, string property, string value)
        {
            bool retValue = false;
            try
            {

                if (!SettingsMgr.AddProperty(Scope, property, value, false))
                {
                    SettingsMgr.AddProperty(Scope, property, value, false);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
            finally
            {
            }
            return retValue;
        }

        /// <summary>
        /// Only the whole days of the span are added, so a 36-hour span moves the schedule one day
        /// ahead. The second line matches the minute to a fresh reading of the clock.
        /// </summary>
        private void ReCalcNewScheduleTime(TimeSpan timeSpan)
        {
            _ScheduleTime = (DateTime.Now.AddDays(timeSpan.Days));
            _ScheduleTime = _ScheduleTime.AddMinutes(DateTime.Now.Minute - _ScheduleTime.Minute);
        }

        private bool isValidLocation()
        {
            return true;
        }

        //------------------------------------------------------------------------
        public void DBCapacityCheck()
        {
            List<NoahSystemCS_SharedLib.Noah4Message> resultMessageList = new List<NoahSystemCS_SharedLib.Noah4Message>();
            if (smtpMail != null)
            {
                try
                {
                    NDB_BACKUP.GetMessages(out resultMessageList);

                    string subject = "";
                    string message = "";
                    if (NDB_BACKUP.CheckDBCapacity())
                    {
                        NDB_BACKUP.GetMessages(out resultMessageList);

                        // Messages are listed oldest first here. The lines carry time and message
                        // ID but no severity name.
                        foreach (NoahSystemCS_SharedLib.Noah4Message messageText in resultMessageList.OrderBy(o => o.ReportDateTime))
                        {
                            subject += Util.GetNoahMessageLevelToString(messageText.Severity);
                            subject += ",";
                            message += string.Format("{0} - {1}\r\n", messageText.ReportDateTime, messageText.MessageID);
                        }
                        if (subject.LastIndexOf(",") >= 0)
                        {
                            subject = subject.Substring(0, subject.LastIndexOf(","));
                        }

                        // Stays true unless one of the new messages is at Severe level or lower.
                        bool uninformed = true;
                        // A null SystemMsgList skips everything below, including the 04:00 status
                        // check. An empty list skips only the mail decision.
                        if (NoahServerLib.Properties.Settings.Default.SystemMsgList != null)
                        {
                            if (NoahServerLib.Properties.Settings.Default.SystemMsgList.Count > 0)
                            {
                                bool sendMessage = true;
                                // A mail sent within the last 24 hours makes sendMessage false
                                // whenever any stored message is at Severe level or lower. Then
                                // the report goes to the event log only.
                                foreach (NoahSystemCS_SharedLib.Noah4Message messageText in NoahServerLib.Properties.Settings.Default.SystemMsgList.OrderByDescending(o => o.ReportDateTime))
                                {
                                    if (NoahServerLib.Properties.Settings.Default.LastMailDate.AddDays(1) > DateTime.Now)
                                    {
                                        // Lower levels are treated as more severe here, so "<=
                                        // Severe" also covers Critical.
                                        if (messageText.Severity <= (int)NoahMessageSeverityEnum.Severe)
                                        {
                                            sendMessage = false;
                                        }
                                    }
                                }
                                foreach (NoahSystemCS_SharedLib.Noah4Message messageText in resultMessageList.OrderByDescending(o => o.ReportDateTime))
                                {
                                    if (messageText.Severity <= (int)NoahMessageSeverityEnum.Severe)
                                    {
                                        uninformed = false;
                                    }
                                }
                                // Nothing is mailed unless the new messages include one at Severe
                                // level or lower.
                                if (uninformed == false)
                                {
                                    // When the last mail is too recent, only a SuccessAudit entry
                                    // is written and LastMailDate is left as it was.
                                    if (sendMessage == false)
                                    {
                                        try
                                        {
                                            using (EventLog eventLog = new EventLog("Application"))
                                            {
                                                eventLog.Source = "Noah System Failures";
                                                eventLog.WriteEntry(message, EventLogEntryType.SuccessAudit, 101, 1);
                                            }
                                        }
                                        catch
                                        { }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            using (EventLog eventLog = new EventLog("Application"))
                                            {
                                                eventLog.Source = "Noah System Failures";
                                                eventLog.WriteEntry(message, EventLogEntryType.FailureAudit, 101, 1);
                                                smtpMail.NoahServerName = NoahServerLib.Properties.Settings.Default.NOAH_SERVER_NAME;
                                                smtpMail.NoahServerNumber = NoahServerLib.Properties.Settings.Default.NOAH_SERVER_NUMBER;
                                                smtpMail.SendMail(subject, message);
                                            }
                                            // LastMailDate moves only after the event log write
                                            // and the mail both succeed. A failed send leaves the
                                            // next check free to mail again.
                                            NoahServerLib.Properties.Settings.Default.LastMailDate = DateTime.Now;
                                        }
                                        catch
                                        { }
                                    }
                                }
                            }


                            string localMessage = "Noah 4 DB OK at " + System.Net.Dns.GetHostName();
                            // ToShortTimeString uses the current culture's short time pattern. The
                            // match happens only during minute 04:00 and only where that pattern
                            // renders as "04:00", as with "HH:mm".
                            if ((DateTime.Now.ToShortTimeString()) == "04:00")
                            {
                                NoahApplProperty noahApplProperty = NoahSystemWorkProc.GetNoahApplProperty();
                                StreamWriter filePtr;
                                if (noahApplProperty.ReportChecks == true)
                                {
                                    // The file is relative to the current working directory and is
                                    // overwritten on each write.
                                    filePtr = new StreamWriter("./NoahDB.Err", false);
                                    if (filePtr != null)
                                    {
                                        filePtr.Write(localMessage);
                                        filePtr.Close();
                                    }
                                }
                                // Here uninformed means that no new message was at Severe level or
                                // lower. In that case a status warning is logged and, if
                                // ReportFailure is set, mailed.
                                if (uninformed)
                                {
                                    try
                                    {
                                        using (EventLog eventLog = new EventLog("Application"))
                                        {
                                            eventLog.Source = "Noah Failure Reported";
                                            eventLog.WriteEntry(localMessage, EventLogEntryType.Warning, 101, 1);
                                        }
                                    }
                                    catch
                                    { }
                                    // The subject is the joined severity names from above, which
                                    // may be empty.
                                    if (noahApplProperty.ReportFailure == true)
                                    {
                                        smtpMail.NoahServerName = noahApplProperty.ServerName;
                                        smtpMail.NoahServerNumber = noahApplProperty.ServerNumber;
                                        smtpMail.SendMail(subject, localMessage);
                                    }
                                }

                            }
                        }
                    }
                    else // no action at all
                    {
                        // Runs only when CheckDBCapacity reports false and IsFirstTimeInService
                        // accepts DBEverChecked. Message lines are added to the subject and
                        // message started above.
                        if (NoahSystemWorkProc.IsFirstTimeInService(NoahServerLib.Properties.Settings.Default.DBEverChecked))
                        {
                            try
                            {
                                NDB_BACKUP.GetMessages(out resultMessageList);

                                foreach (NoahSystemCS_SharedLib.Noah4Message messageText in resultMessageList.OrderBy(o => o.ReportDateTime))
                                {
                                    subject += Util.GetNoahMessageLevelToString(messageText.Severity);
                                    subject += ",";
                                    message += string.Format("{0} - {1}\r\n", messageText.ReportDateTime, messageText.MessageID);
                                }
                                if (subject.LastIndexOf(",") >= 0)
                                {
                                    subject = subject.Substring(0, subject.LastIndexOf(","));
                                }

                                using (EventLog eventLog = new EventLog("Application"))
                                {
                                    eventLog.Source = "Noah 4 DB Succeeded";
                                    eventLog.WriteEntry(message, EventLogEntryType.SuccessAudit, 101, 1);
                                    smtpMail.NoahServerName = NoahServerLib.Properties.Settings.Default.NOAH_SERVER_NAME;
                                    smtpMail.NoahServerNumber = NoahServerLib.Properties.Settings.Default.NOAH_SERVER_NUMBER;
                                    smtpMail.SendMail(subject, message);
                                }
                                // Set only after the event log write and the mail succeed. If
                                // either throws, it stays unchanged and the next call tries again.
                                NoahServerLib.Properties.Settings.Default.DBEverChecked = true;
                            }
                            catch
                            { }
                        }
                    }

                }
                catch
                { }
            }
        }
        private bool isAlreadyCritical(List<NoahSystemCS_SharedLib.Noah4Message> resultList)
        {
            bool retValue = false;
            return retValue;
        }
        private bool isAlreadyInformational(List<NoahSystemCS_SharedLib.Noah4Message> resultList)
        {
            bool retValue = false;

            return retValue;
        }


        private ulong GetProcentage(AppConfigProcentage appSetting)
        {
            ulong value = 0;

            return value;
        }
    }

    /// <summary>
    /// Keeps the mail settings given at construction. The port text is parsed again on every send.
    /// </summary>
    class SmtpMail
    {
        private string EmailAccount;
        private string EmailServer;
        private string EmailSender;
        private string EmailServerport;
        public SmtpMail(string emailAccount, string emailSender, string emailServer, string emailServerPort)
        {
            EmailAccount = emailAccount;
            EmailServer = emailServer;
            EmailSender = emailSender;
            EmailServerport = emailServerPort;
        }

        /// <summary>
        /// Callers set the server name and number before each send, and both are appended to the
        /// body of every mail.
        /// </summary>
        public string NoahServerName { get; set; }
        public string NoahServerNumber { get; set; }

        /// <summary>
        /// Mails the report to the account through the SMTP server of the settings; with no server
        /// or account set, nothing is sent.
        /// </summary>
        public void SendMail(string subject, string message)
        {
            if (string.IsNullOrEmpty(EmailServer) || string.IsNullOrEmpty(EmailAccount))
            {
                return;
            }
            int port;
            // A port text that is not an integer, such as "" or null, gives port 25, while "587"
            // gives 587. Send errors are not caught here and reach the caller.
            using (SmtpClient client = new SmtpClient(EmailServer, int.TryParse(EmailServerport, out port) ? port : 25))
            using (MailMessage mail = new MailMessage(string.IsNullOrEmpty(EmailSender) ? EmailAccount : EmailSender, EmailAccount, subject,
                message + "\r\n" + "Noah server: " + NoahServerName + " " + NoahServerNumber))
            {
                client.Send(mail);
            }
        }

        /// <summary>
        /// The backup's result for the administrator; message is a result code (see GetRightMessage)
        /// or a text.
        /// </summary>
        public void SendAdministratorMail(bool success, string message)
        {
            // A known code such as "NO_FILEDEV" becomes its text. Any other value, for example
            // "disk error", gives "" and the raw message is used instead.
            string text = GetRightMessage(message);
            SendMail(success ? "Noah Information@DB Backup OK" : "Noah Failure@DB Backup FAILED",
                (text != "" ? text : message) + "\r\n" + GetEnvironmentInfo());
        }

        public static void SendAdministratorEmailSimple(string addr, string message)
        {
        }

        /// <summary>
        /// Builds one text with the OS version, the working set in bytes, and, when set, the
        /// application directory and the database connection string as stored in the settings.
        /// </summary>
        private string GetEnvironmentInfo()
        {
            string info = "";
            info += "Operating System: " + Environment.OSVersion.VersionString;
            info += ", Working Set " + Environment.WorkingSet;
            if (NoahServerLib.Properties.Settings.Default.NOAH_APPL_DIR != "")
            {
                info += "  , Application directory " + NoahServerLib.Properties.Settings.Default.NOAH_APPL_DIR;
            }
            if (NoahServerLib.Properties.Settings.Default.NOAH_DB_CS != "")
            {
                info += "\r\n" + "  , Database connectstring to database: " + NoahServerLib.Properties.Settings.Default.NOAH_DB_CS;
            }
            return info;
        }

        /// <summary>
        /// Maps an exact, case-sensitive code to its text. Unknown codes and null give "".
        /// </summary>
        private string GetRightMessage(string messageType)
        {
            string message = "";
            switch (messageType)
            {
                case "DASD_WRITE_FAILED":
                    message = "Backup failure: DASD full or unavailable";
                    break;
                case "MAXDB_MSG_STORED":
                    message = "Backup OK, but MAXDB_MSG counter line wrong,";
                    message += "two lines counting the same messages, message from ??? @2014-10-02 ";
                    break;
                case "DB_CHDEVZERO":
                    message = "Backup failed: Couldn't change's devno to 0";
                    break;
                case "NO_FILEDEV":
                    message = "Backup failed: Couldn't finder any filedevice for this backupdevice ";
                    break;
                case "NO_BU_DEV":
                    message = "Backup failed: Couldn't find any ";
                    break;
                case "INTERNAL_ERR":
                    message = "Backup failed: INTERNAL_ERR. Severity level set to ExclusiveUserAttach in params table, shut down and then start in order to set correct.";
                    break;
            }
            return message;
        }
    }
}
