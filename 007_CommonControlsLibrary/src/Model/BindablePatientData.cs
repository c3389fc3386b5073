/*
 * Wraps one patient record and its actions as a bindable view model. The constructor copies the
 * identifiers, the patient's names and birth date, the action array and a generated text
 * description out of a Noah4WELVOLIAPatientActions. It writes the backing fields directly, so no
 * change notifications fire while the object is being built. After construction, each property
 * setter raises PropertyChanged only when the new value differs from the stored one. Sessions is
 * not filled by the constructor and stays null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NoahSystemCS_SharedLib;
using BusinessSystemExternalControlsLibrary;

namespace CommonControlsLibrary.Model
{
    /// <summary>
    /// Bindable wrapper around one patient and their actions, filled once from a
    /// Noah4WELVOLIAPatientActions record.
    /// </summary>
    public class BindablePatientData : ViewModelBase
    {
        /// <summary>
        /// The Noah patient the names, birth date and description were copied from; later writes to
        /// FirstName, LastName or BirthDate change only this wrapper's fields, not this object.
        /// </summary>
        private Noah4Patient _patient;
        /// <summary>
        /// Not set by the constructor, so it is null until the Sessions setter is used.
        /// </summary>
        private List<BindableSessionData> _sessions;
        /// <summary>
        /// Null when the source record had no action array; otherwise a new list holding the same
        /// action objects.
        /// </summary>
        private List<Noah4Action> _noah4Actions;
        private int _welvoliaID;
        private string _Bespid;
        private string _patientDescription;
        private string _firstName;
        private string _lastName;
        /// <summary>
        /// Backing field shared by BirthDate and BirthDateDateTime, so a write through either
        /// setter changes what both getters return.
        /// </summary>
        private DateTime? _birthDate;


        public int WelvoliaID
        {
            get { return _welvoliaID; }
            set
            {
                // Skips the assignment and the notification when the value is unchanged, so
                // bindings are not refreshed by no-op writes; every setter in this class follows
                // the same pattern.
                if (_welvoliaID != value)
                {
                    _welvoliaID = value;
                    OnPropertyChanged("WelvoliaID");
                }

            }
        }

        public string Bespid
        {
            get { return _Bespid; }
            set
            {
                if (_Bespid != value)
                {
                    _Bespid = value;
                    OnPropertyChanged("Bespid");
                }
            }
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;
                    OnPropertyChanged("FirstName");
                }
            }
        }
        public string LastName
        {
            get{ return _lastName;}
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    OnPropertyChanged("LastName");
                }
            }
        }
        public DateTime? BirthDate
        {
            get { return _birthDate; }
            set
            {
                if (_birthDate != value)
                {
                    _birthDate = value;
                    OnPropertyChanged("BirthDate");
                }
            }
        }

        public DateTime BirthDateDateTime
        {
            // The nullable is boxed and passed to Convert.ToDateTime(object), so a null birth date
            // comes back as DateTime.MinValue instead of throwing; a set date is returned
            // unchanged.
            get { return Convert.ToDateTime(_birthDate); }
            set
            {
                // Shares the backing field with BirthDate and announces both properties.
                if (_birthDate != value)
                {
                    // value is a plain DateTime, so writing DateTime.MinValue here stores a
                    // non-null date, unlike writing null through BirthDate.
                    _birthDate = value;
                    OnPropertyChanged("BirthDate");
                    OnPropertyChanged("BirthDateDateTime");
                }
            }
        }
        public Noah4Patient Patient
        {
            get
            {
                return _patient;
            }
            set
            {
                if (_patient != value)
                {
                    _patient = value;
                    OnPropertyChanged("Patient");
                }
            }
        }
        public string PatientDescription
        {
            get { return _patientDescription; }
            set
            {
                if (_patientDescription != value)
                {
                    _patientDescription = value;
                    OnPropertyChanged("PatientDescription");
                }
            }
        }
        public List<BindableSessionData> Sessions
        {
            get
            {
                return _sessions;
            }
            set
            {
                // List comparison is by reference, so assigning a different list raises Sessions
                // even when the contents are equal, while adding or removing items in the current
                // list raises nothing.
                if (_sessions != value)
                {
                    _sessions = value;
                    OnPropertyChanged("Sessions");
                }
            }
        }
        public List<Noah4Action> Noah4Actions
        {
            get
            {
                return _noah4Actions;
            }
            set
            {
                // Same reference comparison as Sessions: only replacing the list instance
                // notifies.
                if(_noah4Actions != value)
                {
                    _noah4Actions = value;
                    OnPropertyChanged("Noah4Actions");
                }
            }
        }
        /// <summary>
        /// Precondition: the argument and its Noah4Patient must be non-null, because both are
        /// dereferenced before any null check.
        /// </summary>
        public BindablePatientData(Noah4WELVOLIAPatientActions noah4WelvoliaPatientActions)
        {
            //Set the embedded Noah patient
            _welvoliaID = noah4WelvoliaPatientActions.WELVOLIADbId;
            _Bespid = noah4WelvoliaPatientActions.Noah4Patient.BackEndSystemPatientId;
            _patient = noah4WelvoliaPatientActions.Noah4Patient;
            _firstName = _patient.FirstName;
            _lastName = _patient.LastName;
            _birthDate = _patient.BirthDate;
            if(noah4WelvoliaPatientActions.Noah4Actions != null)
            {
                _noah4Actions = GetActions(noah4WelvoliaPatientActions.Noah4Actions);
            }
            // Must stay after _patient is assigned, because GetDescription reads the first name
            // through the Patient property rather than through its argument.
            _patientDescription = GetDescription(noah4WelvoliaPatientActions.Noah4Patient);
        }
        /// <summary>
        /// Gets the descritption of the Noah4Patient data for use in the patient stack panel in Noah
        /// </summary>
        /// <param name="patient">Noah Patient</param>
        /// <returns></returns>
        private string GetDescription(Noah4Patient patient)
        {
            if(patient == null)
            {
                return null;
            }
            // Builds one "Name:value" line per field, each ending in a space and a newline, in the
            // fixed order below. A null field formats as empty, e.g. a missing MiddleName gives
            // "MiddleName: \n". Dates are formatted with the current culture.
            string retVal = string.Format("{0}:{1} \n", "FirstName", Patient.FirstName) +
                        string.Format("{0}:{1} \n", "MiddleName", patient.MiddleName) +
                        string.Format("{0}:{1} \n", "LastName", patient.LastName) +
                        string.Format("{0}:{1} \n", "PatientNo", patient.PatientNo) +
                        string.Format("{0}:{1} \n", "Gender", patient.Gender) +
                        string.Format("{0}:{1} \n", "Address1", patient.Address1) +
                        string.Format("{0}:{1} \n", "Address2", patient.Address2) +
                        string.Format("{0}:{1} \n", "Address3", patient.Address3) +
                        string.Format("{0}:{1} \n", "City", patient.City) +
                        string.Format("{0}:{1} \n", "Zip", patient.Zip) +
                        string.Format("{0}:{1} \n", "Province", patient.Province) +
                        string.Format("{0}:{1} \n", "Country", patient.Country) +
                        string.Format("{0}:{1} \n", "SSNumber", patient.SSNumber) +
                        string.Format("{0}:{1} \n", "Title", patient.Title) +
                        string.Format("{0}:{1} \n", "Salutation", patient.Salutation) +
                        string.Format("{0}:{1} \n", "Physician", patient.Physician) +
                        string.Format("{0}:{1} \n", "ActivePatient", patient.ActivePatient) +
                        string.Format("{0}:{1} \n", "BirthDate", patient.BirthDate) +
                        string.Format("{0}:{1} \n", "CreateDate", patient.CreateDate) +
                        string.Format("{0}:{1} \n", "CreatedBy", patient.CreatedBy) +
                        string.Format("{0}:{1} \n", "EMail", patient.EMail) +
                        string.Format("{0}:{1} \n", "HomePhone", patient.HomePhone) +
                        string.Format("{0}:{1} \n", "MobilePhone", patient.MobilePhone) +
                        string.Format("{0}:{1} \n", "WorkPhone", patient.WorkPhone) +
                        string.Format("{0}:{1} \n", "Insurance1", patient.Insurance1) +
                        string.Format("{0}:{1} \n", "Insurance2", patient.Insurance2) +
                        string.Format("{0}:{1} \n", "Other1", patient.Other1) +
                        string.Format("{0}:{1} \n", "Other2", patient.Other2) +
                        string.Format("{0}:{1} \n", "Referral", patient.Referral);
            return retVal;
        }

        private List<Noah4Action> GetActions(Noah4Action[] noah4Action)
        {
            // Select(a => a).ToList() creates a new list of the same action references, so adding
            // to or removing from it leaves the source array untouched.
            return noah4Action.Select(a => a).ToList();
        }
    }
}
