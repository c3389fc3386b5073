using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Privevex.Noah.BusinessAPI;
using NoahDataObjects;
using NoahSystemCS_SharedLib;

namespace PatientManagerServer.ImportExport
{
    /// <summary>
    /// Reads a file written by Nhax_Export: the root section at position 0 names the user section
    /// and the patient directory; each directory entry names the blob of its patient. Every blob
    /// but the root is compressed, with the password when the file has one (.enhax). Patients are
    /// written through the business server as the NHA import writes them.
    /// </summary>
    public class Nhax_Import : IDisposable
    {
        readonly BusinessAPI _businessserver;
        readonly bool bUseAutoNumbering;
        readonly string _password;
        BlobReaderBase reader;
        RootxSection rootsection;
        /// <summary>
        /// The database users by initials, read once when first needed.
        /// </summary>
        Dictionary<string, Noah4User> m_Users;

        /// <summary>
        /// A file that cannot be opened or holds no NHAX root section is refused with one error.
        /// </summary>
        public Nhax_Import(string filename, BusinessAPI _businessserver, bool bUseAutoNumbering, string password)
        {
            this._businessserver = _businessserver;
            this.bUseAutoNumbering = bUseAutoNumbering;
            _password = password;
            try
            {
                reader = new BlobReaderBase(filename);
                object root = Nha_utils.RawDeserialize(reader.ReadBlob(0, null), typeof(RootxSection));
                if (root == null || ((RootxSection)root).MagicNumber != RootxSection.NHAXMagicNumber)
                {
                    throw new InvalidDataException("No NHAX root section");
                }
                rootsection = (RootxSection)root;
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("Error importing Nhax file {0}", e);
                Dispose();
                throw new ArgumentException("ErrorMessagesRes:tbInvalidImportFile");
            }
        }

        private object DatabaseCommandHandler(Noah4SystemCommand cmd)
        {
            if (_businessserver != null)
            {
                object obj = cmd;
                _businessserver.HandleNoahDataWrapper(ref obj);
                return obj;
            }
            return null;
        }

        private XmlDocument ReadDocument(long offset)
        {
            XmlDocument doc = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(reader.ReadBlob(offset, _password)))
            {
                doc.Load(ms);
            }
            return doc;
        }

        #region XML Parse Helpers

        static string GetText(XmlNode node, string name)
        {
            XmlNode a = node.Attributes == null ? null : node.Attributes.GetNamedItem(name);
            return a == null ? null : a.Value;
        }

        static string GetElementText(XmlNode node, string name)
        {
            XmlNode e = node.SelectSingleNode(name);
            return e == null ? null : e.InnerText;
        }

