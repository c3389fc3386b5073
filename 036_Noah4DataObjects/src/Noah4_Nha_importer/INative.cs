/*
 * Describes the sections of the native data file, the import choices, and a fixed 12-byte
 * RootSection block of three offsets. NhaNoah4Patient exposes the string fields of its
 * Noah4Patient base through properties, and each property runs the value through Strip on both
 * read and write. Strip removes double quotes and cuts the value to a per-field limit of 20 or 64
 * characters. StringFields reaches each base field by name through reflection, so the base object
 * is the only storage. NoahDatabaseIF lists the database operations on patients, users, sessions,
 * actions and action references, all keyed by int IDs.
 */
using System;
using System.Collections.Generic;


using NoahSystemCS_SharedLib;

namespace Noah4_Nha_importer
{
    /// <summary>
    /// Define all the sections in the data file in terms of 1 based indices.
    /// </summary>
    public enum NHAFileSections
    {
        /// <summary>
        /// No member has the value 0, so default(NHAFileSections) is not one of the named sections.
        /// Subtract 1 to use a value as a zero-based array index.
        /// </summary>
        ROOTSECTION = 1,
        CLIENTDIRECTORY = 2,
        USERSECTION = 3,
        MICSSECTION = 4,
        CLIENTSECTION = 5
    };

    /// <summary>
    /// Decide what kind of import the we're doing
    /// </summary>
    public enum NativeImportOptions
    {
        /// <summary>
        /// Only New is numbered explicitly. Replace, Merge and Skip follow as 1, 2 and 3, and the
        /// enum's default value is New.
        /// </summary>
        New = 0, 
        Replace,
        Merge,
        Skip
    };

