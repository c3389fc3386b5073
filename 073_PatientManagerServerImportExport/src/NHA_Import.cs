/*
 * Reads an NHA archive through BlobReaderBase and writes its patients, sessions, actions and users
 * to the database through BusinessAPI commands. The constructor reads the root section at blob
 * offset 0. That section gives the offsets of the patient directory and the user section.
 * GetNoah4PatientDirectory turns each fixed-size directory record into a Noah4PatientDirectory by
 * parsing that client's XML blob. ImportPatient later reloads the blob at the stored offset and
 * imports the CLIENT, SESSION and ACTION elements. After all patients in one XML document are
 * written, action cross-references are rewritten to the new database action IDs. The user cache,
 * the action maps, the per-session snapshot and the static SourceEncoding are state shared between
 * these steps, so one instance is used for one file and then disposed.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using NoahSystemCS_SharedLib;
using NoahDataObjects;
using Privevex.Noah.BusinessAPI;


namespace PatientManagerServer.ImportExport
{
    /// <summary>
    /// Expected order of use: construct with a file, read the directory, optionally import the user
    /// section, call ImportPatient for each chosen entry, call NHA_ImportFinalize, then Dispose,
    /// which releases the reader that every blob read needs.
    /// </summary>
    public class NHA_Import : IDisposable
    {
        /// <summary>
        /// Fixed en-US culture that getDate tries first, so parsing does not depend on the server's
        /// regional settings.
        /// </summary>
        static readonly System.Globalization.CultureInfo MyCultureInfo = new System.Globalization.CultureInfo("en-US");
        /// <summary>
        /// Attribute names read from each CLIENT element; each name is passed to PutField as the
        /// source name that the client field map translates to a Noah4Patient property.
        /// </summary>
        static readonly string[] N3ClientFields =
            {"ClientNo","FirstName","LastName","MiddleName","Salutation","Title","Address1","Address2",
             "Address3","State","Zip","City","PhoneHome","PhoneWork","PhoneFax","SSNumber","ClientGroup",
             "EMail","Alpha1","Alpha2","Alpha3","Alpha4","Alpha5","Alpha6","Alpha7","Alpha8","Alpha9","Alpha10",
             "Alpha11","Alpha12","Alpha13","Alpha14","Alpha15"};

        /// <summary>
        /// Callback used by GetNoah4PatientDirectory to report how many directory entries have been
        /// built so far against the total record count.
        /// </summary>
        public delegate void Progress(int current, int total);

        /// <summary>
        /// Country-specific tables of source-to-destination field names; PutField looks up a table
        /// by country code and falls back to table 0.
        /// </summary>
        readonly ClientFields clientfieldmap = new ClientFields();

        /// <summary>
        /// Set by the constructor and cleared by Dispose; every ReadBlob call goes through it.
        /// </summary>
        BlobReaderBase reader = null;
        /// <summary>
        /// When true, the database ID formatted to seven digits becomes the patient number, and a
        /// forced patient number is ignored.
        /// </summary>
        bool bUseAutoNumbering = false;

        /// <summary>
        /// Static, so the XML declaration encoding seen by the most recent load is shared by every
        /// instance; LoadDocument, ImportXml and GetUserListFromXML reset it to empty before
        /// setting it.
        /// </summary>
        static string SourceEncoding = "";

        /// <summary>
        /// Incremented once for each directory record that GetNoah4PatientDirectory could not turn
        /// into an entry.
        /// </summary>
        public int importerrors = 0;

        /// <summary>
        /// Filled by the constructor from the blob at offset 0; supplies PatientDirectoryOffset and
        /// UserOffset.
        /// </summary>
        RootSection rootsection = new RootSection();
        private class CachedUsers
        {
            internal int UserID;
            internal Guid UserGUID;
        }
        /// <summary>
        /// Keyed by trimmed user initials; only successful lookups are cached, so initials that
        /// fall back to the default user are queried again on every action.
        /// </summary>
        readonly SortedList<string, CachedUsers> cachedUsers = new SortedList<string, CachedUsers>();

        /// <summary>
        /// Reset per patient and incremented per imported action.
        /// </summary>
        int m_ActionCount;
        /// <summary>
        /// Keyed by the UNIQUEID from the file; the value is the ID the database gave that action
        /// (0 when the put returned nothing).
        /// </summary>
        Dictionary<int, int> m_ActionID2UniqueID;
        /// <summary>
        /// Keyed by the UNIQUEID of the action that holds UNIQUEIDREF elements; the list holds the
        /// referenced UNIQUEIDs, without duplicates.
        /// </summary>
        Dictionary<int, List<int>> m_ActionRefs;
        /// <summary>
        /// Create date of the CLIENT being imported; used as the last fallback for a session
        /// without its own date.
        /// </summary>
        DateTime m_PatientCreateDate;
        /// <summary>
        /// Zero means no existing patient is targeted; otherwise it is the database ID to fetch,
        /// merge into or replace.
        /// </summary>
        int m_ForcedPatientID = 0;
        /// <summary>
        /// Record count set by GetPatientInfo and reported as the total to the progress callback.
        /// </summary>
        int NumberOfClients;

        /// <summary>
        /// Chosen per patient by ImportXml; ImportPatient uses Merge to skip patient fields and
        /// Replace to delete the forced patient first.
        /// </summary>
        NativeImportOptions m_NativeImportOptions;

        readonly private BusinessAPI _businessserver = null;
        /// <summary>
        /// Actions already stored for the session being imported; importActions fills it before the
        /// ACTION loop and clears it afterwards.
        /// </summary>
        private Noah4Action[] SnapshootOfActionsForSession = null;

        /// <summary>
        /// Opens the file and deserializes the root section from the blob at offset 0. Any failure,
        /// including a missing root blob, is logged and turned into an ArgumentException carrying
        /// the resource key. Before the rethrow the reader is disposed, so no instance with an open
        /// file escapes a failed constructor.
        /// </summary>
        public NHA_Import(string filename, BusinessAPI _businessserver,  bool bUseAutoNumbering)
        {
            try
            {
                importerrors = 0;
                this._businessserver = _businessserver;
                this.bUseAutoNumbering = bUseAutoNumbering;

                reader = new BlobReaderBase(filename);

                byte[] data = reader.ReadBlob(0, null);
                if (data == null)
                {
                    // This exception is caught by the handler below and replaced by a new one with
                    // the same message after logging.
                    throw new ArgumentException("ErrorMessagesRes:tbInvalidImportFile");
                }
                rootsection = (RootSection)Nha_utils.RawDeserialize(data, rootsection.GetType());
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("Error importing Nha file {0}", e);
                Dispose();
                throw new ArgumentException("ErrorMessagesRes:tbInvalidImportFile");
            }
        }

        /// <summary>
        /// Single gateway for every database command. The command is handed by reference to
        /// HandleNoahDataWrapper, and whatever that call leaves in the variable is returned as the
        /// reply. Without a business server it returns null, so every caller's "as" cast yields
        /// null.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessserver != null)
            {
                var obj = cmd;
                _businessserver.HandleNoahDataWrapper(ref obj);
                return obj;
            }
            return null;
        }

        /// <summary>
        /// Fetches the full user list and returns the first user whose Initials equal the argument
        /// exactly (case-sensitive), or null if no user matches or the reply is not a user array.
        /// </summary>
        private Noah4User GetUserFromUserInitials(string s)
        {
            var cmd = new Noah4SystemCommand();
            cmd.Command = Noah4SystemCommandEnum.GetUsers;

            var allusers = DatabaseCommandHandler(cmd) as Noah4User[];

            if (allusers != null)
            {
                foreach (var u in allusers)
                {
                    if (u.Initials == s)
                    {
                        return u;
                    }
                }
            }

            return null;
        }

   
  
        /// <summary>
        /// Turns a string into bytes. A character of code 12539 starts an escape: characters up to
        /// the next ';' are read and their digits parsed as one byte, so "・65;" yields 65. Other
        /// characters above 255 give two bytes, low byte first: U+0141 gives 0x41, 0x01. All
        /// remaining characters give one byte.
        /// </summary>
        public static byte[] ConvertStringToByteArray(String s)
        {
            var res = new List<byte>();
                
            var chs = s.ToCharArray();
            int i = 0;
            while (i < chs.Length)
            {
                try
                {

                    char c = chs[i++];
                    int charint = System.Convert.ToInt32(c);
                    if (charint == 12539)                                   //this is a japanese '・'
                    {
                        string grabnumbers = "";
                        while(c != ';')
                        {
                            c = chs[i++];
                            if (char.IsDigit(c))
                                grabnumbers += c;
                        }
                        // byte.Parse throws for an empty digit string or a value above 255; the
                        // catch below logs it and that escape adds no byte.
                        byte number = byte.Parse(  grabnumbers, System.Globalization.NumberStyles.Integer);
                        res.Add(number);
                    }
                    else if (charint > 255)
                    {
                        res.Add(System.Convert.ToByte(charint & 0x00ff));
                        res.Add(System.Convert.ToByte((charint & 0xff00) >> 8));
                    }
                    else
                    {
                        res.Add(System.Convert.ToByte(c));
                    }
                }
                catch (Exception e2)
                {
                    // Errors are logged per character and the loop continues; running past the end
                    // inside an escape throws, and i is already beyond the length, so the loop
                    // then ends.
                    log4net.l.log.Error(e2);
                }
            }
            return res.ToArray();

        }

#region  XML Parse Helpers

        static string ConvertString(string src)
        {
            try
            {
                return src;

            }
            catch(Exception e)
            {
                log4net.l.log.Error(e);
            }
            return src;
        }

        /// <summary>
        /// Returns the node's Value through ConvertString, which hands it back unchanged.
        /// </summary>
        static string getText(XmlNode objNode)
        {
            return ConvertString(objNode.Value);
        }

        /// <summary>
        /// Returns the attribute's text, cut to MaxLength characters when MaxLength is non-zero: a
        /// 70-character Description with MaxLength 64 keeps the first 64. When the attribute or the
        /// attribute map is missing, it returns null if bAllownull is true and "" otherwise.
        /// </summary>
        static string getAttributeData(XmlNode objNode, string AttributeName, bool bAllownull = true, int MaxLength = 0)
        {
            XmlNamedNodeMap attr = objNode.Attributes;
            if (attr != null)
            {
                XmlNode namedItem = attr.GetNamedItem(AttributeName);
                if (namedItem != null)
                {
                    string name = getText(namedItem);
                    if (MaxLength != 0 && !string.IsNullOrEmpty(name) && name.Length > MaxLength)
                    {
                        return (name.Substring(0, MaxLength));
                    }
                    return (name);
                }
            }
            if (!bAllownull)
                return ("");
            return (null);
        }
        static string getAttributeData(XmlNode objNode, string AttributeName, int MaxLength)
        {
            return getAttributeData(objNode, AttributeName, true, MaxLength);
        }

        static string getAttributeData(XmlNode objNode, string AttributeName, bool bAllownull)   
        {
            return getAttributeData(objNode, AttributeName, bAllownull, 0);
        }

        /// <summary>
        /// Returns the InnerText of the first child matching ElementName, which joins the text of
        /// all its descendants; returns "" when no node matches, never null.
        /// </summary>
        static string getElementData(XmlNode objNode, string ElementName)
        {
            XmlNode s;
            if((s = objNode.SelectSingleNode(ElementName)) != null)
                return(s.InnerText);
            return("");
        }

        /// <summary>
        /// Reads a date from the attribute token, or from the node itself when the node is an
        /// attribute. The trimmed text is tried against eight fixed formats in en-US, then the
        /// current culture, then the invariant culture: "20110801T09:50:00" parses as 1 Aug 2011
        /// 09:50:00. A missing attribute or unparsable text gives DateTime.MinValue, which callers
        /// use to mean no date.
        /// </summary>
        static DateTime getDate(XmlNode objNode, string token, bool bDateOnly = false)
        {
            string value2test = "Empty";
            DateTime stdt = DateTime.MinValue;
            try
            {
                value2test = objNode.NodeType == XmlNodeType.Attribute ? objNode.Value : getAttributeData(objNode, token, true, 0);
                if (value2test != null)
                {
                    char[] trimchars = { ' ', '\n', '\r' };
                    value2test = value2test.Trim(trimchars);
                    var formats = new []{"yyyyMMddTHH:mm:ss","yyyyMMdd","dd.MM.yy", "yyyyMMddTHH:mm:ss:fff", "yyyy-MM-ddTHH:mm:ss",
                        "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss:fff", "yyyy-MM-ddTHH.mm.ss"};

                    if (!DateTime.TryParseExact(value2test, formats, MyCultureInfo, System.Globalization.DateTimeStyles.None, out stdt))
                    {
                        if (!DateTime.TryParseExact(value2test, formats, System.Globalization.CultureInfo.CurrentCulture,
                            System.Globalization.DateTimeStyles.None, out stdt))
                        {
                            // ParseExact throws when no format matches; the catch logs the text,
                            // and stdt still holds MinValue because the failed TryParseExact calls
                            // set it.
                            stdt = DateTime.ParseExact(value2test, formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
                        }
                    }
                    //reverse date-patch
                    if(stdt.Year == 1899 && stdt.Month == 12 && stdt.Day == 30)
                    {
                        // 30 Dec 1899 (the OLE Automation zero date), at any time of day, becomes
                        // MinValue, so importAction and importSession treat it as missing and use
                        // their fallbacks.
                        stdt = DateTime.MinValue;
                    }
                    if(bDateOnly)
                    {
                        // With bDateOnly set, the time is dropped: 20110801T09:50:00 becomes 1 Aug
                        // 2011 00:00.
                        stdt = stdt.Date;
                    }
                }
            }
            catch(Exception e)
            {
                log4net.l.log.DebugFormat("NHA_Import.getDate: {0}", value2test);
                log4net.l.log.ErrorFormat("NHA_Import.getDate: {0}", e);
            }
            return(stdt);
        }

        /// <summary>
        /// Returns def when the attribute is missing or blank. "true"/"t" and "false"/"f" are
        /// accepted in any case. Any other text must parse as a short, where 0 is false and
        /// everything else is true: "1" gives true, "-2" gives true, and "yes" throws.
        /// </summary>
        static bool getBoolean(XmlNode objNode, string token, bool def)
        {
            string sbool = "";
            bool ibool = def;

            try
            {
                sbool = getAttributeData(objNode, token, true, 0);
                if (sbool != null)
                {
                    char[] trimchars = { ' ', '\n', '\r' };
                    sbool = sbool.Trim(trimchars);

                    switch (sbool.ToLower())
                    {
                        case "false":
                        case "f":
                            ibool = false;
                            break;
                        case "t":
                        case "true":
                            ibool = true;
                            break;
                        default:
                            if (sbool.Length > 0)
                            {
                                ibool = (0 == short.Parse(sbool) ? false : true);
                            }
                            break;
                    }
                }
            }
            catch
            {
                // Parse errors are logged with the offending text and rethrown, so a bad flag
                // aborts the import of the current patient.
                log4net.l.log.DebugFormat("Import exception in getBoolean() Element {0} had value {1}", token, sbool);
                throw;
            }
            return (ibool);
        }

        /// <summary>
        /// Returns def when the attribute is missing or blank; otherwise the trimmed text must
        /// parse as a short, and a bad or out-of-range value is logged and rethrown.
        /// </summary>
        static short getShort(XmlNode objNode, string token, short def)
        {
            string sint = "Empty";
            short ishort = def;
            try
            {
                sint = getAttributeData(objNode, token, true, 0);
                if (sint != null)
                {

                    char[] trimchars = { ' ', '\n', '\r' };
                    sint = sint.Trim(trimchars);

                    if (sint.Length > 0)
                    {
                        ishort = short.Parse(sint);
                    }
                }
            }
            catch
            {
                log4net.l.log.DebugFormat("Import exception in getShort() Element {0} had value {1}", token, sint);
                throw;
            }

            return (ishort);
        }

        /// <summary>
        /// Same contract as getShort for a 32-bit value: missing or blank gives def, and invalid
        /// text is logged and rethrown.
        /// </summary>
        static int getInt(XmlNode objNode, string token, int def)
        {
            string sint = "Empty";
            int iint = def;
            try
            {
                sint = getAttributeData(objNode, token, true, 0);
                if (sint != null)
                {

                    char[] trimchars = { ' ', '\n', '\r' };
                    sint = sint.Trim(trimchars);

                    if (sint.Length > 0)
                    {
                        iint = int.Parse(sint);
                    }
                }
            }
            catch
            {
                log4net.l.log.DebugFormat("Import exception in getInt() Element {0} had value {1}", token, sint);
                throw;
            }
            return (iint);
        }

        /// <summary>
        /// Resolves the initials in the UserID attribute to a database user ID and GUID. A cache
        /// hit returns at once. On a miss the user list is queried and a match is cached. If there
        /// is no attribute, no match or a lookup error, the fixed fallback initials are tried. Both
        /// outputs stay 0 and Guid.Empty when nothing is found, apart from the catch that sets ID
        /// 8.
        /// </summary>
        void getUserIdAndUserGUID(XmlNode objNode, out int UserID, out Guid UserGuid)
        {
            Noah4User s = null;
            UserID = 0;
            UserGuid = Guid.Empty;

            string initials = getAttributeData(objNode, "UserID", true, 0);    /* user */
            if(initials != null)
            {
                char[] trimchars = { ' ', '\n', '\r' };
                initials = initials.Trim(trimchars);
                try
                {
                    if (cachedUsers.ContainsKey(initials))
                    {
                        UserID = cachedUsers[initials].UserID;
                        UserGuid = cachedUsers[initials].UserGUID;
                        return;
                    }
                    else
                    {
                        s = GetUserFromUserInitials(initials);
                        if (s != null)
                        {
                            UserID = s.ID;
                            UserGuid = s.UserGUID;
                            cachedUsers.Add(initials, new CachedUsers() { UserID = s.ID, UserGUID = s.UserGUID });
                        }
                    }
                }
                catch
                {
                    //do nothing, default s to adm below
                }
            }
            // s is still null here on a cache miss without a match, on a lookup exception, or when
            // the attribute is absent; a cache hit never gets here because of the early return.
            if (s == null)
            {
                try
                {
                    s = GetUserFromUserInitials("ABC");
                    if (s == null)
                    {
                        s = GetUserFromUserInitials("ABC");
                    }
                    if (s != null)
                    {
                        UserID = s.ID;
                        UserGuid = s.UserGUID;
                    }
                    else
                    {
                        log4net.l.log.ErrorFormat("NHA_Import.getUserIdAndUserGUID: Serious error cannot find any uset that match " + initials + ", ABC or adm");
                    }
                }
                catch
                {
                    UserID = 8;	//8 is ADM
                }
            }
        }
        /// <summary>
        /// Returns only the user ID part of getUserIdAndUserGUID, including its fallbacks.
        /// </summary>
        int getUserID(XmlNode objNode)
        {
            int UserId;
            Guid UserGuid;

            getUserIdAndUserGUID(objNode, out UserId, out UserGuid);
            return(UserId);
        }

        /// <summary>
        /// The DataTypeCode attribute must be present and numeric: a missing attribute gives null,
        /// so Trim throws, and text such as "x" makes short.Parse throw, which stops the import of
        /// the current patient.
        /// </summary>
        static short getDataTypeCode(XmlNode objNode)
        {
            string dtc;

            dtc = getAttributeData(objNode, "DataTypeCode", true, 0);
            char[] trimchars = { ' ', '\n', '\r' };
            dtc = dtc.Trim(trimchars);
            return(short.Parse(dtc));
        }

        /// <summary>
        /// Decodes the hex text of the named child element two characters per byte: "0A1F" gives
        /// {0x0A, 0x1F}. A missing element gives "", so the result is an empty array, not null.
        /// With an odd length the last character is ignored, and a non-hex pair throws.
        /// </summary>
        static byte[] getElementBlob(XmlNode objNode, string token)
        {
            char[] trimchars = { ' ', '\n', '\r' };
            byte[] b = null;

            string data = getElementData(objNode, token);
            if (data != null)
            {
                data = data.Trim(trimchars);
                int l = data.Length / 2;
                b = new byte[l];
                
                for(int i = 0;i < l;i++)
                {
                    b[i] = byte.Parse(data.Substring(i * 2 ,2), System.Globalization.NumberStyles.HexNumber);
                }
            }
            return (b);
        }

        /// <summary>
        /// Builds a FastView from the first node matching xpath, or returns null when there is
        /// none. Dates and Version use the usual defaults when absent. An unknown or missing Format
        /// leaves the enum at its default value because the TryParse result is not checked. The
        /// payload is the hex text of a Data child element.
        /// </summary>
        static FastView GetFastView(XmlNode objNode, string xpath)
        {
            XmlNode fv;
            if((fv = objNode.SelectSingleNode(xpath)) != null)
            {
                DateTime cd = getDate(fv, "CreateDate");
                DateTime lmd = getDate(fv, "LastModifiedDate");
                FastView.DataFormat iv;
                Enum.TryParse(getAttributeData(fv, "Format", true, 0), out iv);
                int v = getInt(fv, "Version", 0);
                byte[] b = getElementBlob(fv, "Data");
                return(new FastView() { CreateDate = cd, LastModifiedDate = lmd, Data = b, Format = iv, Version = v });
            }
            return(null);
        }

