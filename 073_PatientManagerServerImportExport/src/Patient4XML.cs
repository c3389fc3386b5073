/*
 * Holds a copy of a Noah4Patient's fields for XML output, along with an editable list of actions
 * and a fixed, ordered list of property names. The constructor copies every mapped field once;
 * after that, the object is independent of the source patient and changes only through its
 * setters. String getters never return null: a null value is stored as is but read back as an
 * empty string, so writers can emit it without checks. Value fields such as dates, ids and short
 * codes are returned unchanged.
 */
using System;
using System.Collections.Generic;
using NoahSystemCS_SharedLib;

namespace PatientManagerServer.ImportExport
{
    /// <summary>
    /// Plain data holder: it takes no part in the export logic and only carries values.
    /// </summary>
    internal class Patient4XML
    {
        /// <summary>
        /// Backing field for ID, which is the only property whose name differs from its field.
        /// </summary>
        private int _PatientId;
        private short _ActivePatient;
        private Guid _PatientGUID;
        private string _PatientNo;
        private string _FirstName;
        private string _LastName;
        private string _MiddleName;
        private short _Gender;
        private DateTime _BirthDate;
        private string _Address1;
        private string _Address2;
        private string _Address3;
        private DateTime _CreateDate;
        private int _UserID;
        private string _Salutation;
        private string _Zip;
        private string _City;
        /// <summary>
        /// Copied from the source patient like the other fields, although StreamPatientInfo in the
        /// export does not write it.
        /// </summary>
        private string _CreatedBy;
        private string _Title;

        private string _Province;
        private string _Country;
        private string _HomePhone;
        private string _WorkPhone;
        private string _SSNumber;
        private string _EMail;
        private string _Insurance1;
        private string _Other1;
        private string _Insurance2;
        private string _Other2;
        private string _Referral;
        private string _Physician;
        private string _MobilePhone;

        /// <summary>
        /// Starts empty for every instance; the constructor does not fill it, so actions must be
        /// added by the caller.
        /// </summary>
        private System.Collections.Generic.List<Action4XML> _ActionCollection = new System.Collections.Generic.List<Action4XML> ();

        /// <summary>
        /// Names in the order callers see through Properties. The order differs from the field
        /// order, and the list includes PatientGroup, which has no matching property in this class,
        /// so code that maps these names to properties must allow for a name it cannot find.
        /// </summary>
        private System.Collections.Generic.List<string>    propertyInfos = new System.Collections.Generic.List<string>
{
    "ID",
    "ActivePatient",
    "PatientGUID",
    "PatientNo",
    "FirstName",
    "LastName",
    "MiddleName",
    "Gender",
    "BirthDate",
    "Address1",
    "Address2",
    "Address3",
    "CreateDate",
    "UserID",
    "Salutation",
    "Zip",
    "City",
    "CreatedBy",
    "Title",
    "Province",
    "Country",
    "HomePhone",
    "WorkPhone",
    "SSNumber",
    "EMail",
    "PatientGroup",
    "Insurance1",
    "Insurance2",
    "Other1",
    "Referral",
    "Physician",
    "MobilePhone",
    "Other2"
};

        /// <summary>
        /// A null patient throws on the first line. String fields that are null in the source stay
        /// null here, and only the getters turn them into empty strings.
        /// </summary>
        public Patient4XML(Noah4Patient patient)
        {
            ID = patient.ID;
            ActivePatient = patient.ActivePatient;
            PatientGUID = patient.PatientGUID;
            PatientNo = patient.PatientNo;
            FirstName = patient.FirstName;
            LastName = patient.LastName;
            MiddleName = patient.MiddleName;
            Gender = patient.Gender;
            BirthDate = patient.BirthDate;
            Address1 = patient.Address1;
            Address2 = patient.Address2;
            Address3 = patient.Address3;
            CreateDate = patient.CreateDate;
            UserID = patient.UserID;
            Salutation = patient.Salutation;
            Zip = patient.Zip;
            City = patient.City;
            CreatedBy = patient.CreatedBy;
            Title = patient.Title;
            Province = patient.Province;
            Country = patient.Country;
            HomePhone = patient.HomePhone;
            WorkPhone = patient.WorkPhone;
            SSNumber = patient.SSNumber;
            EMail = patient.EMail;
            Insurance1 = patient.Insurance1;
            Insurance2 = patient.Insurance2;
            Referral = patient.Referral;
            Physician = patient.Physician;
            MobilePhone = patient.MobilePhone;
            Other1 = patient.Other1;
            Other2 = patient.Other2;
        }

        /// <summary>
        /// The setter replaces the list reference outright, and a null value is kept, so a later
        /// get can return null.
        /// </summary>
        public System.Collections.Generic.List<Action4XML> ActionsCollection
        {
            get { return this._ActionCollection; }
            set { this._ActionCollection = value; }
        }