    // hardcoded 12 bytes on purpose
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 12)]
    [Serializable]
    public struct RootSection
    {
        /// <summary>
        /// Each of the three fields is marshalled as a 4-byte I4, so Size = 12 covers them exactly
        /// with no padding. Declaration order fixes the bytes: 0-3 PatientDirectoryOffset, 4-7
        /// UserOffset, 8-11 MicsOffset.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public int PatientDirectoryOffset;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public int UserOffset;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public int MicsOffset;  
    }

    /// <summary>
    /// Adds no string storage of its own. Every property below reads and writes a field of the
    /// Noah4Patient base through mStringProperties.
    /// </summary>
    public class NhaNoah4Patient:Noah4Patient
    {
        /// <summary>
        /// The string fields of the base class, each named as its field there.
        /// </summary>
        protected enum Properties
        {
            /// <summary>
            /// Each name must match a field of Noah4Patient exactly, because StringFields looks
            /// fields up by the member's ToString(). A name with no matching public field makes
            /// GetField return null, and the indexer then throws NullReferenceException.
            /// </summary>
            PatientNo, FirstName, LastName, MiddleName, Salutation, Title, Address1, Address2, Address3, Province, Zip, City,
            Country, HomePhone, WorkPhone, SSNumber, EMail, Insurance1, Insurance2, Referral, Physician, MobilePhone, Other1, Other2
        }

        /// <summary>
        /// The base class's string fields by Properties index, so what the properties below store
        /// is what a Noah4Patient reader sees.
        /// </summary>
        protected readonly StringFields mStringProperties;

        public NhaNoah4Patient()
        {
            // Passing this makes the indexer read and write this same object's base fields.
            mStringProperties = new StringFields(this);
        }

        /// <summary>
        /// Maps a Properties index to a Noah4Patient field by name. It holds no copies, so every
        /// get and set goes straight to the patient it was built with.
        /// </summary>
        protected class StringFields
        {
            private readonly Noah4Patient m_Patient;

            internal StringFields(Noah4Patient patient)
            {
                m_Patient = patient;
            }

            public string this[int index]
            {
                // The cast needs the field to hold a string. A field of another type throws
                // InvalidCastException, and a null field comes back as null.
                get { return (string)Field(index).GetValue(m_Patient); }
                set { Field(index).SetValue(m_Patient, value); }
            }

            /// <summary>
            /// The lookup runs again on every access, with nothing cached. For example, index 3
            /// casts to Properties.MiddleName, so GetField("MiddleName") is called.
            /// </summary>
            private static System.Reflection.FieldInfo Field(int index)
            {
                // An index outside the enum's range makes ToString() give the number itself, such
                // as "99". No field has that name, so GetField returns null.
                return typeof(Noah4Patient).GetField(((Properties)index).ToString());
            }
        }

        /// <summary>
        /// Strip runs on both set and get. The value is capped even if the base field was filled
        /// some other way: 25 characters set here are stored as the first 20.
        /// </summary>
        public string PatientNo
        {
            get 
            {
                return Strip(mStringProperties[(int)Properties.PatientNo], 20);
            }
            set
            {

                mStringProperties[(int)Properties.PatientNo] = Strip(value, 20);
            }
        }
        public string FirstName
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.FirstName],20);
            }
            set
            {
                mStringProperties[(int)Properties.FirstName] = Strip(value, 20);
            }
        }
        public string LastName
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.LastName],20);
            }
            set
            {
                mStringProperties[(int)Properties.LastName] = Strip(value, 20);
            }
        }
        public string MiddleName
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.MiddleName],20);
            }
            set
            {
                mStringProperties[(int)Properties.MiddleName] = Strip(value, 20);
            }
        }
        public string Salutation
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Salutation],20);
            }
            set
            {
                mStringProperties[(int)Properties.Salutation] = Strip(value, 20);
            }
        }
        public string Title
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Title],20);
            }
            set
            {
                mStringProperties[(int)Properties.Title] = Strip(value, 20);
            }
        }
        /// <summary>
        /// The three address lines allow 64 characters, where most other fields allow 20.
        /// </summary>
        public string Address1
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Address1],64);
            }
            set
            {
                mStringProperties[(int)Properties.Address1] = Strip(value, 64);
            }
        }
        public string Address2
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Address2],64);
            }
            set
            {
                mStringProperties[(int)Properties.Address2] = Strip(value, 64);
            }
        }
        public string Address3
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Address3],64);
            }
            set
            {
                mStringProperties[(int)Properties.Address3] = Strip(value, 64);
            }
        }
        public string Province
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Province],20);
            }
            set
            {
                mStringProperties[(int)Properties.Province] = Strip(value,20);
            }
        }
        public string Zip
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Zip],20);
            }
            set
            {
                mStringProperties[(int)Properties.Zip] = Strip(value, 20);
            }
        }
        public string City
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.City],20);
            }
            set
            {
                mStringProperties[(int)Properties.City] = Strip(value, 20);
            }
        }
        public string Country
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Country],20);
            }
            set
            {
                mStringProperties[(int)Properties.Country] = Strip(value, 20);
            }
        }
        public string HomePhone
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.HomePhone],20);
            }
            set
            {
                mStringProperties[(int)Properties.HomePhone] = Strip(value, 20);
            }
        }
        public string WorkPhone
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.WorkPhone],20);
            }
            set
            {
                mStringProperties[(int)Properties.WorkPhone] = Strip(value, 20);
            }
        }
        public string SSNumber
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.SSNumber],20);
            }
            set
            {
                mStringProperties[(int)Properties.SSNumber] = Strip(value, 20);
            }
        }
        /// <summary>
        /// EMail shares the 64-character limit of the address lines.
        /// </summary>
        public string EMail
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.EMail],64);
            }
            set
            {
                mStringProperties[(int)Properties.EMail] = Strip(value, 64);
            }
        }
        public string Insurance1
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Insurance1],20);
            }
            set
            {
                mStringProperties[(int)Properties.Insurance1] = Strip(value, 20);
            }
        }
        public string Insurance2
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Insurance2],20);
            }
            set
            {
                mStringProperties[(int)Properties.Insurance2] = Strip(value, 20);
            }
        }
        public string Referral
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Referral],20);
            }
            set
            {
                mStringProperties[(int)Properties.Referral] = Strip(value, 20);
            }
        }
        public string Physician
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Physician],20);
            }
            set
            {
                mStringProperties[(int)Properties.Physician] = Strip(value, 20);
            }
        }
        public string MobilePhone
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.MobilePhone],20);
            }
            set
            {
                mStringProperties[(int)Properties.MobilePhone] = Strip(value, 20);
            }
        }
        public string Other1
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Other1],20);
            }
            set
            {
                mStringProperties[(int)Properties.Other1] = Strip(value, 20);
            }
        }
        /// <summary>
        /// The last member of Properties. Its setter, like all the others, stores the value only
        /// after Strip.
        /// </summary>
        public string Other2
        {
            get
            {
                return Strip(mStringProperties[(int)Properties.Other2],20);
            }
            set
            {
                mStringProperties[(int)Properties.Other2] = Strip(value, 20);
            }
        }

        /// <summary>
        /// Quotes are removed before the length check, so the limit counts the characters that
        /// remain. For example, "\"Smith\"" with maxlen 20 becomes "Smith". A 25-character value
        /// with no quotes becomes its first 20 characters.
        /// </summary>
        private string Strip(string s, int maxlen)
        {
            string cleanstring;
            // s must not be null, because Replace on a null string throws NullReferenceException.
            // This holds for both getters and setters.
            cleanstring = s.Replace("\"", "");
            if (cleanstring.Length <= maxlen)
                return cleanstring;
            return cleanstring.Substring(0, maxlen);
        }
    }

    /// <summary>
    /// Patient, user, session and action records are linked by int IDs. Sessions are fetched by
    /// patient ID, actions by session ID, and action references by action ID.
    /// </summary>
    public interface NoahDatabaseIF
    {
        void Initialize();
        void Uninitialize();
        void DeleteAndCompact();
        /// <summary>
        /// Adds the patient (with its ID when that is not 0) or updates it; sets the patient's ID.
        /// </summary>
        void PutPatient(Noah4Patient patient);
        List<Noah4Patient> GetPatients();
        int PutUser(string Initials);
        bool HasUser(string Initials);
        int GetUserFromUserInitials(string Initials);
        List<Noah4Session> GetSessionsForPatient(int patientid);
        void DeletePatient(int patientid);
        List<int> GetActionReferences(int actionID);
        List<Noah4Action> GetActionsForSession(int sessionID);
        void PutActionReference(int UniqueID, int RefUniqueID);
        /// <summary>
        /// Takes the session, user, data type code and creation date together and returns an int
        /// action ID.
        /// </summary>
        int GetActionIdForImportMerge(int sessionid, int userid, int datatypecode, DateTime createdate);
        void GetActionFromID(int id, out Noah4Action action);
        /// <summary>
        /// The action is passed by ref, so the implementation can replace the caller's Noah4Action
        /// value.
        /// </summary>
        void PutAction(ref Noah4Action action);
        /// <summary>
        /// sessionid is passed by ref, so the caller's variable can come back holding a different
        /// session ID.
        /// </summary>
        void GetOrPutSession(ref int sessionid, int patientid, DateTime createdate);
    }
}