#endregion

#region ActionRefresh
        /// <summary>
        /// Maps a file UNIQUEID to the database action ID; an unknown UNIQUEID throws
        /// KeyNotFoundException, which UpdateActionRefs catches per action.
        /// </summary>
        int LookUpActionID(int UniqueID)
        {
            return(m_ActionID2UniqueID[UniqueID]);
        }

        /// <summary>
        /// Runs after all actions of a document exist, because references can point forward to
        /// actions imported later. For each referring action, the referenced UNIQUEIDs are turned
        /// into distinct database IDs. IDs of 0, which come from actions the database did not
        /// return, are skipped. The action's stored refs are then replaced.
        /// </summary>
        void UpdateActionRefs()
        {
            if(m_ActionRefs.Count == 0)
            {
                return;
            }

            foreach (var akeyvals in m_ActionRefs)
            {
                //During import actions get new ID in iCentral, so when all actions are generated we need to update the
                //referenced to the new id
                try
                {
                    int ActionId = LookUpActionID(akeyvals.Key);
                    List<int> ldistinctTargetActionID = new List<int>();

                    foreach (int s1 in akeyvals.Value)
                    {
                        int tid = LookUpActionID(s1);
                        // tid is 0 for an action whose put returned no object, so such targets are
                        // left out, and duplicates from different UNIQUEIDs that map to the same
                        // ID are dropped.
                        if (tid > 0 && !ldistinctTargetActionID.Contains(tid))
                        {
                            ldistinctTargetActionID.Add(tid);
                        }
                    }
                
                    if(ldistinctTargetActionID.Count > 0)
                    {
                        //send a remove first, due to a TCP delete does not complain if there is not references.
                        DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.PutActionRefsForAction, Data = new Noah4ActionRefs() { ActionID = ActionId, ActionRefs = new int[0], DeleteExisting = true } });
                        // This second command writes the new list after the delete above has
                        // cleared any refs stored earlier for this action.
                        DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.PutActionRefsForAction, Data = new Noah4ActionRefs() { ActionID = ActionId, ActionRefs = ldistinctTargetActionID.ToArray() } });
                    }
                }
                catch
                {
                    //do nothing, we are not that fatal if some sub elements are not importet.
                }
            }
        }

        /// <summary>
        /// Collects the UNIQUEIDREF child texts of one ACTION under that action's UNIQUEID in
        /// m_ActionRefs. Blank texts are skipped and repeated values are kept once. A non-numeric
        /// value makes int.Parse throw out of importAction.
        /// </summary>
        void importActionRefs(XmlNode objNode, int UniqueID)
        {
            var UniqueIDList = objNode.SelectNodes("UNIQUEIDREF");
            if (UniqueIDList != null)
            {
                int l = UniqueIDList.Count;
                for (int i = 0; i < l; i++)
                {
                    var uid = UniqueIDList.Item(i);
                    if (uid != null)
                    {
                        var s1 = uid.InnerText;
                        if (s1 != null)
                        {
                            s1 = s1.Trim(" \t\n\r".ToCharArray());
                            if (s1.Length > 0)
                            {
                                if (!m_ActionRefs.ContainsKey(UniqueID))
                                {
                                    m_ActionRefs.Add(UniqueID, new List<int>());
                                }
                                int tid = int.Parse(s1);
                                if (!m_ActionRefs[UniqueID].Contains(tid))
                                {
                                    m_ActionRefs[UniqueID].Add(tid);
                                }
                            }
                        }
                    }
                }

            }
        }
