/*
 * Serializable link between one patient id and one category id. Both are int fields that stay 0
 * until set, and neither id is checked.
 */
using System;

namespace NoahSystemCS_SharedLib
{
    [Serializable]
    public class Noah4CategoryReference
    {
        private int patientId;

        public int PatientId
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

        private int categoryId;

        public int CategoryId
        {
            get
            {
                return categoryId;
            }
            set
            {
                categoryId = value;
            }
        }


    }
}
