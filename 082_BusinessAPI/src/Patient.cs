using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;
using Privevex.Noah.Exceptions;
using Common = Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// A patient with its sessions; the details (GUID, middle name, birth date) are read on first
    /// use when the client handed over only the patient's number and name.
    /// </summary>
    public class Patient
    {
        private readonly BusinessAPI m_API;
        private Noah4Patient m_Details;
        private List<Session> m_Sessions;

        internal Patient(BusinessAPI api, IPatient p)
        {
            m_API = api;
            ID = p.PatientID;
            PatientNo = p.PatientNo;
            FirstName = p.FirstName;
            LastName = p.LastName;
        }

        internal Patient(BusinessAPI api, Noah4Patient p)
        {
            m_API = api;
            m_Details = p;
            ID = p.ID;
            PatientNo = p.PatientNo;
            FirstName = p.FirstName;
            LastName = p.LastName;
        }

        public int ID { get; private set; }
        public int Id { get { return ID; } }
        public string PatientNo { get; private set; }
        public string FirstName { get; private set; }
        public string LastName { get; private set; }
        public string MiddleName { get { return Details.MiddleName; } }
        public Guid PatientGUID { get { return Details.PatientGUID; } }
        public DateTime BirthDate { get { return Details.BirthDate; } }

        private Noah4Patient Details
        {
            get { return m_Details ?? (m_Details = m_API.ReadPatient(ID) ?? new Noah4Patient { ID = ID }); }
        }

        /// <summary>
        /// The patient's sessions with their actions (data command GetNoah4SessionsForPatient).
        /// </summary>
        public List<Session> Sessions
        {
            get { return m_Sessions ?? (m_Sessions = m_API.ReadSessions(ID)); }
        }
    }

    public class Session
    {
        internal Session(BusinessAPI api, ISession s)
        {
            List<IAction> actions = api.GetActions(s);
            ID = actions.Count > 0 ? actions[0].SessionID : 0;
            CreateDate = api.GetCreateDate(s);
            Actions = new Actions(api, this, actions.Select(a => new Action(api, a)));
        }

        internal Session(BusinessAPI api, Noah4Session s, IEnumerable<Noah4Action> actions)
        {
            ID = s.ID;
            CreateDate = s.CreateDate;
            Actions = new Actions(api, this, actions.Select(a => new Action(api, a)));
        }

        public int ID { get; internal set; }
        public DateTime CreateDate { get; private set; }
        public Actions Actions { get; private set; }
    }

    /// <summary>
    /// The actions of a session. Deleting is two steps, as in the database: Remove marks the
    /// action removed, Purge deletes a removed action for good.
    /// </summary>
    public class Actions : List<Action>
    {
        private readonly BusinessAPI m_API;
        private readonly Session m_Session;

        internal Actions(BusinessAPI api, Session session, IEnumerable<Action> actions)
            : base(actions)
        {
            m_API = api;
            m_Session = session;
        }

        public bool CanPurge(int index)
        {
            return index >= 0 && index < Count;
        }

        public void Remove(int index)
        {
            Action a = this[index];
            if (a.Removed)
                throw new Noah_E_Action_Already_RemovedException(a.ID);
            try
            {
                m_API.DeleteAction(m_Session.ID, a.ID);
            }
            catch (Exception e)
            {
                throw new Noah_E_Action_Not_RemovedException(a.ID, e);
            }
            a.Removed = true;
        }

        public void Purge(int index)
        {
            Action a = this[index];
            if (!a.Removed)
                throw new Noah_E_Action_Not_RemovedException(a.ID, null);
            try
            {
                m_API.PurgeActions(new int[] { a.ID });
            }
            catch (Exception e)
            {
                throw new Noah_E_Action_Not_PurgedException(a.ID, e);
            }
        }

        /// <summary>
        /// Stores a new action in this session; the action gets its ID, and the session one when
        /// the client opened a new session for it.
        /// </summary>
        public void AddAction(Action action)
        {
            int newSessionID;
            action.ID = m_API.AddAction(m_Session.ID, action, out newSessionID);
            if (newSessionID > 0)
                m_Session.ID = newSessionID;
            action.SessionID = m_Session.ID;
            Add(action);
        }
    }

    /// <summary>
    /// The actions an action refers to; only their IDs travel with the action.
    /// </summary>
    public class ReferencedActions : List<Action>
    {
        public void AddActions(Action[] actions)
        {
            AddRange(actions);
        }
    }

    public class DataType
    {
        public short Code { get; set; }
        public short Format { get; set; }
        public short FormatExt { get; set; }
    }

    /// <summary>
    /// The data type codes the business system looks for.
    /// </summary>
    public static class DataTypes
    {
        public const short Audiogram = 1;
        public const short DeviceSelectionLeft = 129;
        public const short DeviceSelectionRight = 130;
        public const short LeftControl = 133;
    }

    public class FastViewData
    {
        public byte[] Data { get; set; }
        public Common.FastViewDataFormat Format { get; set; }
    }

    /// <summary>
    /// One action (a measurement, fitting, journal entry, ...) of a session.
    /// </summary>
    public class Action
    {
        private readonly BusinessAPI m_API;
        private ReferencedActions m_ReferencedActions;
        private int[] m_ReferencedActionIDs;

        public Action()
        {
            DataType = new DataType();
            Description = "";
            m_ReferencedActions = new ReferencedActions();
        }

        internal Action(BusinessAPI api, IAction a)
            : this()
        {
            m_API = api;
            ID = a.ActionID;
            SessionID = a.SessionID;
            UserID = a.UserID;
            ModuleID = a.ModuleID;
            DataType = new DataType { Code = a.DataTypeCode, Format = a.DataFmtStd };
            Description = a.Description ?? "";
            CreateDate = a.CreateDate;
            Hidden = a.Hidden;
            PublicData = a.PublicData;
            PrivateData = a.PrivateData;
            m_ReferencedActionIDs = a.ReferencedActions ?? new int[0];
            m_ReferencedActions = null;
        }

        internal Action(BusinessAPI api, Noah4Action a)
            : this()
        {
            m_API = api;
            ID = a.ID;
            SessionID = a.SessionID;
            UserID = a.UserID;
            UserInitials = a.UserInitials;
            ModuleID = a.ModuleID;
            DataType = new DataType { Code = a.DataTypeCode, Format = a.DataFmtStd, FormatExt = a.DataFmtExt };
            Description = a.Description ?? "";
            CreateDate = a.CreateDate;
            LastModifiedDate = a.LastModifiedDate;
            ActionGroup = a.ActionGroup;
            ActionGUID = a.ActionGUID;
            Hidden = a.Hidden;
            Removed = a.Removed;
            PublicData = a.PublicBlob;
            PrivateData = a.PrivateBlob;
            if (a.FastView != null)
                FastView = new FastViewData { Data = a.FastView.Data, Format = ToFastViewDataFormat(a.FastView.Format) };
            m_ReferencedActions = null;
        }

        public int ID { get; set; }
        public int SessionID { get; set; }
        public int UserID { get; set; }
        public string UserInitials { get; set; }
        public int ModuleID { get; set; }
        public DataType DataType { get; set; }
        public string Description { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        /// <summary>
        /// Actions made together share this time; DateTime.MinValue: in no group.
        /// </summary>
        public DateTime ActionGroup { get; set; }
        public Guid ActionGUID { get; set; }
        public bool Hidden { get; set; }
        public bool Removed { get; set; }
        public byte[] PublicData { get; set; }
        public byte[] PrivateData { get; set; }
        public FastViewData FastView { get; set; }

        public DateTime CreationDate { get { return CreateDate; } }
        public int CreatorID { get { return UserID; } }

        /// <summary>
        /// The installed module that made the action; null when it is not installed.
        /// </summary>
        public Module Module
        {
            get { return m_API == null ? null : m_API.Modules.FirstOrDefault(m => m.ModuleID == ModuleID); }
        }

        /// <summary>
        /// The mobile app that made the action; null when it was made by no mobile app.
        /// </summary>
        public MobileApp MobileApp
        {
            get
            {
                MobileApps apps = m_API == null ? null : m_API.KnownMobileApps;
                return apps == null ? null : apps.FirstOrDefault(m => m.ModuleID == ModuleID);
            }
        }

        public ReferencedActions ReferencedActions
        {
            get
            {
                if (m_ReferencedActions == null)
                {
                    m_ReferencedActions = new ReferencedActions();
                    int[] ids = m_ReferencedActionIDs ?? m_API.ReadActionRefs(ID);
                    m_ReferencedActions.AddActions(ids.Select(id => new Action { ID = id }).ToArray());
                }
                return m_ReferencedActions;
            }
        }

        /// <summary>
        /// The action's public data converted to another format by the installed action
        /// converter; ArgumentException when there is none.
        /// </summary>
        public void ConvertData(short toFormat, out Action converted)
        {
            byte[] data = m_API.ConvertPublicData(DataType.Code, DataType.Format, toFormat, PublicData) as byte[];
            if (data == null)
                throw new ArgumentException(String.Format("No action converter for data type {0} from format {1} to {2}", DataType.Code, DataType.Format, toFormat));
            converted = (Action)MemberwiseClone();
            converted.DataType = new DataType { Code = DataType.Code, Format = toFormat, FormatExt = DataType.FormatExt };
            converted.PublicData = data;
        }

        /// <summary>
        /// The session properties in the action's XML data (format 500 and up).
        /// </summary>
        public SessionProperties SessionProperties
        {
            get { return new SessionProperties(PublicData); }
        }

        /// <summary>
        /// Null when the action's data is no XML.
        /// </summary>
        public bool? PropertyExists(string name)
        {
            SessionProperties p = SessionProperties;
            return p.IsXml ? p.Find(name) != null : (bool?)null;
        }

        internal static Common.FastViewDataFormat ToFastViewDataFormat(NoahDataObjects.FastView.DataFormat format)
        {
            switch (format)
            {
                case NoahDataObjects.FastView.DataFormat.Pdf: return Common.FastViewDataFormat.PDF;
                case NoahDataObjects.FastView.DataFormat.Rtf: return Common.FastViewDataFormat.RTF;
                case NoahDataObjects.FastView.DataFormat.Jpg: return Common.FastViewDataFormat.JPG;
                case NoahDataObjects.FastView.DataFormat.FlowDocument: return Common.FastViewDataFormat.FlowDocument;
                default: return Common.FastViewDataFormat.Unknown;
            }
        }
    }

    /// <summary>
    /// Reads a named value from an action's XML data: the first element of that name (its text) or
    /// else the first attribute of that name.
    /// </summary>
    public class SessionProperties
    {
        private readonly XmlDocument m_Doc;

        internal SessionProperties(byte[] data)
        {
            if (data == null || data.Length == 0)
                return;
            try
            {
                XmlDocument doc = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(data))
                    doc.Load(ms);
                m_Doc = doc;
            }
            catch (XmlException)
            {
            }
        }

        internal bool IsXml { get { return m_Doc != null; } }

        internal string Find(string name)
        {
            if (m_Doc == null)
                return null;
            XmlNode n = m_Doc.SelectSingleNode("//*[local-name()='" + name + "']") ?? m_Doc.SelectSingleNode("//@*[local-name()='" + name + "']");
            return n == null ? null : (n is XmlAttribute ? n.Value : n.InnerText);
        }

        public SessionProperty GetProperty(string name)
        {
            return new SessionProperty(Find(name));
        }

        public int GetProperty(string name, int defaultValue)
        {
            int i;
            return int.TryParse(Find(name), out i) ? i : defaultValue;
        }

        public string GetProperty(string name, string defaultValue)
        {
            return Find(name) ?? defaultValue;
        }
    }

    /// <summary>
    /// A session property's text, read as a string or as a bool ("true"/"1").
    /// </summary>
    public struct SessionProperty
    {
        private readonly string m_Value;

        internal SessionProperty(string value)
        {
            m_Value = value;
        }

        public static implicit operator string(SessionProperty p)
        {
            return p.m_Value;
        }

        public static implicit operator bool(SessionProperty p)
        {
            return p.m_Value != null && (p.m_Value.Trim() == "1" || String.Equals(p.m_Value.Trim(), "true", StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// An earlier version of an action.
    /// </summary>
    public class ArchivedActionInfo
    {
        public int ActionID { get; set; }
        public string UserInitials { get; set; }
        public string Description { get; set; }
        public DateTime LastModifiedDate { get; set; }
    }

    /// <summary>
    /// What a notification action (data type 303) points to: a web address, an action (by GUID)
    /// or a module; its public data is this class as XML.
    /// </summary>
    public class NotificationAction
    {
        public string Url { get; set; }
        public string IconUrl { get; set; }
        public Guid? ActionGUID { get; set; }
        public int? ModuleID { get; set; }
        public string ModuleParameter { get; set; }

        public static NotificationAction FromXml(string xml)
        {
            using (StringReader r = new StringReader(xml))
                return (NotificationAction)new XmlSerializer(typeof(NotificationAction)).Deserialize(r);
        }
    }
}