#endregion
        /* NOAH 2.3 Format 
         *  <ACTION Summary="?" SessionID="?" UniqueID="?" ModuleID="?">                  <- see note 1
         *      <CreateDate>20110801T09:50:00</CreateDate>
         *      <LastModifiedDate>20110801T09:50:00</LastModifiedDate>
         *      <Description>?</Description>
         *		<UserID>?</UserID>															<- see note 2
         *		<Removed>false</Removed>													<- see note 4
         *		<ActionGroup>10</ActionGroup>												<- see note 5
         *      <DataTypeCode>50</DataTypeCode>												<- see note 6 & 7
         *		<DeviceType>705</DeviceType>												<- see note 8
         *		<DataFmtStd>19</DataFmtStd>													<- see note 6, 7 & 9
         *		<DataFmtPriv>0</DataFmtPriv>												<- see note 6, 7 & 9
         *		<PublicData>
         *        
         *                      //this can also be a inline string
         *                      //<Text>This can also be inline</Text>
         *                      //this is used for Faster Brief Import performance
         *                      //<FastView Format="FlowDocHuffmanCompressed" Version="1" CreateDate="20200421T11:59:40.704Z" LastModifiedDate="20200421T11:59:40.704Z">0DDA997EA516BE79316A779E6C5D8520</FastView>
         *      
         *			<HEXFile format="?" ext="?" url="?" offset="?" length="?">
         *				hex data of 
         *				<length>
         *			</HEXFile>
         *		</PublicData>
         *		<UNIQUEIDREF>294456</UNIQUEIDREF>											<- see note 3
             *		<UNIQUEIDREF>294458</UNIQUEIDREF>  
         *      <PrivateData>
         *			<HEXFile format="?" ext="?" url="?" offset="?" length="?">
         *				hex data of 
         *				<length>
         *			</HEXFile>
         *		</PrivateData>
         *  </ACTION>
         *  
         *  note 1:	SessionID		Old noah database record id for what the acion belongs to
         *			UniqueID		Unique number for the action, hopefully unique across the whole example universe, need for ID references in Documents
         *			ModulID		    Modul ID
         *			
         *  note 2: userID          the initials the user has in the user section
         *  note 3: UNIQUEIDREF		Reverse id references to actions that have references to this action
         *  note 4: Removed			If the action is a member of the recycle bin
         *  note 5: ActionGroup		If is a member of the any screen, that can have "folders" in them. 10 = Main, 100 = editor index 0, 101 = editor index 1
         *  note 6: DataTpyeCode &		Standard data is stored in Public and priv in Priv
         *          DataFMT†
         *  note 7:	DataTpyeCode == 39	Log noders
         *          DataTpyeCode == 50  User action, format see  dataformats.h & Actions.DataOrFormActionData
         *          DataTpyeCode == 54  Forms, format see  dataformats.h & Forms.cs and Actions.DataOrFormActionData
         *  note 8: DevTypeCode:		real world device types, not used any where today devices.h
         *  note 9:	DataFmt code:		Data format types, defined in data format 


        * Noah 2.3 stores 3 type of notes	
        *      1. Standard noah data with note data. Stored as private data
                <DataTypeCode>50</DataTypeCode>

                <sbyteTextPrivData>
                <HEXFile format="ExtHuffmanCompressed" ext="ren" url="IMGDATAFILE0" offset="3242589" length="165" />
                </sbyteTextPrivData>

        *      2. my freeform plain xml notas, posible so that other systems cann import nha files quick and easy.
                <DataTypeCode>50</DataTypeCode>

                <Text>
                This is some text
                </Text>
                or 
                <Text>This is some text</Text>
        *      3. Repoter notes, the ones in the recytcle bin
                <DataTypeCode>39</DataTypeCode>

                <sbyteTextPublicData>
                <HEXFile format="ExtHuffmanCompressed" ext="ren" url="IMGDATAFILE0" offset="3352272" length="66" />
                </sbyteTextPublicData>
        */
        private void importAction(XmlNode objNode, int SessionID, DateTime defaultcreatedate)
        {
            // Builds one Noah4Action from an ACTION element. A missing CreateDate falls back to
            // the session date. The action is checked against the session snapshot, and only an
            // action with no match is sent with PutNoah4ActionNHAXImport. Either way its database
            // ID is recorded under the element's UNIQUEID for the later reference update.
            // Description is cut to 64 characters, and the user comes from the initials lookup
            // with its fallbacks.
            int UserId;
            Guid UserGuid;
            DateTime ct = getDate(objNode, "CreateDate");
            if(ct == DateTime.MinValue)
                ct = defaultcreatedate;

            Noah4Action action = new Noah4Action();
            action.SessionID = SessionID;
            action.ModuleID = getInt(objNode, "ModuleID", 0);
            ct = getDate(objNode, "ActionGroup");
            action.ActionGroup = ct;
            ct = getDate(objNode, "CreateDate");
            if(ct == DateTime.MinValue)
                ct = defaultcreatedate;
            action.CreateDate = ct;
            action.DataFmtExt = getShort(objNode, "DataFmtCodePriv", 0);
            action.DataFmtStd = getShort(objNode, "DataFmtCodeStd", 0);
            action.DataTypeCode = getDataTypeCode(objNode);
            action.Description = getAttributeData(objNode, "Description", false, 64);	//the databasered only storesd the first 64 characters
            action.DeviceType = getShort(objNode, "DevTypeCode", 0);
            ct = getDate(objNode, "LastModifiedDate");
            action.LastModifiedDate = ct;
            action.Removed = getBoolean(objNode, "Removed", false);
            action.Hidden = getBoolean(objNode, "Hidden", false);

            getUserIdAndUserGUID(objNode, out UserId, out UserGuid);
            action.UserID = UserId;
            action.UserGUID = UserGuid;
            // Both blobs are empty arrays, not null, when their element is absent, because
            // getElementBlob decodes the "" it gets for a missing element.
            action.PublicBlob = getElementBlob(objNode, "PublicData");	//full data public always here even when summary
            action.PrivateBlob = getElementBlob(objNode, "PrivateData");
            action.FastView = GetFastView(objNode, "FastView");

            //For users that have imported the same huge nha file over and over again.
            Noah4Action actionWeAllreadyHave = GetActionIfWeAllreadyHaveIt(action);
            if(actionWeAllreadyHave == null)  // if weve allreadt have this action, dont reimport
                actionWeAllreadyHave = DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.PutNoah4ActionNHAXImport, Data = action }) as Noah4Action;

            // Stays 0 when neither the snapshot nor the put returned an action; that 0 is still
            // mapped below, and UpdateActionRefs skips it as a target.
            int actionId = 0;
            if(actionWeAllreadyHave != null)
                actionId = actionWeAllreadyHave.ID;

            log4net.l.log.DebugFormat("Importing Action : {0}, {1}, {2}, {3}, {4}, {5}", actionId, SessionID, action.CreateDate, action.Description, action.ModuleID, action.ActionGroup);

            // UNIQUEID is read as a child element's text; an empty or missing value means the
            // action cannot be referenced and its UNIQUEIDREFs are not collected.
            var UniqueID = getElementData(objNode, "UNIQUEID");
            if(UniqueID.Length != 0)
            {
                int tid;
                tid = int.Parse(UniqueID);
                // Dictionary.Add throws on a UNIQUEID already seen anywhere in the same document,
                // since the maps live across all patients of one ImportDocument call.
                m_ActionID2UniqueID.Add(tid, actionId);
                importActionRefs(objNode, tid);
            }
            m_ActionCount++;
        }

        /// <summary>
        /// Returns the first stored action of the session whose module, group, create date, both
        /// data formats, type code, description, device type, modified date, Removed and Hidden
        /// flags all match. Blobs and user are not compared. Returns null when there is no snapshot
        /// or no match, which leads importAction to write a new action.
        /// </summary>
        private Noah4Action GetActionIfWeAllreadyHaveIt(Noah4Action action)
        {
            if (SnapshootOfActionsForSession != null)
            {
                foreach (var savedaction in SnapshootOfActionsForSession)
                {
                    bool bSafelyDisregardThisAction = true;
                    if (action.ModuleID != savedaction.ModuleID)
                        bSafelyDisregardThisAction = false;

                    if (action.ActionGroup != savedaction.ActionGroup)
                        bSafelyDisregardThisAction = false;

                    if (!IsSameDateTime(action.CreateDate, savedaction.CreateDate))
                        bSafelyDisregardThisAction = false;

                    if (action.DataFmtExt != savedaction.DataFmtExt)
                        bSafelyDisregardThisAction = false;

                    if (action.DataFmtStd != savedaction.DataFmtStd)
                        bSafelyDisregardThisAction = false;

                    if (action.DataTypeCode != savedaction.DataTypeCode)
                        bSafelyDisregardThisAction = false;

                    if (action.Description != savedaction.Description)
                        bSafelyDisregardThisAction = false;

                    if (action.DeviceType != savedaction.DeviceType)
                        bSafelyDisregardThisAction = false;

                    if (!IsSameDateTime(action.LastModifiedDate, savedaction.LastModifiedDate))
                        bSafelyDisregardThisAction = false;

                    if (action.Removed != savedaction.Removed)
                        bSafelyDisregardThisAction = false;

                    if (action.Hidden != savedaction.Hidden)
                        bSafelyDisregardThisAction = false;

                    if (bSafelyDisregardThisAction)
                        return savedaction;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares two timestamps down to whole seconds and ignores DateTimeKind: 09:50:00.123 and
        /// 09:50:00.900 are equal, and 09:50:00 and 09:50:01 are not.
        /// </summary>
        private static bool IsSameDateTime(DateTime a, DateTime b)
        {
            if(a.Year != b.Year)
                return false;
            if (a.Month != b.Month)
                return false;
            if (a.Day != b.Day)
                return false;
            if (a.Hour != b.Hour)
                return false;
            if (a.Minute != b.Minute)
                return false;
            if (a.Second != b.Second)
                return false;
            //We don not iomport milliseonds

            return true;
        }

        /// <summary>
        /// Takes the snapshot of actions already stored for SessionID once, before the loop, and
        /// then imports each ACTION child in document order. Actions written during this loop are
        /// not added to the snapshot, so matching sees only what the session held beforehand. The
        /// finally block clears it, so an exception does not leave a stale snapshot for the next
        /// session.
        /// </summary>
        void importActions(XmlNode objNode, int SessionID, DateTime defaultcreatedate)
        {
            SnapshootOfActionsForSession = DatabaseCommandHandler(new Noah4SystemCommand() { Command = Noah4SystemCommandEnum.GetNoah4ActionsForSession, Data = SessionID }) as Noah4Action[];

            try
            {
                var actions = objNode.SelectNodes("ACTION");
                if (actions != null)
                {
                    int l = actions.Count;
                    for (int i = 0; i < l; i++)
                    {
                        var action = actions.Item(i);
                        if (action != null)
                        {
                            importAction(action, SessionID, defaultcreatedate);
                        }
                    }
                }
            }
            finally
            {
                SnapshootOfActionsForSession = null;
            }
        }

        void importSession(XmlNode objNode, int PatientID)
        {
            DateTime createdate = getDate(objNode, "CreateDate", true);
            if (createdate == DateTime.MinValue)
            {
                var ssn = objNode.SelectSingleNode("/@CreateDate") ?? objNode.ParentNode.SelectSingleNode("//SESSION/@CreateDate"); 
                if (ssn == null)
                {
                    createdate = m_PatientCreateDate;
                }
                else
                {
                    createdate = getDate(ssn, "CreateDate", true);
                }
            }

            var s = DatabaseCommandHandler(new Noah4SystemCommand()
            {
                Command = Noah4SystemCommandEnum.GetPutNoah4Session,
                Data = new Noah4Session()
                {
                    CreateDate = createdate,
                    PatientID = PatientID
                }
            }) as Noah4Session;

            // Actions are imported only when the reply is a Noah4Session, and they use its ID, not
            // any ID from the file.
            if (s != null)
            {
                log4net.l.log.DebugFormat("Importing Session : {0}, {1}, {2}", s.ID, createdate, PatientID);
                importActions(objNode, s.ID, createdate);
            }
        }

        /// <summary>
        /// Imports each SESSION child in document order for the given patient ID.
        /// </summary>
        void importSessions(XmlNode objNode, int PatientID)
        {
            var sessions = objNode.SelectNodes("SESSION");
            if (sessions != null)
            {
                int l = sessions.Count;
                for (int i = 0; i < l; i++)
                {
                    var session = sessions.Item(i);
                    if (session != null)
                    {
                        importSession(session, PatientID);
                    }
                }
            }
        }

        /// <summary>
        /// Writes value into the Noah4Patient property named by FieldName. Both "Referral" and
        /// "Refferal" set Referral. Unknown names are ignored, so a map entry with an unhandled
        /// destination drops the value.
        /// </summary>
        void PutNoah4PatientFieldData(Noah4Patient p, string FieldName, string value)
        {
            switch(FieldName)
            {
                case "PatientNo": p.PatientNo = value; break;
                case "FirstName": p.FirstName = value; break;
                case "LastName": p.LastName = value; break;
                case "MiddleName": p.MiddleName = value; break;
                case "Address1": p.Address1 = value; break;
                case "Address2": p.Address2 = value; break;
                case "Address3": p.Address3 = value; break;
                case "Salutation": p.Salutation = value; break;
                case "Zip": p.Zip = value; break;
                case "City": p.City = value; break;
                case "Country": p.Country = value; break;
                case "CreatedBy": p.CreatedBy = value; break;
                case "Title": p.Title = value; break;
                case "Province": p.Province = value; break;
                case "HomePhone": p.HomePhone = value; break;
                case "WorkPhone": p.WorkPhone = value; break;
                case "SSNumber": p.SSNumber = value; break;
                case "EMail": p.EMail = value; break;
                case "Insurance1": p.Insurance1 = value; break;
                case "Insurance2": p.Insurance2 = value; break;
                case "Referral":
                case "Refferal": p.Referral = value; break;
                case "Physician": p.Physician = value; break;
                case "MobilePhone": p.MobilePhone = value; break;
                case "Other1": p.Other1 = value; break;
                case "Other2": p.Other2 = value; break;

            }
        }

        /// <summary>
        /// Looks up the field table for lcid, or table 0 when that country has none, and writes
        /// value to the destination of each entry whose Source equals the file field name. Several
        /// matching entries write to several properties; a name with no entry is dropped.
        /// </summary>
        void PutField(int lcid, Noah4Patient p, string nhafieldname, string value)
        {
            //fall back to default if we dont find spesific countrycode
            var fieldconvert = clientfieldmap.GetStrings(lcid) ?? clientfieldmap.GetStrings(0);
            foreach(var f in  fieldconvert)
            {
                if(f.Source == nhafieldname)
                {
                    PutNoah4PatientFieldData(p, f.Destination, value);
                }
            }
        }

        /// <summary>
        /// Writes one CLIENT element as a patient and then imports its sessions under the resulting
        /// patient ID. With a forced ID the existing patient is loaded, or a blank one is used if
        /// the fetch returns nothing. Replace deletes the forced patient first and starts from a
        /// blank one. Merge keeps the existing record's fields and only adds sessions to p.ID.
        /// </summary>
        void ImportPatient(XmlNode objNode, string ForcedPatientNo, int defCountryCode, int defLanguageCode)
        {
            Noah4Patient p;

            if(m_ForcedPatientID != 0)
            {
                p = DatabaseCommandHandler(new Noah4SystemCommand()
                {
                    Command = Noah4SystemCommandEnum.GetPatient,
                    Data = m_ForcedPatientID
                }) as Noah4Patient ?? new Noah4Patient();
            }
            else
            {
                p = new Noah4Patient();
            }

            switch (m_NativeImportOptions)
            {
                case NativeImportOptions.New:
                    break;
                case NativeImportOptions.Merge:
                    break;
                case NativeImportOptions.Replace:
                    if (m_ForcedPatientID != 0) //only do this when we are requested to override
                    {
                        DatabaseCommandHandler(new Noah4SystemCommand()
                        {
                            Command = Noah4SystemCommandEnum.DeletePatient,
                            SkipSendEvent = true,
                            Data = m_ForcedPatientID
                        });
                        p = new Noah4Patient();
                    }
                    break;
            }

            m_ActionCount = 0; //reset the counter
            Noah4Patient np;
            int countrycode  = getInt(objNode, "CountryCode", defCountryCode);

            m_PatientCreateDate = getDate(objNode, "CreateDate");

            if (m_NativeImportOptions != NativeImportOptions.Merge)
            {
                //no reason to merge this data when merging two patients, they should be the same
                p.CreateDate = m_PatientCreateDate;
                p.Gender = getShort(objNode, "Sex", -1);
                p.BirthDate = getDate(objNode, "BirthDate");
                p.UserID = getUserID(objNode);
                foreach (string s in N3ClientFields)
                {
                    // bAllownull is false, so a missing attribute arrives as "" and overwrites the
                    // mapped property with an empty string rather than leaving it unchanged.
                    PutField(countrycode, p, s, getAttributeData(objNode, s, false));
                }

                p.ActivePatient = 1;
                // A GUID is assigned only when the record has none, so a loaded forced patient
                // keeps its existing GUID.
                if (p.PatientGUID == Guid.Empty)
                {
                    p.PatientGUID = Guid.NewGuid();
                }

                // A forced patient number is used only without auto-numbering and when it contains
                // non-whitespace text.
                if(!bUseAutoNumbering && !string.IsNullOrWhiteSpace(ForcedPatientNo ))
                {
                    p.PatientNo = ForcedPatientNo;
                }
                // The stored patient is returned; its ID and LastModifiedDate are copied back so
                // the sessions attach to the database ID and a second put sends the current
                // modification stamp.
                np = (Noah4Patient)DatabaseCommandHandler(new Noah4SystemCommand()
                {
                    Command = Noah4SystemCommandEnum.PutPatient,
                    SkipSendEvent = true,
                    Data = p
                });

                p.ID = np.ID;
                p.LastModifiedDate = np.LastModifiedDate;

                if (bUseAutoNumbering)
                {
                    // D7 pads the ID to seven digits: ID 42 becomes "0000042". A second PutPatient
                    // is sent only when the number differs.
                    var id = p.ID.ToString("D7");
                    if (string.IsNullOrEmpty(p.PatientNo) || p.PatientNo != id)
                    {
                        //use one that the database put there.
                        p.PatientNo = id;
                        np = (Noah4Patient)DatabaseCommandHandler(new Noah4SystemCommand()
                        {
                            Command = Noah4SystemCommandEnum.PutPatient,
                            SkipSendEvent = true,
                            Data = p
                        });

                        p.LastModifiedDate = np.LastModifiedDate;
                    }
                }
            }

            // Sessions are imported in every mode, including Merge, where they attach to the
            // forced patient's ID.
            var sessionsConatiner = objNode.SelectSingleNode("SESSIONS"); //container
            if (sessionsConatiner != null)
            {
                importSessions(sessionsConatiner, p.ID);
            }
        }
        /// <summary>
        /// Fills a patient object in memory from a CLIENT element without writing the patient; only
        /// the user lookup reaches the database. Missing attributes map to "", and when several
        /// CLIENT elements are passed each one overwrites the same object.
        /// </summary>
        void ImportPatient2Patient(XmlNode objNode, Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {

            int countrycode = getInt(objNode, "CountryCode", defCountryCode);
            
            patient.Gender = getShort(objNode, "Sex", -1);
            patient.BirthDate = getDate(objNode, "BirthDate");
            m_PatientCreateDate = getDate(objNode, "CreateDate");
            patient.CreateDate = m_PatientCreateDate;

            patient.UserID = getUserID(objNode);   //hmm right i am not sure why we imort user id at all, just add the current one
            
            foreach (string s in N3ClientFields)
            {
                PutField(countrycode, patient, s, getAttributeData(objNode, s, false));
            }
            
            patient.ActivePatient = 1;
        }
        /// <summary>
        /// Imports each CLIENT child in document order with the same forced patient number and
        /// country and language defaults.
        /// </summary>
        void ImportPatients(XmlNode objNode, string ForcedPatientNo, int defCountryCode, int defLanguageCode)
        {
            var clients = objNode.SelectNodes("CLIENT");
            if (clients != null)
            {
                int l = clients.Count;
                for (int i = 0; i < l; i++)
                {
                    var client = clients.Item(i);
                    if (client != null)
                    {
                        ImportPatient(client, ForcedPatientNo, defCountryCode, defLanguageCode);
                    }

                }
            }
        }

        /// <summary>
        /// Applies every CLIENT child to the one patient object in turn, so the last element's
        /// values prevail.
        /// </summary>
        void ImportPatients2Patient(XmlNode objNode, Noah4Patient patient,  int defCountryCode, int defLanguageCode)
        {
            var clients = objNode.SelectNodes("CLIENT");
            if (clients != null)
            {
                int l = clients.Count;
                for (int i = 0; i < l; i++)
                {
                    var client = clients.Item(i);
                    if (client != null)
                    {
                        ImportPatient2Patient(client, patient, defCountryCode, defLanguageCode);
                    }
                }
            }
        }

        /// <summary>
        /// Sets up fresh action maps for this document, imports all its patients, and only then
        /// updates action references. Because of that order, references between actions of
        /// different patients in the same document resolve. Without a CLIENTS element nothing is
        /// imported and the maps are not created.
        /// </summary>
        void ImportDocument(XmlNode xmldomdoc, string ForcedPatientNo, int defCountryCode, int defLanguageCode)
        {
            var ctn = xmldomdoc.SelectSingleNode("CLIENTS");
            if (ctn != null)
            {
                m_ActionRefs = new Dictionary<int, List<int>>();
                m_ActionID2UniqueID = new Dictionary<int, int>(); //for faster look up

                ImportPatients(ctn, ForcedPatientNo, defCountryCode, defLanguageCode);
                UpdateActionRefs();

                m_ActionID2UniqueID.Clear(); //garbage collector
                m_ActionRefs.Clear(); //garbage collector
            }
        }

        /// <summary>
        /// Reads the CLIENTS element into the given patient object only; no sessions or actions are
        /// touched, so the action maps are not needed.
        /// </summary>
        void ImportDocument2Patient(XmlNode xmldomdoc, Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
            var cn = xmldomdoc.SelectSingleNode("CLIENTS");
            if (cn != null)
            {
                ImportPatients2Patient(cn, patient, defCountryCode, defLanguageCode);
            }
        }

        /// <summary>
        /// Stores the import mode and forced ID for ImportPatient, then parses the XML and imports
        /// the document. A byte array goes through LoadDocument's encoding detection. A string is
        /// first stripped of characters XML does not allow. Any other type throws
        /// InvalidDataException before anything is written.
        /// </summary>
        void ImportXml(object xmldata, NativeImportOptions Options, string ForcedPatientNo, int ForcedPatientID, int defCountryCode, int defLanguageCode)
        {
            m_NativeImportOptions = Options;
            m_ForcedPatientID = ForcedPatientID;

            XmlDocument doc = new XmlDocument();
            if (xmldata.GetType() == typeof(System.Byte[]))
            {
                LoadDocument(doc, (byte[])xmldata);
            }
            else if(xmldata.GetType() == typeof(System.String))
            {
                doc.LoadXml(RemoveUnknownCharsFromString((string)xmldata));
            }
            else
            {
                throw new InvalidDataException(string.Format("Unexpected datatype {0}", xmldata.GetType()));
            }

            // The declared encoding of the parsed document, or "" when there is no declaration,
            // replaces whatever an earlier load left in the shared static.
            NHA_Import.SourceEncoding = "";
            if (doc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
            {
                NHA_Import.SourceEncoding = (doc.FirstChild as XmlDeclaration).Encoding;
            }

            ImportDocument(doc, ForcedPatientNo, defCountryCode, defLanguageCode);
        }

        /// <summary>
        /// Parses a client XML blob and fills a new directory entry with the patient data, without
        /// writing anything.
        /// </summary>
        void GetPatientInfoFromXML(byte[] xmldata, out Noah4PatientDirectory patient, int defCountryCode, int defLanguageCode)
        {
            patient = new Noah4PatientDirectory();
            XmlDocument doc = new XmlDocument();
            LoadDocument(doc, xmldata);
            ImportDocument2Patient(doc, patient, defCountryCode, defLanguageCode);
        }

        /// <summary>
        /// Parses a users XML document from bytes or a string, using the same rules as ImportXml.
        /// It returns the text of the first child of each UserID under the root Users element, in
        /// document order, and an empty array when there is no Users element.
        /// </summary>
        void GetUserListFromXML(ref object xmldata, out string[] Users)
        {
            Users = null;
            ArrayList users = new ArrayList();

            XmlDocument doc = new XmlDocument();
            if (xmldata.GetType() == typeof(System.Byte[]))
            {
                LoadDocument(doc, (byte[])xmldata);
            }
            else if (xmldata.GetType() == typeof(System.String))
            {
                doc.LoadXml(RemoveUnknownCharsFromString((string)xmldata));
            }
            else
            {
                throw new InvalidDataException(string.Format("Unexpected datatype {0}", xmldata.GetType()));
            }

            NHA_Import.SourceEncoding = "";
            if (doc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
            {
                NHA_Import.SourceEncoding = (doc.FirstChild as XmlDeclaration).Encoding;
            }

            var ue = doc.SelectSingleNode("Users");
            if (ue != null)
            {
                var userselm = ue.SelectNodes("UserID");
                if (userselm != null)
                {
                    int l = userselm.Count;
                    for (int i = 0; i < l; i++)
                    {
                        var user = userselm.Item(i);
                        if (user != null)
                        {
                            users.Add((object)user.FirstChild.Value);
                        }
                    }
                }
            }
            Users = new string[users.Count];
            for (int i = 0; i < users.Count; i++)
                Users[i] = (string)users[i];
        }

        /// <summary>
        /// Checks that bytes starts with the ASCII text match, comparing at most the shorter
        /// length. A shorter array that agrees so far also counts as a match, so the three bytes
        /// "&lt;?x" match "&lt;?xml ".
        /// </summary>
        private static bool ByteMatch(ref byte[] bytes, string match)
        {
            for (int i = 0; i < match.Length && i < bytes.Length; i++)
            {
                if (match[i] != bytes[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Picks how to decode the bytes from their start, and the array must not be empty. Content
        /// starting with '&lt;' and no declaration, or with the exact declaration &lt;?xml
        /// version="1.0" ?&gt;, is decoded as text. Anything else is loaded as a stream, so a byte
        /// order mark or a declared encoding is honoured. The declared encoding is then stored in
        /// SourceEncoding.
        /// </summary>
        static void LoadDocument(XmlDocument doc, byte[] xmlbytedata)
        {
            SourceEncoding = "";
            bool isUtf8;
            if (xmlbytedata[0] != '<')
            {
                isUtf8 = false;
            }
            else if (ByteMatch(ref xmlbytedata, "<?xml "))
            {
                if (ByteMatch(ref xmlbytedata, "<?xml version=\"1.0\" ?>"))
                {
                    isUtf8 = true;
                }
                else
                {
                    isUtf8 = false; //xhtml 
                }
            }
            else
            {
                isUtf8 = true;
            }

            if (isUtf8)
            {
                byte[] xmldatanew;
                // Converting from Encoding.Default to UTF-8 and decoding as UTF-8 amounts to
                // reading the bytes in the platform default encoding.
                xmldatanew = System.Text.Encoding.Convert(System.Text.Encoding.Default, System.Text.Encoding.UTF8, xmlbytedata);
                doc.LoadXml(System.Text.Encoding.UTF8.GetString(xmldatanew, 0, xmldatanew.Length));
            }
            else
            {
                MemoryStream ms = new MemoryStream(xmlbytedata);
                doc.Load(ms);
            }

            if (doc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
            {
                NHA_Import.SourceEncoding = (doc.FirstChild as XmlDeclaration).Encoding;
            }
        }

        static string RemoveUnknownCharsFromString(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                bool haveMatchForChar = false;
                int v;
                v = (int)s[i];

                /* 
                 * &#x9;      #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF] 	Char	    [2]
                 * */
                if (v == 0x9)
                    haveMatchForChar = true;

                if (v == 0xA)
                    haveMatchForChar = true;

                if (v == 0xD)
                    haveMatchForChar = true;

                if (0x20 <= v && v <= 0xD7FF)
                    haveMatchForChar = true;

                if (0xE000 <= v && v <= 0xFFFD)
                    haveMatchForChar = true;

                if (0x10000 <= v && v <= 0x10FFFF)
                    haveMatchForChar = true;

                if (false == haveMatchForChar)
                {
                    s = s.Remove(i, 1);
                    // Stepping back keeps i on the character that moved into the removed position,
                    // so consecutive invalid characters are all removed.
                    i--;
                }
            }
            return s;
        }

        /// <summary>
        /// Deserializes directory record number index from the buffer. It reads Marshal.SizeOf
        /// bytes starting at index times PatientSectionClientInfo.Size, so record 3 starts at 3 *
        /// Size.
        /// </summary>
        static PatientSectionClientInfo GetClientInfo(ref byte[] inp, int index)
        {
            PatientSectionClientInfo s = new PatientSectionClientInfo();
            int offset = index * PatientSectionClientInfo.Size;
            using (MemoryStream fs = new MemoryStream(inp))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    br.BaseStream.Position = offset;
                    s = (PatientSectionClientInfo)Nha_utils.RawDeserialize(br.ReadBytes(Marshal.SizeOf(s)), s.GetType());
                }
            }
            return (s);
        }

        /// <summary>
        /// Reads the patient directory blob and splits it into fixed-size records. It also sets
        /// NumberOfClients, which later serves as the progress total.
        /// </summary>
        public PatientSectionClientInfo[] GetPatientInfo()
        {
            var buf = ReadBlob(rootsection.PatientDirectoryOffset);	//smaller part of the file.

            // Integer division drops any trailing partial record: a buffer of 2.5 records yields
            // 2.
            NumberOfClients = (buf.Length / PatientSectionClientInfo.Size);
            PatientSectionClientInfo[] nv = new PatientSectionClientInfo[NumberOfClients];
             
            for (int i = 0; i < NumberOfClients; i++)
            {
                nv[i] = GetClientInfo(ref buf, i);
            }
            return(nv);
        }

        /// <summary>
        /// Reloads the client XML at the entry's offset and imports it with the entry's mode and
        /// forced ID. The entry's patient number is passed only when ForceUseThisPatientNo is set;
        /// otherwise null lets the file or auto-numbering decide.
        /// </summary>
        public void ImportPatient(Noah4PatientDirectory pd, int defCountryCode, int defLanguageCode)
        {
            var buf = ReadBlob(pd.offset); //huge part of the file
            ImportXml(buf, pd.ImportOption, pd.ForceUseThisPatientNo ? pd.PatientNo : null, pd.forcedid, defCountryCode, defLanguageCode);
        }
       
        /// <summary>
        /// Builds a directory entry from one record by parsing the client XML at its offset. It
        /// keeps that offset so ImportPatient can reload the same blob, and defaults the entry to
        /// mode New with no forced patient.
        /// </summary>
        public Noah4PatientDirectory GetNoah4PatientFromPatientInfo(PatientSectionClientInfo pd, int defCountryCode, int defLanguageCode)
        {
            Noah4PatientDirectory nx = new Noah4PatientDirectory();
            XmlDocument doc = new XmlDocument();
            byte[]  buf = ReadBlob(pd.FileOffset);

            LoadDocument(doc, buf);
            ImportDocument2Patient(doc, nx, defCountryCode, defLanguageCode);
            nx.offset = pd.FileOffset;
            nx.forcedid = 0;
            nx.ImportOption = NativeImportOptions.New;

            return (nx);
        }

        /// <summary>
        /// Builds one directory entry per record. A record that fails is logged, counted in
        /// importerrors and left out, so the list can be shorter than the record count. Progress is
        /// reported after every tenth successful entry: with 25 good records the callback gets (10,
        /// 25) and (20, 25) and nothing for the last five.
        /// </summary>
        public List<Noah4PatientDirectory> GetNoah4PatientDirectory(int defCountryCode, int defLanguageCode, Progress pgs)
        {
            var cinfo = GetPatientInfo();

            var retdata = new List<Noah4PatientDirectory>();
            foreach (var i in cinfo)
            {
                try
                {
                    retdata.Add(GetNoah4PatientFromPatientInfo(i, defCountryCode, defLanguageCode));

                    if (pgs != null && retdata.Count % 10 == 0)
                    {
                        pgs(retdata.Count, NumberOfClients);
                    }
                }
                catch(Exception e)
                {
                    //i dont do anything, no one cared back in the day, almost probably i dont want to care about it now
                    log4net.l.log.ErrorFormat("Getting Patient Information from Nha file {0}, {1}, {2}", i.PatientNo ?? "null", i.FirstName ?? "null", i.LastName ?? "null");
                    log4net.l.log.Error(e);
                    importerrors++;
                }
            }

            return(retdata);
        }

        /// <summary>
        /// Reads the user section blob through LoadDocument and returns the text of the first child
        /// of each Users/UserID element in document order.
        /// </summary>
        public string[] GetUserList()
        {
            List<string> users = new List<string>();
            var buf = ReadBlob(rootsection.UserOffset);             //smaller part of the file.

            XmlDocument doc = new XmlDocument();
            LoadDocument(doc, buf);
            var ue = doc.SelectSingleNode("Users");
            if (ue != null)
            {
                var userselm = ue.SelectNodes("UserID");
                if (userselm != null)
                {
                    int l = userselm.Count;
                    for (int i = 0; i < l; i++)
                    {
                        var user = userselm.Item(i);
                        if (user != null)
                        {
                            users.Add(user.FirstChild.Value);
                        }
                    }
                }
            }
            return(users.ToArray());
        }

        /// <summary>
        /// Adds a user for every initials value in the file's user section that has no user with
        /// exactly equal Initials in the database. The new user is created inactive with rights
        /// level 2 and an empty password. The existing user list is fetched once before the loop.
        /// The section is loaded straight from a stream, without LoadDocument's encoding rules.
        /// </summary>
        public void NHA_ImportUserSection()
        {
            var cmd = new Noah4SystemCommand();
            cmd.Command = Noah4SystemCommandEnum.GetUsers;
            var Users = DatabaseCommandHandler(cmd) as Noah4User[];

            var buf = ReadBlob(rootsection.UserOffset);

            XmlDocument doc = new XmlDocument();
            MemoryStream ms = new MemoryStream(buf);
            doc.Load(ms);
            var UserIDList = doc.SelectNodes("Users/UserID");
            if (UserIDList != null)
            {
                foreach (var i in UserIDList)
                {
                    string s = ((XmlNode)i).FirstChild.Value;
                    bool found = false;
                    if (Users != null)
                    {
                        foreach (var u in Users)
                        {
                            if (u.Initials == s)
                            {
                                found = true;
                                break;
                            }
                        }
                    }

                    if (!found)
                    {
                        Noah4User newuser = new Noah4User();
                        newuser.Initials = s;
                        newuser.Name = s;
                        newuser.UserName = s;
                        newuser.Rights = 2;
                        newuser.ID = 0;
                        newuser.UserActive = false;
                        newuser.Password = "";
                        newuser.CreateDate = DateTime.Now;

                        // The same command object is reused, so after the first insert it carries
                        // PutUser and the latest new user.
                        cmd.Command = Noah4SystemCommandEnum.PutUser;
                        cmd.Data = newuser;

                        DatabaseCommandHandler(cmd);
                    }
                }
            }
        }

        /// <summary>
        /// Sends one UpdatePatientList notification to all clients, then one PatientUpdated
        /// notification for each ID in importedPatientIDs, if any are given.
        /// </summary>
        public void NHA_ImportFinalize(bool SendEventDone = true, int[] importedPatientIDs = null)
        {
            //when import is performed all patient is removed and create new patient.
            //We need to send up to the server that all patient has been removed
            //so it will refresh everything!
            DatabaseCommandHandler(new Noah4SystemCommand()
            {
                Command = Noah4SystemCommandEnum.SendNotificationToAll,
                Data = new Noah4Notification()
                {
                    NotificationType = Noah4NotificationTypeEnum.UpdatePatientList,
                }
            });

            if (importedPatientIDs != null)
            {
                foreach(var id in importedPatientIDs)
                {
                    DatabaseCommandHandler(new Noah4SystemCommand()
                    {
                        Command = Noah4SystemCommandEnum.SendNotificationToAll,
                        Data = new Noah4Notification()
                        {
                            NotificationType = Noah4NotificationTypeEnum.PatientUpdated,
                            PatientID = id
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Reads the blob at the given file offset; it needs the reader, so it cannot be used after
        /// Dispose.
        /// </summary>
        private byte[] ReadBlob(long offset)
        {
            return(reader.ReadBlob(offset, null));
        }

#region IDisposable
        public void Dispose()
        {
            InternalDispose(true);
        }

        private bool _disposed = false;

        /// <summary>
        /// Runs once; later calls do nothing because _disposed is already set. With disposing true
        /// it closes and releases the reader and clears the field, which makes any later ReadBlob
        /// call fail.
        /// </summary>
        private void InternalDispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                    if (reader != null)
                    {
                        reader.Close();
                        reader.Dispose();
                        reader = null;
                    }
                }

                _disposed = true;
            }
        }

#endregion
    }
}
