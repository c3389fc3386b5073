using System;

namespace NoahDataObjects
{
    /// <summary>
    /// A patient row of the Noah database as the database layer hands it to the server; the
    /// camel-case fields are the ones the database core reads and copies into its notifications.
    /// </summary>
    [Serializable]
    public class Patient
    {
        public int patientID;
        public Guid patientGuid;
        public int patientType;
        public string firstName;
        public string midInit;
        public string lastName;
        public DateTimeStamp birthday;
        public short sex;
        public string title;
        public bool? canBeHearingAid;
        public bool? canBeTinnitusMaskerDevice;
        /// <summary>
        /// Module and user that last wrote the patient.
        /// </summary>
        public int moduleID;
        public int userID;

        /// <summary>
        /// 0 marks an active patient (the REST layer maps true to 0).
        /// </summary>
        public short Active { get; set; }

        public string IdentificationModules { get; set; }

        public Patient()
        {
        }

        public Patient(int patientID, string firstName, string midInit, string lastName)
        {
            this.patientID = patientID;
            this.firstName = firstName;
            this.midInit = midInit;
            this.lastName = lastName;
        }
    }

    /// <summary>
    /// A date that is either exact or one of the Noah special date codes.
    /// </summary>
    [Serializable]
    public class DateTimeStamp
    {
        public enum dtposType { Exact, Special }

        public dtposType Type { get; set; }
        /// <summary>
        /// Set for an exact date; null otherwise.
        /// </summary>
        public DateTime? Date { get; set; }
        public int SpecialCode { get; set; }
    }

    /// <summary>
    /// Setup blob of one module for one patient.
    /// </summary>
    [Serializable]
    public class PatientSetup
    {
        public int ID { get; set; }
        public DateTime CreateDate { get; set; }
        public int PatientId { get; set; }
        public int ModuleId { get; set; }
        public byte[] Setup { get; set; }
    }
}