        /// <summary>
        /// Dates are written in the invariant ISO forms; a missing one is MinValue.
        /// </summary>
        static DateTime GetDate(XmlNode node, string name)
        {
            string s = GetText(node, name);
            return string.IsNullOrEmpty(s) ? DateTime.MinValue : DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        static short GetShort(XmlNode node, string name)
        {
            string s = GetText(node, name);
            return string.IsNullOrEmpty(s) ? (short)0 : short.Parse(s, CultureInfo.InvariantCulture);
        }

        static int GetInt(XmlNode node, string name)
        {
            string s = GetText(node, name);
            return string.IsNullOrEmpty(s) ? 0 : int.Parse(s, CultureInfo.InvariantCulture);
        }

        static bool GetBool(XmlNode node, string name)
        {
            string s = GetText(node, name);
            return !string.IsNullOrEmpty(s) && bool.Parse(s);
        }

        static Guid GetGuid(string s)
        {
            Guid g;
            return Guid.TryParse(s, out g) ? g : Guid.Empty;
        }

        static byte[] GetBase64(XmlNode node, string name)
        {
            string s = GetElementText(node, name);
            return s == null ? null : Convert.FromBase64String(s);
        }

        #endregion

        /// <summary>
        /// The user of the initials; the user "ABC" when they are unknown, null when that is
        /// missing too.
        /// </summary>
        Noah4User GetUser(string initials)
        {
            if (m_Users == null)
            {
                m_Users = new Dictionary<string, Noah4User>();
                Noah4User[] users = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetUsers }) as Noah4User[];
                foreach (Noah4User u in users ?? new Noah4User[0])
                {
                    if (u.Initials != null && !m_Users.ContainsKey(u.Initials))
                        m_Users.Add(u.Initials, u);
                }
            }
            Noah4User user;
            if ((initials != null && m_Users.TryGetValue(initials, out user)) || m_Users.TryGetValue("ABC", out user))
                return user;
            return null;
        }

        /// <summary>
        /// The patient attributes as StreamPatientInfo writes them.
        /// </summary>
        void ReadPatientInfo(XmlNode node, Noah4Patient p)
        {
            p.PatientNo = GetText(node, "PatientNo");
            p.ActivePatient = GetShort(node, "ActivePatient");
            p.PatientGUID = GetGuid(GetText(node, "PatientGUID"));
            p.CreateDate = GetDate(node, "CreateDate");
            Noah4User user = GetUser(GetText(node, "UserInitials"));
            p.UserID = user == null ? 0 : user.ID;
            p.FirstName = GetText(node, "FirstName");
            p.LastName = GetText(node, "LastName");
            p.MiddleName = GetText(node, "MiddleName");
            p.Gender = GetShort(node, "Gender");
            p.BirthDate = GetDate(node, "BirthDate");
            p.Salutation = GetText(node, "Salutation");
            p.Title = GetText(node, "Title");
            p.Address1 = GetText(node, "Address1");
            p.Address2 = GetText(node, "Address2");
            p.Address3 = GetText(node, "Address3");
            p.Province = GetText(node, "Province");
            p.Zip = GetText(node, "Zip");
            p.City = GetText(node, "City");
            p.Country = GetText(node, "Country");
            p.HomePhone = GetText(node, "HomePhone");
            p.WorkPhone = GetText(node, "WorkPhone");
            p.MobilePhone = GetText(node, "MobilePhone");
            p.SSNumber = GetText(node, "SSNumber");
            p.EMail = GetText(node, "EMail");
            p.Insurance1 = GetText(node, "Insurance1");
            p.Insurance2 = GetText(node, "Insurance2");
            p.Referral = GetText(node, "Referral");
            p.Physician = GetText(node, "Physician");
            p.Other1 = GetText(node, "Other1");
            p.Other2 = GetText(node, "Other2");
        }

        /// <summary>
        /// Adds every user of the file whose initials the database lacks, inactive with an empty
        /// password and rights 2, as the NHA import does.
        /// </summary>
        public void NHAx_ImportUserSection()
        {
            XmlDocument doc = ReadDocument(rootsection.UserOffset);
            GetUser(null);
            foreach (XmlNode u in doc.SelectNodes("Users/User"))
            {
                string initials = GetElementText(u, "Initials");
                if (initials == null || m_Users.ContainsKey(initials))
                    continue;
                Noah4User newuser = new Noah4User
                {
                    Initials = initials,
                    Name = GetElementText(u, "Name"),
                    UserName = GetElementText(u, "UserName") ?? initials,
                    UserGUID = GetGuid(GetElementText(u, "UserGUID")),
                    Image = GetBase64(u, "Image"),
                    PhoneNumber = GetElementText(u, "PhoneNumber"),
                    Notes = GetElementText(u, "Notes"),
                    Rights = 2,
                    UserActive = false,
                    Password = "",
                    CreateDate = DateTime.Now
                };
                object id = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.PutUser, Data = newuser });
                if (id is int)
                {
                    newuser.ID = (int)id;
                    m_Users.Add(initials, newuser);
                }
            }
        }

        /// <summary>
        /// The patients of the file's directory, each to be imported as a new patient.
        /// </summary>
        public List<Noah4PatientDirectory> GetPatientDirectory()
        {
            XmlDocument doc = ReadDocument(rootsection.PatientDirectoryOffset);
            List<Noah4PatientDirectory> patients = new List<Noah4PatientDirectory>();
            foreach (XmlNode node in doc.SelectNodes("Patients/Patient"))
            {
                Noah4PatientDirectory pd = new Noah4PatientDirectory();
                ReadPatientInfo(node, pd);
                pd.offset = long.Parse(GetText(node, "PatientRecordOffset"), CultureInfo.InvariantCulture);
                pd.forcedid = 0;
                pd.ImportOption = NativeImportOptions.New;
                patients.Add(pd);
            }
            return patients;
        }

        /// <summary>
        /// Imports the patient of the directory entry and returns his ID: Replace removes the
        /// patient forcedid names first, Merge writes no patient fields and adds the sessions and
        /// data to that patient. The entry's patient number is used when it is forced (no
        /// automatic numbering).
        /// </summary>
        public int ImportPatient(Noah4PatientDirectory pd)
        {
            XmlNode node = ReadDocument(pd.offset).SelectSingleNode("Patient");
            if (node == null)
                throw new InvalidDataException("No patient at " + pd.offset);

            int patientID = pd.forcedid;
            if (pd.ImportOption == NativeImportOptions.Replace && pd.forcedid != 0)
            {
                DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.DeletePatient, SkipSendEvent = true, Data = pd.forcedid });
            }
            if (pd.ImportOption != NativeImportOptions.Merge)
            {
                Noah4Patient p = new Noah4Patient();
                ReadPatientInfo(node, p);
                if (p.PatientGUID == Guid.Empty)
                    p.PatientGUID = Guid.NewGuid();
                if (!bUseAutoNumbering && pd.ForceUseThisPatientNo && !string.IsNullOrWhiteSpace(pd.PatientNo))
                    p.PatientNo = pd.PatientNo;

                Noah4Patient np = (Noah4Patient)DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.PutPatient, SkipSendEvent = true, Data = p });
                p.ID = np.ID;
                // With automatic numbering the number is the ID padded to seven digits.
                if (bUseAutoNumbering && p.PatientNo != p.ID.ToString("D7"))
                {
                    p.PatientNo = p.ID.ToString("D7");
                    DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.PutPatient, SkipSendEvent = true, Data = p });
                }
                patientID = p.ID;
            }

            ImportSessions(node, patientID);
            ImportPatientData(node, patientID);
            return patientID;
        }

        /// <summary>
        /// Each session with its actions; the references between actions are set once all actions
        /// of the patient have their new IDs (UniqueId is the action's ID in the exporting database).
        /// </summary>
        void ImportSessions(XmlNode node, int patientID)
        {
            Dictionary<int, int> newIDs = new Dictionary<int, int>();
            Dictionary<int, List<int>> refs = new Dictionary<int, List<int>>();
            foreach (XmlNode sn in node.SelectNodes("Sessions/Session"))
            {
                Noah4Session s = DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.GetPutNoah4Session,
                    Data = new Noah4Session { CreateDate = GetDate(sn, "CreateDate"), PatientID = patientID }
                }) as Noah4Session;
                if (s == null)
                    continue;

                foreach (XmlNode an in sn.SelectNodes("Action"))
                {
                    Noah4User user = GetUser(GetText(an, "UserInitials"));
                    Noah4Action action = new Noah4Action
                    {
                        SessionID = s.ID,
                        UserID = user == null ? 0 : user.ID,
                        UserGUID = user == null ? GetGuid(GetText(an, "UserGUID")) : user.UserGUID,
                        CreateDate = GetDate(an, "CreateDate"),
                        ModuleID = GetInt(an, "ModuleId"),
                        Description = GetText(an, "Description"),
                        LastModifiedDate = GetDate(an, "LastModifiedDate"),
                        DataTypeCode = GetShort(an, "DataTypeCode"),
                        DataFmtStd = GetShort(an, "DataFmtCodeStd"),
                        DataFmtExt = GetShort(an, "DataFmtCodePriv"),
                        DeviceType = GetShort(an, "DevTypeCode"),
                        ActionGroup = GetDate(an, "ActionGroup"),
                        Hidden = GetBool(an, "Hidden"),
                        Removed = GetBool(an, "Removed"),
                        IsArchived = GetBool(an, "IsArchived"),
                        ActionGUID = GetGuid(GetText(an, "ActionGUID")),
                        PublicBlob = GetBase64(an, "PublicData"),
                        PrivateBlob = GetBase64(an, "PrivateData")
                    };
                    Guid group = GetGuid(GetText(an, "ActionGroupGUID"));
                    action.ActionGroupGUID = group == Guid.Empty ? (Guid?)null : group;
                    XmlNode fv = an.SelectSingleNode("FastView");
                    if (fv != null)
                    {
                        FastView.DataFormat format;
                        Enum.TryParse(GetText(fv, "Format"), out format);
                        action.FastView = new FastView { CreateDate = GetDate(fv, "CreateDate"), LastModifiedDate = GetDate(fv, "LastModifiedDate"), Format = format, Version = GetInt(fv, "Version"), Data = GetBase64(fv, "Data") };
                    }

                    Noah4Action stored = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.PutNoah4ActionNHAXImport, Data = action }) as Noah4Action;
                    int uniqueID = GetInt(an, "UniqueId");
                    if (stored == null || uniqueID == 0)
                        continue;
                    newIDs[uniqueID] = stored.ID;
                    refs[uniqueID] = an.SelectNodes("UniqueIDRef").Cast<XmlNode>().Select(r => int.Parse(r.InnerText, CultureInfo.InvariantCulture)).ToList();
                }
            }

            foreach (KeyValuePair<int, List<int>> r in refs)
            {
                int[] targets = r.Value.Where(newIDs.ContainsKey).Select(t => newIDs[t]).Distinct().ToArray();
                if (targets.Length > 0)
                {
                    DatabaseCommandHandler(new Noah4SystemCommand
                    {
                        Command = Noah4SystemCommandEnum.PutActionRefsForAction,
                        Data = new Noah4ActionRefs { ActionID = newIDs[r.Key], ActionRefs = targets, DeleteExisting = true }
                    });
                }
            }
        }

        /// <summary>
        /// Module setups, comments, categories (found by name, else made), the data blob and the
        /// manufacturers' identifications of the patient.
        /// </summary>
        void ImportPatientData(XmlNode node, int patientID)
        {
            foreach (XmlNode n in node.SelectNodes("PatientModuleSetupData"))
            {
                DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.PutPatientModuleSetupData,
                    Data = new Noah4PatientModuleSetupData { PatientID = patientID, ModuleID = GetInt(n, "ModuleId"), SetupData = GetBase64(n, "SetupData") }
                });
            }
            foreach (XmlNode n in node.SelectNodes("PatientComments"))
            {
                DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.PutPatientComment,
                    Data = new Noah4PatientComment { PatientID = patientID, Format = GetInt(n, "Format"), Comment = GetBase64(n, "Comment") }
                });
            }
            XmlNodeList categories = node.SelectNodes("PatientCategories");
            if (categories.Count > 0)
            {
                Noah4Category[] known = DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetCategories, SkipSendEvent = true }) as Noah4Category[] ?? new Noah4Category[0];
                foreach (XmlNode n in categories)
                {
                    string name = GetText(n, "Name");
                    Noah4Category category = known.FirstOrDefault(c => c.Name == name);
                    object id = category != null ? category.id : DatabaseCommandHandler(new Noah4SystemCommand
                    {
                        Command = Noah4SystemCommandEnum.PutCategory,
                        SkipSendEvent = true,
                        Data = new Noah4Category { Name = name, Color = GetText(n, "Color"), Order = GetInt(n, "Order") }
                    });
                    if (id is int)
                    {
                        DatabaseCommandHandler(new Noah4SystemCommand
                        {
                            Command = Noah4SystemCommandEnum.PutCategoryRefeence,
                            Data = new Noah4CategoryReference { PatientId = patientID, CategoryId = (int)id }
                        });
                    }
                }
            }
            foreach (XmlNode n in node.SelectNodes("PatientData"))
            {
                DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.PutPatientData,
                    Data = new Noah4PatientData { PatientID = patientID, DataType = GetInt(n, "DataType"), Data = GetBase64(n, "Data") }
                });
            }
            foreach (XmlNode n in node.SelectNodes("PatientIdentification"))
            {
                DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.PutPatientIdentification,
                    Data = new Noah4PatientIdentification { PatientID = patientID, ManufactureID = GetInt(n, "ManufactureID"), IdentificationData = GetText(n, "IdentificationData") }
                });
            }
        }

        /// <summary>
        /// Announces the import as the NHA import does: the patient list is to be read again, and
        /// each imported patient has changed.
        /// </summary>
        public void NHAX_ImportFinalize(bool SendEventDone = true, int[] importedPatientIDs = null)
        {
            DatabaseCommandHandler(new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.SendNotificationToAll,
                Data = new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.UpdatePatientList }
            });
            foreach (int id in importedPatientIDs ?? new int[0])
            {
                DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.SendNotificationToAll,
                    Data = new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.PatientUpdated, PatientID = id }
                });
            }
        }

        public void Dispose()
        {
            if (reader != null)
            {
                reader.Close();
                reader.Dispose();
                reader = null;
            }
        }
    }
}
