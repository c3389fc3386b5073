/*
 * Packs patients and the users they reference into one container file. The constructor writes a
 * root section with zero offsets at the start of the file and opens an in-memory XML patient
 * directory. Each ExportPatient call fetches one patient through the business server and writes
 * its XML as a blob. It also adds a directory entry holding the blob's offset and records the
 * users the patient refers to. ExportUsers writes those users, and NHAX_ExportFinalize writes the
 * directory, rewrites the root section with the final offsets and closes the file. The methods
 * must run in that order: patients, then users, then finalize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Privevex.Noah.BusinessAPI;
using NoahSystemCS_SharedLib;
using NoahDataObjects;

namespace PatientManagerServer.ImportExport
{
    /// <summary>
    /// Keeps the output writer, the root section and the set of user ids as state across calls, so
    /// one instance builds exactly one file.
    /// </summary>
    public class Nhax_Export : IDisposable
    {
        private readonly BusinessAPI _businessserver = null;
        private readonly string _password;
        private readonly bool _includeFastViews;
        /// <summary>
        /// Header written at position 0; its offsets are filled in by ExportUsers and
        /// NHAX_ExportFinalize and only reach the file when WriteRootSection runs again at the end.
        /// </summary>
        internal RootxSection rootsection;
        BlobWriterBase writer = null;
        /// <summary>
        /// Stays open across all patient exports so each one can append a Patient element under the
        /// single Patients root; it is closed in NHAX_ExportFinalize.
        /// </summary>
        NoahXmlWriter m_patientdirectorywriter = null; // xml writer to write patient directory
        MemoryStream m_patientdirectory = new MemoryStream();
        /// <summary>
        /// Ids of users referenced by exported patients and actions, without duplicates, in
        /// first-seen order; ExportUsers turns exactly these ids into the Users section.
        /// </summary>
        internal System.Collections.Generic.List<int> UsedUsers = new System.Collections.Generic.List<int>();
        bool _disposed = false;
        
        /// <summary>
        /// Create a nha export
        /// </summary>
        /// <param name="filename">Destination file</param>
        public Nhax_Export(string filename, BusinessAPI _businessserver, string password, bool includeFastViews)
        {
            this._businessserver = _businessserver;
            _password = password;
            _includeFastViews = includeFastViews;
            // Write empty root section.
            rootsection.MagicNumber = 48057234596338056L;  //NHA/NHX magic number
            // Zero offsets are written now so the header takes up its space at the start of the
            // file; NHAX_ExportFinalize overwrites it at position 0 with the real values.
            rootsection.PatientDirectoryOffset = 0;
            rootsection.UserOffset =0;
            rootsection.MicsOffset = 0;
            writer = new BlobWriterBase(filename);
            m_patientdirectorywriter = new NoahXmlWriter(m_patientdirectory);
            m_patientdirectorywriter.WriteStartDocument();
            m_patientdirectorywriter.WriteStartElement("Patients");
            // Writing the root section first leaves the writer just past it, so the first patient
            // blob starts after the header.
            this.WriteRootSection();
        }

        /// <summary>
        /// Passes the command by reference so the server can replace it with its result; with no
        /// server this returns null, which callers treat as "not found".
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            if (_businessserver != null)
            {
                object x = cmd;
                _businessserver.HandleNoahDataWrapper(ref x);
                return x;
            }
            return null;
        }
        
        /// <summary>
        /// Keeps UsedUsers free of duplicates; a user referenced by ten actions is still exported
        /// once.
        /// </summary>
        void AddUser(int user)
        {
            if (!UsedUsers.Contains(user))
            {
                UsedUsers.Add(user);
            }

        }

        /// <summary>
        /// Falls back to "ABC" when the lookup returns nothing or the user has no initials, so the
        /// attribute is always written.
        /// </summary>
        string GetUserInitials(int userid)
        {
            Noah4User user = (this.DatabaseCommandHandler(new Noah4SystemCommand{ Command = Noah4SystemCommandEnum.GetUser, Data = userid }) as Noah4User);
            if(user != null && user.Initials != null)
                return user.Initials;
            else
                return "ABC";
        }

        /// <summary>
        /// Writes the shared patient attributes on the element the caller has already started; it
        /// is used both for the full record and for the directory entry, so both carry the same
        /// fields and both register the patient's user.
        /// </summary>
        void StreamPatientInfo(NoahXmlWriter output, Noah4Patient patient)
        {
            output.WriteAttributeString("PatientNo", patient.PatientNo);
            output.WriteAttributeString("ActivePatient", patient.ActivePatient.ToString());
            output.WriteAttributeString("PatientGUID", patient.PatientGUID.ToString());
            output.WriteAttributeString("CreateDate", patient.CreateDate, false);
            string userInitials = GetUserInitials(patient.UserID);
            output.WriteAttributeString("UserInitials", userInitials);
            this.AddUser(patient.UserID);
            output.WriteAttributeString("FirstName", patient.FirstName);
            output.WriteAttributeString("LastName", patient.LastName);
            output.WriteAttributeString("MiddleName", patient.MiddleName);
            output.WriteAttributeString("Gender", patient.Gender.ToString());
            output.WriteAttributeString("BirthDate", patient.BirthDate, false,false);
            output.WriteAttributeString("Salutation", patient.Salutation);
            output.WriteAttributeString("Title", patient.Title);
            output.WriteAttributeString("Address1", patient.Address1);
            output.WriteAttributeString("Address2", patient.Address2);
            output.WriteAttributeString("Address3", patient.Address3);
            output.WriteAttributeString("Province", patient.Province);
            output.WriteAttributeString("Zip", patient.Zip);
            output.WriteAttributeString("City", patient.City);
            output.WriteAttributeString("Country", patient.Country);
            output.WriteAttributeString("HomePhone", patient.HomePhone);
            output.WriteAttributeString("WorkPhone", patient.WorkPhone);
            output.WriteAttributeString("MobilePhone", patient.MobilePhone );
            output.WriteAttributeString("SSNumber", patient.SSNumber );
            output.WriteAttributeString("EMail", patient.EMail );
            output.WriteAttributeString("Insurance1", patient.Insurance1 );
            output.WriteAttributeString("Insurance2", patient.Insurance2 );
            output.WriteAttributeString("Referral", patient.Referral );
            output.WriteAttributeString("Physician", patient.Physician );
            output.WriteAttributeString("Other1", patient.Other1 );
            output.WriteAttributeString("Other2", patient.Other2 );

        }

        /// <summary>
        /// Builds the full XML for one patient in the given stream and then appends a summary entry
        /// with the record's file offset to the patient directory.
        /// </summary>
        void ExportPatient(int patientid, Stream stream, long offset)
        {
            PatientExportData patientdata = (this.DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatientExportData, Data = patientid }) as PatientExportData);
            // If the server returns no PatientExportData, this line throws; the public overload
            // logs the exception and rethrows it.
            Noah4Patient _patient = patientdata.Noah4Patient;

            using (NoahXmlWriter output = new NoahXmlWriter(stream))
            {
                output.WriteStartDocument();
                output.WriteStartElement("Patient");
                this.StreamPatientInfo(output, _patient);

                // patient sessions
                Noah4SessionEx[] sessions = patientdata.Noah4Session;
                // A null list omits the whole Sessions element, while an empty list still writes
                // an empty one.
                if (sessions != null)
                {
                    output.WriteStartElement("Sessions");
                    foreach (Noah4SessionEx session in sessions)
                    {
                        output.WriteStartElement("Session");
                        output.WriteAttributeString("CreateDate", session.CreateDate, false,false);
                        Noah4ActionEx[] actions = session.Noah4Actions;
                        if (actions != null)
                        {
                            foreach (Noah4ActionEx action_ in actions)
                            {
                                Noah4Action _action = action_.Noah4Action;
                                output.WriteStartElement("Action");
                                output.WriteAttributeString("UniqueId", _action.ID.ToString());
                                string userInitials = GetUserInitials(_action.UserID);
                                output.WriteAttributeString("UserInitials", userInitials);
                                // Action authors are collected as well as patient owners, so the
                                // Users section also covers users who only created actions.
                                this.AddUser(_action.UserID);
                                output.WriteAttributeString("CreateDate", _action.CreateDate, false);
                                output.WriteAttributeString("ModuleId", _action.ModuleID.ToString());
                                output.WriteAttributeString("Description", _action.Description );
                                output.WriteAttributeString("LastModifiedDate", _action.LastModifiedDate, false);
                                output.WriteAttributeString("DataTypeCode", _action.DataTypeCode.ToString());
                                output.WriteAttributeString("DataFmtCodeStd", _action.DataFmtStd.ToString());
                                output.WriteAttributeString("DataFmtCodePriv", _action.DataFmtExt.ToString());
                                output.WriteAttributeString("DevTypeCode", _action.DeviceType.ToString());
                                output.WriteActionGroupAttributeString("ActionGroup", _action.ActionGroup);
                                output.WriteAttributeString("Hidden", _action.Hidden);
                                output.WriteAttributeString("Removed", _action.Removed);
                                output.WriteAttributeString("IsArchived", _action.IsArchived);
                                output.WriteAttributeString("ActionGUID", _action.ActionGUID.ToString());
                                output.WriteAttributeString("ActionGroupGUID", _action.ActionGroupGUID.ToString());
                                output.WriteAttributeString("UserGUID", _action.UserGUID.ToString());
                                // Each blob gets its own child element only when present, so a
                                // null blob means the element is missing, not empty.
                                if (_action.PublicBlob != null)
                                {
                                    output.WriteStartElement("PublicData");
                                    output.WriteBase64(_action.PublicBlob, 0, _action.PublicBlob.Length);
                                    output.WriteEndElement();
                                }
                                if (_action.PrivateBlob != null)
                                {
                                    output.WriteStartElement("PrivateData");
                                    output.WriteBase64(_action.PrivateBlob, 0, _action.PrivateBlob.Length);
                                    output.WriteEndElement();
                                }
                                int[] actionrefs = action_.Actionrefs;
                                // Each referenced action id becomes a separate UniqueIDRef child
                                // inside the Action element.
                                if ((actionrefs != null) && (actionrefs.Length!=0))
                                {
                                    foreach (int actionref in actionrefs)
                                    {
                                        output.WriteElementString("UniqueIDRef", actionref.ToString());
                                    }
                                }
                                // The FastView element is written whenever the action has one,
                                // with its payload Base64-encoded in a nested Data element.
                                FastView fv = _action.FastView;
                                if (fv != null)
                                {
                                    output.WriteStartElement("FastView");
                                    output.WriteAttributeString("CreateDate", fv.CreateDate, false);
                                    output.WriteAttributeString("LastModifiedDate", fv.LastModifiedDate, false);
                                    output.WriteAttributeString("Format", fv.Format.ToString());
                                    output.WriteAttributeString("Version", fv.Version.ToString());
                                    output.WriteStartElement("Data");
                                    output.WriteBase64(fv.Data, 0, fv.Data.Length);
                                    output.WriteEndElement();
                                    output.WriteEndElement();
                                }
                                output.WriteEndElement();
                            }
                        }
                        output.WriteEndElement();
                    }
                    output.WriteEndElement();
                }
                // patient module setup settings
                Noah4PatientModuleSetupData[] setupdatas = patientdata.Noah4PatientModuleSetupDatas;
                if (setupdatas != null)
                {
                    foreach (Noah4PatientModuleSetupData setupdata in setupdatas)
                    {
                        output.WriteStartElement("PatientModuleSetupData");
                        output.WriteAttributeString("ModuleId", setupdata.ModuleID.ToString());
                        output.WriteBase64Element("SetupData", setupdata.SetupData);
                        output.WriteEndElement();
                    }
                }
                // patient comments 
                Noah4PatientComment[] pcomments = patientdata.Noah4PatientComments;
                if (pcomments != null)
                {
                    foreach (Noah4PatientComment comment in pcomments)
                    {
                        // Comments with null or empty text are skipped entirely.
                        if (comment.Comment != null && comment.Comment.Length>0)
                        {
                            output.WriteStartElement("PatientComments");
                            output.WriteAttributeString("Format", comment.Format.ToString());
                            output.WriteBase64Element("Comment", comment.Comment);
                            output.WriteEndElement();
                        }
                    }
                }
                // patient categories
                Noah4Category[] categories = patientdata.Noah4CategoryReferences; 
                if (categories != null)
                {
                    foreach (Noah4Category category in categories)
                    {
                        // Categories without a name are skipped.
                        if (category.Name != null)
                        {
                            output.WriteStartElement("PatientCategories");
                            output.WriteAttributeString("Name", category.Name);
                            output.WriteAttributeString("Color", category.Color);
                            output.WriteAttributeString("Order", category.Order.ToString());
                            output.WriteEndElement();
                        }
                    }
                }
                
                // private patient data
                Noah4PatientData pdata = patientdata.Noah4PatientData;
                // Patient data is written only when a record exists and its payload has at least
                // one byte.
                if (pdata != null && pdata.Data != null && pdata.Data.Length>0)
                {
                    output.WriteStartElement("PatientData");
                    output.WriteAttributeString("DataType", pdata.DataType.ToString());
                    output.WriteBase64Element("Data", pdata.Data);
                    output.WriteEndElement();
                }

                // patient identifications
                Noah4PatientIdentification[] ids = patientdata.Noah4PatientIdentifications;
                if (ids != null)
                {
                    foreach (Noah4PatientIdentification id in ids)
                    {
                        output.WriteStartElement("PatientIdentification");
                        output.WriteAttributeString("ManufactureID", id.ManufactureID.ToString());
                        output.WriteAttributeString("IdentificationData", id.IdentificationData);
                        output.WriteEndElement();
                    }
                }

                output.WriteEndElement();
                output.WriteEndDocument();
                output.Close();
            }

            // The directory entry is written after the record, using the offset the caller
            // captured before the record was written.
            m_patientdirectorywriter.WriteStartElement("Patient");
            StreamPatientInfo(m_patientdirectorywriter, _patient);
            // special fields for NHAX
            m_patientdirectorywriter.WriteAttributeString("PatientRecordOffset", offset.ToString());
            m_patientdirectorywriter.WriteEndElement();
        }

        /// <summary>
        /// Looks up each collected user again at export time; ids the server no longer resolves are
        /// silently left out of the Users element.
        /// </summary>
        void ExportUsedUsers(Stream stream)
        {
            using (NoahXmlWriter output = new NoahXmlWriter(stream))
            {
                output.WriteStartDocument();
                output.WriteStartElement("Users");
                foreach (int userid in UsedUsers)
                {
                    Noah4User user = (this.DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetUser, Data = userid }) as Noah4User);
                    if (user != null)
                    {
                        output.WriteStartElement("User");
                        output.WriteElementString("Initials", user.Initials);
                        output.WriteElementString("Name", user.Name);
                        output.WriteElementString("UserName", user.UserName);
                        output.WriteElementString("UserGUID", user.UserGUID.ToString());
                        if (user.Image != null && user.Image.Length>0)
                        {
                            output.WriteBase64Element("Image", user.Image);
                        }
                        // Optional fields are written only when they hold text, so readers must
                        // treat missing PhoneNumber or Notes as empty.
                        if (!string.IsNullOrEmpty(user.PhoneNumber))
                        {
                            output.WriteElementString("PhoneNumber", user.PhoneNumber);
                        }
                        if (!string.IsNullOrEmpty(user.Notes))
                        {
                            output.WriteElementString("Notes", user.Notes);
                        }
                        output.WriteEndElement();
                    }
                }
                output.WriteEndElement();
                output.WriteEndDocument();
                output.Close();
            }
        }

        // Write patient to file. Returns data offset in the given file.
        public long ExportPatient(int patientid)
        {
            // Returns the file position where this patient's blob starts; that same value is
            // stored as PatientRecordOffset in the directory entry.
            long offset = 0;
            try
            {
                using (MemoryStream patient = new MemoryStream())
                {
                    offset = writer.Position;
                    ExportPatient(patientid, patient, offset);
                    // MemoryStream.ToArray still returns the buffered bytes after the stream is
                    // closed, so this works even if closing the XML writer closed the stream.
                    writer.WriteBlob(patient.ToArray(), 517u, true, _password);
                }
            }
            catch (Exception exp)
            {
                // The exception is logged and rethrown unchanged, so the caller still sees the
                // failure.
                log4net.ILog log = log4net.LogManager.GetLogger("Nhax_Export");
                log.Error("Exportpatient:", exp);
                throw;
            }
            return offset;
        }

        // Write users to file. 
        public long ExportUsers()
        {
            long offset = 0;
            // Both the root section and the return value get the current position, which is where
            // the users blob is about to start.
            rootsection.UserOffset = writer.Position;
            using (MemoryStream users = new MemoryStream())
            {
                // Must run after all ExportPatient calls, because UsedUsers is only filled while
                // patients are exported.
                ExportUsedUsers(users);
                offset = writer.Position;
                writer.WriteBlob(users.ToArray(), 515u, true, _password);
            }

            return offset;
        }

        public void NHAX_ExportFinalize()
        {
            // The directory blob is written next, so the current position is where it will start.
            rootsection.PatientDirectoryOffset = writer.Position;
            if (m_patientdirectorywriter != null)
            {
                // Closes the Patients element and the document that have stayed open since the
                // constructor; the writer is set to null so later disposal skips it.
                m_patientdirectorywriter.WriteEndElement();
                m_patientdirectorywriter.WriteEndDocument();
                m_patientdirectorywriter.Close();
                m_patientdirectorywriter.Dispose();
                m_patientdirectorywriter = null;
            }
            writer.WriteBlob(m_patientdirectory.ToArray(), 514u, true, _password);
            // Seeks back to 0 and overwrites the placeholder header with the filled-in offsets;
            // this depends on the serialized root section having the same length both times.
            this.WriteRootSection();
            // Nothing can be exported after this call; a later ExportPatient would use a closed
            // writer.
            writer.Close();            
        }
     
 
        /// <summary>
        /// Always seeks to 0, so calling it in the middle of an export would move the position for
        /// the next blob; it is only called from the constructor and from finalize.
        /// </summary>
        void WriteRootSection()
        {
            writer.Position = 0;
            // The header is the only blob written with the flag set to false.
            writer.WriteBlob(Nha_utils.RawSerialize(rootsection), 513u, false, _password);            
        }


        #region Implementation of IDisposable

        public void Dispose()
        {
            this.InternalDispose(true);
        }

        /// <summary>
        /// Runs once; the _disposed flag makes repeated Dispose calls do nothing. Fields are nulled
        /// as they are released, so resources that NHAX_ExportFinalize already cleared are skipped.
        /// </summary>
        private void InternalDispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                    if (m_patientdirectorywriter != null)
                    {
                        m_patientdirectorywriter.Dispose();
                        m_patientdirectorywriter = null;
                    }
                    if (writer != null)
                    {
                        writer.Dispose();
                        writer = null;
                    }
                    if (m_patientdirectory != null)
                    {
                        m_patientdirectory.Dispose();
                        m_patientdirectory = null;
                    }
                    if (UsedUsers != null)
                    {
                        UsedUsers = null;
                    }
                }
                this._disposed = true;
            }
        }
        #endregion
    }
}
