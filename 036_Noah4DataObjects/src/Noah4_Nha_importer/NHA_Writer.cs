using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using NoahSystemCS_SharedLib;

using CommonUtil;
using NHAStructures;

using System.Windows.Forms;
using System.Xml;

namespace Noah4_Nha_importer
{
    /// <summary>
    /// Summary description for NHA_Writer.
    /// </summary>
    public class NHA_Writer : IDisposable
    {
        /// <summary>
        /// Root section of the archive being written; public so callers can read or fill it.
        /// </summary>
        public RootSection rootsection;

        /// <summary>
        /// File stream and binary writer for the output archive; Dispose is the place they are
        /// meant to be released.
        /// </summary>
        private FileStream m_fs;
        private BinaryWriter m_wrt;

        /// <summary>
        /// Initializes a new instance of the NHA_Writer class.
        /// Really opens the source-file, regulary.
        /// </summary>
        /// <param name="filename"></param>
        public NHA_Writer(string filename)
        {
            m_fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
            m_wrt = new BinaryWriter(m_fs);
            WriteRootSection();
        }

        /// <summary>
        /// Rewrites the root section with the offsets set by now and closes the file.
        /// </summary>
        public void NHA_Finalize()
        {
            WriteRootSection();
            Dispose();
        }

        public void Dispose()
        {
            if (m_wrt != null)
            {
                m_wrt.Close();
                m_wrt = null;
            }
            if (m_fs != null)
            {
                m_fs.Dispose();
                m_fs = null;
            }
        }

        /// <summary>
        /// Appends a block (the layout NHA_Reader.ReadBlob reads) and returns the offset it starts
        /// at; a long, which leaves room for archive offsets beyond the int range.
        /// </summary>
        public long WriteBlob(byte[] data, uint type, bool compressed)
        {
            long position = m_wrt.BaseStream.Position;
            if (compressed)
            {
                int uncompressedLength = data.Length;
                data = Compression.Compress(data);
                m_wrt.Write(data.Length + sizeof(int) + sizeof(int) + sizeof(int));
                m_wrt.Write(type | 0x80000000);
                m_wrt.Write(uncompressedLength);
            }
            else
            {
                m_wrt.Write(data.Length + sizeof(int) + sizeof(int));
                m_wrt.Write(type);
            }
            m_wrt.Write(data);
            return position;
        }

        /// <summary>
        /// Gets the Noah Root Section Value
        /// </summary>
        /// <returns></returns>
        public long WriteRootSection()
        {
            m_wrt.BaseStream.Position = 0;
            return WriteBlob(RawSerialize(rootsection), (uint)NHAFileSections.ROOTSECTION, false);
        }

        /// <summary>
        /// Initializes the Nha-File for Export
        /// </summary>
        /// <param name="clients"></param>
        /// <returns></returns>
        public PatientSectionClientInfo[] InitalizeNhaFile(int clients)
        {
            WriteRootSection();
            rootsection.PatientDirectoryOffset = (int)m_wrt.BaseStream.Position;
            PatientSectionClientInfo[] clientinfos = new PatientSectionClientInfo[clients];
            WriteClientInfo(clientinfos);
            return clientinfos;
        }

