/*
 * Event arguments for a patient record transfer, holding the patient and user identifiers, a
 * location, a PatientRecordTransferInputEnum value and the record itself as raw bytes, each in a
 * plain get/set property with no checks.
 */
namespace NoahWebIntegration
{
    using System;

    public class PatientRecordTransferArg : EventArgs
    {
        private PatientRecordTransferInputEnum _PatientRecordInputEnum;
        private string _BusinessSystemPatientId;
        private string _NoahLocation;
        private string _BusinessSystemUserId;
        private byte[] _patientData;

        public string BusinessSystemPatientId
        {
            get
            {
                return this._BusinessSystemPatientId;
            }
            set
            {
                this._BusinessSystemPatientId = value;
            }
        }

        public string NoahLocation
        {
            get
            {
                return this._NoahLocation;
            }
            set
            {
                this._NoahLocation = value;
            }
        }

        public string BusinessSystemUserId
        {
            get
            {
                return this._BusinessSystemUserId;
            }
            set
            {
                this._BusinessSystemUserId = value;
            }
        }

        /// <summary>
        /// Returns and stores the array reference itself with no copy, so a change to the array by
        /// either side is seen by the other; it is null until set.
        /// </summary>
        public byte[] patientData
        {
            get
            {
                return this._patientData;
            }
            set
            {
                this._patientData = value;
            }
        }

        public PatientRecordTransferInputEnum PatientRecordInputEnum
        {
            get
            {
                return this._PatientRecordInputEnum;
            }
            set
            {
                this._PatientRecordInputEnum = value;
            }
        }
    }
}
