/*
 * One row of the duplicate-patient list: a patient's identity and contact fields as display
 * strings, the number of the match group it belongs to, a tick state and two sort keys.
 * SearchControlData.NewDuplicatePatient fills a row from the server's patient data, and
 * GroupDuplicatePatients orders each group by SortFullName, then SortBirthDate.
 */
using CommonControlsLibrary;
using NoahSystemCS_SharedLib;
using System;
using UserManager;

namespace DuplicatePatientSearchPlugin
{
    public class DuplicatePatient
    {
        private int _duplicateId;
        private int _id;
        private string _firstName;
        private string _lastName;
        private string _middleName;
        private string _gender;
        private string _birthDate;
        private string _city;
        private string _ssNumber;
        /// <summary>
        /// The raw birth date, kept beside the BirthDate display string so rows sort by date rather
        /// than by text; a missing date is DateTime.MinValue and sorts first.
        /// </summary>
        private DateTime _sortBirthDate;
        /// <summary>
        /// Starts true, so every patient of a new group is ticked; IdsToMerge takes only ticked
        /// rows of a group.
        /// </summary>
        private bool _selected = true;
        private string _patientNo;

        /// <summary>
        /// Rows sharing this number form one group of matching patients, numbered from 1 in search
        /// order.
        /// </summary>
        public int DuplicateId { get => _duplicateId; set => _duplicateId = value; }
        public int ID { get => _id; set => _id = value; }
        public string FirstName { get => _firstName; set => _firstName = value; }
        public string LastName { get => _lastName; set => _lastName = value; }
        public string MiddleName { get => _middleName; set => _middleName = value; }
        public string Gender { get => _gender; set => _gender = value; }
        public string BirthDate { get => _birthDate; set => _birthDate = value; }
        public string City { get => _city; set => _city = value; }
        public string SSNumber { get => _ssNumber; set => _ssNumber = value; }
        public string SortFullName
        {
            get
            {
                // Null parts become empty, and the others are trimmed and lower-cased so case and
                // padding do not change the order; e.g. LastName " Smith ", FirstName "Ann",
                // MiddleName null give "smith ann " with a trailing space.
                return string.Format("{0} {1} {2}",
                    LastName == null ? string.Empty : LastName.Trim().ToLower(),
                    FirstName == null ? string.Empty : FirstName.Trim().ToLower(),
                    MiddleName == null ? string.Empty : MiddleName.Trim().ToLower());
            }
        }

        public DateTime SortBirthDate { get => _sortBirthDate; set => _sortBirthDate = value; }
        public bool Selected { get => _selected; set => _selected = value; }
        public string PatientNo { get => _patientNo; set => _patientNo = value; }
    }
}
