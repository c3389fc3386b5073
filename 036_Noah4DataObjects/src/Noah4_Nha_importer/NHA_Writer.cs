using System;
using System.Collections.Generic;
using System.IO;
using NoahSystemCS_SharedLib;

using CommonUtil;
using NHAStructures;

using System.Windows.Forms;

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
        /// One exporter instance per writer, created together with the writer.
        /// </summary>
        Nha_exporter nhaexp = new Nha_exporter();

        /// <summary>
        /// Initializes a new instance of the NHA_Writer class.
        /// Really opens the source-file, regulary.
        /// </summary>
        /// <param name="filename"></param>
        public NHA_Writer(string filename)
        {
        }

        public void NHA_Finalize()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns a long, which leaves room for archive offsets beyond the int range.
        /// </summary>
        public long WriteBlob(byte[] data, uint type, bool compressed)
        {
            // As shown, always returns 0 whatever the data, type or compression flag.
            return 0;
        }

        /// <summary>
        /// Gets the Noah Root Section Value
        /// </summary>
        /// <returns></returns>
        public long WriteRootSection()
        {
            return 0;
        }

        /// <summary>
        /// Initializes the Nha-File for Export
        /// </summary>
        /// <param name="clients"></param>
        /// <returns></returns>
        public PatientSectionClientInfo[] InitalizeNhaFile(int clients)
        {
            // As shown, returns null for any client count, so callers must handle a null array.
            return null;
        }

        public long WriteClientInfo(PatientSectionClientInfo[] clientinfos)
        {
            return 0;
        }

        public long ExportPatient(long patientid)
        {
            return 0;
        }

        public long ExportUsers()
        {
            return 0;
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
        private SortedList<string, int> cachedUsers;
        private int m_ActionCount;
        /// <summary>
        /// Maps action IDs to unique IDs within the archive being imported.
        /// </summary>
        private Dictionary<int, int> m_ActionID2UniqueID;
        /// <summary>
        /// Action references collected during import, keyed by int ID.
        /// </summary>
        private Dictionary<int, int> m_ActionRefs;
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

        public Nha_Handler() { }

        /// <summary>
        /// Takes untyped Array arguments, so element types are not checked at compile time.
        /// </summary>
        public static Array Concat(Array first, Array second)
        {
            return null;
        }

        private static string getText(System.Xml.XmlNode objNode)
        {
            return null;
        }

        /// <summary>
        /// The overloads without MaxLength or bAllownull all lead to this fuller form.
        /// </summary>
        private static string getAttributeData(System.Xml.XmlNode objNode, string AttributeName, bool bAllownull, int MaxLength)
        {
            return null;
        }

        private static string getAttributeData(System.Xml.XmlNode objNode, string AttributeName, int MaxLength)
        {
            return null;
        }

        private static string getAttributeData(System.Xml.XmlNode objNode, string AttributeName, bool bAllownull)
        {
            return null;
        }

        private static string getAttributeData(System.Xml.XmlNode objNode, string AttributeName)
        {
            return null;
        }
        private static string getElementData(System.Xml.XmlNode objNode, string ElementName)
        {
            return null;
        }

        private DateTime getDate(System.Xml.XmlNode objNode, string token)
        {
            return new DateTime();
        }

        /// <summary>
        /// The def argument is meant as the fallback when the token is absent; as shown the method
        /// always returns true.
        /// </summary>
        private static bool getBoolean(System.Xml.XmlNode objNode, string token, bool def)
        {
            return true;
        }

        private static short getShort(System.Xml.XmlNode objNode, string token, short def)
        {
            return 0;
        }

        private static int getInt(System.Xml.XmlNode objNode, string token, int def)
        {
            return 0;
        }

        private int getUserID(System.Xml.XmlNode objNode)
        {
            return 0;
        }

        private static int getDataTypeCode(System.Xml.XmlNode objNode)
        {
            return 0;
        }

        private static byte[] getElementBlob(System.Xml.XmlNode objNode, string token)
        {
            return null;
        }

        private int LookUpActionID(int UniqueID)
        {
            return 0;
        }
        private void UpdateActionRefs()
        {
        }
        private void importActionRefs(System.Xml.XmlNode objNode, int UniqueID)
        {
        }
        private void importAction(System.Xml.XmlNode objNode, DateTime defaultcreatedate)
        {
        }
        private void importActions(System.Xml.XmlNode objNode, DateTime defaultcreatedate)
        {
        }
        private void importSession(System.Xml.XmlNode objNode)
        {
        }
        private void importSessions(System.Xml.XmlNode objNode)
        {
        }
 
        private void ImportPatient(System.Xml.XmlNode objNode, int defCountryCode, int defLanguageCode)
        {
        }

        private void ImportPatient2Patient(System.Xml.XmlNode objNode, Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
        }

 
        private void ImportPatients(System.Xml.XmlNode objNode, int defCountryCode, int defLanguageCode)
        {
        }

        private void ImportPatients2Patient(System.Xml.XmlNode objNode, Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
        }

        /// <summary>
        ///Main Import logic: import from Nativ-Xml-Format to Noah-Database.
        /// Uses forcedPatient to force Patient-ID for Patient-Create-Session. 
        /// Usedd for single-patient import on new database.
        /// </summary>
        /// <param name="xmldomdoc"></param>
        private void ImportDocument(System.Xml.XmlNode xmldomdoc, int defCountryCode, int defLanguageCode)
        {
        }

        private void ImportDocument2Patient(System.Xml.XmlNode xmldomdoc, Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
        }


        /// <summary>
        /// Imports a Patient from XML.
        /// </summary>
        /// <param name="xmldata"></param>
        /// <param name="Options"></param>
        /// <param name="ForcedPatientID"></param>
        public void ImportXml(object xmldata, NativeImportOptions Options, int ForcedPatientID, int defCountryCode, int defLanguageCode)
        {
        }

        /// <summary>
        /// Get Patient-Details
        /// </summary>
        /// <param name="xmldata"></param>
        public void GetPatientInfoFromXML(byte[] xmldata, out Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
            patient = null;
        }

        /// <summary>
        /// Get User-List from XML 
        /// </summary>
        /// <param name="xmldata"></param>
        public void GetUserListFromXML(ref object xmldata, out string[] Users)
        {
            Users  = null;
        }


        /// <summary>
        /// Out values are all assigned, so callers always get them back: null strings and a zero
        /// action count as shown.
        /// </summary>
        public void ImportXmlFromSafeArray(byte[] xmldata,NativeImportOptions Options,
                       int ForcedPatientID, string PatientNo, out string imported_firstname,out string imported_lastname,out string imported_clientno, out int imported_actioncount, int defCountryCode, int defLanguageCode)
        {
            imported_firstname = null;
            imported_lastname = null;
            imported_clientno = null;
            imported_actioncount = 0;
        }

        /// <summary>
        /// Get PatientInfo From XML from Safearray
        /// Called fromt the Xml-Server
        /// </summary>
        /// <param name="xmldata"></param>
        public void GetPatientInfoFromXMLFromSafeArray(byte[] xmldata, out Noah4Patient patient, int defCountryCode, int defLanguageCode)
        {
            patient = null;
        }

        public void GetUserListFromXMLFromSafeArray(byte[] xmldata, out string[] Users)
        {
            Users = null;
        }

        private static string RemoveUnknownCharsFromString(string s)
        {
            return null;
        }

  
        public void Dispose()
        {
        }
    }

}
