using BusinessSystemExternalControlsLibrary;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace CommonControlsLibrary.Model
{
    /// <summary>
    /// One candidate patient in the merge view, with its fields, sessions and placeholder rows.
    /// </summary>
    public class MergePatient : ViewModelBase
    {
        private int _patientId;
        private string _patientNo;
        private string _firstName;
        private string _middleName;
        private string _lastName;
        private bool _isIncluded;
        private bool _isMaster;
        private ObservableCollection<NameAndValue> _patientFields = new ObservableCollection<NameAndValue>();
        private ObservableCollection<SessionHeader> _sessionHeaders = new ObservableCollection<SessionHeader>();
        private ObservableCollection<object> _placeholders = new ObservableCollection<object>();

        /// <summary>
        /// Noah patient identifier
        /// </summary>
        public int PatientId
        {
            get { return _patientId; }
            set
            {
                _patientId = value;
                OnPropertyChanged("PatientId");
            }
        }
        /// <summary>
        /// Patient number
        /// </summary>
        public string PatientNo
        {
            get { return _patientNo; }
            set
            {
                _patientNo = value;
                OnPropertyChanged("PatientNo");
            }
        }
        /// <summary>
        /// Patient first name
        /// </summary>
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value;
                OnPropertyChanged("FirstName");
            }
        }
        /// <summary>
        /// Patient middle name
        /// </summary>
        public string MiddleName
        {
            get { return _middleName; }
            set
            {
                _middleName = value;
                OnPropertyChanged("MiddleName");
            }
        }
        /// <summary>
        /// Patient surname
        /// </summary>
        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                OnPropertyChanged("LastName");
            }
        }
        /// <summary>
        /// Merge flag indicating if the patient data should be included in the merging of the patients
        /// </summary>
        public bool IsIncluded
        {
            get { return _isIncluded; }
            set
            {
                //If the included flag is set to false then we need to switch the master to false
                //if the master being set to true as well
                _isIncluded = value;
                if (!value && IsMaster)
                {
                    // Raises IsMaster's change notice before IsIncluded's own.
                    IsMaster = false;
                }
                OnPropertyChanged("IsIncluded");
            }
        }
        /// <summary>
        /// Master flag indicating if this patient is master of all merged patient data
        /// </summary>
        public bool IsMaster
        {
            get
            {
                return _isMaster;
            }
            set
            {
                //If the master flag is set to true then we need to set the included flag to true
                _isMaster = value;
                if (value)
                {
                    // The IsIncluded setter leaves IsMaster alone when value is true, so this call
                    // cannot recurse back.
                    IsIncluded = true;
                }
                OnPropertyChanged("IsMaster");
            }
        }
        /// <summary>
        /// Name and value set of patient fields
        /// </summary>
        public ObservableCollection<NameAndValue> PatientFields
        {
            get { return _patientFields; }
            set
            {
                _patientFields = value;
                OnPropertyChanged("PatientFields");
            }
        }
        /// <summary>
        /// Session headers contaiing thier action headers
        /// </summary>
        public ObservableCollection<SessionHeader> SessionHeaders
        {
            get { return _sessionHeaders; }
            set
            {
                _sessionHeaders = value;
                OnPropertyChanged("SessionHeaders");
            }
        }
        /// <summary>
        /// Visibility for session headers if there are no sessions attached to this patient then it is collapsed
        /// </summary>
        public Visibility SessionHeadersVisibility
        {
            get
            {
                // No change notice is raised for this property, so the view refreshes it only when
                // SessionHeaders itself is replaced, not when items are added.
                if (SessionHeaders.Count > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The number of lines in the patient control, which is a collection of sessions with a collection of 
        /// actions.
        /// Header count + action count
        /// </summary>
        public int LineCount
        {
            // Computed on each read and never announced, so bindings must re-read it after
            // sessions change.
            get
            {
                int lineCount = 0;
                foreach (var session in SessionHeaders)
                {
                    //Action count + 2 for the two header rows
                    lineCount += session.ActionHeaders.Count + 2;
                }
                return lineCount;
            }
        }
        /// <summary>
        /// Indeterminate sessions with actions, shown as grey rows in the selection table
        /// </summary>
        public ObservableCollection<object> Placeholders
        {
            get { return _placeholders; }
            set
            {
                _placeholders = value;
                OnPropertyChanged("Placeholders");
            }
        }
        /// <summary>
        /// Visibility for placeholders if there are none then the control is collapsed
        /// </summary>
        public Visibility PlaceholdersVisibility
        {
            get
            {
                // Reads the field, so a null Placeholders collection would throw here; no change
                // notice is raised when items are added.
                if (_placeholders.Count > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        public DateTime LastModifiedDate { get; set; }
    }
}
