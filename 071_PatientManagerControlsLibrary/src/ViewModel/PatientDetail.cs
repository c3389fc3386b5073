/*
 * Wraps one Noah4Patient as a bindable list item. The constructor copies the patient's ID, joins
 * first and last name into a header, and builds a multi-line text of all the patient's fields,
 * once. Three check flags and the attached session list raise change notifications through
 * ViewModelBase when their value changes. ID, Header, Description and Patient are plain properties
 * that raise none.
 */
using BusinessSystemExternalControlsLibrary;
using CommonControlsLibrary.Model;
using NoahSystemCS_SharedLib;
using System;
using System.Collections.Generic;

namespace PatientManagerControlsLibrary.ViewModel
{
    public class PatientDetail : ViewModelBase
    {
        #region private variables
        /// <summary>
        /// These are backing fields for the notifying properties below; writing them directly
        /// bypasses OnPropertyChanged.
        /// </summary>
        private bool _isChecked;
        private bool _isCheckedPatientDetails;
        private bool _isCheckedSessions;
        List<BindableSessionData> _sessionsData;
        #endregion private variables

        #region Public Properties
        /// <summary>
        /// These four are auto-properties without notification, so changing them after construction
        /// does not update bound views.
        /// </summary>
        public int ID { get; set; }
        public string Header { get; set; }
        public string Description { get; set; }
        public Noah4Patient Patient { get; set; }
        /// <summary>
        /// Nothing in this class links IsChecked to the two flags below; setting one leaves the
        /// others unchanged.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
        public bool IsCheckedPatientDetails
        {
            get
            {
                return _isCheckedPatientDetails;
            }
            set
            {
                if (_isCheckedPatientDetails != value)
                {
                    _isCheckedPatientDetails = value;
                    OnPropertyChanged("IsCheckedPatientDetails");
                }
            }
        }
        public bool IsCheckedSessions
        {
            get
            {
                return _isCheckedSessions;
            }
            set
            {
                if (_isCheckedSessions != value)
                {
                    _isCheckedSessions = value;
                    OnPropertyChanged("IsCheckedSessions");
                }
            }
        }
        public List<BindableSessionData> SessionsData
        {
            get
            {
                return _sessionsData;
            }
            set
            {
                // This comparison is by reference. Assigning a different list raises SessionsData,
                // but adding or removing items in the current list raises nothing.
                if (_sessionsData != value)
                {
                    _sessionsData = value;
                    OnPropertyChanged("SessionsData");
                }
            }
        }
        #endregion Public Properties

        #region  Constructor
        /// <summary>
        /// noah4Patient must not be null, because its ID and names are read directly. Header and
        /// Description are snapshots taken here and do not follow later edits to the patient.
        /// </summary>
        public PatientDetail(Noah4Patient noah4Patient)
        {
            Patient = noah4Patient;
            ID = noah4Patient.ID;
            // For first name "X" and last name "Y" this gives "X Y". A null part concatenates as
            // empty, so a null first name gives " Y".
            Header = noah4Patient.FirstName + " " + noah4Patient.LastName;
            Description = GetDescription();
        }


        #endregion Constructor
        #region Private Methods
        /// <summary>
        /// Returns null when Patient is unset. Otherwise it returns one line per patient field, in
        /// the fixed order listed below.
        /// </summary>
        string GetDescription()
        {
            if (Patient == null)
            {
                return null;
            }
            // Each line reads "Name:value \n", with a space before the newline, for example
            // "Zip:1234 \n". A null value leaves the text after the colon empty. Non-string values
            // are formatted with their ToString under the current culture.
            return String.Format("{0}:{1} \n", "FirstName", Patient.FirstName) +
                    String.Format("{0}:{1} \n", "MiddleName", Patient.MiddleName) +
                    String.Format("{0}:{1} \n", "LastName", Patient.LastName) +
                    String.Format("{0}:{1} \n", "PatientNo", Patient.PatientNo) +
                    String.Format("{0}:{1} \n", "Gender", Patient.Gender) +
                    String.Format("{0}:{1} \n", "Address1", Patient.Address1) +
                    String.Format("{0}:{1} \n", "Address2", Patient.Address2) +
                    String.Format("{0}:{1} \n", "Address3", Patient.Address3) +
                    String.Format("{0}:{1} \n", "City", Patient.City) +
                    String.Format("{0}:{1} \n", "Zip", Patient.Zip) +
                    String.Format("{0}:{1} \n", "Province", Patient.Province) +
                    String.Format("{0}:{1} \n", "Country", Patient.Country) +
                    String.Format("{0}:{1} \n", "SSNumber", Patient.SSNumber) +
                    String.Format("{0}:{1} \n", "Title", Patient.Title) +
                    String.Format("{0}:{1} \n", "Salutation", Patient.Salutation) +
                    String.Format("{0}:{1} \n", "Physician", Patient.Physician) +
                    String.Format("{0}:{1} \n", "ActivePatient", Patient.ActivePatient) +
                    String.Format("{0}:{1} \n", "BirthDate", Patient.BirthDate) +
                    String.Format("{0}:{1} \n", "CreateDate", Patient.CreateDate) +
                    String.Format("{0}:{1} \n", "CreatedBy", Patient.CreatedBy) +
                    String.Format("{0}:{1} \n", "EMail", Patient.EMail) +
                    String.Format("{0}:{1} \n", "HomePhone", Patient.HomePhone) +
                    String.Format("{0}:{1} \n", "MobilePhone", Patient.MobilePhone) +
                    String.Format("{0}:{1} \n", "WorkPhone", Patient.WorkPhone) +
                    String.Format("{0}:{1} \n", "Insurance1", Patient.Insurance1) +
                    String.Format("{0}:{1} \n", "Insurance2", Patient.Insurance2) +
                    String.Format("{0}:{1} \n", "Other1", Patient.Other1) +
                    String.Format("{0}:{1} \n", "Other2", Patient.Other2) +
                    String.Format("{0}:{1} \n", "Referral", Patient.Referral);
        }
        #endregion Private Methods
    }
}
