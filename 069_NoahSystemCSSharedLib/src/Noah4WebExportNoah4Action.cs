/*
 * Serializable holder that pairs one patient id with an array of action ids, two string user ids
 * and a byte array of custom web data. Each value is stored and returned as given.
 */
using System;

namespace NoahSystemCS_SharedLib
{
    [Serializable]
    public class Noah4WebExportNoah4Action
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

        /// <summary>
        /// Null until assigned. Null and an empty array remain distinct values, and the getter
        /// returns the caller's array without copying it.
        /// </summary>
        private int[] actionIds;

        public int[] ActionIDs
        {
            get
            {
                return actionIds;
            }
            set
            {
                actionIds = value;
            }
        }

        private string noahUserId;

        public string NoahUserID
        {
            get
            {
                return noahUserId;
            }
            set
            {
                noahUserId = value;
            }
        }

        private string businessSystemUserId;

        public string BusinessSystemUserID
        {
            get
            {
                return businessSystemUserId;
            }
            set
            {
                businessSystemUserId = value;
            }
        }

        /// <summary>
        /// Backed by customWebData but exposed through the lower-case property customwebdata. The
        /// bytes are neither copied nor interpreted here.
        /// </summary>
        private byte[] customWebData;

        public byte[] customwebdata
        {
            get
            {
                return customWebData;
            }
            set
            {
                customWebData = value;
            }
        }
    }
}
