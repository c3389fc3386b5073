/*
 * Serializable pair that associates an int patient id with a string back-end system patient id.
 * The string stays null until it is assigned, and neither value is validated.
 */
using System;

namespace NoahSystemCS_SharedLib
{
    [Serializable]
    public class Noah4UpdatePatientIdBackEndSystemPatientId
    {
        private int patientId;
        
        public int PatientID
        {
            get
            {
                return patientId;
            }
            set
            {
                patientId = value;
            }
        }

        private string backEndSystemPatientId;

        public string BackEndSystemPatientID
        {
            get
            {
                return backEndSystemPatientId;
            }
            set
            {
                backEndSystemPatientId = value;
            }
        }

    }
}