        public int ID
        {
            get { return _PatientId; }
            set { _PatientId = value; }
        }
        public short ActivePatient
        {
            get { return _ActivePatient; }
            set { _ActivePatient = value; }
        }
        public System.Guid PatientGUID
        {
            get { return _PatientGUID; }
            set { _PatientGUID = value; }
        }
        /// <summary>
        /// Every string property below follows this pattern: the setter stores null unchanged, and
        /// the getter turns it into an empty string. For example, a patient with no middle name
        /// reads back as "" rather than null.
        /// </summary>
        public string PatientNo
        {
            get { if (_PatientNo != null) return _PatientNo; else return string.Empty; }
            set { _PatientNo = value; }
        }
        public string FirstName
        {
            get { if (_FirstName != null) return _FirstName; else return string.Empty; }
            set { _FirstName = value; }
        }
        public string LastName
        {
            get { if (_LastName != null) return _LastName; else return string.Empty; }
            set { _LastName = value; }
        }
        public string MiddleName
        {
            get { if (_MiddleName != null) return _MiddleName; else return string.Empty; }
            set { _MiddleName = value; }
        }
        public short Gender
        {
            get { return _Gender; }
            set { _Gender = value; }
        }
        /// <summary>
        /// Not adjusted on read, so an unset date comes back as DateTime.MinValue.
        /// </summary>
        public DateTime BirthDate
        {
            get { return _BirthDate; }
            set { _BirthDate = value; }
        }
        public string Address1
        {
            get { if (_Address1 != null) return _Address1; else return string.Empty; }
            set { _Address1 = value; }
        }
        public string Address2
        {
            get { if (_Address2 != null) return _Address2; else return string.Empty; }
            set { _Address2 = value; }
        }
        public string Address3
        {
            get { if (_Address3 != null) return _Address3; else return string.Empty; }
            set { _Address3 = value; }
        }
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        public string Salutation
        {
            get { if (_Salutation != null) return _Salutation; else return string.Empty; }
            set { _Salutation = value; }
        }
        public string Zip
        {
            get { if (_Zip != null) return _Zip; else return string.Empty; }
            set { _Zip = value; }
        }
        public string City
        {
            get { if (_City != null) return _City; else return string.Empty; }
            set { _City = value; }
        }
        public string CreatedBy
        {
            get { if (_CreatedBy != null) return _CreatedBy; else return string.Empty; }
            set { _CreatedBy = value; }
        }
        public string Title
        {
            get { if (_Title != null) return _Title; else return string.Empty; }
            set { _Title = value; }
        }
        public string Province
        {
            get { if (_Province != null) return _Province; else return string.Empty; }
            set { _Province = value; }
        }
        public string Country
        {
            get { if (_Country != null) return _Country; else return string.Empty; }
            set { _Country = value; }
        }
        public string HomePhone
        {
            get { if (_HomePhone != null) return _HomePhone; else return string.Empty; }
            set { _HomePhone = value; }
        }
        public string WorkPhone
        {
            get { if (_WorkPhone != null) return _WorkPhone; else return string.Empty; }
            set { _WorkPhone = value; }
        }
        public string SSNumber
        {
            get { if (_SSNumber != null) return _SSNumber; else return string.Empty; }
            set { _SSNumber = value; }
        }
        public string EMail
        {
            get { if (_EMail != null) return _EMail; else return string.Empty; }
            set { _EMail = value; }
        }
        public string Insurance1
        {
            get { if (_Insurance1 != null) return _Insurance1; else return string.Empty; }
            set { _Insurance1 = value; }
        }
        public string Insurance2
        {
            get { if (_Insurance2 != null) return _Insurance2; else return string.Empty; }
            set { _Insurance2 = value; }
        }
        public string Referral
        {
            get { if (_Referral != null) return _Referral; else return string.Empty; }
            set { _Referral = value; }
        }
        public string Physician
        {
            get { if (_Physician != null) return _Physician; else return string.Empty; }
            set { _Physician = value; }
        }
        public string Other1
        {
            get { if (_Other1 != null) return _Other1; else return string.Empty; }
            set { _Other1 = value; }
        }
        public string Other2
        {
            get { if (_Other2 != null) return _Other2; else return string.Empty; }
            set { _Other2 = value; }
        }
        public string MobilePhone
        {
            get { if (_MobilePhone != null) return _MobilePhone; else return string.Empty; }
            set { _MobilePhone = value; }
        }

        /// <summary>
        /// Returns the same list instance every time, so a caller that adds or removes names
        /// changes it for every later caller of this object.
        /// </summary>
        public System.Collections.Generic.List<string> Properties
        {
            get { return this.propertyInfos; }
        }
    }
}
