/*
 * Exports patient and user records obtained through an IWebDatabaseCallback into binary form. The
 * constructor rejects a callback that reports both pre-populate and init mode, and one that
 * reports purge mode. ExportPatient(int) has NHAX_PatientFile fetch one patient, write it into a
 * memory stream and return its bytes. ExportUsers has NHAX_UserFile write the users in UsedUsers
 * and copies that output into the blob writer at the user-file area named by rootsection,
 * recording its size there. NHA_Finalize then writes rootsection's fields, and writer and
 * rootsection must be set before ExportUsers or NHA_Finalize is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Noah;
using NoahSystemCS_SharedLib;

namespace NoahWebIntegration
{
    ///Container of high level routines tied closely to the
    ///intented implementations of "Noah for Client".    
    public class NHAX_Export : System.IDisposable
    {
        IWebDatabaseCallback m_DatabaseCallback;
        /// <summary>
        /// Distinct user ids gathered through AddUser and handed to the user-file export.
        /// </summary>
        internal List<int> UsedUsers;
        /// <summary>
        /// Offsets and sizes of the output layout; ExportUsers updates userfile_size and
        /// WriteRootSection writes all of these fields.
        /// </summary>
        internal RootxSection rootsection;
        private BlobWriterBase writer;

        #region Add used users to array
        /// <summary>
        /// Contains is a linear scan, so each call costs time in proportion to the list length.
        /// </summary>
        private void AddUser(int user)
        {
            if (!UsedUsers.Contains(user))//check to see if we have not added this user yet
            {
                UsedUsers.Add(user);
            }
        }
        #endregion
        #region Get user initials
        /// <summary>
        /// Uses the decimal id itself, so 42 gives "42".
        /// </summary>
        private string GetUserInitials(int userid)
        {
            return userid.ToString();
        }


        #endregion
        /// <summary>
        /// Writes a NoahPatient element whose five attributes come from PATIENT_DATA, lets
        /// PATIENT_DATA write its own content inside it, then closes the element.
        /// </summary>
        private void StreamPatientInfo(NoahXmlWriter output, Noah4Patient patient)
        {
            PATIENT_DATA patientinfo = patient.PATIENT_DATA;
            output.WriteStartDocument();

            output.WriteStartElement("NoahPatient",
                new
                KeyValuePair<String, String>("SITE_ID", patientinfo.SITE_ID.ToString()),
                new
                KeyValuePair<String, String>("PATIENT_KEY", patientinfo.PKEY.ToString()),
                new
                KeyValuePair<String, String>("CREATOR", patientinfo.CREATOR.ToString()),
                new
                KeyValuePair<String, String>("REINIT_COUNTER", patientinfo.REINIT_COUNTER.ToString()),
                new
                KeyValuePair<String, String>("ORIG_PAT_ID", patientinfo.orig_patient_id.ToString()));

            patientinfo.WriteXml(output);
            output.WriteEndElement();            
        }

        ///<summary>
        ///    Export a single patient into a new XML blob
        ///    xml blob is returned
        ///    this function can be called independently and the
        ///    Noah4Patient structure disposed of and restore more
        ///    independence to memory management.
        ///    Main disadvantage with this technique is that we do not
        ///    take advantage of faster data read time
        ///</summary>
        private void ExportPatient(int patientid, Stream stream, long offset)
        {
            // The using block disposes the patient file even when the fetch or the write throws.
            using (NHAX_PatientFile dataFile = new NHAX_PatientFile(m_DatabaseCallback))
    {
                Noah4Patient patient = dataFile.FetchPatient(patientid);
                if (patient == null)
                {
                    throw new GeneralException(NoahExceptions.FILEIO_ERROR, "ExportPatient", "Could not read patient data");
                }

                dataFile.WriteNoahPatientFile(patient, stream, offset);
            }
        }

        //************** Export user info *************
        private void ExportUsedUsers(Stream stream)
        {
            //Internal check for using this function, when everything's done right
            //it's not really needed, but just in case something is missed in the design
            if (1 == Thread.Enforcer)
            {
                // Thread.Enforcer serves as a busy flag: 1 means a user export is already running,
                // so a nested or concurrent call is refused.
                throw new GeneralException(NoahExceptions.GENERAL_EXPORT_ERROR, "ExportUsedUsers", "Thread Violation - !FATAL!");                
            }
            else
            {
                Thread.Enforcer = 1;
            }
            try
            {
                using (NHAX_UserFile userFile = new NHAX_UserFile(m_DatabaseCallback))
                {
                    userFile.WriteNoahUserFile(m_DatabaseCallback, UsedUsers, stream);
                }
            }
            finally
            {
                // Cleared in finally so that a failed export does not leave the flag set and block
                // later exports.
                Thread.Enforcer = 0;
            }
        }

        /// <summary>
        /// Seeks to rootsection.TotalSize and writes the fields in a fixed order using
        /// BinaryWriter's little-endian encoding. Any reader must use the same order and sizes.
        /// </summary>
        private void WriteRootSection()
        {
            writer.Position = rootsection.TotalSize; //WriteBlob to the end of the initialized root area
            writer.Writer.Write(rootsection.signature);
            writer.Writer.Write(rootsection.size);
            // ToBinary keeps the DateTime Kind in one Int64, which DateTime.FromBinary turns back
            // into a DateTime.
            writer.Writer.Write(rootsection.update_time.ToBinary());
            writer.Writer.Write(rootsection.create_time.ToBinary());
            writer.Writer.Write(rootsection.version);
            writer.Writer.Write(rootsection.userfile_size);
            writer.Writer.Write(rootsection.userfile_start);
            writer.Writer.Write(rootsection.patientfile_num);
            writer.Writer.Write(rootsection.patient_start);
            writer.Writer.Write(rootsection.track_start);
            writer.Writer.Write(rootsection.private_start);
        }

        public NHAX_Export(IWebDatabaseCallback dbcb)
        {
            if (dbcb.isPrePopulateMode() && dbcb.isDBInitMode())
            {
                throw new ArgumentException("Can't have Init and PrePopulate modes simultaneously");
            }

            if (dbcb.isPurgeMode())
            {
                throw new GeneralException(NoahExceptions.INVALID_PARAMETER, "NHAX_Export::Constructor", "Cannot use regular INTSrvr for PURGE Mode");
            }

            m_DatabaseCallback = dbcb;
            UsedUsers = new System.Collections.Generic.List<int>();
        }

        /// public API 1  - Binary in Memory to memory
        public byte[] ExportPatient(int patientid)
        {
            MemoryStream ms = new MemoryStream();

            long offset = 0;

            // Outside patient mode nothing is written and an empty array is returned.
            if (m_DatabaseCallback.isPatientMode())
            {
                ExportPatient(patientid, ms, offset);
                offset = ms.Position;
            }

            ms.Position = 0;

            BinaryReader br = new BinaryReader(ms);
            // The int cast limits the result to streams under 2 GB.
            byte[] ret = br.ReadBytes((int)ms.Length);
            return ret;
        }
        
        /// <summary>
        /// Example: with userfile_start 1000 and 104 bytes produced, writing starts at 1004 with
        /// 100, then 1004, then the first 100 bytes, ending at 1112, so userfile_size becomes 112.
        /// </summary>
        public long ExportUsers()
        {
            rootsection.userfile_size = 0;
            long offset = rootsection.userfile_start + 4;//skip userfile id
            using (MemoryStream ms = new MemoryStream())
            {
                ExportUsedUsers(ms);

                if (ms.Length == 0)
                {
                    //Somehow patient wasn't used and so there are no users
                    return 0;
                }

                ms.Position = 0;

                writer.Position = offset;

                // The length field counts Length - 4 bytes, matching the copy below, which takes
                // bytes from the start of the buffer and leaves out the last four.
                writer.Writer.Write((int)ms.Length - 4);
                writer.Writer.Write((int)rootsection.userfile_start + 4);

                byte[] bent = new byte[ms.Length - 4];
                ms.Read(bent, 0, bent.Length);

                writer.Writer.Write(bent);

                offset = writer.Position;
            }
            
            rootsection.userfile_size = (int)(offset - rootsection.userfile_start);//Set new userfile_size

            // Returns the callback's latest remote user id, not the number of bytes written.
            return m_DatabaseCallback.LatestUserRemoteID();
        }

        /// <summary>
        /// Call this after the exports, since it writes rootsection's sizes and offsets as they
        /// stand.
        /// </summary>
        public void NHA_Finalize()
        {            
            WriteRootSection();
        }

        public void Dispose()
        {
	        InternalDispose(true);
	        System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the blob writer, then the patient directory writer before its memory stream,
        /// nulling each so that later calls skip it.
        /// </summary>
        private void InternalDispose(bool disposing)
        {
	        if (!_disposed)
	        {
                if (writer != null)
                {
                    writer.Dispose();
                    writer = null;
                }
                if (m_patientdirectorywriter != null)
                {
                    m_patientdirectorywriter.Dispose();
                    m_patientdirectorywriter = null;
                }
                if (m_patientdirectory != null)
                {
                    m_patientdirectory.Dispose();
                    m_patientdirectory = null;
                }
	        }
        }

        private bool _disposed;
        private MemoryStream m_patientdirectory;
        private NoahXmlWriter m_patientdirectorywriter;
    };
}