        /// <summary>
        /// (Re)writes the patient directory in place and returns the offset after it; writing goes
        /// on at the end of the file. The number of entries must stay the one given to
        /// InitalizeNhaFile.
        /// </summary>
        public long WriteClientInfo(PatientSectionClientInfo[] clientinfos)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                foreach (PatientSectionClientInfo ci in clientinfos)
                {
                    byte[] data = RawSerialize(ci);
                    ms.Write(data, 0, data.Length);
                }
                m_wrt.BaseStream.Position = rootsection.PatientDirectoryOffset;
                WriteBlob(ms.ToArray(), (uint)NHAFileSections.CLIENTDIRECTORY, false);
                long end = m_wrt.BaseStream.Position;
                m_wrt.BaseStream.Position = m_wrt.BaseStream.Length;
                return end;
            }
        }

        internal static byte[] RawSerialize(object anything)
        {
            int rawSize = Marshal.SizeOf(anything);
            IntPtr buffer = Marshal.AllocHGlobal(rawSize);
            try
            {
                Marshal.StructureToPtr(anything, buffer, false);
                byte[] rawDatas = new byte[rawSize];
                Marshal.Copy(buffer, rawDatas, 0, rawSize);
                return rawDatas;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }


    /// <summary>
    /// Holds per-import state (current patient, session, action counters and ID maps), so one
    /// instance should serve one import at a time.
    /// </summary>
    public class Nha_Handler : IDisposable
    {

        /// <summary>
        /// Sorted by user initials string, mapping each to a database user ID.
        /// </summary>
        private SortedList<string, int> cachedUsers = new SortedList<string, int>();
        private int m_ActionCount;
        /// <summary>
        /// Maps action IDs to unique IDs within the archive being imported.
        /// </summary>
        private Dictionary<int, int> m_ActionID2UniqueID;
        /// <summary>
        /// Action references collected during import: the UNIQUEIDREFs of each action, keyed by its
        /// UniqueID (an action can refer to several).
        /// </summary>
        private Dictionary<int, List<int>> m_ActionRefs;
        private DateTime m_PatientCreateDate;
        private int m_PatientID;
        /// <summary>
        /// Patient ID the caller asks the import to use in place of a new one.
        /// </summary>
        private int m_ForcedPatientID;
        private NativeImportOptions m_NativeImportOptions;
        private NoahDatabaseIF m_Server;
        private int m_SessionID;
        private int m_UniqueID;
        /// <summary>
        /// Fixed en-US culture, so number and date text is read the same way whatever the machine's
        /// regional settings are.
        /// </summary>
        System.Globalization.CultureInfo MyCultureInfo = new System.Globalization.CultureInfo("en-US");
        private string Firstname;
        private string Lastname;
        /// <summary>
        /// The patient number to give the imported patient (when set), and the one it got.
        /// </summary>
        private string PatientNo;

        /// <summary>
        /// The CLIENT attributes (Noah 3 field names) and the patient fields they go to.
        /// </summary>
        private static readonly string[,] ClientFields =
        {
            { "ClientNo", "PatientNo" }, { "FirstName", "FirstName" }, { "LastName", "LastName" }, { "MiddleName", "MiddleName" },
            { "Salutation", "Salutation" }, { "Title", "Title" }, { "Address1", "Address1" }, { "Address2", "Address2" },
            { "Address3", "Address3" }, { "State", "Province" }, { "Zip", "Zip" }, { "City", "City" }, { "PhoneHome", "HomePhone" },
            { "PhoneWork", "WorkPhone" }, { "SSNumber", "SSNumber" }, { "EMail", "EMail" },
            { "Alpha1", NoahDatabaseCe.cszAlpha1ColName }, { "Alpha3", NoahDatabaseCe.cszAlpha3ColName }, { "Alpha5", NoahDatabaseCe.cszAlpha5ColName },
            { "Alpha6", NoahDatabaseCe.cszAlpha6ColName }, { "Alpha8", NoahDatabaseCe.cszAlpha8ColName }
        };

        public Nha_Handler() { }

        /// <summary>
        /// A handler that imports into the given database.
        /// </summary>
        public Nha_Handler(NoahDatabaseIF server)
        {
            m_Server = server;
        }

        /// <summary>
        /// Takes untyped Array arguments, so element types are not checked at compile time.
        /// </summary>
        public static Array Concat(Array first, Array second)
        {
            Array result = Array.CreateInstance(first.GetType().GetElementType(), first.Length + second.Length);
            Array.Copy(first, result, first.Length);
            Array.Copy(second, 0, result, first.Length, second.Length);
            return result;
        }

        private static string getText(System.Xml.XmlNode objNode)
        {
            return objNode.Value;
        }

        /// <summary>
        /// The overloads without MaxLength or bAllownull all lead to this fuller form.
        /// </summary>
        private static string getAttributeData(System.Xml.XmlNode objNode, string AttributeName, bool bAllownull, int MaxLength)
        {
            XmlNode namedItem = objNode.Attributes == null ? null : objNode.Attributes.GetNamedItem(AttributeName);
            if (namedItem != null)
            {
                string name = getText(namedItem);
                if (MaxLength != 0 && name != null && name.Length > MaxLength)
                    return name.Substring(0, MaxLength);
                return name;
            }
            return bAllownull ? null : "";
        }

        private static string getAttributeData(System.Xml.XmlNode objNode, string AttributeName, int MaxLength)
        {
            return getAttributeData(objNode, AttributeName, true, MaxLength);
        }

        private static string getAttributeData(System.Xml.XmlNode objNode, string AttributeName, bool bAllownull)
        {
            return getAttributeData(objNode, AttributeName, bAllownull, 0);
        }

        private static string getAttributeData(System.Xml.XmlNode objNode, string AttributeName)
        {
            return getAttributeData(objNode, AttributeName, true, 0);
        }
        /// <summary>
        /// A missing element gives "", never null.
        /// </summary>
        private static string getElementData(System.Xml.XmlNode objNode, string ElementName)
        {
            XmlNode s = objNode.SelectSingleNode(ElementName);
            return s != null ? s.InnerText : "";
        }

        /// <summary>
        /// Reads the date in one of the NHA formats (en-US first, then the machine's culture); a
        /// missing or unreadable date, and the Noah 3 null date 1899-12-30, give DateTime.MinValue.
        /// </summary>
        private DateTime getDate(System.Xml.XmlNode objNode, string token)
        {
            string value = getAttributeData(objNode, token);
            if (value == null)
                return DateTime.MinValue;
            value = value.Trim(' ', '\n', '\r');
            string[] formats = { "yyyyMMddTHH:mm:ss", "yyyyMMdd", "dd.MM.yy", "yyyyMMddTHH:mm:ss:fff", "yyyy-MM-ddTHH:mm:ss",
                "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss:fff", "yyyy-MM-ddTHH.mm.ss" };
            DateTime stdt;
            if (!DateTime.TryParseExact(value, formats, MyCultureInfo, System.Globalization.DateTimeStyles.None, out stdt)
                && !DateTime.TryParseExact(value, formats, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out stdt))
                return DateTime.MinValue;
            if (stdt.Year == 1899 && stdt.Month == 12 && stdt.Day == 30)
                return DateTime.MinValue;
            return stdt;
        }

        /// <summary>
        /// The def argument is the fallback when the token is absent or blank; true/false/t/f in
        /// any case, else a number (0 is false).
        /// </summary>
        private static bool getBoolean(System.Xml.XmlNode objNode, string token, bool def)
        {
            string sbool = getAttributeData(objNode, token);
            if (sbool == null)
                return def;
            sbool = sbool.Trim(' ', '\n', '\r');
            switch (sbool.ToLower())
            {
                case "false":
                case "f":
                    return false;
                case "true":
                case "t":
                    return true;
                default:
                    return sbool.Length > 0 ? short.Parse(sbool) != 0 : def;
            }
        }

        private static short getShort(System.Xml.XmlNode objNode, string token, short def)
        {
            string sint = getAttributeData(objNode, token);
            if (sint == null || sint.Trim(' ', '\n', '\r').Length == 0)
                return def;
            return short.Parse(sint.Trim(' ', '\n', '\r'));
        }

        private static int getInt(System.Xml.XmlNode objNode, string token, int def)
        {
            string sint = getAttributeData(objNode, token);
            if (sint == null || sint.Trim(' ', '\n', '\r').Length == 0)
                return def;
            return int.Parse(sint.Trim(' ', '\n', '\r'));
        }

        /// <summary>
        /// The database ID of the user whose initials the UserID attribute holds; a user the
        /// database lacks is added. No initials give 0.
        /// </summary>
        private int getUserID(System.Xml.XmlNode objNode)
        {
            string initials = getAttributeData(objNode, "UserID");
            if (initials == null || initials.Trim(' ', '\n', '\r').Length == 0)
                return 0;
            initials = initials.Trim(' ', '\n', '\r');
            int id;
            if (!cachedUsers.TryGetValue(initials, out id))
            {
                id = m_Server.HasUser(initials) ? m_Server.GetUserFromUserInitials(initials) : m_Server.PutUser(initials);
                cachedUsers.Add(initials, id);
            }
            return id;
        }

        /// <summary>
        /// DataTypeCode is required: a missing or non-numeric value throws.
        /// </summary>
        private static int getDataTypeCode(System.Xml.XmlNode objNode)
        {
            return short.Parse(getAttributeData(objNode, "DataTypeCode").Trim(' ', '\n', '\r'));
        }

        /// <summary>
        /// The element's text as hex, two characters a byte; a missing element gives an empty array.
        /// </summary>
        private static byte[] getElementBlob(System.Xml.XmlNode objNode, string token)
        {
            string data = getElementData(objNode, token).Trim(' ', '\n', '\r');
            byte[] b = new byte[data.Length / 2];
            for (int i = 0; i < b.Length; i++)
                b[i] = byte.Parse(data.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            return b;
        }

        private int LookUpActionID(int UniqueID)
        {
            int id;
            return m_ActionID2UniqueID.TryGetValue(UniqueID, out id) ? id : 0;
        }
        /// <summary>
        /// Runs when all actions of the document are in: the references go from the file's
        /// UniqueIDs to the new action IDs; references to actions not imported are dropped.
        /// </summary>
        private void UpdateActionRefs()
        {
            foreach (KeyValuePair<int, List<int>> refs in m_ActionRefs)
            {
                int actionID = LookUpActionID(refs.Key);
                if (actionID <= 0)
                    continue;
                List<int> known = m_Server.GetActionReferences(actionID);
                foreach (int uid in refs.Value)
                {
                    int refID = LookUpActionID(uid);
                    if (refID > 0 && !known.Contains(refID))
                    {
                        m_Server.PutActionReference(actionID, refID);
                        known.Add(refID);
                    }
                }
            }
        }
        private void importActionRefs(System.Xml.XmlNode objNode, int UniqueID)
        {
            foreach (XmlNode uid in objNode.SelectNodes("UNIQUEIDREF"))
            {
                string s1 = uid.InnerText.Trim(' ', '\t', '\n', '\r');
                if (s1.Length == 0)
                    continue;
                if (!m_ActionRefs.ContainsKey(UniqueID))
                    m_ActionRefs.Add(UniqueID, new List<int>());
                int tid = int.Parse(s1);
                if (!m_ActionRefs[UniqueID].Contains(tid))
                    m_ActionRefs[UniqueID].Add(tid);
            }
        }
        /// <summary>
        /// Adds one ACTION to the current session. On a merge, an action the session already has
        /// (same user, data type and create date) is kept and not added again.
        /// </summary>
        private void importAction(System.Xml.XmlNode objNode, DateTime defaultcreatedate)
        {
            Noah4Action action = new Noah4Action();
            action.SessionID = m_SessionID;
            action.CreateDate = getDate(objNode, "CreateDate");
            if (action.CreateDate == DateTime.MinValue)
                action.CreateDate = defaultcreatedate;
            action.LastModifiedDate = getDate(objNode, "LastModifiedDate");
            if (action.LastModifiedDate == DateTime.MinValue)
                action.LastModifiedDate = action.CreateDate;
            action.ActionGroup = getDate(objNode, "ActionGroup");
            action.ModuleID = getInt(objNode, "ModuleID", 0);
            action.DataFmtCodePriv = getShort(objNode, "DataFmtCodePriv", 0);
            action.DataFmtCodeStd = getShort(objNode, "DataFmtCodeStd", 0);
            action.DataTypeCode = (short)getDataTypeCode(objNode);
            action.DevTypeCode = getShort(objNode, "DevTypeCode", 0);
            action.Description = getAttributeData(objNode, "Description", false, 64);
            action.Removed = getBoolean(objNode, "Removed", false);
            action.Hidden = getBoolean(objNode, "Hidden", false);
            action.IsArchived = getBoolean(objNode, "IsArchived", false);
            action.UserID = getUserID(objNode);
            action.PublicData = getElementBlob(objNode, "PublicData");
            action.PrivateData = getElementBlob(objNode, "PrivateData");

            int existing = 0;
            if (m_NativeImportOptions == NativeImportOptions.Merge)
                existing = m_Server.GetActionIdForImportMerge(m_SessionID, action.UserID, action.DataTypeCode, action.CreateDate);
            if (existing > 0)
                action.ID = existing;
            else
                m_Server.PutAction(ref action);

            string UniqueID = getElementData(objNode, "UNIQUEID").Trim();
            if (UniqueID.Length != 0)
            {
                m_UniqueID = int.Parse(UniqueID);
                m_ActionID2UniqueID[m_UniqueID] = action.ID;
                importActionRefs(objNode, m_UniqueID);
            }
            m_ActionCount++;
        }
        private void importActions(System.Xml.XmlNode objNode, DateTime defaultcreatedate)
        {
            foreach (XmlNode action in objNode.SelectNodes("ACTION"))
                importAction(action, defaultcreatedate);
        }
        /// <summary>
        /// The session's day (else the patient's create date) finds or makes the session.
        /// </summary>
        private void importSession(System.Xml.XmlNode objNode)
        {
            DateTime createdate = getDate(objNode, "CreateDate");
            if (createdate == DateTime.MinValue)
                createdate = m_PatientCreateDate;
            m_SessionID = 0;
            m_Server.GetOrPutSession(ref m_SessionID, m_PatientID, createdate);
            importActions(objNode, createdate);
        }
        private void importSessions(System.Xml.XmlNode objNode)
        {
            foreach (XmlNode session in objNode.SelectNodes("SESSION"))
                importSession(session);
        }
 
        /// <summary>
        /// Imports one CLIENT. With a forced patient ID: New makes the patient with that ID, Replace
        /// deletes that patient first, Merge adds the sessions to it, Skip imports nothing.
        /// </summary>
        private void ImportPatient(System.Xml.XmlNode objNode, int defCountryCode, int defLanguageCode)
        {
            if (m_NativeImportOptions == NativeImportOptions.Skip)
                return;
            m_ActionCount = 0;
            NhaNoah4Patient p = new NhaNoah4Patient();
            ImportPatient2Patient(objNode, p, defCountryCode, defLanguageCode);
            p.UserID = getUserID(objNode);
            m_PatientCreateDate = p.CreateDate;
            if (m_NativeImportOptions == NativeImportOptions.Merge && m_ForcedPatientID != 0)
            {
                m_PatientID = m_ForcedPatientID;
            }
            else
            {
                if (m_NativeImportOptions == NativeImportOptions.Replace && m_ForcedPatientID != 0)
                    m_Server.DeletePatient(m_ForcedPatientID);
                p.ID = m_ForcedPatientID;
                p.PatientGUID = Guid.NewGuid();
                if (!string.IsNullOrEmpty(PatientNo))
                    p.PatientNo = PatientNo;
                m_Server.PutPatient(p);
                m_PatientID = p.ID;
            }
            Firstname = p.FirstName;
            Lastname = p.LastName;
            PatientNo = p.PatientNo;

            XmlNode sessions = objNode.SelectSingleNode("SESSIONS");
            if (sessions != null)
                importSessions(sessions);
        }

        /// <summary>
        /// Fills the patient from a CLIENT's attributes; nothing is written to the database.
        /// </summary>
        private void ImportPatient2Patient(System.Xml.XmlNode objNode, Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
            NhaNoah4Patient p = patient as NhaNoah4Patient;
            for (int i = 0; i < ClientFields.GetLength(0); i++)
            {
                string value = getAttributeData(objNode, ClientFields[i, 0], false);
                if (p != null)
                    typeof(NhaNoah4Patient).GetProperty(ClientFields[i, 1]).SetValue(p, value, null);
                else
                    typeof(Noah4Patient).GetField(ClientFields[i, 1]).SetValue(patient, value);
            }
            patient.Gender = getShort(objNode, "Sex", -1);
            patient.BirthDate = getDate(objNode, "BirthDate");
            patient.CreateDate = getDate(objNode, "CreateDate");
            if (patient.CreateDate == DateTime.MinValue)
                patient.CreateDate = DateTime.Now;
            patient.LastModifiedDate = patient.CreateDate;
            patient.ActivePatient = 1;
        }

 
        private void ImportPatients(System.Xml.XmlNode objNode, int defCountryCode, int defLanguageCode)
        {
            foreach (XmlNode client in objNode.SelectNodes("CLIENT"))
                ImportPatient(client, defCountryCode, defLanguageCode);
        }

        private void ImportPatients2Patient(System.Xml.XmlNode objNode, Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
            foreach (XmlNode client in objNode.SelectNodes("CLIENT"))
                ImportPatient2Patient(client, patient, defCountryCode, defLanguageCode);
        }

        /// <summary>
        ///Main Import logic: import from Nativ-Xml-Format to Noah-Database.
        /// Uses forcedPatient to force Patient-ID for Patient-Create-Session. 
        /// Usedd for single-patient import on new database.
        /// </summary>
        /// <param name="xmldomdoc"></param>
        private void ImportDocument(System.Xml.XmlNode xmldomdoc, int defCountryCode, int defLanguageCode)
        {
            XmlNode clients = xmldomdoc.SelectSingleNode("CLIENTS");
            if (clients == null)
                return;
            m_ActionRefs = new Dictionary<int, List<int>>();
            m_ActionID2UniqueID = new Dictionary<int, int>();
            ImportPatients(clients, defCountryCode, defLanguageCode);
            UpdateActionRefs();
        }

        private void ImportDocument2Patient(System.Xml.XmlNode xmldomdoc, Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
            XmlNode clients = xmldomdoc.SelectSingleNode("CLIENTS");
            if (clients != null)
                ImportPatients2Patient(clients, patient, defCountryCode, defLanguageCode);
        }

        /// <summary>
        /// The XML as bytes (the encoding read from the document) or as a string (characters XML
        /// does not allow are dropped).
        /// </summary>
        private static XmlDocument LoadDocument(object xmldata)
        {
            XmlDocument doc = new XmlDocument();
            if (xmldata is byte[])
                doc.Load(new System.IO.MemoryStream((byte[])xmldata));
            else if (xmldata is string)
                doc.LoadXml(RemoveUnknownCharsFromString((string)xmldata));
            else
                throw new System.IO.InvalidDataException(string.Format("Unexpected datatype {0}", xmldata == null ? "null" : xmldata.GetType().ToString()));
            return doc;
        }


        /// <summary>
        /// Imports a Patient from XML.
        /// </summary>
        /// <param name="xmldata"></param>
        /// <param name="Options"></param>
        /// <param name="ForcedPatientID"></param>
        public void ImportXml(object xmldata, NativeImportOptions Options, int ForcedPatientID, int defCountryCode, int defLanguageCode)
        {
            m_NativeImportOptions = Options;
            m_ForcedPatientID = ForcedPatientID;
            ImportDocument(LoadDocument(xmldata), defCountryCode, defLanguageCode);
        }

        /// <summary>
        /// Get Patient-Details
        /// </summary>
        /// <param name="xmldata"></param>
        public void GetPatientInfoFromXML(byte[] xmldata, out Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
            patient = new NhaNoah4Patient();
            ImportDocument2Patient(LoadDocument(xmldata), patient, defCountryCode, defLanguageCode);
        }

        /// <summary>
        /// Get User-List from XML 
        /// </summary>
        /// <param name="xmldata"></param>
        public void GetUserListFromXML(ref object xmldata, out string[] Users)
        {
            List<string> users = new List<string>();
            foreach (XmlNode user in LoadDocument(xmldata).SelectNodes("Users/UserID"))
                users.Add(user.InnerText.Trim());
            Users = users.ToArray();
        }


        /// <summary>
        /// Out values are all assigned, so callers always get them back: null strings and a zero
        /// action count as shown.
        /// </summary>
        public void ImportXmlFromSafeArray(byte[] xmldata,NativeImportOptions Options,
                       int ForcedPatientID, string PatientNo, out string imported_firstname,out string imported_lastname,out string imported_clientno, out int imported_actioncount, int defCountryCode, int defLanguageCode)
        {
            Firstname = null;
            Lastname = null;
            this.PatientNo = PatientNo;
            m_ActionCount = 0;
            ImportXml(xmldata, Options, ForcedPatientID, defCountryCode, defLanguageCode);
            imported_firstname = Firstname;
            imported_lastname = Lastname;
            imported_clientno = this.PatientNo;
            imported_actioncount = m_ActionCount;
        }

        /// <summary>
        /// Get PatientInfo From XML from Safearray
        /// Called fromt the Xml-Server
        /// </summary>
        /// <param name="xmldata"></param>
        public void GetPatientInfoFromXMLFromSafeArray(byte[] xmldata, out Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
            GetPatientInfoFromXML(xmldata, out patient, defCountryCode, defLanguageCode);
        }

        public void GetUserListFromXMLFromSafeArray(byte[] xmldata, out string[] Users)
        {
            object o = xmldata;
            GetUserListFromXML(ref o, out Users);
        }

        /// <summary>
        /// Drops the characters outside the XML 1.0 Char set.
        /// </summary>
        private static string RemoveUnknownCharsFromString(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == 0x9 || c == 0xA || c == 0xD || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD))
                    sb.Append(c);
            }
            return sb.ToString();
        }

  
        public void Dispose()
        {
            cachedUsers.Clear();
        }
    }

}
